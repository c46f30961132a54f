/*
 * Sets the wallpaper of a connected phone from an image and describes that function to the host
 * through the overridden properties. setWallpaper accepts an image of about 320x480 as it is, and
 * sends any other image through an edit form first. It saves the image as a PNG plus a 75x75
 * thumbnail in the temp folder and copies both to the phone's wallpaper folder. If the user
 * confirms, it writes a JPEG copy over the lock background, updates a settings file on the phone
 * with the time and the image hash, and restarts the phone.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using PriviZo;
using PriviZo.Functions;
using PriviZo.SDK;
using PriviZo.SDK.Utility;
using PriviZo.Mobile;
using PriviZo.Windows.Forms;

using PriviZo.Functions.ImageEdit;

namespace PriviZo.Functions.Wallpaper
{
    internal class Wallpaper_Entry : ndFunInterface
    {
        /// <summary>
        /// Device-side path of the settings file. setWallpaper downloads it, edits it and uploads
        /// it again.
        /// </summary>
        private string strRingWallerSettingPath = "/var/mobile/Library/Preferences/RingWallerSetting.ini";
        /// <summary>
        /// Stores the phone and resources in inherited fields. setWallpaper later casts ndMobile
        /// back to the iPhone interface.
        /// </summary>
        public Wallpaper_Entry(PriviZo.Mobile.iPhone.iPhoneInterface iphone, ResourceInterface iResource)
        {
            ndMobile = iphone;
            ndResource = iResource;
        }

        protected override Type TargetForm
        {
            get { return typeof(Wallpaper); }
        }

        public override Image FunctionIcon
        {
            get { return Properties.Resources.icon_Wallpaper; }
        }

        public override string FunctionInfo
        {
            get { return "Wallpaper.Info"; }
        }

        public override string FunctionText
        {
            get { return "Wallpaper.Text"; }
        }

        /// <summary>
        /// Relative paths of the libraries this function needs. The second one supplies the
        /// ImageEditInterface used for resizing.
        /// </summary>
        public override string[] DependDlls
        {
            get
            {
                return new string[] { @"Dlls\Wallpaper.dll", @"Dlls\ImageEdit.dll" };
            }
        }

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

        public override bool CheckiPhoneConnected
        {
            get { return true; }
        }
        /// <summary>
        ///     设置壁纸.
        /// </summary>
        /// <param name="imgWallpaper">壁纸.</param>
        public bool setWallpaper(IWin32Window parentForm, Image imgWallpaper)
        {
            // The cast assumes the constructor's iphone argument is still in ndMobile.
            PriviZo.Mobile.iPhone.iPhoneInterface iphone = (PriviZo.Mobile.iPhone.iPhoneInterface)ndMobile;

            bool isSelected = false;

            // The bounds are strict, so only widths 316–324 and heights 476–484 skip editing. A
            // 320x480 image passes, while a 325x480 image goes to the editor.
            if (imgWallpaper.Width > 315 &&
                imgWallpaper.Width < 325 &&
                imgWallpaper.Height < 485 &&
                imgWallpaper.Height > 475)
            {
                isSelected = true;
            }
            else
            {
                ImageEditInterface ieInterface = new ImageEditInterface();
                // The editor's returned image replaces the caller's one, and that returned image
                // is the one disposed at every exit below.
                imgWallpaper = ieInterface.ShowEditForm(parentForm,
                                                                iphone,
                                                                ndResource,
                                                                imgWallpaper,
                                                                EditStyle.WallpaperResize);

                // When IsImageChange is false, isSelected stays false, so the method disposes the
                // image and returns false without uploading.
                if (ieInterface.IsImageChange)
                {
                    isSelected = true;
                }
            }

            if (isSelected)
            {
                // The phone may have disconnected while the edit form was open.
                if (iphone.IsConnected)
                {
                    //生成文件名、缩略图文件名
                    string tempFileName = System.Guid.NewGuid().ToString();
                    // A fresh GUID name keeps each upload from overwriting an earlier wallpaper.
                    // The thumbnail shares the GUID with a ".thumbnail.png" suffix.
                    string thumbnailFileName = tempFileName + ".thumbnail.png";
                    tempFileName += ".png";

                    //创建缩略图文件
                    Folder.CheckFolder();
                    Common2.GetThumbnail(imgWallpaper, new Size(75, 75), (Folder.TempFolder + thumbnailFileName));
                    //创建原始图片文件
                    imgWallpaper.Save((Folder.TempFolder + tempFileName), System.Drawing.Imaging.ImageFormat.Png);

                    //拷贝文件.
                    ndWaitForm upForm = new ndWaitForm();
                    upForm.ShowAndSetText(ndResource.Language.GetString("Wallpaper.Message.UploadWallpaper"));
                    // Pumps pending messages so the wait form is painted before the blocking
                    // copies start.
                    Application.DoEvents();

                    // Each copy runs only if the local file was written, so a failed save skips
                    // that upload instead of throwing here.
                    if (File.Exists(Folder.TempFolder + tempFileName))
                    {
                        iphone.CopyToPhone(Folder.TempFolder + tempFileName, iphone.CommonPath.Wallpaper_Folder + "/" + tempFileName);
                    }

                    if (File.Exists(Folder.TempFolder + thumbnailFileName))
                    {
                        iphone.CopyToPhone(Folder.TempFolder + thumbnailFileName, iphone.CommonPath.Wallpaper_Folder + "/" + thumbnailFileName);
                    }

                    upForm.Close();

                    //替换壁纸.

                    if (MessageBox.Show(parentForm, ndResource.Language.GetString("Wallpaper.Message.SetWallpaperSuccess"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        string lockFolder = iphone.CommonPath.LockBackground_Folder;
                        // Removes any existing lock background before the new JPEG is copied to
                        // the same name.
                        if (iphone.Exists(lockFolder + "/LockBackground.jpg"))
                        {
                            iphone.DeleteFile(lockFolder + "/LockBackground.jpg");
                        }

                        //基于iOS系统的"苹果核心图像模块"限制，锁定屏幕只能显示jpeg格式的壁纸.
                        try
                        {
                            // Converts from the PNG saved above, not from the in-memory image, so
                            // the lock screen gets the same pixels as the uploaded wallpaper.
                            ImageManage.ConvertPngToJPG(Folder.TempFolder + tempFileName, Folder.TempFolder + "LockBackground.jpg");
                            iphone.CopyToPhone(Folder.TempFolder + "LockBackground.jpg", lockFolder + "/LockBackground.jpg");

                            #region 修改iOS5.0以上系统修改锁屏壁纸权限无效问题
                            // The chown step only runs when VersionNumber is at least 113. Below
                            // that, the copied file is left as it is.
                            if (iphone.VersionNumber >= 113)
                            {
                                // Chown receives a single string made of the path, a tab, an owner
                                // value and CRLF.
                                string result = lockFolder + @"/LockBackground.jpg" + "\t501\r\n";
                                iphone.Chown(result);
                            }
                            #endregion

                            //修改壁纸设置时间，使更改后的壁纸立即生效.
                            try
                            {
                                //获取壁纸MD5
                                string wallerHash = String.Empty;
                                // Hashes the local JPEG copy, which should match the bytes just
                                // sent to the phone.
                                using (System.IO.FileStream hashFs = new System.IO.FileStream(Folder.TempFolder + "LockBackground.jpg", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
                                {
                                    var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                                    byte[] hash = md5.ComputeHash(hashFs);
                                    // MD5 gives 16 bytes, which Base64 encodes as 24 characters.
                                    // This value is stored under WallerHash.
                                    wallerHash = Convert.ToBase64String(hash);
                                }


                                if (iphone.IsConnected)
                                {
                                    // A scratch copy in the system temp directory. It is deleted
                                    // first so a file left by an earlier run is never edited and
                                    // uploaded.
                                    string localSetPath = System.IO.Path.GetTempPath().TrimEnd('\\') + "\\RingWallerSetting.ini";
                                    if (File.Exists(localSetPath))
                                    {
                                        System.IO.File.Delete(localSetPath);
                                    }
                                    if (iphone.Exists(strRingWallerSettingPath))
                                    {
                                        // If the download fails, nothing is written and the
                                        // settings file on the phone stays unchanged.
                                        if (iphone.DownFromPhone(strRingWallerSettingPath, localSetPath))
                                        {
                                            string setConfig = string.Empty;
                                            using (StreamReader sr = new StreamReader(localSetPath))
                                            {
                                                setConfig = sr.ReadToEnd();
                                                // Converts to LF first and then back to CRLF, so
                                                // mixed endings all become CRLF without doubling the
                                                // CR. For example, "a\r\nb\nc" becomes "a\nb\nc",
                                                // then "a\r\nb\r\nc".
                                                setConfig = setConfig.Replace("\r\n", "\n");
                                                setConfig = setConfig.Replace("\n", "\r\n");
                                            }

                                            using (StreamWriter sw = new StreamWriter(localSetPath))
                                            {
                                                sw.Write(setConfig);
                                            }

                                            // The keys are set only after the normalized text is
                                            // written back, so the INI edit works on CRLF lines.
                                            // Existing keys keep their other sections.
                                            IniClass.SetIniSectionKey("Info", "WallerSetTime", DateTime.Now.ToString(), localSetPath);
                                            IniClass.SetIniSectionKey("Info", "WallerHash", wallerHash, localSetPath);
                                            iphone.CopyToPhone(localSetPath, strRingWallerSettingPath);
                                        }
                                    }
                                    else
                                    {
                                        // When the phone has no settings file, a new local file is
                                        // built from just these two keys.
                                        IniClass.SetIniSectionKey("Info", "WallerSetTime", DateTime.Now.ToString(), localSetPath);
                                        IniClass.SetIniSectionKey("Info", "WallerHash", wallerHash, localSetPath);
                                        iphone.CopyToPhone(localSetPath, strRingWallerSettingPath);
                                    }
                                }
                            }
                            catch
                            {
                            }
                            //强制重启手机以生效.
                            iphone.Restart();
                            MessageBox.Show(parentForm, ndResource.Language.GetString("Common.Message.SetSuccess"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        catch
                        {
                            // Any exception from the conversion, the lock-screen copy, the chown
                            // call or the restart ends up here and shows the failure message.
                            MessageBox.Show(parentForm, ndResource.Language.GetString("Common.Message.SetFailure"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                else
                {
                    imgWallpaper.Dispose();
                    return false;
                }
                // The method returns true whenever the upload step was reached, even if the user
                // answered No or applying the wallpaper failed.
                imgWallpaper.Dispose();
                return true;
            }
            // This is reached only when the image was neither within range nor changed in the
            // editor.
            imgWallpaper.Dispose();
            return false;
        }
    }
}
