/*
 * A single-instance Windows Forms window queues HTTP downloads through one shared HttpDownloader
 * and shows each one as a DownLoadProgressBar in a top-down flow panel. Callers get the form from
 * GetInstance and then call NewDownload or NewDownloadIds. These reach AddTask, which adds a bar
 * named after the source URL and starts the download with two delegates. The progress delegate
 * refreshes the bar and the status label. The completion delegate removes the task and its bar,
 * then calls the caller's callback. The batch overload wraps each row's completion so the caller
 * hears once per DataSet, and closing only hides or minimizes the form until CloseForm sets
 * closeForm.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

using PriviZo;
using PriviZo.Windows.Forms;
using PriviZo.Windows.Controls;
using PriviZo.SDK.Utility;

using PriviZo.Functions.NetCommunity.Properties;
using PriviZo.Mobile.iPhone;

namespace PriviZo.Functions.NetCommunity
{
    //HttpDownloader类的扩展,支持多个任务一起下载,并提供UI界面.
    //采用HttpDownloader类.由于HttpDownloader只支持一个下载任务线程.

    public partial class DownloadManagerForm
    {
        #region Dispose
        /// <summary>
        /// Releases the designer components only on an explicit Dispose, not from the finalizer,
        /// then lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent

        /// <summary>
        /// Builds the designer layout: close and clear buttons, the task panel, and a status bar
        /// holding the state label and the thread-count box (minimum 1, starting at 5). The clear
        /// button's Click and the box's ValueChanged are the handlers wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DownloadManagerForm));
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.btn_Clear = new PriviZo.Windows.Controls.ndButton();
            this.ndPnlStateBar = new PriviZo.Windows.Controls.ndPanel();
            this.lblState = new System.Windows.Forms.Label();
            this.lblThreadCount = new System.Windows.Forms.Label();
            this.maxThreadCount = new System.Windows.Forms.NumericUpDown();
            this.flpTaskContainer = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Clear)).BeginInit();
            this.ndPnlStateBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxThreadCount)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_close
            // 
            this.btn_close.ndSplit = "3,3,3,3";
            this.btn_close.Name = "btn_close";
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(451, 8);
            this.btn_close.ndAutoSize = false;
            this.btn_close.ndIconHoldPlace = true;
            this.btn_close.ndIconImage = null;
            this.btn_close.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndIconMore = false;
            this.btn_close.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.close_d;
            this.btn_close.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.close_h;
            this.btn_close.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.close;
            this.btn_close.ndShowToolTipOnButton = false;
            this.btn_close.ndText = "";
            this.btn_close.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndTextColor = System.Drawing.Color.White;
            this.btn_close.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.ndToolTip = "";
            this.btn_close.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_close.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_close.Size = new System.Drawing.Size(21, 21);
            this.btn_close.TabIndex = 110;
            this.btn_close.TabStop = false;
            // 
            // btn_Clear
            // 
            this.btn_Clear.ndSplit = "3,3,3,3";
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Clear.BackColor = System.Drawing.Color.Transparent;
            this.btn_Clear.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Clear.Location = new System.Drawing.Point(395, 442);
            this.btn_Clear.ndAutoSize = false;
            this.btn_Clear.ndIconHoldPlace = true;
            this.btn_Clear.ndIconImage = null;
            this.btn_Clear.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Clear.ndIconMore = false;
            this.btn_Clear.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
            this.btn_Clear.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
            this.btn_Clear.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
            this.btn_Clear.ndShowToolTipOnButton = false;
            this.btn_Clear.ndText = "#清空列表";
            this.btn_Clear.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Clear.ndTextColor = System.Drawing.Color.White;
            this.btn_Clear.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Clear.ndToolTip = "";
            this.btn_Clear.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_Clear.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_Clear.Size = new System.Drawing.Size(73, 26);
            this.btn_Clear.TabIndex = 111;
            this.btn_Clear.TabStop = false;
            this.btn_Clear.Click += new System.EventHandler(this.btn_Clear_Click);
            // 
            // ndPnlStateBar
            // 
            this.ndPnlStateBar.ndSplit = "1,1,1,1";
            this.ndPnlStateBar.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.ndPnlStateBar.ndBackgroundImage = null;
            this.ndPnlStateBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ndPnlStateBar.BackColor = System.Drawing.Color.White;
            this.ndPnlStateBar.Controls.Add(this.lblState);
            this.ndPnlStateBar.Controls.Add(this.lblThreadCount);
            this.ndPnlStateBar.Controls.Add(this.maxThreadCount);
            this.ndPnlStateBar.Location = new System.Drawing.Point(16, 407);
            this.ndPnlStateBar.Margin = new System.Windows.Forms.Padding(0);
            this.ndPnlStateBar.Name = "ndPnlStateBar";
            this.ndPnlStateBar.Size = new System.Drawing.Size(447, 20);
            this.ndPnlStateBar.TabIndex = 113;
            // 
            // lblState
            // 
            this.lblState.BackColor = System.Drawing.Color.Transparent;
            this.lblState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblState.Location = new System.Drawing.Point(0, 0);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(296, 20);
            this.lblState.TabIndex = 0;
            this.lblState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblThreadCount
            // 
            this.lblThreadCount.BackColor = System.Drawing.Color.Transparent;
            this.lblThreadCount.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblThreadCount.Location = new System.Drawing.Point(296, 0);
            this.lblThreadCount.Name = "lblThreadCount";
            this.lblThreadCount.Size = new System.Drawing.Size(106, 20);
            this.lblThreadCount.TabIndex = 114;
            this.lblThreadCount.Text = "#最大线程数：";
            this.lblThreadCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // maxThreadCount
            // 
            this.maxThreadCount.Dock = System.Windows.Forms.DockStyle.Right;
            this.maxThreadCount.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.maxThreadCount.Location = new System.Drawing.Point(402, 0);
            this.maxThreadCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.maxThreadCount.Name = "maxThreadCount";
            this.maxThreadCount.Size = new System.Drawing.Size(45, 21);
            this.maxThreadCount.TabIndex = 114;
            this.maxThreadCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.maxThreadCount.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.maxThreadCount.ValueChanged += new System.EventHandler(this.maxThreadCount_ValueChanged);
            // 
            // flpTaskContainer
            // 
            this.flpTaskContainer.AllowDrop = true;
            this.flpTaskContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpTaskContainer.AutoScroll = true;
            this.flpTaskContainer.BackColor = System.Drawing.Color.Transparent;
            this.flpTaskContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flpTaskContainer.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpTaskContainer.Location = new System.Drawing.Point(16, 60);
            this.flpTaskContainer.Margin = new System.Windows.Forms.Padding(0);
            this.flpTaskContainer.Name = "flpTaskContainer";
            this.flpTaskContainer.Size = new System.Drawing.Size(447, 347);
            this.flpTaskContainer.TabIndex = 112;
            this.flpTaskContainer.WrapContents = false;
            // 
            // DownloadManagerForm
            // 
            this.ndGuiBackground = global::PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(480, 480);
            this.Controls.Add(this.ndPnlStateBar);
            this.Controls.Add(this.flpTaskContainer);
            this.Controls.Add(this.btn_Clear);
            this.Controls.Add(this.btn_close);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "DownloadManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Clear)).EndInit();
            this.ndPnlStateBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.maxThreadCount)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    public partial class DownloadManagerForm : ndGuiBaseForm
    {
        #region 变量声明

        private System.ComponentModel.IContainer components;

        private ndButton btn_close;
        private ndButton btn_Clear;
        private ndPanel ndPnlStateBar;
        private Label lblState;
        private FlowLayoutPanel flpTaskContainer;
        private NumericUpDown maxThreadCount;
        private Label lblThreadCount;
        /// <summary>
        /// The one downloader shared by every task in this window; tasks are looked up by their
        /// source URL, which is also the Name given to each progress bar.
        /// </summary>
        private HttpDownloader downloader = new HttpDownloader();

        /// <summary>
        /// Stays false until CloseForm runs, so BeforeFormClose cancels ordinary closes and the
        /// singleton survives.
        /// </summary>
        private bool closeForm = false;
        private iPhoneInterface ndMobile;
        /// <summary>
        /// Panel width saved just before minimizing; AddTask uses it to size new bars while the
        /// form is minimized.
        /// </summary>
        private int mflpTaskContainerWidth;
        #endregion

        #region 构造
        
        private static DownloadManagerForm instance;
        /// <summary>
        /// Creates the form on the first call; later calls return the same form and ignore their
        /// arguments.
        /// </summary>
        public static DownloadManagerForm GetInstance(iPhoneInterface iPhone,ResourceInterface iResource)
        {
            if (instance == null)
            {
                instance = new DownloadManagerForm(iPhone,iResource);
            }
            return instance;
        }

        /// <summary>
        /// Private, so GetInstance is the only way to create the form; it stores the phone and
        /// resource interfaces before building the controls.
        /// </summary>
        private DownloadManagerForm(iPhoneInterface iPhone, ResourceInterface iResource)
        {
            this.ndMobile = iPhone;
            this.ndResource = iResource;
            InitializeComponent();
        }
        #endregion

        #region 方法

        protected override void InitControls()
        {

            base.InitControls();
        }

        /// <summary>
        /// Replaces the designer's "#" placeholder texts with localized strings from ndResource, so
        /// it needs the resource interface the constructor stored.
        /// </summary>
        protected override void SetInterface()
        {
            base.SetInterface();
            this.Text = this.ndResource.Language.GetString("Applications.Button.DownloadList");
            this.lblThreadCount.Text = this.ndResource.Language.GetString("WebSite.Label.Max");
            this.btn_Clear.ndText = this.ndResource.Language.GetString("WebSite.Button.ClearList");
        }

        /// <summary>
        /// 关闭前设置
        /// </summary>
        /// <param name="pblnCancelClose">是否中断关闭</param>
        protected override void BeforeFormClose(ref bool pblnCancelClose)
        {
            // While bars remain, the form is minimized rather than hidden, and the panel width is
            // saved first because AddTask reads it while minimized. An empty list just hides the
            // form.
            if (this.flpTaskContainer.Controls.Count > 0)
            {
                this.mflpTaskContainerWidth = this.flpTaskContainer.Width;
                this.WindowState = FormWindowState.Minimized;
            }
            else
            {
                Hide();
            }
            // The close is cancelled unless CloseForm has set closeForm.
            pblnCancelClose = (closeForm == false);
            base.BeforeFormClose(ref pblnCancelClose);
        }

        //下载一批电子书
        private void AddTask(DataSet ds, string saveDir, DownloadCompletedCallback callback)
        {
            // The count of completions the batch still waits for. It drops for each row skipped
            // below and for each row that ends unsuccessfully. Inside the callbacks it is only
            // changed under thisLock.
            int rowsLenght = ds.Tables[0].Rows.Count;
            long mytotalusetime = 0;

            // Maps each successfully saved path to its state; the batch is done when its count
            // equals rowsLenght. Example: 3 rows with one failure give rowsLenght 2, so the
            // callback fires on the second success.
            Hashtable downStateHas = new Hashtable();
            object thisLock = new object();
            List<string> savePathList = new List<string>();

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string source = dr["Address"].ToString();
                string fileName = dr["bookname"].ToString();

                //重名了...
                string localName = ToLocalFileName(fileName);
                // Example: saveDir "C:\Books\" and book name "A:B" give "C:\Books\A_B.ndz",
                // because the trailing backslash is trimmed before one is added back.
                string savepath = saveDir.TrimEnd('\\') + @"\" + localName+".ndz";
                // If A_B.ndz is taken, the loop tries A_B_1.ndz, then A_B_2.ndz, and so on.
                int samecount = 1;
                // A path clashes with a file already on disk or with a path an earlier row of this
                // batch was given, so two rows with the same book name get two paths.
                while (File.Exists(savepath) || savePathList.Contains(savepath))//重名了.
                {
                    savepath = saveDir.TrimEnd('\\') + @"\" + localName + "_"+samecount.ToString()+".ndz";
                    samecount = samecount + 1;
                }
                // Recording the chosen path lets later rows in the same batch avoid it even before
                // any file exists on disk.
                savePathList.Add(savepath);

                if (!downloader.Contains(source))
                {
                    // Rows whose Address is already queued are skipped and counted out of
                    // rowsLenght below, so the batch callback waits only for rows that can arrive.
                    AddTask(source, savepath, false,
                        new DownloadCompletedCallback(delegate(DownloadStates state, string srcPath, string savePath, long useTime)
                        {
                            lock (thisLock)
                            {
                                // Time is summed over every finished row, failed ones included,
                                // and reported as the batch total.
                                mytotalusetime += useTime;
                                if (state == DownloadStates.Successful)
                                {
                                    downStateHas.Add(savePath, state);
                                }
                                else
                                {
                                    rowsLenght--;
                                }
                                
                                // The check runs after every completion, success or failure, so
                                // whichever row finishes last triggers the batch callback.
                                if (downStateHas.Count == rowsLenght)
                                {
                                    // Joined paths end with a trailing '|', for example
                                    // "a.ndz|b.ndz|". If every row fails, the string is empty and
                                    // the callback reports Failed.
                                    string savePaths = "";
                                    foreach (string keys in downStateHas.Keys)
                                    {
                                        if ((DownloadStates)downStateHas[keys] == DownloadStates.Successful)
                                        {
                                            savePaths = savePaths + keys + "|";
                                        }
                                    }
                                    if (callback != null)
                                    {
                                        // The joined path string goes in the source-path argument
                                        // and saveDir in the save-path argument. The batch is
                                        // reported Successful when at least one row was saved.
                                        callback(downStateHas.Count > 0 ? DownloadStates.Successful : DownloadStates.Failed, savePaths, saveDir, mytotalusetime);
                                    }
                                }
                            }
                        }), fileName);
                }
                else
                {
                    // When every row is already queued, rowsLenght reaches 0 with no task started,
                    // so this batch's callback is not called.
                    lock (thisLock)
                    {
                        rowsLenght--;
                    }
                }
            }
        }


        //把书名转成单个文件名,去掉路径分隔符等非法字符
        private static string ToLocalFileName(string name)
        {
            // The invalid set includes path separators, so a book name such as "a/b" becomes the
            // single file name "a_b".
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

        //添加一个下载任务
        private void AddTask(string source, string savepath, bool showUrlErrMsg, DownloadCompletedCallback callback,string fileName)
        {
            // A source already held by the downloader is ignored, so no second bar or callback is
            // created for that URL.
            if (!downloader.Contains(source))
            {
                DownLoadProgressBar dlpb = new DownLoadProgressBar();
                // The height all bars would take with the new one added. Example: 40-pixel bars
                // with 8 already listed give 360, more than the designer panel height of 347. In
                // that case a scrollbar is expected and bars are sized 28 pixels narrower than the
                // panel instead of 8.
                int controlHeight = dlpb.Height * (flpTaskContainer.Controls.Count + 1);
                int controlNewWidth = 0;
                // A minimized form's panel width is not the one shown to the user, so the width
                // saved in BeforeFormClose is used.
                if (this.WindowState == FormWindowState.Minimized)
                {
                    controlNewWidth = this.mflpTaskContainerWidth;
                }
                else
                {
                    controlNewWidth = flpTaskContainer.Width;
                }
                if (controlHeight > flpTaskContainer.Height)
                {
                    dlpb.Width = controlNewWidth - 28;
                    // Existing bars are narrowed too, so every bar lines up once the scrollbar
                    // takes room.
                    foreach (Control control in flpTaskContainer.Controls)
                    {
                        control.Width = controlNewWidth - 28;
                    }
                }
                else
                {
                    
                    dlpb.Width = controlNewWidth - 8;
                }

                dlpb.Icon =global::PriviZo.Functions.NetCommunity.Properties.Resources.DownloadIcon;
                dlpb.IconLayout = System.Windows.Forms.ImageLayout.Center;
                dlpb.CancelButton.ndIconImage = global::PriviZo.Functions.NetCommunity.Properties.Resources.RemovDownload;
                dlpb.CancelButton.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // The sender's Name is the source URL. A running download is removed only after
                // the user confirms; a queued or finished one is removed at once. A bar with no
                // matching task is simply taken off the panel.
                dlpb.CancelButtonClick += new EventHandler(delegate(object sender, EventArgs e)
                {
                    Control control;
                    control = sender as Control;
                    if (control != null)
                    {
                        string name = control.Name;


                        if (downloader.Contains(name))
                        {
                            if (downloader.GetState(name) == DownloadStates.Downloading)
                            {
                                if (MessageBox.Show(ndResource.Language.GetString("WebSite.Message.DeleteCurrent"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                                {
                                    downloader.Remove(name);
                                    flpTaskContainer.Controls.Remove(control);
                                }
                            }
                            else
                            {
                                downloader.Remove(name);
                                flpTaskContainer.Controls.Remove(control);
                            }
                        }
                        else
                        {
                            flpTaskContainer.Controls.Remove(control);
                        }
                    }
                });
                // Naming the bar after the source links it to its task for the cancel handler and
                // the completion delegate.
                dlpb.Name = source;
                flpTaskContainer.Controls.Add(dlpb);
                downloader.StartDownload(this, source, savepath, showUrlErrMsg, delegate(DownloadStates state, string src, string path, long total, long completed, long speed, long lefttime)
                {
                    string showFileName=string.Empty;
                    // The bar shows the given fileName, or else the file part of the URL; if that
                    // lookup throws, the label stays empty.
                    if (fileName != string.Empty)
                    {
                        showFileName = fileName;
                    }
                    else
                    {
                        try
                        {
                            showFileName = Path.GetFileName(Common.GetLegalWinPath(src));
                        }
                        catch
                        {
                        }
                    }
                    // Completed bytes and speed are formatted with SizeFormat into the localized
                    // progress text.
                    string comletedLenth = string.Format(ndResource.Language.GetString("WebSite.Message.CompleteAndSpeed"), SizeFormat(completed),SizeFormat(speed));
                    dlpb.UpdateProgress((int)state, showFileName, total, completed, comletedLenth);
                    UpdateStateText();
                }, delegate(DownloadStates state, string src, string path, long totalusetime)
                {
                    // On success the bar is filled to its maximum; any other final state resets it
                    // to zero.
                    if (state == DownloadStates.Successful)
                    {
                        dlpb.UpdateProgress((int)state, dlpb.Maximum, dlpb.Maximum);
                    }
                    else
                    {
                        dlpb.UpdateProgress((int)state, 0, 0);
                    }
                    UpdateStateText();

                    // Lets the bar repaint its final state before it is removed below.
                    Application.DoEvents();

                    // The task and bar are removed before the caller's callback runs.
                    downloader.Remove(dlpb.Name);
                    flpTaskContainer.Controls.Remove(dlpb);
                    if (callback != null)
                    {
                        callback(state, src, path, totalusetime);
                    }
                    // Only named tasks started with showUrlErrMsg false show this failure box. The
                    // batch path is the only caller here that passes false.
                    if (state == DownloadStates.Failed && fileName != string.Empty && showUrlErrMsg == false)
                    {
                        MessageBox.Show(string.Format(ndResource.Language.GetString("Books.Message.DownloadBookFail"), fileName), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                });
            }
        }

        //清除所有下载任务
        private void ClearTask()
        {
            //先提示进度条
            if (downloader.TaskRunningCount > 0)
            {
                // Answering No keeps running downloads and removes only the other bars. Answering
                // Yes, or having nothing running, clears everything below.
                if (MessageBox.Show(string.Format(ndResource.Language.GetString("WebSite.Message.IsCancel"),downloader.TaskRunningCount), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                {
                    if (flpTaskContainer.Controls.Count > 0)
                    {
                        // Walks backwards because removing a control shifts the indexes of those
                        // after it.
                        for (int i = flpTaskContainer.Controls.Count - 1; i >= 0; i--)
                        {
                            DownLoadProgressBar dlpb = flpTaskContainer.Controls[i] as DownLoadProgressBar;
                            if (dlpb != null)
                            {
                                if (dlpb.State != (int)DownloadStates.Downloading)
                                {
                                    flpTaskContainer.Controls.Remove(dlpb);
                                }
                            }
                        }
                    }
                    downloader.Remove(DownloadStates.Downloading, true);
                    return;
                }
            }
            // Removes every bar and every task, running ones included.
            flpTaskContainer.Controls.Clear();
            downloader.RemoveAll();
        }

        /// <summary>
        /// Examples: 0 or less gives "0"; 500 gives "500bytes"; 1536 gives "1K" because the shift
        /// by 10 truncates; 1572864 gives "1.50M" (decimals per the culture's "F" format).
        /// </summary>
        private string SizeFormat(long size)
        {
            //0B 1 KB = 1024 B 1 MB = 1024 KB 1 GB = 1024 MB
            if (size <= 0)
            {
                return "0";
            }
            if (size < 1024L)
            {
                return size + "bytes";
            }

            if (size < 1048576L)//1048576B=1MB
                return ((double)(size >> 10)) + "K";
            else if (size < 1073741824L)//1073741824
                return ((double)(size * 1.0 / 1048576.0)).ToString("F") + "M";
            else
                return ((double)(size * 1.0 / 1073741824.0)).ToString("F") + "G";
        }

        //更新状态文字,显示任务数量之类的
        private void UpdateStateText()
        {
            // Tasks not running are counted as waiting. Example: 7 tasks with 5 running show the
            // DownLoadAndWait text with 5 and 2. When nothing runs, the label is cleared.
            int taskCount = downloader.TaskCount;
            int taskRunningCount=downloader.TaskRunningCount;
            int taskWaitingCount=taskCount -taskRunningCount ;
            if (taskCount > 0)
            {
                if (taskRunningCount != 0)
                {
                    if (taskWaitingCount > 0)
                    {
                        lblState.Text = string.Format(ndResource.Language.GetString("WebSite.Message.DownLoadAndWait"), taskRunningCount, taskWaitingCount);
                    }
                    else
                    {
                        lblState.Text = string.Format(ndResource.Language.GetString("WebSite.Message.DownLoad"), taskRunningCount);
                    }
                }
                else
                {
                    lblState.Text = "";
                }
            }
            else
            {
                lblState.Text = "";
            }
            // Pumps messages so the label repaints while called from inside download and clear
            // handling.
            Application.DoEvents();
        }
        #endregion

        #region 公共方法

        //把下载条显示在右下角
        public void ShowForm()
        {
            if (instance.Visible)
            {
                // Toggling TopMost brings an already visible window to the front without leaving
                // it always on top; a minimized one is restored first.
                instance.WindowState = FormWindowState.Normal;
                instance.TopMost = true;
                instance.Activate();
                instance.TopMost = false;
            }
            else
            {
                // A hidden form is placed at the bottom-right of the primary screen's full bounds,
                // 20 pixels above the bottom edge, before being shown.
                Screen screen = System.Windows.Forms.Screen.PrimaryScreen;
                instance.Left = screen.Bounds.Width - instance.Width;
                instance.Top = screen.Bounds.Height - instance.Height - 20 ;
                instance.Show();
            }
        }

        /// <summary>
        /// 新开一个下载任务
        /// </summary>
        /// <param name="source">下载地址</param>
        /// <param name="savepath">下载保存位置</param>
        /// <param name="callback">下载完成回调</param>
        public void NewDownload(string source, string savepath, DownloadCompletedCallback callback)
        {
            // Passes showUrlErrMsg true and an empty fileName, so the bar's label comes from the
            // URL.
            instance.AddTask(source, savepath, true, callback,string.Empty);
            ShowForm();
        }

        /// <summary>
        /// 新开几个下载任务
        /// </summary>
        /// <param name="ds">下载信息</param>
        /// <param name="saveDir">下载保存位置</param>
        /// <param name="callback">下载完成回调</param>
        public void NewDownloadIds(DataSet ds, string saveDir, DownloadCompletedCallback callback)
        {
            // The folder is prepared before AddTask checks it for existing file names.
            RestoreManager.CreateFolder(saveDir);
            instance.AddTask(ds, saveDir, callback);
            ShowForm();
        }

        /// <summary>
        /// 新开一个带文档名的下载任务
        /// </summary>
        /// <param name="source">下载地址</param>
        /// <param name="savepath">下载保存位置</param>
        /// <param name="callback">下载完成回调</param>
        /// <param name="fileName">文件名</param>
        public void NewDownload(string source, string savepath, DownloadCompletedCallback callback,string fileName)
        {
            instance.AddTask(source, savepath, true, callback,fileName);
            ShowForm();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void CloseForm()
        {
            // ClearTask may prompt and keep running downloads; setting closeForm afterwards lets
            // BeforeFormClose allow the close.
            instance.ClearTask();
            instance.closeForm = true;
            instance.Close();
        }
        #endregion

        private void btn_Clear_Click(object sender, EventArgs e)
        {
            // Refreshes the counts shown after the list changes.
            ClearTask();
            UpdateStateText();
        }

        /// <summary>
        /// 最大线程数修改时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void maxThreadCount_ValueChanged(object sender, EventArgs e)
        {
            // The box's minimum of 1 keeps the limit at least 1; with no Maximum set,
            // NumericUpDown's default of 100 applies.
            downloader.MaxTaskCount = Convert.ToInt32(this.maxThreadCount.Value);
        }
    }
}
