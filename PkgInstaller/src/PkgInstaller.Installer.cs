/*
 * Picks a startup mode from the first command-line argument, then deletes this run's temporary
 * output folder on exit. It also offers helpers that classify package files by extension, append
 * timestamped log entries and shorten long strings. Main builds one InstallForm and either calls
 * its registration methods directly or runs a form's message loop. g_OutputPath is shared static
 * state that Main deletes after whichever branch returns.
 */
namespace PkgInstaller {
    using System;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic;
    using System.IO;
    
    
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    internal sealed class PublicModule {
        
        /// <summary>
        ///  应用程序的主入口点。
        /// </summary>
        [STAThreadAttribute()]
        public static void Main() {
            PkgInstaller.InstallForm f = new PkgInstaller.InstallForm();
            
            // With no arguments, registration runs with true, while "/register" passes false. Each
            // argument check trims and lowercases the first argument, so " /VIEW" matches. Any
            // other first argument opens the InstallForm window, and arguments after the first are
            // not read here.
            if ((My.MyProject.Application.CommandLineArgs.Count == 0)) {
                f.RegisterPxlFile(true);
            }
            else {
                if ((Operators.CompareString(My.MyProject.Application.CommandLineArgs[0].Trim().ToLower(), "/register", false) == 0)) {
                    f.RegisterPxlFile(false);
                }
                else {
                    if ((Operators.CompareString(My.MyProject.Application.CommandLineArgs[0].Trim().ToLower(), "/clear", false) == 0)) {
                        f.ClearRegisterPxlFile();
                    }
                    else {
                        if ((Operators.CompareString(My.MyProject.Application.CommandLineArgs[0].Trim().ToLower(), "/view", false) == 0)) {
                            System.Windows.Forms.Application.Run(new PkgInstaller.PkgInfoForm());
                        }
                        else {
                            System.Windows.Forms.Application.Run(f);
                        }
                    }
                }
            }
            
            // Runs after every branch, including after Application.Run returns when the window
            // closes, and removes the folder with all its contents.
            if (My.MyProject.Computer.FileSystem.DirectoryExists(g_OutputPath)) {
                My.MyProject.Computer.FileSystem.DeleteDirectory(g_OutputPath, Microsoft.VisualBasic.FileIO.DeleteDirectoryOption.DeleteAllContents);
            }
        }
        
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. The trailing separator lets callers
        /// append file names directly.
        /// </summary>
        public static string g_OutputPath = (PriviZo.SDK.Utility.Folder.TempFolder + System.Guid.NewGuid().ToString("N") + System.IO.Path.DirectorySeparatorChar);
        
        /// <summary>
        /// Starts as Pxl, so any name not ending in ".deb", even one with no extension, is Pxl.
        /// Matching is case-insensitive, so "a.DEB" gives deb.
        /// </summary>
        internal static enmSoftType GetSoftType(string softFile) {
            enmSoftType t = enmSoftType.Pxl;
            
            if (softFile.ToLower().EndsWith(".pxl")) {
                t = enmSoftType.Pxl;
            }
            else {
                if (softFile.ToLower().EndsWith(".deb")) {
                    t = enmSoftType.deb;
                }
            }
            
            return t;
        }
        
        /// <summary>
        /// Each entry is a timestamp line, the text and a blank line, appended to pkgInstaller.log
        /// in the application base folder. Exceptions are caught and cleared, so a logging failure
        /// never reaches the caller.
        /// </summary>
        internal static void Log(string text) {
            try {
                string logFile = (System.AppDomain.CurrentDomain.BaseDirectory + "pkgInstaller.log");
                
                if (!System.IO.File.Exists(logFile)) {
                    System.IO.File.Create(logFile).Dispose();
                }
                
                using (StreamWriter writer = new StreamWriter(logFile, true)) {
                    writer.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    writer.WriteLine(text);
                    writer.WriteLine();
                    writer.Flush();
                }
            }
            catch (System.Exception ex) {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }
        
        /// <summary>
        /// For example, a 16-character "abcdefghijklmnop" with maxLength 10 and rightPaddingLength
        /// 3 keeps 10-3-3=4 left characters, giving "abcd...nop", exactly 10 long. A trimmed value
        /// of maxLength or fewer characters comes back unchanged.
        /// </summary>
        public static string GetShortString(string value, int maxLength, int rightPaddingLength) {
            string val = value.Trim();
            
            if ((val.Length > maxLength)) {
                val = (Strings.Left(val, ((maxLength - rightPaddingLength) 
                                - 3)) + ("..." + Strings.Right(val, rightPaddingLength)));
            }
            
            return val;
        }
    }
}
