/*
 * Dialog that collects an album name and one of three access levels. The static ShowDialog builds
 * the form, shows it modally, reads the name and accessType back, disposes it and returns the
 * dialog result. SetInterface swaps the designer's "#" placeholder texts for localized strings.
 * Only btn_Ok_Click can turn the result into OK, after it checks the name and maps the checked
 * radio button to 1, 2 or 3.
 */
using System;
using System.Text;
using PriviZo.Windows.Forms;
using System.Windows.Forms;

namespace PriviZo.Functions.NetCommunity
{
    public partial class CreateWebAlbumForm : PriviZo.Windows.Forms.ndGuiBaseForm
    {
        /// <summary>
        /// Starts at 3 to match rBtn3, which the designer checks, so a cancelled dialog still
        /// reports 3.
        /// </summary>
        private int accessType = 3;

        public CreateWebAlbumForm(ResourceInterface iResource)
        {
            ndResource = iResource;

            InitializeComponent();

            // Any close that does not pass through btn_Ok_Click reports Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        protected override void SetInterface()
        {
            base.SetInterface();
            this.Text = ndResource.Language.GetString("Photos.Form.CreateWebAlbum");
            lblName.Text = ndResource.Language.GetString("Photos.Label.iPhonePic");
            this.gboxSetting.Text = ndResource.Language.GetString("Photos.Label.WebPic");
            this.rBtn1.Text = ndResource.Language.GetString("Photos.Button.All");
            this.rBtn2.Text = ndResource.Language.GetString("Photos.Button.Friend");
            this.rBtn3.Text = ndResource.Language.GetString("Photos.Button.Private");

            this.btn_Ok.ndText = ndResource.Language.GetString("Common.Button.OK");
            this.btn_exit.ndText = ndResource.Language.GetString("Common.Button.Exit");
        }

        public static DialogResult ShowDialog(IWin32Window owner, ResourceInterface iResource, out string albumName, out int accessType)
        {
            CreateWebAlbumForm form = new CreateWebAlbumForm(iResource);

            DialogResult result = form.ShowDialog(owner);
            // The name and access type are copied out before Dispose even on Cancel, so callers
            // must check the result first.
            albumName = form.txtAlbumName.Text;
            accessType = form.accessType;
            form.Dispose();

            return result;
        }

        private void btn_Ok_Click(object sender, EventArgs e)
        {
            // Trim rejects a name that is only spaces, such as "   ", and the dialog stays open.
            if (this.txtAlbumName.Text.Trim() == string.Empty)
            {
                MessageBox.Show(ndResource.Language.GetString("Photos.Message.AlbumNameIsEmpty"),
                    ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The three buttons share gboxSetting, so only one is checked: All maps to 1, Friend
            // to 2 and Private to 3.
            if (this.rBtn1.Checked)
            {
                accessType = 1;
            }
            else if (this.rBtn2.Checked)
            {
                accessType = 2;
            }
            else if (this.rBtn3.Checked)
            {
                accessType = 3;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
