using System;
using System.IO;
using PriviZo.Mobile.iPhone;
using Xunit;

// WinForms and GDI+ under Mono are not safe to use from several threads at once: the test classes run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// One phone folder (firmware 3.1) for the whole run, named by PRIVIZO_IPHONE as the stand-in reads it.
    /// </summary>
    public class Phone
    {
        public readonly string Folder;
        public readonly iPhoneInterface Device;

        public Phone()
        {
            Folder = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "device.ini"), "[Device]\nSerial=" + Guid.NewGuid().ToString("N") + "\nVersion=3.1\n");
            Environment.SetEnvironmentVariable("PRIVIZO_IPHONE", Folder);
            Device = new iPhoneInterface();
        }

        /// <summary>The local file of a phone path.</summary>
        public string Local(string phonePath)
        {
            return Path.Combine(Folder, phonePath.TrimStart('/'));
        }

        public string Log
        {
            get { string file = Path.Combine(Folder, "device.log"); return File.Exists(file) ? File.ReadAllText(file) : string.Empty; }
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
    }
}
