// Part of the stand-ins for the suite's other functions (stubs/HostFunctions): each records the
// calls NetCommunity makes to it, with their arguments, one line a call in HostFunctions.log beside
// the program.
using System;
using System.IO;
using System.Linq;

namespace PriviZo.Functions
{
    internal static class FunctionLog
    {
        public static string File
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostFunctions.log"); }
        }

        public static void Write(string call, params object[] args)
        {
            System.IO.File.AppendAllText(File, call + "(" + string.Join(", ", args.Select(a => Convert.ToString(a)).ToArray()) + ")" + Environment.NewLine);
        }
    }
}
