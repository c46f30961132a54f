/*
 * Connects a desktop app with a web site and with a custom URL scheme on Windows. NetCommunity is
 * a function for a connected phone. It reads an app's version from a plist on the device, then
 * opens the site's login page in the default handler with device and version details in the query
 * string. WebCmdReg keeps the machine set up for the scheme. It registers a COM control with
 * regsvr32, writes an embedded launcher executable and the scheme's keys under HKEY_CLASSES_ROOT,
 * and records the app path in a launcher config file; its Check methods decide which Reg methods
 * must run. The enum and two delegates describe download states and progress callbacks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using PriviZo.Windows.Forms;
using PriviZo.Mobile.iPhone;
using PriviZo.SDK.Utility;
using PriviZo.SDK.NetServices;
namespace PriviZo.Functions.NetCommunity
{
    /// <summary>
    /// Describes the function to its host through the overridden properties, and Show does the
    /// actual work.
    /// </summary>
    class NetCommunity : ndFunInterface
    {

        //ConstructorInstance
        public NetCommunity(PriviZo.Mobile.iPhone.iPhoneInterface iphone, PriviZo.Windows.Forms.ResourceInterface iResource)
        {
            // ndMobile and ndResource belong to the base type; Show reads the phone from the first
            // and the UI language from the second.
            ndMobile =  iphone;
            ndResource = iResource;
        }

        //properties and methods
        #region properties
        /// <summary>
        /// the main form of current function
        /// </summary>
        protected override Type TargetForm
        {
            get
            {
                return typeof(NetCommunityForm);
            }
        }

        /// <summary>
        /// check if connect to iphone
        /// </summary>
        public override bool CheckiPhoneConnected
        {
            get
            {
                // Always true, whether or not a phone is attached; Show checks IsConnected itself
                // and still opens the page when no phone is connected.
                return true;
            }
        }

        /// <summary>
        /// the icon of function
        /// </summary>
        public override Image FunctionIcon
        {
            get
            {
                return PriviZo.Functions.NetCommunity.Properties.Resources.NetCommunity;
            }
        }

        /// <summary>
        /// the description of function
        /// </summary>
        public override string FunctionInfo
        {
            get
            {
                return "NetCommunity.Info";
            }
        }

        /// <summary>
        /// the name of function
        /// </summary>
        public override string FunctionText
        {
            get
            {
                return "NetCommunity.Text";
            }
        }

        /// <summary>
        /// the dlls depended by this function
        /// </summary>
        public override string[] DependDlls
        {
            get
            {
                return new string[] { @"Dlls\NetCommunity.dll" };
            }
        }

        /// <summary>
        /// flag of running this function in modal
        /// </summary>
        public override bool Model
        {
            get
            {
                return false;
            }
        }

        public override bool SingleInstance
        {
            get
            {
                return true;
            }
        }

        #endregion

        public void Show()
        {
            try
            {
                // If the phone object is not an iPhoneInterface, Show does nothing at all.
                iPhoneInterface iface = ndMobile as iPhoneInterface;
                if (iface != null)
                {
                    string infofile = @"/Applications/PandaReader.app/Info.plist";
                    string dbPlistFile = @"/private/var/root/Media/PXL/DB/PriviZo.Mobile.iPhone.PandaReader.plist";
                    string tmpFile = System.IO.Path.GetTempFileName();
                    // Fallback sent as prver when no plist can be read or the key is not found.
                    string pandareaderVer = "1.0";
                    try
                    {
                        if (iface != null && iface.IsConnected)
                        {
                            // The database plist takes priority, and the bundle's Info.plist is
                            // read only when that file is absent, not when its key is missing.
                            if (iface.Exists(dbPlistFile))
                            {
                                if (iface.DownFromPhone(dbPlistFile, tmpFile))
                                {
                                    string content = string.Empty;

                                    using (StreamReader rs = new StreamReader(tmpFile))
                                    {
                                        content = rs.ReadToEnd();
                                    }

                                    File.Delete(tmpFile);

                                    // LastIndexOf takes the last occurrence of the key, and
                                    // position 0 counts as not found. For example, from
                                    // '<key>RDPxlPackageVersion</key><string>2.3</string>', the
                                    // next '<string>' position plus its 8 characters lands on '2',
                                    // and the span up to '</string>' gives '2.3'.
                                    int start = content.LastIndexOf("<key>RDPxlPackageVersion</key>");
                                    if (start > 0)
                                    {
                                        content = content.Substring(start);
                                        start = content.IndexOf("<string>") + 8;
                                        pandareaderVer = content.Substring(start, content.IndexOf("</string>") - start);
                                    }
                                }
                            }
                            else if (iface.Exists(infofile))
                            {
                                if (iface.DownFromPhone(infofile, tmpFile))
                                {
                                    string content = string.Empty;

                                    using (StreamReader rs = new StreamReader(tmpFile))
                                    {
                                        content = rs.ReadToEnd();
                                    }

                                    File.Delete(tmpFile);

                                    // Same extraction as above, but reading the bundle version
                                    // key.
                                    int start = content.LastIndexOf("<key>CFBundleVersion</key>");
                                    if (start > 0)
                                    {
                                        content = content.Substring(start);
                                        start = content.IndexOf("<string>") + 8;
                                        pandareaderVer = content.Substring(start, content.IndexOf("</string>") - start);
                                    }
                                }
                            }
                        }
                    }
                    catch { }                   

                    // Any failure while reading the device is swallowed above, so the page still
                    // opens with the fallback version. The query carries the serial, the device
                    // version, the UI language name, this executable's file version and the app
                    // version.
                    string url = NetUtility.GetQueryValue("BaseUrl") + string.Format("Users/Login.aspx?MobileKey={0}&pn=iphone&pv={1}&lang={2}&91ver={3}&prver={4}", iface.Serial, iface.Version, ndResource.Language.CurrentLanguage.LangName, FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion, pandareaderVer);
                    // Starting a URL opens it with the system's default handler, and the outer
                    // catch hides any failure.
                    Process.Start(url);
                }
            }
            catch { }
        }

    }

    /// <summary>
    /// Checks and restores the machine-wide pieces the URL scheme needs. Most methods swallow
    /// exceptions and report failure as false.
    /// </summary>
    public class WebCmdReg
    {
        /// <summary>
        /// The COM control's DLL lives in the app folder, and RegActiveX writes it there from
        /// resources only when it is missing.
        /// </summary>
        private string ActiveXPath = Folder.AppFolder.TrimEnd('\\') + "\\MobileSpaceUrlTaker.dll";

        /// <summary>
        /// Launcher path under Common Files; RegUrl overwrites this file, and the scheme's command
        /// and icon point at it.
        /// </summary>
        private string launcherPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles).TrimEnd('\\') + "\\PriviZo\\91Mobile.exe";

        /// <summary>
        /// Config file that Check91 reads and Reg91 rewrites.
        /// </summary>
        private string launcherConfig = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles).TrimEnd('\\') + "\\PriviZo\\91Mobile.cfg";


        /// <summary>
        /// The value Check91 expects, and Reg91 stores, under the 'iphone' key of the config.
        /// </summary>
        private string AppPath = Folder.AppFolder.TrimEnd('\\') + "\\iPhone PC Suite.exe";

        #region 检查更新URL空间的注册及卸载

        /// <summary>
        /// 当前Launcher的版本
        /// 注意：每次更改必须改PublishService版本号
        /// </summary>
        private const string launcherVersion = "1.0.0.2";

        /// <summary>
        /// Each method strips '://' and any remaining ':', '/' or '\' from this to get the
        /// HKEY_CLASSES_ROOT key name, so only the scheme name is left.
        /// </summary>
        private const string Url = "91mobile://";

        //SHChagneNotify是SHELL32.DLL中的一个函数，当应用程序更改了文件关联或执行其他会影响Shell的操作时，可调用此函数通知Shell。
        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(Int32 wEventId, Int32 uFlags, IntPtr dwItem1, IntPtr dwItem2); // 写入文件注册表是改为不显示确认框  

        private const Int32 SHCNE_ASSOCCHANGED = 0x8000000; //写入文件关联 ，改为立即写入注册表 不需重开WINDOWS  

        private const Int32 SHCNF_FLUSHNOWAIT = 0x2000; //写入文件关联 ，改为立即写入注册表 不需重开WINDOWS  

        //检查是否加载URL空间，并自动加载
        public void CheckWebCmdReg()
        {
            // Registers whatever is missing.
            CheckWebCmdReg(true);
        }

        /// <summary>
        /// Calls ClearRegUrl first, which runs a full registration on a machine without its marker
        /// key, so on that first run everything is registered before the scheme key is examined.
        /// Returns false only when the scheme keys exist and cannot be removed, and then the COM
        /// control is registered again if it is not loaded.
        /// </summary>
        public bool CheckWebCmdUnReg()
        {            
            bool result = true;
            ClearRegUrl();
            if (CheckIsRegUrl())
            {
                if (!UnRegUrl())
                {
                    result = false;
                    if (!CheckActiveX())
                    {
                        RegActiveX();
                    }
                }
            }
            else
            {
                //删除所有文件
                try
                {
                    // Reached when the scheme key is absent; only the launcher file is removed,
                    // and the COM control stays registered.
                    string runPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\PriviZo\\91mobile.exe";
                    if (File.Exists(runPath))
                    {
                        File.Delete(runPath);
                    }
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// The three checks are independent, so one missing piece does not trigger the others. With
        /// autoReg false the checks still run, but nothing is written and no result is returned.
        /// </summary>
        public void CheckWebCmdReg(bool autoReg)
        {
            if (!CheckActiveX())
            {
                if (autoReg)
                {
                    RegActiveX();
                }
            }
            if (!CheckUrl())
            {
                if (autoReg)
                {
                    RegUrl();
                }
            }
            if (!Check91())
            {
                if (autoReg)
                {
                    Reg91();
                }
            }
        }

        //判断ActiveX是否加载
        public bool CheckActiveX()
        {
            try
            {
                // Late binding by ProgID succeeds only when the class is registered and loadable,
                // and any exception counts as not loaded.
                if (Interaction.CreateObject("MobileSpaceUrlTaker.MobileSpaceUrlTaker", "") == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        //加载ActiveX控件
        public bool RegActiveX()
        {
            try
            {
                // FileMode.CreateNew throws if the file exists, so the resource is written only
                // when the DLL is missing; an existing DLL is registered as it is.
                if (!File.Exists(ActiveXPath))
                {
                    using (FileStream fs = new FileStream(ActiveXPath, FileMode.CreateNew))
                    {
                        byte[] buff = Properties.Resources.MobileSpaceUrlTaker;
                        fs.Write(buff, 0, buff.Length);
                        fs.Flush();
                    }
                }
                Process p = new Process();
                p.StartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.System).TrimEnd('\\') + "\\regsvr32.exe";
                p.StartInfo.Arguments = " /s \"" + ActiveXPath + "\"";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = false;
                // /s keeps regsvr32 silent and the process is not awaited, so true means regsvr32
                // started, not that registration worked.
                p.Start();
                return true;
            }
            catch { return false; }
        }

        //卸载ActiveX控件
        public bool UnRegActiveX()
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.System).TrimEnd('\\') + "\\regsvr32.exe";
                // /u unregisters; like RegActiveX, this returns once regsvr32 starts and leaves
                // the DLL on disk.
                p.StartInfo.Arguments = " /u /s \"" + ActiveXPath + "\"";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = false;
                p.Start();
                return true;
            }
            catch {return false;}
        }

        //检查URL是否加载，注意：这里应是双斜杠，否则会傻傻的打开一个文件夹
        public bool CheckUrl()
        {
            bool result = false;
            string regroot = Url.Replace("://", "").Replace(":", "").Replace("/", "").Replace("\\", "");
            RegistryKey regkey = null;
            try
            {
                regkey = Registry.ClassesRoot.OpenSubKey(regroot);
                if (regkey != null)
                {
                    // The key alone is not enough: the launcher file must also exist and pass
                    // CheckLauncherVersion, otherwise CheckWebCmdReg runs RegUrl and rewrites the
                    // launcher.
                    if ((File.Exists(launcherPath) && CheckLauncherVersion()))
                    {
                        result=true;
                    }                        
                }
            }
            catch
            {

            }
            finally
            {
                if (regkey != null)
                {
                    regkey.Close();
                }
            }
            return result;
        }

        //检查URL是否加载
        public bool CheckIsRegUrl()
        {
            // Unlike CheckUrl, only the key's presence counts here, and the launcher file is not
            // examined.
            bool result = false;
            string regroot = Url.Replace("://", "").Replace(":", "").Replace("/", "").Replace("\\", "");
            RegistryKey regkey = null;
            try
            {
                regkey = Registry.ClassesRoot.OpenSubKey(regroot);
                if (regkey != null)
                {
                    result = true;
                }
            }
            catch
            {

            }
            finally
            {
                if (regkey != null)
                {
                    regkey.Close();
                }
            }
            return result;
        }

        //检查Launcher版本
        public bool CheckLauncherVersion()
        {
            string launcherFileVersion = "";            
            try
            {
                // If the version cannot be read, the empty string stays.
                launcherFileVersion = FileVersionInfo.GetVersionInfo(launcherPath).FileVersion;
            }
            catch { }
            return CompareVersion(launcherFileVersion, launcherVersion) >= 0;
        }

        /// <summary>  
        /// 版本比较函数
        /// </summary>
        /// <param name="ver1"></param>
        /// <param name="ver2"></param>
        /// <returns>在ver1高于ver2时返回+1，低于ver2时返回-1，相等返回0</returns>
        public int CompareVersion(string ver1, string ver2)
        {
            if (ver1.Length > 0 && ver2.Length > 0)
            {
                // The parts between the dots compare as numbers, so 1.0.0.10 is above 1.0.0.9.
                string[] parts1 = ver1.Split('.'), parts2 = ver2.Split('.');
                int maxLen = parts1.Length > parts2.Length ? parts2.Length : parts1.Length;
                for (int index = 0; index < maxLen; index++)
                {
                    // Conversion.Val reads the leading number of a part and gives 0 when there is
                    // none.
                    if (Conversion.Val(parts1[index]) < Conversion.Val(parts2[index]))
                    {
                        return -1;
                    }
                    else if (Conversion.Val(parts1[index]) > Conversion.Val(parts2[index]))
                    {
                        return 1;
                    }
                }
                return 0;
            }
            // An empty string on either side counts as equal.
            return 0;
        }

        //加载URL
        public bool RegUrl()
        {
            try
            {
                try
                {
                    // The launcher's folder must exist before the FileStream below can create the
                    // file there.
                    Folder.CheckFolder(Path.GetDirectoryName(launcherPath));//释放前要TM先创建目录，否则要出事～～
                    try
                    {
                        // Running launcher processes would hold the executable open, so they are
                        // killed before it is overwritten; a failure here is ignored.
                        Process[] pobjs = Process.GetProcessesByName("91Mobile");
                        if (pobjs != null && pobjs.Length > 0)
                        {
                            // 杀掉所有91Mobile进程
                            foreach (Process pobj in pobjs)
                            {
                                pobj.Kill();
                            }
                        }
                    }
                    catch { }                 
                    // Create writes the file anew, in place of what it held. A write failure is
                    // ignored and registration of the keys still goes ahead.
                    using (FileStream fs = new FileStream(launcherPath, FileMode.Create, FileAccess.Write))
                    {                    
                        byte[] buff = Properties.Resources._91Mobile;
                        fs.Write(buff, 0, buff.Length);                    
                        fs.Flush();
                    }                
                }
                catch
                {
                    //无法创建文件，应该被占用了
                }


                string regroot = Url.Replace("://", "").Replace(":", "").Replace("/", "").Replace("\\", "");
                        
                //首先要删除旧注册表
                try
                {
                    // DeleteSubKey cannot remove a key that still has subkeys, so the tree is
                    // deleted from the leaf up; the false argument keeps a missing key from
                    // throwing.
                    Registry.ClassesRoot.DeleteSubKey(regroot + "\\shell\\open\\command", false);
                    Registry.ClassesRoot.DeleteSubKey(regroot + "\\shell\\open", false);
                    Registry.ClassesRoot.DeleteSubKey(regroot + "\\shell", false);
                    Registry.ClassesRoot.DeleteSubKey(regroot + "\\DefaultIcon", false);
                    Registry.ClassesRoot.DeleteSubKey(regroot, false);
                }
                catch
                {

                }

                RegistryKey regkey;
                // The empty 'URL Protocol' value is what marks the key as a URL scheme to Windows,
                // and the default value is its display name.
                regkey = Registry.ClassesRoot.CreateSubKey(regroot);
                regkey.SetValue("", "URL:" + regroot);
                regkey.SetValue("URL Protocol", "");

                regkey = Registry.ClassesRoot.CreateSubKey(regroot + "\\DefaultIcon");
                regkey.SetValue("", launcherPath);

                regkey = Registry.ClassesRoot.CreateSubKey(regroot + "\\shell");
                regkey.SetValue("", "open");

                regkey = Registry.ClassesRoot.CreateSubKey(regroot + "\\shell\\open");
                regkey.SetValue("", "open");

                regkey = Registry.ClassesRoot.CreateSubKey(regroot + "\\shell\\open\\command");
                // Single quotes are swapped for double ones, giving "<launcherPath>" "%1", and
                // Windows puts the full opened URL in place of %1.
                regkey.SetValue("", ("'" + launcherPath + "' '%1'").Replace("'", '"'.ToString()));

                // Reached only when every key was written; a registry error, such as missing write
                // rights, goes to the catch and returns false.
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSHNOWAIT, IntPtr.Zero, IntPtr.Zero);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ClearRegUrl()
        {
            try
            {
                // A marker key under HKEY_CLASSES_ROOT. The first call on a machine creates it and
                // runs a full registration, and later calls find it and do nothing.
                string tmp = "Clear91Mobile";
                RegistryKey regkey = Registry.ClassesRoot.OpenSubKey(tmp);
                if (regkey == null)
                {
                    Registry.ClassesRoot.CreateSubKey(tmp);
                    //重新加载
                    CheckWebCmdReg(true);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        //卸载URL
        public bool UnRegUrl()
        {
            try
            {
                string regroot = Url.Replace("://", "").Replace(":", "").Replace("/", "").Replace("\\", "");
                // Same leaf-first order as in RegUrl; keys that are already gone are skipped, so a
                // second call also returns true.
                Registry.ClassesRoot.DeleteSubKey(regroot + "\\shell\\open\\command", false);
                Registry.ClassesRoot.DeleteSubKey(regroot + "\\shell\\open", false);
                Registry.ClassesRoot.DeleteSubKey(regroot + "\\shell", false);
                Registry.ClassesRoot.DeleteSubKey(regroot + "\\DefaultIcon", false);
                Registry.ClassesRoot.DeleteSubKey(regroot, false);
                
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSHNOWAIT, IntPtr.Zero, IntPtr.Zero);
                return true;
            }
            catch
            {
                return false;
            }                        
        }

        public bool Check91()
        {
            bool isreg = false;
            if (File.Exists(launcherConfig))
            {                
                try
                {
                    // Any read or parse error leaves isreg false, so CheckWebCmdReg then runs
                    // Reg91 to rewrite the file.
                    Dictionary<string, string> tmp = Common.Deserialize<Dictionary<string, string>>(launcherConfig);                    
                    if (tmp.ContainsKey("iphone"))
                    {
                        // An ordinal string match, so the same path with other casing or a
                        // trailing slash counts as not registered.
                        isreg = tmp["iphone"] == AppPath;
                    }
                }
                catch { }                             
            }
            return isreg;
        }

        public void Reg91()
        {
            Dictionary<string, string> tmp = new Dictionary<string, string>();
            if (File.Exists(launcherConfig))
            {
                try
                {
                    // Other keys already in the file are kept; if the read throws, the empty
                    // dictionary created above is used.
                    tmp = Common.Deserialize<Dictionary<string, string>>(launcherConfig);
                }
                catch { }
                if (tmp == null)
                {
                    tmp = new Dictionary<string, string>();
                }
            }
            if (tmp.ContainsKey("iphone"))
            {
                tmp["iphone"] = AppPath;
            }
            else
            {
                tmp.Add("iphone", AppPath);
            }
            try
            {
                // Write errors are swallowed, and the next Check91 then reports false again.
                Common.Serialize<Dictionary<string, string>>(launcherConfig, tmp);
            }
            catch { }
        }

        #endregion

    }


}
namespace PriviZo.Functions.NetCommunity
{
    /// <summary>
    /// State passed as the first argument of both callback delegates below; Unknow is -1 and the
    /// rest count up from 0.
    /// </summary>
    public enum DownloadStates
    {
        Unknow = -1,//未知状态
        Waitting = 0,//等待下载中
        Downloading = 1,//正在下载
        Failed = 2,//下载失败
        Successful = 3,//下载成功
        Cancelled = 4//下载已取消
    }
    /// <summary>
    /// Reports how a transfer ended, with its source and save path.
    /// </summary>
    public delegate void DownloadCompletedCallback(DownloadStates state, string source, string savepath, long totalusetime);
    /// <summary>
    /// Progress report: total and completed give the fraction done, for example 250 of 1000 is 25%.
    /// </summary>
    public delegate void DownloadingCallback(DownloadStates state, string source, string savepath, long total, long completed, long speed, long lefttime);
}
