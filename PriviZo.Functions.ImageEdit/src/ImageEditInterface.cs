using System;
using System.Drawing;
using System.Windows.Forms;
using PriviZo.Mobile.iPhone;
using PriviZo.SDK.Utility;
using PriviZo.Windows.Forms;

namespace PriviZo.Functions.ImageEdit
{
    /// <summary>What the editor is opened for.</summary>
    public enum EditStyle
    {
        /// <summary>The picture comes back as edited.</summary>
        OnlyEdit,
        /// <summary>The picture comes back at the phone's wallpaper size, 320x480.</summary>
        WallpaperResize
    }

    /// <summary>
    /// The picture editor: a dialog showing the picture, where it can be turned; OK gives the
    /// result, Cancel leaves IsImageChange false and gives the picture back unchanged.
    /// </summary>
    public class ImageEditInterface
    {
        /// <summary>The phone's screen, the size of a wallpaper.</summary>
        public static readonly Size WallpaperSize = new Size(320, 480);

        /// <summary>Whether the last ShowEditForm ended with OK.</summary>
        public bool IsImageChange { get; private set; }

        public Image ShowEditForm(IWin32Window owner, iPhoneInterface iphone, ResourceInterface resource, EditStyle style, string imagePath)
        {
            return ShowEditForm(owner, iphone, resource, Common.GetImageFormFile(imagePath), style);
        }

        public Image ShowEditForm(IWin32Window owner, iPhoneInterface iphone, ResourceInterface resource, Image image, EditStyle style)
        {
            IsImageChange = false;
            using (ImageEditForm form = new ImageEditForm(image, resource))
            {
                if (form.ShowDialog(owner) != DialogResult.OK)
                {
                    return image;
                }
                IsImageChange = true;
                Image edited = form.Edited;
                if (style != EditStyle.WallpaperResize)
                {
                    return edited;
                }
                Image resized = Common.MakeThumbnail(edited, WallpaperSize.Width, WallpaperSize.Height, false);
                edited.Dispose();
                return resized;
            }
        }
    }

    /// <summary>
    /// The editor's window: the picture, buttons to turn it left or right, OK and Cancel.
    /// </summary>
    internal class ImageEditForm : Form
    {
        private readonly PictureBox picture = new PictureBox();

        public ImageEditForm(Image image, ResourceInterface resource)
        {
            Edited = new Bitmap(image);
            Text = resource.Language.GetString("Common.Button.Edit");
            ClientSize = new Size(360, 560);
            StartPosition = FormStartPosition.CenterParent;
            picture.SetBounds(20, 12, 320, 480);
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            picture.Image = Edited;
            Button left = new Button { Text = "<", Bounds = new Rectangle(20, 510, 40, 28) };
            Button right = new Button { Text = ">", Bounds = new Rectangle(66, 510, 40, 28) };
            Button ok = new Button { Text = resource.Language.GetString("Common.Button.OK"), Bounds = new Rectangle(180, 510, 75, 28), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = resource.Language.GetString("Common.Button.Cancel"), Bounds = new Rectangle(265, 510, 75, 28), DialogResult = DialogResult.Cancel };
            left.Click += delegate { Turn(RotateFlipType.Rotate270FlipNone); };
            right.Click += delegate { Turn(RotateFlipType.Rotate90FlipNone); };
            Controls.AddRange(new Control[] { picture, left, right, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The picture as edited.</summary>
        public Image Edited { get; private set; }

        private void Turn(RotateFlipType turn)
        {
            Edited.RotateFlip(turn);
            picture.Image = Edited;
            picture.Invalidate();
        }
    }
}
