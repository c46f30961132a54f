/*
 * Runs a small always-on-top window that installs or uninstalls a pxl or deb package on a
 * connected iPhone, and can also register or clear the Windows shell associations for those file
 * types. Load creates the device interface, but only when command-line arguments are present. Its
 * connect event is moved onto the UI thread, and iPhone_Connect then picks an install or uninstall
 * routine from the arguments. Each routine uploads a package or request file to a fixed drop-off
 * path on the phone. It then polls until that file disappears or a time limit passes, keeping the
 * UI alive with DoEvents. The shared cancel flag, the Cancel button's Enabled state and the reused
 * local temp.plist link these steps, so the order inside each routine matters.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Drawing;
using PriviZo.Mobile.iPhone;
using PriviZo.SDK.Utility;
using static PriviZo.SDK.Utility.FunctionClass;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
namespace PkgInstaller
{
    /// <summary>
    /// One form holds the single device connection in ndMobile and the cancel flag in
    /// m_CancelInstall, and every routine below reads both. The local files PxlPkg.plist and
    /// temp.plist under PublicModule.g_OutputPath are overwritten by each routine in turn, so the
    /// routines are meant to run one after another on the UI thread, never side by side.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class InstallForm : Form
    {
        #region 初始化
        //Form 重写处置以清理组件列表。
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, and with it the Timer created in it, only on an
            // explicit dispose. The base call must still run on both paths.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //扩展性压缩包
        private string m_PXL_PxlPickup = "/private/var/root/Media/PXL/Dropoff/PxlPickup";
        /// <summary>
        /// Each pxl upload lands under this one fixed name, whatever the local file is called. The
        /// pickup path above receives the request plist that refers to it, and the code treats that
        /// pickup file vanishing as the end of the operation.
        /// </summary>
        private string m_PXL_AppPxl = "/private/var/root/Media/PXL/Dropoff/ndapp.pxl";
        /// <summary>
        /// UnInstallInstaller drops the package identifier here and waits for it to vanish.
        /// Meanwhile it answers prompts that appear at the message path below by writing a matching
        /// ".done" file.
        /// </summary>
        private string m_ndInstallerPickup = "/private/var/root/Media/ndDaemon/installer/dropoff.plist";
        private string m_ndInstallerMessage = "/private/var/root/Media/ndDaemon/installer/message";
        /// <summary>
        /// Written unquoted in front of each registered shell command, while the "%1" argument is
        /// quoted. The first token of the command is therefore this path exactly as the process was
        /// started.
        /// </summary>
        private string m_AppPath = Application.ExecutablePath;
        //注册扩展性压缩包
        [DllImport("shell32.dll", EntryPoint = "SHChangeNotify", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern void SHChangeNotify(int wEventId, int uFlags, int dwItem1, int dwItem2);
        /// <summary>
        /// SHChangeNotify is called with these two values after the registry edits, so that
        /// Explorer picks up the new or removed associations without a restart.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x8000000;
        private const int SHCNF_FLUSHNOWAIT = 0x2000;

        /// <summary>
        /// Set only by the Cancel button dialog, and cleared again if the user answers No. The
        /// install routines read it before the wait loop and at their end, and progressCallback
        /// passes it on to stop an upload in progress.
        /// </summary>
        private bool m_CancelInstall = false;

        /// <summary>
        /// Stays null when the program starts with no arguments. In that case no connect event ever
        /// fires, and the routines below, which mostly use it without a null check, are never
        /// reached.
        /// </summary>
        private iPhoneInterface ndMobile = null;
        /// <summary>
        /// The deb folder is created on the phone on first use. The package is always uploaded as
        /// ndapp.deb, and the request file debpickup names that file.
        /// </summary>
        private string m_ndDebPath = "/private/var/root/Media/ndDaemon/deb/"; //deb 安装文件夹
        private string m_ndDeb_AppDeb = "/private/var/root/Media/ndDaemon/deb/ndapp.deb"; //deb 文件
        private string m_ndDeb_Install = "/private/var/root/Media/ndDaemon/deb/debpickup"; //安装文件标记
        /// <summary>
        /// A leftover fail marker beside the pickup file makes InstallDeb report failure even when
        /// the pickup file is gone.
        /// </summary>
        private string m_ndDeb_InstallFail = "/private/var/root/Media/ndDaemon/deb/debpickup.f";

        /// <summary>
        /// The event handlers are attached before InitializeComponent. The controls' own handlers
        /// are wired later by the property setters as InitializeComponent assigns each control.
        /// </summary>
        public InstallForm()
        {
            FormClosing += InstallForm_FormClosing;
            Load += InstallForm_Load;
            InitializeComponent();

        }
        //NOTE: 以下过程是 Windows 窗体设计器所必需的
        //可使用 Windows 窗体设计器修改它。
        //不要使用代码编辑器修改它。
        private System.Windows.Forms.Label _lbl_Status;
        /// <summary>
        /// The getter and setter pairs below follow one pattern: a backing field, plus a
        /// synchronized setter. Only the button and the timer do extra work in their setters.
        /// </summary>
        internal virtual System.Windows.Forms.Label lbl_Status
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _lbl_Status; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set { _lbl_Status = value; }
        }
        private System.Windows.Forms.PictureBox _pic_icon;
        internal virtual System.Windows.Forms.PictureBox pic_icon
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _pic_icon; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set { _pic_icon = value; }
        }
        private System.Windows.Forms.Button _btnCancel;
        internal virtual System.Windows.Forms.Button btnCancel
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnCancel; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Assigning a new button unhooks the Click handler from the old one and hooks it
                // to the new one, so the handler is never attached twice and never left on a
                // replaced control.
                if (_btnCancel != null)
                {
                    _btnCancel.Click -= btnCancel_Click;
                }
                _btnCancel = value;
                if (_btnCancel != null)
                {
                    _btnCancel.Click += btnCancel_Click;
                }
            }
        }
        private System.Windows.Forms.Panel _Panel1;
        internal virtual System.Windows.Forms.Panel Panel1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _Panel1; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set { _Panel1 = value; }
        }
        private System.Windows.Forms.Label _lbl_Info;
        internal virtual System.Windows.Forms.Label lbl_Info
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _lbl_Info; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set { _lbl_Info = value; }
        }

        /// <summary>
        /// Owns the Timer so that Dispose also stops and frees it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer _Timer1;
        internal virtual System.Windows.Forms.Timer Timer1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _Timer1; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same rewiring as the button setter: Tick moves with whichever Timer instance is
                // assigned.
                if (_Timer1 != null)
                {
                    _Timer1.Tick -= Timer1_Tick;
                }
                _Timer1 = value;
                if (_Timer1 != null)
                {
                    _Timer1.Tick += Timer1_Tick;
                }
            }
        }
        private System.Windows.Forms.PictureBox _pic_ActiveSync;
        internal virtual System.Windows.Forms.PictureBox pic_ActiveSync
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _pic_ActiveSync; }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set { _pic_ActiveSync = value; }
        }

        /// <summary>
        /// The "#"-prefixed texts set here are only design-time placeholders. InstallForm_Load
        /// replaces the title, both labels and the button text with strings from Language before
        /// the form is shown.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallForm));
            this.lbl_Status = new System.Windows.Forms.Label();
            this.pic_icon = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.lbl_Info = new System.Windows.Forms.Label();
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.pic_ActiveSync = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)this.pic_icon).BeginInit();
            this.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pic_ActiveSync).BeginInit();
            this.SuspendLayout();
            //
            //lbl_Status
            //
            this.lbl_Status.AutoSize = true;
            this.lbl_Status.Location = new System.Drawing.Point(24, 174);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(125, 12);
            this.lbl_Status.TabIndex = 1;
            this.lbl_Status.Text = "#正在查找 iPhone ...";
            //
            //pic_icon
            //
            this.pic_icon.Image = global::PkgInstaller.My.Resources.Resources.LinkIcon;
            this.pic_icon.Location = new System.Drawing.Point(15, 17);
            this.pic_icon.Name = "pic_icon";
            this.pic_icon.Size = new System.Drawing.Size(70, 70);
            this.pic_icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pic_icon.TabIndex = 2;
            this.pic_icon.TabStop = false;
            //
            //btnCancel
            //
            this.btnCancel.BackColor = SystemColors.Control;
            this.btnCancel.Location = new System.Drawing.Point(287, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "#取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = false;
            //
            //Panel1
            //
            this.Panel1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.Panel1.BackColor = Color.White;
            this.Panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Panel1.Controls.Add(this.lbl_Info);
            this.Panel1.Controls.Add(this.pic_icon);
            this.Panel1.Location = new System.Drawing.Point(-3, -3);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(391, 160);
            this.Panel1.TabIndex = 4;
            //
            //lbl_Info
            //
            this.lbl_Info.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.lbl_Info.Location = new System.Drawing.Point(96, 19);
            this.lbl_Info.Name = "lbl_Info";
            this.lbl_Info.Size = new System.Drawing.Size(279, 129);
            this.lbl_Info.TabIndex = 3;
            this.lbl_Info.Text = "#正在获取软件信息 ...\r\n";
            //
            //pic_ActiveSync
            //
            this.pic_ActiveSync.Location = new System.Drawing.Point(5, 171);
            this.pic_ActiveSync.Name = "pic_ActiveSync";
            this.pic_ActiveSync.Size = new System.Drawing.Size(18, 18);
            this.pic_ActiveSync.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pic_ActiveSync.TabIndex = 5;
            this.pic_ActiveSync.TabStop = false;
            //
            //InstallForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(384, 205);
            this.Controls.Add(this.pic_ActiveSync);
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.lbl_Status);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "InstallForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "#添加删除软件";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)this.pic_icon).EndInit();
            this.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.pic_ActiveSync).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Matches the handler signature so that BeginInvoke can carry sender and args across to
        /// the UI thread.
        /// </summary>
        private delegate void iPhone_ConnectDelegate(object sender, NotificationMessage args);
        private void iPhone_ConnectEvent(object sender, NotificationMessage args)
        {
            // The connect event can be raised off the UI thread, and everything after it touches
            // controls and calls this.Close, so it must run on the thread that owns the form.
            if (this.InvokeRequired)
            {
                iPhone_ConnectDelegate mydelegate = new iPhone_ConnectDelegate(iPhone_Connect);

                // BeginInvoke queues the call and returns at once, leaving the raising thread free
                // while the install runs and calls DoEvents on the UI thread.
                this.BeginInvoke(mydelegate, sender, args);

                return;
            }

            iPhone_Connect(sender, args);
        }

        //过程:检测链接成功后,开始动作
        //iPhone 设备事件
        public void iPhone_Connect(object sender, NotificationMessage args)
        {
            // Only the Connect message starts work. Any other notification, such as a disconnect,
            // is ignored here, and any operation already in its wait loop just runs to its time
            // limit.
            if (args.Message == ConnectNotificationMessage.Connect)
            {
                // Argument 0 is the action, trimmed and lowercased, and argument 1 is the package
                // path, trimmed and kept as given. Install handles Pxl and deb. Uninstall handles
                // Pxl only. Any other type does nothing and the form still closes, as it does when
                // no package path is given.
                if (PkgInstaller.My.MyProject.Application.CommandLineArgs.Count > 1)
                {
                    try
                    {
                        // For example, the shell verb registered below produces arguments like
                        // "/install" and a quoted path. Since the quotes are removed, argument 1
                        // holds the plain path.
                        string file = PkgInstaller.My.MyProject.Application.CommandLineArgs[1].Trim();
                        enmSoftType st = PublicModule.GetSoftType(file);
                        string action = PkgInstaller.My.MyProject.Application.CommandLineArgs[0].Trim().ToLower();
                        if ((action.CompareTo("/install") == 0))
                        {
                            switch (st)
                            {
                                case enmSoftType.Pxl:
                                    InstallPxl(file);
                                    break;
                                case enmSoftType.deb:
                                    InstallDeb(file);
                                    break;
                            }
                        }
                        else if ((action.CompareTo("/uninstall") == 0))
                        {
                            switch (st)
                            {
                                case enmSoftType.Pxl:
                                    UnInstallPxl(file);
                                    break;
                            }
                        }

                        // Close sits inside the try, so a throw from any routine skips it and the
                        // form stays open after the error is logged.
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        // Only logged, with no message box, unlike the errors caught inside the
                        // install routines, which show the exception text.
                        PublicModule.Log(ex.ToString());
                    }
                }
                else
                {
                    this.Close();
                }
            }
        }

        #region 注册pxl文件
        //过程:扩展性压缩包文件注册
        //pxl文件注册
        internal void RegisterPxlFile(bool showMessage)
        {
            // Both file types share the same layout: an extension key naming a class, then the
            // class with a shell key whose default value names the default verb, one key per verb
            // with a command subkey, and a DefaultIcon entry. The menu captions come from Language
            // at the moment of registering, so they stay in the language active then.
            try
            {
                // The old "pxl_auto_file" class is removed. ".pxl" then points to the "PxlPackage
                // File" class, whose view, install and uninstall verbs run this executable with
                // /view, /install or /uninstall and the file as "%1", quoted so that a path with
                // spaces stays one argument. Writing under ClassesRoot can fail without rights, and
                // the catch below reports that.
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(".pxl");
                rk.SetValue("", "PxlPackage File");
                // The old class is first opened only to test whether it exists. It is closed
                // before DeleteSubKeyTree removes it together with all its subkeys.
                rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("pxl_auto_file", true);
                if ((rk != null))
                {
                    rk.Close();
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("pxl_auto_file");
                }
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File");
                rk.SetValue("", Language.GetString("Install.Label.Package"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell");
                rk.SetValue("", Language.GetString("Install.Label.view"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell\\view");
                rk.SetValue("", Language.GetString("Install.Label.CheckMessage"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell\\view\\command");
                rk.SetValue("", m_AppPath + " /view \"%1\"");
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell\\install");
                rk.SetValue("", Language.GetString("Common.Label.Instal"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell\\install\\command");
                rk.SetValue("", m_AppPath + " /install \"%1\"");
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell\\uninstall");
                rk.SetValue("", Language.GetString("Common.Label.UnInstal"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\shell\\uninstall\\command");
                rk.SetValue("", m_AppPath + " /uninstall \"%1\"");
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PxlPackage File\\DefaultIcon");
                // ",0" picks the first icon resource inside this executable as the icon shown for
                // the file type.
                rk.SetValue("", m_AppPath + ",0");



                //deb 文件注册
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(".deb");
                // Deb gets view and install verbs but no uninstall verb, which matches
                // iPhone_Connect handling /uninstall only for pxl.
                rk.SetValue("", "DebPackage File");
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File");
                rk.SetValue("", Language.GetString("Install.Label.Package"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File\\shell");
                rk.SetValue("", Language.GetString("Install.Label.view"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File\\shell\\view");
                rk.SetValue("", Language.GetString("Install.Label.CheckMessage"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File\\shell\\view\\command");
                rk.SetValue("", m_AppPath + " /view \"%1\"");
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File\\shell\\install");
                rk.SetValue("", Language.GetString("Common.Label.Instal"));
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File\\shell\\install\\command");
                rk.SetValue("", m_AppPath + " /install \"%1\"");
                rk = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("DebPackage File\\DefaultIcon");
                rk.SetValue("", m_AppPath + ",0");

                // Only the last key opened is closed here, the DefaultIcon key of the deb class.
                rk.Close();

                // The notification goes out only after every write has succeeded. An exception
                // partway through jumps to the catch without it, leaving whatever keys were
                // already written.
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSHNOWAIT, 0, 0);

                // The success box is optional, while a failure is always shown with the exception
                // text.
                if (showMessage)
                {
                    MessageBox.Show(Language.GetString("Install.Message.SignSuccess"), Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Language.GetString("Common.Message.SignFail") + "\r\n\r\n" + ex.Message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        //过程:清除扩展性压缩包文件注册
        //pxl文件注册清除
        internal void ClearRegisterPxlFile()
        {
            // Keys go from the deepest upward because DeleteSubKey refuses a key that still has
            // subkeys. Passing false means a key that is already missing does not throw, so
            // running this twice or before any registration is harmless.
            try
            {
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell\\view\\command", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell\\view", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell\\uninstall\\command", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell\\uninstall", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell\\install\\command", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell\\install", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\shell", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File\\DefaultIcon", false);

                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File\\shell\\view\\command", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File\\shell\\view", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File\\shell\\install\\command", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File\\shell\\install", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File\\shell", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File\\DefaultIcon", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("DebPackage File", false);


                // The pxl class is removed only at this point, after its own children and the deb
                // chain. The extension keys go last and could still hold class names if a class
                // delete had failed.
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("PxlPackage File", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(".deb", false);
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(".pxl", false);

                // Any exception above lands in the catch and skips this notification as well, so
                // the shell may keep showing the old associations.
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSHNOWAIT, 0, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Language.GetString("Common.Message.CancelFail") + "\r\n\r\n" + ex.Message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion

        //过程:检测ndapp.app 下 chlinfo.ini文件 [参数]
        //pandareader和pandaspace 检测[chlinfo.ini]文件中是否有[chl]设置,如无则添加,如无此文件则新建
        //安装成功后需要2-3分钟让手机重新扫描此文件后渠道ID才能正确
        private void CheckChannelID(string filepath)
        {
            // Local scratch copy in the shared temp folder. It is downloaded from the phone, or
            // built fresh, and then pushed back.
            string localinipath = PriviZo.SDK.Utility.Folder.TempFolder + "chlinfo";
            bool isChangeFile;
            isChangeFile = true;
            string fs_chl = "";
            string newdat = "";
            fs_chl = PriviZo.SDK.Utility.Common.GetChannelID();
            // With no channel ID from Common.GetChannelID there is nothing to write, so the method
            // returns before touching the phone.
            if (fs_chl.Length <= 0)
                return;
            // If the phone is missing or disconnected, isChangeFile stays true and nothing further
            // happens. The flag name reads backwards: false is the state that causes the write.
            if ((ndMobile != null && ndMobile.IsConnected))
            {
                // A missing ini on the phone always leads to a write.
                if (ndMobile.Exists(filepath) == false)
                    isChangeFile = false;
                else
                {
                    try
                    {
                        if (File.Exists(localinipath))
                            File.Delete(localinipath);
                        // The existing ini is rewritten only when its main/chl key equals "0" as a
                        // string. If the download fails, or the key holds any other value, the
                        // phone's file is left alone.
                        if (ndMobile.DownFromPhone(filepath, localinipath) == true)
                        {
                            if (Operators.ConditionalCompareObjectEqual(
                                PriviZo.SDK.Utility.IniClass
                                .GetIniSectionKey("main", "chl", localinipath), "0", false))
                                isChangeFile = false;
                        }

                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            // This block runs when the phone file was missing or its chl was "0". Download errors
            // above are swallowed, so a failed download simply leaves the flag true.
            if (isChangeFile == false)//需要改动文件
            {
                try
                {
                    // The local copy is deleted before writing, so the ini sent to the phone holds
                    // only the main/chl entry, and any other settings from the downloaded copy are
                    // dropped.
                    if (File.Exists(localinipath))
                        File.Delete(localinipath);
                    // The value gets a trailing CRLF appended, so the stored chl text ends with a
                    // line break.
                    IniClass.SetIniSectionKey("main", "chl", fs_chl + "\r\n", localinipath);
                    if (ndMobile.CopyToPhone(localinipath, filepath))
                    {
                        // Permissions are set and the local copy is removed only when the upload
                        // succeeded. Otherwise the scratch file stays for the next call to delete.
                        ndMobile.SetAttribute("0", filepath, "775", ref newdat);
                        File.Delete(localinipath);
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }

        //过程:检查 ndcs.app 下 CSInfo 文件 [参数]
        //是否存在此文件,如不存在则新建,并设为777属性
        private void CheckCallShowChannelID(string filepath)
        {
            // Unlike the ini case, an existing CSInfo file is never read or changed. The file is
            // created only when absent.
            if (ndMobile.Exists(filepath) == false)
            {
                string csinfofile;
                string cs_fs_chl = "";
                csinfofile = "";
                string newdat = "";
                // An empty channel ID returns without creating anything, so the file stays missing
                // and will be checked again on the next install.
                cs_fs_chl = PriviZo.SDK.Utility.Common.GetChannelID();
                if (cs_fs_chl.Length <= 0)
                    return;
                try
                {
                    csinfofile = PriviZo.SDK.Utility.Folder.TempFolder + "CSInfo";
                    if (File.Exists(csinfofile))
                        File.Delete(csinfofile);
                    // The file holds just the channel ID and a line break, and truncates any
                    // leftover local copy from an earlier run.
                    using (StreamWriter sw = new StreamWriter(csinfofile, false))
                    {
                        sw.WriteLine(cs_fs_chl);

                    }
                    if (ndMobile.CopyToPhone(csinfofile, filepath))
                    {
                        // Permissions are applied only after a successful upload, using the same
                        // SetAttribute call as the ini case but with mode 777.
                        ndMobile.SetAttribute("0", filepath, "777", ref newdat);
                    }

                }
                catch (Exception ex)
                {
                }
            }
        }

        //过程:检测/修改ndapp.app 下 chlinfo.ini文件 [参数]
        //pandareader和pandaspace 检测[chlinfo.ini]文件中是否有[chl]设置,如无则添加,如无此文件则新建
        private void WriteChannelID(string AppIdentifier)
        {
            // Called after a pxl install with the package's CFBundleIdentifier. Only three
            // identifiers, compared trimmed and lower-cased, lead to a channel file, and any other
            // identifier does nothing. Every error is swallowed so that channel setup can never
            // fail an install that already succeeded.
            try
            {
                if ((ndMobile != null && ndMobile.IsConnected))
                {
                    string filepath = "";
                    // The callinfo identifier leads to the one-line CSInfo file, while the two
                    // other identifiers lead to the ini handled by CheckChannelID at different
                    // paths inside each app bundle.
                    if (AppIdentifier.Trim().Length > 0 && AppIdentifier.Trim().ToLower().CompareTo("privizo.mobile.iphone.callinfo") == 0)
                    {
                        //CallShow
                        filepath = "/Applications/CallInfo.app/CSInfo";
                        CheckCallShowChannelID(filepath);
                    }
                    else if (AppIdentifier.Trim().Length > 0 && AppIdentifier.Trim().ToLower().CompareTo("privizo.mobile.iphone.pandareader") == 0)
                    {
                        //电子书
                        filepath = "/Applications/PandaReader.app/chlinfo.ini";
                        CheckChannelID(filepath);
                    }
                    else if (AppIdentifier.Trim().Length > 0 && AppIdentifier.Trim().ToLower().CompareTo("privizo.mobile.iphone.pandaspace") == 0)
                    {
                        //PandaSpace
                        filepath = "/Applications/PandaSpace.app/skin/chlinfo.ini";
                        CheckChannelID(filepath);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 安装 Pxl
        //过程:安装pxl文件 [参数]
        private bool InstallPxl(string pxlfile)
        {
            // The flow is: read the package plist and show its info, check the firmware list,
            // upload the package, remove any earlier copy, then drop the install request and wait.
            // It returns true only when the request file vanished within 90 seconds. Cancel is
            // possible up to the request upload, and later clicks are blocked because the button
            // is disabled.
            bool r = false;
            btnCancel.Enabled = true;
            string strTemp = Language.GetString("Install.Message.Installing");
            lbl_Status.Text = Language.GetString("Install.Label.GetMessage");
            
            //解压缩
            string plistfile = PublicModule.g_OutputPath + "PxlPkg.plist";
            string identifier = "", package = "", fireware ="", localfile = "";
            // The size is taken from the local package before any extraction and is shown in the
            // info text.
            long fs = PkgInstaller.My.MyProject.Computer.FileSystem.GetFileInfo(pxlfile).Length;
            string size = PriviZo.SDK.Utility.Common2.FormatFileSize(fs);
            // Only PxlPkg.plist is pulled out of the package. A package without it makes the
            // StreamReader below throw, and that throw is outside the try, so it escapes to the
            // catch in iPhone_Connect.
            PriviZo.SDK.Utility.Common2.unzip(pxlfile, "PxlPkg.plist",PublicModule.g_OutputPath);
            // The encoding is detected from the extracted file, so plists saved in different
            // encodings are read correctly.
            using (StreamReader sr = new StreamReader(plistfile, PriviZo.SDK.Utility.Common.CheckEncoding(plistfile)))
            {
                string strProfile = sr.ReadToEnd();
                identifier = PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "CFBundleIdentifier");
                package = PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageName");
                fireware = PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageFireware");
               //Icon
               try
               {
                   localfile = PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageIcon");
                   // The icon path comes from inside the package, so it is extracted only when it
                   // resolves inside the output folder. A path like "../x.png" is skipped and the
                   // default icon stays.
                   if (IsInsideOutputPath(localfile))
                   {
                       PriviZo.SDK.Utility.Common2.unzip(pxlfile, localfile, PublicModule.g_OutputPath);
                       // Package paths use "/", which is turned into Windows separators to find
                       // the extracted file.
                       localfile = PublicModule.g_OutputPath + localfile.Replace("/", "\\");
                       if (PkgInstaller.My.MyProject.Computer.FileSystem.FileExists(localfile))
                       {
                           pic_icon.Image = PriviZo.SDK.Utility.iPhonePNG.ImageFromFile(localfile);
                       }
                   }
               }
               catch (Exception ex)
               {
               }
               //显示包消息
               lbl_Info.Text = string.Format(Language.GetString("PkgInstaller.PkgInfo"),PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageName"),PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageVersion"),PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageDesc"),size);
            }
            
            // The installing message is a format string, and its placeholder is filled with the
            // package name read from the plist.
            strTemp = string.Format(strTemp, package);
            lbl_Status.Text = strTemp;
            // Lets the labels repaint before the blocking checks and upload begin.
            Application.DoEvents();
            {
                try
                {
                    //判断是否在支持的固件范围
                    if ((fireware.Trim().Length > 0) && (CheckFirmware(fireware) == false))
                    {
                        // An empty firmware key skips the check. On a mismatch the user can go on
                        // anyway, with No as the default button, and No returns false with the
                        // Cancel button still enabled.
                        if (MessageBox.Show(string.Format(Language.GetString("Install.Message.NotSupport"),fireware), Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            return false;
                    }
                    
                    //上传
                    if(ndMobile.CopyToPhone(pxlfile, m_PXL_AppPxl,new DataTransferDelegate(progressCallback), null))
                    {
                        //解压缩完毕,上传完毕
                        //如果是第二次安装,先卸载
                        if (identifier.Trim().Length > 0)
                        {
                            // Called with an identifier rather than a file, so UnInstallPxl finds
                            // no local file, skips reading a package, and sends the uninstall
                            // request with this identifier.
                            if (CheckHasPxl(identifier))
                                UnInstallPxl(identifier);
                            if (CheckHasInstaller(identifier))
                                UnInstallInstaller(identifier);

                        }

                        //开始安装
                        plistfile = PublicModule.g_OutputPath + "temp.plist";
                        lbl_Status.Text = strTemp;
                        // temp.plist is reused here for the install request. Its content comes
                        // from the pxlpickup_install resource without any substitution, so the
                        // request always names the fixed upload path.
                        using (StreamWriter sw = new StreamWriter(plistfile, false, Encoding.UTF8))
                        {
                            sw.Write(PkgInstaller.My.Resources.Resources.pxlpickup_install);
                        }
                        // Disabled before the request upload. From here the FormClosing handler
                        // blocks closing and the user can no longer cancel.
                        btnCancel.Enabled = false;
                        // A cancel chosen during the package upload does not stop this request.
                        // The flag is read only just below, where it skips the wait and leaves r
                        // false.
                        if (ndMobile.CopyToPhone(plistfile, m_PXL_PxlPickup) == true)
                        {
                            //等待安装完成
                            if (m_CancelInstall == false)
                            {
                                // DateAndTime.Timer counts seconds since midnight as a double. The
                                // loop polls every 100 ms and stops when the pickup file is gone
                                // or after more than 90 seconds.
                                double t = DateAndTime.Timer;
                                do
                                {
                                    Thread.Sleep(100);
                                    Application.DoEvents();
                                }
                                while (!(ndMobile.Exists(m_PXL_PxlPickup) == false || DateAndTime.Timer - t > 90));

                                // The file is checked again after the loop, so a loop that timed
                                // out while the file still existed returns false.
                                if (ndMobile.Exists(m_PXL_PxlPickup) == false)
                                {
                                    r = true;
                                    WriteChannelID(identifier);
                                    //需要重启
                                    if (ndMobile.VersionNumber >= 300)
                                    {
                                        // The two version thresholds pick how the phone is made to
                                        // refresh. At 300 or above, NotifySB is called with 60.
                                        // Above 200 and below 300, the installation cache plist is
                                        // deleted instead. At 200 or below, nothing is done.
                                        lbl_Status.Text = Language.GetString("Install.Message.Waiting");
                                        ndMobile.NotifySB(60);
                                    }
                                    else if (ndMobile.VersionNumber > 200)
                                    {
                                        //3.0 以下的通过删除 installcache[app缓存文件列表] 进行SB更新
                                        string file = "/private/var/mobile/Library/Caches/com.apple.mobile.installation.plist";
                                        ndMobile.DeleteFile(file);
                                    }
                                }

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A throw before the request upload leaves the Cancel button enabled. A throw
                    // after it is re-enabled just below, so the form can close in both cases.
                    r = false;
                    MessageBox.Show(ex.Message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                btnCancel.Enabled = true;
                // Closing here works because the button was just re-enabled. The caller then calls
                // Close again.
                if (m_CancelInstall)
                    this.Close();

                return r;
            }
        }

        #endregion

        #region 反安装 Pxl
        //过程:反安装 pxl 文件 [参数]
        private bool UnInstallPxl(string package)
        {
            // The argument is either a local package path, whose identifier is read from its
            // plist, or the identifier itself, as InstallPxl passes it. From this point on, the
            // variable holds whatever identifier is sent in the request.
            bool r = false;
            // Only a path to an existing local file triggers the package read and the info
            // display. An identifier skips straight to the request.
            if (PkgInstaller.My.MyProject.Computer.FileSystem.FileExists(package))
            {
                string pxlfile = package;
                string plistfile = PublicModule.g_OutputPath + "PxlPkg.plist";
                string desc = "";
                long fs = (new FileInfo(package)).Length;
                string size = PriviZo.SDK.Utility.Common2.FormatFileSize(fs);
                PriviZo.SDK.Utility.Common2.unzip(package, "PxlPkg.plist", PublicModule.g_OutputPath);
                using (StreamReader sr = new StreamReader(plistfile, PriviZo.SDK.Utility.Common.CheckEncoding(plistfile)))
                {
                    // As in InstallPxl, a package without PxlPkg.plist throws out of this method,
                    // because this read sits outside any try.
                    string strProfile = sr.ReadToEnd();
                    package = PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "CFBundleIdentifier");
                    //Icon
                    try
                    {
                        desc = PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageIcon");
                        if (IsInsideOutputPath(desc))
                        {
                            PriviZo.SDK.Utility.Common2.unzip(pxlfile, desc, PublicModule.g_OutputPath);
                            desc = PublicModule.g_OutputPath + desc.Replace("/", "\\");
                            if (PkgInstaller.My.MyProject.Computer.FileSystem.FileExists(desc))
                            {
                                pic_icon.Image = PriviZo.SDK.Utility.iPhonePNG.ImageFromFile(desc);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    //显示包消息
                    lbl_Info.Text = string.Format(Language.GetString("PkgInstaller.PkgInfo"), PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageName"), PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageVersion"), PriviZo.SDK.Utility.Common.SearchXmlByKey(strProfile, "RDPxlPackageDesc"), size);
                }
            }
            // The request content comes from the pxlpickup_uninstall resource, with each "%s"
            // replaced by the identifier. It is written to the same temp.plist that InstallPxl
            // uses.
            lbl_Status.Text = Language.GetString("Install.Label.UnInstalling");

            {
                try
                {
                    StreamWriter wrs;
                    string plistfile = PublicModule.g_OutputPath + "temp.plist";
                    using (wrs = new StreamWriter(plistfile, false, Encoding.UTF8))
                    {
                        wrs.Write(PkgInstaller.My.Resources.Resources.pxlpickup_uninstall.Replace("%s", package));
                    }

                    // This sends the request to the same pickup path that installs use. When
                    // InstallPxl calls this first, the install request waits until this one has
                    // been consumed or has timed out.
                    if (ndMobile.CopyToPhone(plistfile, m_PXL_PxlPickup))
                    {
                        //等待安装完成
                        double t = DateAndTime.Timer;
                                            // The wait is 30 seconds here, compared with 90 for
                                            // installs, and is polled every 100 ms.
                                            do
                                            {
                                                System.Threading.Thread.Sleep(100);
                                                System.Windows.Forms.Application.DoEvents();
                                            }
                                            while (!(ndMobile.Exists(m_PXL_PxlPickup) == false || DateAndTime.Timer - t > 30));

                        // A request still present after 30 seconds returns false but stays on the
                        // phone. Only the exception path below removes it.
                        if (ndMobile.Exists(m_PXL_PxlPickup) == false)
                            r = true;
                    }


                }
                catch (Exception ex)
                {
                    r = false;
                    // The request file is removed on failure so it is not left on the phone.
                    if (ndMobile.Exists(m_PXL_PxlPickup))
                        ndMobile.DeleteFile(m_PXL_PxlPickup);
                    MessageBox.Show(ex.Message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                return r;
            }
        }
        #endregion Pxl

        #region Pxl部分
        //过程:检测是否存在ndapp 扩展包 [参数]
        //检测是否安装了ndapp.pxl
        private bool CheckHasPxl(string AppIdentifier)
        {
            // Matches by file name prefix in the phone's pxl database folder, ignoring case. An
            // identifier that is a prefix of another package's file name also counts as installed.
            bool r = false;
            if ((ndMobile != null && ndMobile.IsConnected))
            {
                // Each returned name is tested as-is, so this relies on GetFiles returning plain
                // names rather than full paths.
                string[] d =ndMobile.GetFiles(ndMobile.CommonPath.PXL_DB_Folder);
                foreach (string f in d)
                {
                    if (f.ToLower().StartsWith(AppIdentifier.ToLower()))
                    {
                        r = true;
                        break;

                    }
                }
            }

            return r;
        }
        #endregion Pxl

        #region Installer 部分
        //过程:通过 Installer 反安装软件 [参数]
        public bool UnInstallInstaller(string package)
        {
            // The identifier is sent as one line to the installer pickup path. While waiting, any
            // message file the phone writes is read and shown, and the reply is written to the
            // message path plus ".done". It returns true only when the pickup file vanished within
            // 30 seconds.
            bool r = false;
            lbl_Status.Text = Language.GetString("Install.Label.UnInstalling");
            string bufferfile = PublicModule.g_OutputPath + "temp.plist";


            try
            {
                StreamWriter wrs;
                using (wrs = new StreamWriter(bufferfile, false, Encoding.Default))
                {
                    // Written in the system's default code page, not UTF-8, like the reply files
                    // below.
                    wrs.Write(package + "\r\n");
                }
                // If this upload fails, the method skips the wait and returns false, but the
                // finally block still writes the "0" reply and deletes the message file.
                if (ndMobile.CopyToPhone(bufferfile, m_ndInstallerPickup))
                {
                    // As for the other requests, the wait ends after 30 seconds if the phone's
                    // helper never takes the request away.
                    double t = DateAndTime.Timer;
                    do
                    {
                        // A message can appear at any time during the wait, and each one is
                        // downloaded over the same local buffer file that held the request.
                        if (ndMobile.Exists(m_ndInstallerMessage))
                        {
                            if (ndMobile.DownFromPhone(m_ndInstallerMessage, bufferfile))
                            {
                                //读取消息
                                plistDocument doc = new plistDocument(bufferfile);
                                string message = "";
                                string operate = "";
                                // The loops walk every child of every top-level node. When several
                                // nodes carry the key, the last "operate" and the last "param0"
                                // found win.
                                foreach (plistNode node in doc.DocumentElement.ChildNodes)
                                {
                                    foreach (plistNode Outnode in node.ChildNodes)
                                    {
                                        // The operate value is trimmed and lower-cased, so the
                                        // comparison below is against the lower-case literal
                                        // exactly as written.
                                        if (Outnode.get_Keys("operate") != null)
                                            operate = Outnode.get_Keys("operate").Value.Trim().ToLower();
                                        if (Outnode.get_Keys("param0") != null)
                                            message = Outnode.get_Keys("param0").Value.Trim();
                                    }
                                }

                                // Without an operate key, nothing is shown and no ".done" reply is
                                // written for that message.
                                if (operate.Length > 0)
                                {
                                    // For "cofirm" the buffer is overwritten with "0" for Yes or
                                    // "1" for No. For any other operate value, the message is only
                                    // shown and the buffer still holds the downloaded message,
                                    // which is what gets sent back as ".done".
                                    if (operate.CompareTo("cofirm") == 0)
                                    {
                                        string result = "";
                                        if (MessageBox.Show(message, Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                            result = "0";
                                        else
                                            result = "1";

                                        using (StreamWriter sw = new StreamWriter(bufferfile, false, Encoding.Default))
                                        {
                                            sw.Write(result + "\r\n");
                                        }

                                    }
                                    else
                                        MessageBox.Show(message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                                    //最后写 .done
                                    ndMobile.CopyToPhone(bufferfile, m_ndInstallerMessage + ".done");
                                }
                            }
                        }
                        // Polls every 10 ms, much faster than the other waits. The condition is
                        // checked at the end, so the message check always runs at least once.
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                    while (ndMobile.Exists(m_ndInstallerPickup) && DateAndTime.Timer - t <= 30);

                    // A final check after the loop, so a timeout with the request still present
                    // returns false.
                    if (ndMobile.Exists(m_ndInstallerPickup) == false)
                        r = true;
                }


            }
            catch (Exception ex)
            {
                // The leftover request is removed here only when an exception occurred. A simple
                // timeout keeps it.
                r = false;
                if (ndMobile.Exists(m_ndInstallerPickup))
                    ndMobile.DeleteFile(m_ndInstallerPickup);

                MessageBox.Show(ex.Message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                //最后写文件
                using (StreamWriter sw = new StreamWriter(bufferfile, false, Encoding.Default))
                {
                    // Runs on every path, success included: the buffer is reset to "0", the
                    // message file is deleted, and a ".done" file is written. A prompt still
                    // pending therefore gets the "0" answer, the same as Yes.
                    sw.Write("0\r\n");
                }
                ndMobile.DeleteFile(m_ndInstallerMessage);
                ndMobile.CopyToPhone(bufferfile, m_ndInstallerMessage + ".done");
            }
            return r;

        }

        //过程:检测 Installer 是否安装了此软件 [参数]
        //渠道版也适用
        private bool CheckHasInstaller(string AppIdentifier)
        {
            // Returns true when the identifier text appears anywhere in the phone's installer
            // package list after conversion to XML, ignoring case.
            bool r = false;
            string lpkfile = "";
            string localfile = "";
            // The list comes from the phone's installer folder. TrimEnd keeps the joined path to a
            // single "/" whether or not the folder ends with one.
            lpkfile = ndMobile.CommonPath.Installer_Folder.TrimEnd('/') + "/LocalPackages.plist";
            localfile = PublicModule.g_OutputPath + "LocalPackages.plist";
            if (ndMobile.Exists(lpkfile))
            {
                // The local copy is cached between calls and downloaded again only when it is
                // missing or its size differs from the phone's copy. A change that keeps the same
                // size is not noticed.
                if (((PkgInstaller.My.MyProject.Computer.FileSystem.FileExists(localfile) == false) || (ndMobile.FileSize(lpkfile) != (PkgInstaller.My.MyProject.Computer.FileSystem.GetFileInfo(localfile).Length))))
                {
                    ndMobile.DownFromPhone(lpkfile, localfile);
                }
                // A failed download that leaves no local file gives false. The test is a plain
                // substring search, so an identifier contained in a longer one also matches.
                if ((PkgInstaller.My.MyProject.Computer.FileSystem.FileExists(localfile) && PriviZo.SDK.Utility.Common2.PropertyListToXML(localfile).ToLower().IndexOf(AppIdentifier.ToLower()) > 0))
                {
                    r = true;
                }
            }
            return r;

        }
        #endregion

        #region Deb 部分

        //过程:进度条刷新
        //进度条刷新
        private void progressCallback(long totalSize, long completeSize, int speed, string file, ref bool cancel)
        {
            // The text shows the total size first and the completed size second, both formatted by
            // FormatFileSize.
            lbl_Status.Text = Language.GetString("Install.Label.UpLoading") + PriviZo.SDK.Utility.Common2.FormatFileSize(totalSize) + " / " + PriviZo.SDK.Utility.Common2.FormatFileSize(completeSize);
            // Repaints only when the completed count is not a multiple of 1024, which skips
            // DoEvents on calls landing on whole-KB boundaries.
            if (completeSize % 1024 != 0)
                Application.DoEvents();
            // This is how a Cancel click reaches a running upload: the ref flag is returned to the
            // transfer each time it reports progress.
            cancel = m_CancelInstall;
        }


        //过程:安装deb文件 [参数]
        //deb操作
        private bool InstallDeb(string debfile)
        {
            // Similar to InstallPxl but simpler: no metadata is read from the package, nothing is
            // removed beforehand, and no channel ID is written. The wait limit is 300 seconds.
            // Success needs both the pickup file and the fail marker to be absent.
            string tempPath = "";
            bool r = false;
            btnCancel.Enabled = true;
            string strTemp = Language.GetString("Install.Message.Installing");
            long fs = (new FileInfo(debfile)).Length;
            string size = PriviZo.SDK.Utility.Common2.FormatFileSize(fs);
            lbl_Status.Text = Language.GetString("Install.Label.GetMessage");
            // The display name is the file name without extension, shortened by GetShortString(…,
            // 20, 8) before it is shown and put into the status format string.
            tempPath = Path.GetFileNameWithoutExtension(debfile);
            tempPath = PublicModule.GetShortString(tempPath, 20, 8);
            lbl_Info.Text = string.Format(Language.GetString("PkgInstaller.SoftName"), tempPath, size);
            strTemp = string.Format(strTemp, tempPath);
            lbl_Status.Text = strTemp;
            Application.DoEvents();
            try
            {
                //仅支持iphone2.0以上
                if (ndMobile.VersionNumber < 200)
                {
                    // The version is checked only after the upload preparations shown on screen.
                    // Returning here leaves the Cancel button enabled, so the form can still
                    // close.
                    MessageBox.Show(Language.GetString("Installer.IPANotSupport"), Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                //创建 deb 安装文件夹
                if (ndMobile.Exists(m_ndDebPath) == false) { ndMobile.CreateDirectory(m_ndDebPath); }
                // The local output folder may not exist yet, because unlike the pxl path nothing
                // has been extracted into it.
                if ((Directory.Exists(PublicModule.g_OutputPath) == false)) { Directory.CreateDirectory(PublicModule.g_OutputPath); }
                //上传
                if (ndMobile.CopyToPhone(debfile, m_ndDeb_AppDeb,new DataTransferDelegate(progressCallback), null))
                {
                    lbl_Status.Text = strTemp;
                    //开始安装
                    using (StreamWriter sw = new StreamWriter(PublicModule.g_OutputPath + "temp.plist", false, Encoding.ASCII))
                    {
                        // The request is one ASCII line: the word install, a tab, and the fixed
                        // upload name. It must match the name used by m_ndDeb_AppDeb.
                        sw.Write("install\tndapp.deb");
                    }

                    // From here on, closing is blocked until the end of the method, as in
                    // InstallPxl.
                    btnCancel.Enabled = false;
                    if (ndMobile.CopyToPhone(PublicModule.g_OutputPath + "temp.plist", m_ndDeb_Install) == true)
                    {
                        //等待安装完成
                        if (m_CancelInstall == false)
                        {
                            // The wait polls every 100 ms for up to 300 seconds, longer than the
                            // 90 seconds given to pxl installs.
                            double t = DateAndTime.Timer;
                            do
                            {
                                Thread.Sleep(100);
                                Application.DoEvents();
                            }
                            while (ndMobile.Exists(m_ndDeb_Install) && DateAndTime.Timer - t <= 300);

                            // Failure means the pickup file is still there after the time limit,
                            // or the phone left a fail marker. Either case goes to the cleanup
                            // branch.
                            if ((ndMobile.Exists(m_ndDeb_Install) || ndMobile.Exists(m_ndDeb_InstallFail)) == false)
                            {

                                // The same version-based refresh as after a pxl install.
                                r = true;
                                //需要重启/SBReload
                                if (ndMobile.VersionNumber >= 300)
                                {
                                    lbl_Status.Text = Language.GetString("Install.Message.Waiting");
                                    ndMobile.NotifySB(60);
                                }
                                else if (ndMobile.VersionNumber > 200)//3.0 以下的
                                {
                                    string file = "/private/var/mobile/Library/Caches/com.apple.mobile.installation.plist";
                                    ndMobile.DeleteFile(file);
                                }
                            }
                            else
                            {
                                // Both files are deleted on failure, so a stale marker does not
                                // make the next install fail. Deleting one that does not exist is
                                // part of this path.
                                ndMobile.DeleteFile(m_ndDeb_Install);
                                ndMobile.DeleteFile(m_ndDeb_InstallFail);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                r = false;
                MessageBox.Show(ex.Message, Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            btnCancel.Enabled = true;
            if (m_CancelInstall)
                this.Close();
            return r;

        }
        #endregion

        #region 控件处理
        private void InstallForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The close is refused while the Cancel button is disabled, that is, between the
            // request upload and the end of an install routine. This applies both to the user's
            // close box and to this.Close calls.
            e.Cancel = (btnCancel.Enabled == false);
        }

        private void InstallForm_Load(object sender, System.EventArgs e)
        {
            // These replace the designer placeholders with localized text before the form is first
            // shown.
            this.Text = Language.GetString("Install.Text");
            lbl_Info.Text = Language.GetString("Install.Label.GetMessage");
            lbl_Status.Text = Language.GetString("Install.Label.Search");
            btnCancel.Text = Language.GetString("Common.Button.Cancel");
            // The device interface is created only when arguments exist. A run without arguments
            // just shows the animated window and never starts any action.
            if (PkgInstaller.My.MyProject.Application.CommandLineArgs.Count > 0)
            {
                //添加iphone也该事件
                ndMobile = new iPhoneInterface();
                // Removing the handler before adding it keeps it attached once, even if this code
                // runs again.
                ndMobile.ConnectEvent -= iPhone_ConnectEvent;
                ndMobile.ConnectEvent += iPhone_ConnectEvent;
            }

            // The timer drives the status animation, advancing one frame every 150 ms for the
            // whole life of the form.
            Timer1.Enabled = true;
            Timer1.Interval = 150;
        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Only the flag is set here. Each routine acts on it when it next checks, so a click
            // late in an install can have no effect.
            if (MessageBox.Show(Language.GetString("Install.Message.IsCancelInstall"), Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                m_CancelInstall = true;
            else
                m_CancelInstall = false;
        }

        //产生ActiveSync图片序列
        private int counter;
        private void Timer1_Tick(object sender, System.EventArgs e)
        {
            // The counter starts at 0, so the first tick shows frame 1. After frame 16 it wraps
            // back to 1, for example 16 to 17 to 1.
            counter = counter + 1;
            if (counter > 16)
            {
                counter = 1;
            }
            // The frame is loaded by resource name, "ActiveSync_" plus the counter, so the 16
            // images must exist under exactly those names.
            pic_ActiveSync.Image = (System.Drawing.Image)PkgInstaller.My.Resources.Resources.ResourceManager.GetObject(("ActiveSync_" + counter.ToString()), System.Globalization.CultureInfo.CurrentCulture);


        }
        #endregion

        #region 功能函数
        //检测包内相对路径解析后是否位于输出文件夹内
        internal static bool IsInsideOutputPath(string relativePath)
        {
            // Returns true only when outputPath plus the package-relative path resolves inside the
            // output folder. For example, with "C:\out\", "icons/a.png" becomes
            // "C:\out\icons\a.png", which is inside, while "../a.png" becomes "C:\a.png", which is
            // outside.
            string outputPath = PublicModule.g_OutputPath;
            // An empty output path falls back to the current directory, so the check still has a
            // base folder to compare against.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(outputPath) ? "." : outputPath);
            // A trailing separator is added so that a sibling folder like "C:\output2" does not
            // pass as inside "C:\output".
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            // Concatenated without a separator, just as the callers build the extracted file path,
            // so both resolve to the same file.
            string target = Path.GetFullPath(outputPath + relativePath.Replace("/", "\\"));
            // The comparison ignores case because Windows paths are case-insensitive.
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

       //process:检测firmware的范围内是否有同名的的(|2.0|)
        private bool CheckFirmware(string firmwareRange)
        {
            // The firmware key is a comma-separated list, and the check returns true at the first
            // entry that matches the connected phone.
            string[] firmwares = firmwareRange.Split(',');
             foreach (string firmware in firmwares)
            {
                // Spaces and dots are removed from each entry. For example, " 3.1" becomes "31",
                // and it is compared with the phone's Version string stripped of dots in the same
                // way.
                string version = firmware.Trim(new char[] {' ',','}).Replace(".", "");
                if ((version.CompareTo(ndMobile.Version.Replace(".", "")) == 0) || Conversions.ToDouble(version) == ndMobile.VersionNumber)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
