/*
 * Builds a fixed-size dialog in code and fills it in when it loads, from the package path given as
 * the second command-line argument. The size comes from the file on disk. For a .deb the label
 * shows only the file name and size. For any other package, PxlPkg.plist is unzipped into
 * g_OutputPath and its name, version and description keys fill the label. The package's own icon
 * replaces the link icon only when the plist names one, the name passes
 * InstallForm.IsInsideOutputPath and unzipping it succeeds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PriviZo.SDK.Utility;

namespace PkgInstaller
{
    /// <summary>
    /// "/view PACKAGE": shows a package's name, version, description, size and icon, read from
    /// the PxlPkg.plist inside a .pxl; a .deb shows its file name and size.
    /// </summary>
    public class PkgInfoForm : Form
    {
        private readonly PictureBox pic_icon = new PictureBox();
        private readonly Label lbl_Info = new Label();
        private readonly Button btnOK = new Button();

        public PkgInfoForm()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PkgInfoForm));
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.ClientSize = new Size(420, 170);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            pic_icon.SetBounds(16, 16, 57, 57);
            pic_icon.SizeMode = PictureBoxSizeMode.Zoom;
            lbl_Info.SetBounds(90, 16, 314, 100);
            btnOK.SetBounds(329, 130, 75, 26);
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Click += delegate { Close(); };
            this.Controls.AddRange(new Control[] { pic_icon, lbl_Info, btnOK });
            this.AcceptButton = btnOK;
            this.Load += PkgInfoForm_Load;
        }

        private void PkgInfoForm_Load(object sender, EventArgs e)
        {
            this.Text = Language.GetString("Install.Label.CheckMessage");
            btnOK.Text = Language.GetString("Common.Button.OK");
            pic_icon.Image = My.Resources.Resources.LinkIcon;
            // With fewer than two arguments, the dialog keeps its localized title, button text and
            // link icon, and the label stays empty.
            if (My.MyProject.Application.CommandLineArgs.Count < 2)
            {
                return;
            }
            string package = My.MyProject.Application.CommandLineArgs[1].Trim();
            // FileInfo.Length throws if the path does not exist, so the size is read before either
            // branch is taken.
            string size = Common2.FormatFileSize(new FileInfo(package).Length);
            if (PublicModule.GetSoftType(package) == enmSoftType.deb)
            {
                lbl_Info.Text = string.Format(Language.GetString("PkgInstaller.SoftName"), Path.GetFileName(package), size);
                return;
            }

            // Concatenation needs g_OutputPath to end with a separator, and the unzip below must
            // write the plist there before it is read.
            string plistfile = PublicModule.g_OutputPath + "PxlPkg.plist";
            Common2.unzip(package, "PxlPkg.plist", PublicModule.g_OutputPath);
            string strProfile = File.ReadAllText(plistfile, Common.CheckEncoding(plistfile));
            lbl_Info.Text = string.Format(Language.GetString("PkgInstaller.PkgInfo"), Common.SearchXmlByKey(strProfile, "RDPxlPackageName"), Common.SearchXmlByKey(strProfile, "RDPxlPackageVersion"), Common.SearchXmlByKey(strProfile, "RDPxlPackageDesc"), size);
            string icon = Common.SearchXmlByKey(strProfile, "RDPxlPackageIcon");
            // The conditions short-circuit: an empty icon key stops at once, and a name that fails
            // IsInsideOutputPath is never extracted or loaded.
            if (icon.Length > 0 && InstallForm.IsInsideOutputPath(icon) && Common2.unzip(package, icon, PublicModule.g_OutputPath))
            {
                pic_icon.Image = iPhonePNG.ImageFromFile(PublicModule.g_OutputPath + icon);
            }
        }
    }
}
