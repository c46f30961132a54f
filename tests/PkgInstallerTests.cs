/*
 * Tests the package installer against a shared Phone fixture whose device writes its files under a
 * local folder and appends what it is asked to do to a text log. Some tests start the built
 * PkgInstaller.exe under mono with /install or /uninstall, as a double-clicked file would. Others
 * create InstallForm by reflection, put the fixture's device into its private ndMobile field and
 * invoke its private install methods directly. Each step records the log first, then inspects only
 * the text added after that length. Dialogs answers message boxes so no user is needed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// xUnit does not run tests in one collection in parallel with each other. The Phone passed to
    /// the constructor is the collection's shared fixture, so these tests see each other's log
    /// lines and device files.
    /// </summary>
    [Collection("phone")]
    public class PkgInstallerTests
    {
        /// <summary>
        /// Non-public members of the form and its private methods are reached with these flags in
        /// every reflection call here.
        /// </summary>
        private const BindingFlags Inside = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly Phone phone;

        public PkgInstallerTests(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Each call makes a new uniquely named folder, so packages never overwrite one another.
        /// The firmware argument is written verbatim into the plist's firmware key, for example
        /// "3.0,3.1" or "2.0". The zip also holds one app entry with small text content.
        /// </summary>
        private static string Package(string firmware)
        {
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Packages-" + Guid.NewGuid().ToString("N"))).FullName, "NotePad.pxl");
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                using (StreamWriter plist = new StreamWriter(zip.CreateEntry("PxlPkg.plist").Open()))
                {
                    plist.Write("<?xml version=\"1.0\"?><plist version=\"1.0\"><dict><key>CFBundleIdentifier</key><string>com.example.pad</string><key>RDPxlPackageName</key><string>Pad</string><key>RDPxlPackageVersion</key><string>1.0</string><key>RDPxlPackageFireware</key><string>" + firmware + "</string></dict></plist>");
                }
                using (StreamWriter app = new StreamWriter(zip.CreateEntry("Pad.app/Pad").Open()))
                {
                    app.Write("program");
                }
            }
            return file;
        }

        private bool Run(string method, string package)
        {
            using (Form form = (Form)Activator.CreateInstance(typeof(PkgInstaller.InstallForm)))
            {
                // The device is set before the method is invoked, so the install talks to the
                // fixture's device.
                form.GetType().GetField("ndMobile", Inside).SetValue(form, phone.Device);
                return (bool)form.GetType().GetMethod(method, Inside).Invoke(form, new object[] { package });
            }
        }

        /// <summary>Runs the installer program as the registered file types do, and waits for it to end.</summary>
        private static void Program(string action, string package)
        {
            // Both paths are quoted so that spaces survive. UseShellExecute is false so that mono
            // itself is started as the executable.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PkgInstaller.exe") + "\" " + action + " \"" + package + "\"") { UseShellExecute = false }))
            {
                // The program gets 30 seconds. A hung run is killed before the assert fails, so it
                // does not outlive the test.
                bool ended = program.WaitForExit(30000);
                if (!ended)
                {
                    program.Kill();
                }
                Assert.True(ended);
            }
        }

        [Fact]
        public void APxlIsUploadedPickedUpAndTheHomeScreenRefreshed()
        {
            // The log only grows. Substring(log.Length) later yields just the lines this install
            // and uninstall added.
            string log = phone.Log;
            string package = Package("3.0,3.1");
            Program("/install", package);
            // The upload is checked only by size. The dropoff copy must be exactly as long as the
            // package built above.
            Assert.Equal(new FileInfo(package).Length, new FileInfo(phone.Local("/private/var/root/Media/PXL/Dropoff/ndapp.pxl")).Length);
            string added = phone.Log.Substring(log.Length);
            Assert.Contains("pickup /private/var/root/Media/PXL/Dropoff/PxlPickup", added);
            Assert.Contains("<string>install</string>", added);
            Assert.Contains("notifysb 60", added);

            Program("/uninstall", package);
            Assert.Contains("<string>com.example.pad</string>", phone.Log.Substring(log.Length));

            // Installing again over a copy that Installer lists (LocalPackages.plist, binary)
            // first asks Installer to remove it.
            string local = phone.Local("/private/var/mobile/Library/Installer/LocalPackages.plist");
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            // The installer now finds a binary LocalPackages.plist at the path it reads. The log
            // is snapshotted again, so the next check sees only the reinstall.
            File.WriteAllBytes(local, Convert.FromBase64String("YnBsaXN0MDChAV8QD2NvbS5leGFtcGxlLnBhZAgKAAAAAAAAAQEAAAAAAAAAAgAAAAAAAAAAAAAAAAAAABw="));
            log = phone.Log;
            Program("/install", package);
            // The list file is removed before the assert, so it is gone even if the check fails.
            File.Delete(local);
            Assert.Contains("pickup /private/var/root/Media/ndDaemon/installer/dropoff.plist: com.example.pad", phone.Log.Substring(log.Length));
        }

        [Fact]
        public void AnotherFirmwareAsksAndNoStopsTheInstall()
        {
            string log = phone.Log;
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.No))
            {
                // The device reports version 3.1, and the package allows only 2.0. Answering No to
                // the single message box must make InstallPxl return false.
                Assert.False(Run("InstallPxl", Package("2.0")));
                Assert.Single(dialogs.Seen);
            }
            // Nothing may have been handed to the phone after the refusal.
            Assert.DoesNotContain("pickup", phone.Log.Substring(log.Length));
        }

        [Fact]
        public void ADebIsInstalledFromFirmware2On()
        {
            string deb = Path.GetTempFileName() + ".deb";
            // The file holds only the eight-byte ar archive signature. That is enough for the
            // upload and pickup to be checked.
            File.WriteAllText(deb, "!<arch>\n");
            string log = phone.Log;
            Assert.True(Run("InstallDeb", deb));
            Assert.Contains("pickup /private/var/root/Media/ndDaemon/deb/debpickup: install\tndapp.deb", phone.Log.Substring(log.Length));

            string ini = Path.Combine(phone.Folder, "device.ini");
            string device = File.ReadAllText(ini);
            // The device version drops from 3.1 to 1.1.3. InstallDeb must show one message box,
            // return false and add nothing to the log.
            File.WriteAllText(ini, device.Replace("Version=3.1", "Version=1.1.3"));
            try
            {
                log = phone.Log;
                using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK))
                {
                    Assert.False(Run("InstallDeb", deb));
                    Assert.Single(dialogs.Seen);
                }
                Assert.Equal(log, phone.Log);
            }
            finally
            {
                // The original device.ini is restored even when an assert fails, so later tests
                // again see version 3.1.
                File.WriteAllText(ini, device);
            }
        }

        [Fact]
        public void RegisterAndClearTheFileTypes()
        {
            using (Form form = (Form)Activator.CreateInstance(typeof(PkgInstaller.InstallForm)))
            {
                form.GetType().GetMethod("RegisterPxlFile", Inside).Invoke(form, new object[] { false });
                using (RegistryKey command = Registry.ClassesRoot.OpenSubKey("PxlPackage File\\shell\\install\\command"))
                {
                    // The command line a double click makes, split into arguments as Windows does.
                    string line = ((string)command.GetValue("")).Replace("%1", "/tmp/My Packages/NotePad.pxl");
                    // The pattern takes a quoted run or a run of non-spaces as one argument and
                    // strips the quotes. "/tmp/My Packages/NotePad.pxl" stays whole only if the
                    // command quotes %1. Skip(1) drops the program path.
                    string[] args = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
                    Assert.Equal(new[] { "/install", "/tmp/My Packages/NotePad.pxl" }, args.Skip(1));
                }
                Assert.Equal("DebPackage File", Registry.ClassesRoot.OpenSubKey(".deb").GetValue(""));
                // Clearing must remove the PxlPackage File class and both the .deb and .pxl
                // extension keys that registration created.
                form.GetType().GetMethod("ClearRegisterPxlFile", Inside).Invoke(form, null);
                Assert.Null(Registry.ClassesRoot.OpenSubKey("PxlPackage File"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(".deb"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(".pxl"));
            }
        }
    }
}
