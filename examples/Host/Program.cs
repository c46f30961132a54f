using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriviZo.Mobile.iPhone;
using PriviZo.Windows.Forms;

namespace Host
{
    /// <summary>
    /// The host example: does the suite's part for one function. "Host.exe NAME" creates the phone
    /// and the resources, loads Dlls\NAME.dll, creates its entry with them, opens its window and
    /// runs until the window closes. For NetCommunity it also starts the web command watch and
    /// checks the URL protocol registration, which nothing else in the project does.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Host.exe NAME (a function in Dlls\\NAME.dll)");
                return 2;
            }
            Application.EnableVisualStyles();
            iPhoneInterface iphone = new iPhoneInterface();
            ResourceInterface resources = new ResourceInterface();

            Assembly plugin = Assembly.LoadFrom(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dlls"), args[0] + ".dll"));
            Type entryType = plugin.GetTypes().First(t => typeof(ndFunInterface).IsAssignableFrom(t) && !t.IsAbstract);
            ndFunInterface entry = (ndFunInterface)Activator.CreateInstance(entryType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { iphone, resources }, null);

            if (entry.CheckiPhoneConnected && !iphone.IsConnected)
            {
                MessageBox.Show(resources.Language.GetString("Common.Message.NotConnect"), resources.Language.GetString(entry.FunctionText));
                return 1;
            }

            Form window = entry.Start(null);
            if (args[0] == "NetCommunity")
            {
                // The suite's part for NetCommunity: its web command watch and its URL protocol.
                object handler = plugin.GetType("PriviZo.Functions.NetCommunity.WebCmdHandler").GetMethod("GetInstance").Invoke(null, new object[] { window, iphone, resources });
                handler.GetType().GetMethod("StartWatch").Invoke(handler, null);
                object reg = Activator.CreateInstance(plugin.GetType("PriviZo.Functions.NetCommunity.WebCmdReg"));
                reg.GetType().GetMethod("CheckWebCmdReg", Type.EmptyTypes).Invoke(reg, null);
            }
            if (!window.IsDisposed)
            {
                Application.Run(window);
            }
            return 0;
        }
    }
}
