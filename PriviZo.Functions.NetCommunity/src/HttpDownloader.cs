/*
 * Queues HTTP file downloads keyed by their source string and starts them up to maxTaskCount at a
 * time, as counted by taskRunningCount, each on its own background thread. HttpDownloader keeps
 * the tasks in a dictionary and scans it with a one-second timer that starts tasks still waiting;
 * a finishing task lowers the running count and restarts the timer. Each DownloadTask calls
 * Http.DownLoadFile, turns its progress events into speed and time-left figures, and reports
 * progress and completion through callbacks, run through the syncer when it requires invoke.
 * Cancelling is cooperative: a flag set by Cancel is passed back to Http through the progress
 * event args. StartDownload, Remove and Cancel stop the timer while they change tasks and start it
 * again afterwards, while CancelAll and RemoveAll leave it stopped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using PriviZo.SDK.Utility;

namespace PriviZo.Functions.NetCommunity
{
    public class HttpDownloader
    {
        /// <summary>
        /// Tasks started by the timer whose TaskFinished has not yet fired. It is changed with
        /// Interlocked, kept from going below zero, and set to zero by CancelAll.
        /// </summary>
        private int taskRunningCount = 0;

        /// <summary>
        /// One task per source string, so a second StartDownload for the same source is ignored
        /// until that entry is removed.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, DownloadTask> taskDic = new Dictionary<string, DownloadTask>();
        /// <summary>
        /// Polls once per second, so a newly queued task starts up to about a second after
        /// StartDownload.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(1000);
        /// <summary>
        /// The limit is only checked when the timer starts tasks, so lowering it does not stop
        /// tasks already running.
        /// </summary>
        private int maxTaskCount = 5;

        public HttpDownloader()
        {
            timer.AutoReset = true;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Enabled = false;
        }

        ~HttpDownloader()
        {
            try
            {
                timer.Elapsed -= new System.Timers.ElapsedEventHandler(timer_Elapsed);
                timer.Stop();
                timer.Dispose();
                taskDic.Clear();
                taskDic = null;
            }
            catch { }
        }

        public int TaskRunningCount
        {
            get { return this.taskRunningCount; }
        }

        public int MaxTaskCount
        {
            get { return this.maxTaskCount; }
            set { this.maxTaskCount = value; }
        }

        public int TaskCount
        {
            get { return this.taskDic.Count; }
        }

        public bool Contains(string source)
        {
            return this.taskDic.ContainsKey(source);
        }

        /// <summary>
        /// Empty source or save path is ignored. An exception from building the task is swallowed,
        /// and the timer is started again either way.
        /// </summary>
        public void StartDownload(System.ComponentModel.ISynchronizeInvoke syncer, string source, string savepath, bool showUrlErrMsg, DownloadingCallback progressCallback, DownloadCompletedCallback completedCallback)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(savepath))
                return;

            if (taskDic.ContainsKey(source) == false)
            {
                timer.Stop();
                try
                {
                    DownloadTask task = new DownloadTask(syncer, source, savepath, showUrlErrMsg, progressCallback, completedCallback);
                    taskDic.Add(source, task);
                }
                catch
                {
                }
                timer.Start();
            }
        }

        /// <summary>
        /// A source that is not stored gives Unknow.
        /// </summary>
        public DownloadStates GetState(string source)
        {
            if (taskDic.ContainsKey(source))
            {
                return taskDic[source].State;
            }
            return DownloadStates.Unknow;
        }

        /// <summary>
        /// A downloading task is cancelled before its entry is dropped; an unknown source changes
        /// nothing but still restarts the timer.
        /// </summary>
        public void Remove(string source)
        {
            timer.Stop();
            if (taskDic.ContainsKey(source))
            {
                if (taskDic[source].State == DownloadStates.Downloading)
                {
                    taskDic[source].Cancel();
                }
                this.taskDic.Remove(source);
            }
            timer.Start();
        }

        public void Remove(DownloadStates state)
        {
            this.Remove(state, false);
        }

        /// <summary>
        /// With except false, tasks in the given state are removed; with except true, all others
        /// are. For example, Successful with except true removes every Waitting, Downloading,
        /// Failed and Cancelled task and keeps the successful ones.
        /// </summary>
        public void Remove(DownloadStates state, bool except)
        {
            timer.Stop();
            // The keys are copied first because removing from a Dictionary while enumerating its
            // Keys would throw.
            System.Collections.Generic.List<string> sourceList = new List<string>();
            foreach (string s in taskDic.Keys)
            {
                sourceList.Add(s);
            }

            if (sourceList.Count > 0)
            {
                foreach (string s in sourceList)
                {
                    if (taskDic.ContainsKey(s))
                    {
                        if (except)
                        {
                            if (taskDic[s].State != state)
                            {
                                // A running task is cancelled before it is dropped.
                                if (taskDic[s].State == DownloadStates.Downloading)
                                {
                                    taskDic[s].Cancel();
                                }
                                this.taskDic.Remove(s);
                            }
                        }
                        else
                        {
                            if (taskDic[s].State == state)
                            {
                                if (state == DownloadStates.Downloading)
                                {
                                    taskDic[s].Cancel();
                                }
                                this.taskDic.Remove(s);
                            }
                        }
                    }
                }
            }
            timer.Start();
        }

        /// <summary>
        /// CancelAll stops the timer and does not restart it, so after this the timer stays stopped
        /// until a later StartDownload, Remove or Cancel.
        /// </summary>
        public void RemoveAll()
        {
            CancelAll();
            this.taskDic.Clear();
        }

        /// <summary>
        /// Cancel marks the task Cancelled whatever its state, so a task still waiting is never
        /// started by the timer afterwards.
        /// </summary>
        public void Cancel(string source)
        {
            timer.Stop();
            if (taskDic.ContainsKey(source))
            {
                taskDic[source].Cancel();
            }
            timer.Start();
        }

        public void CancelAll()
        {
            timer.Stop();

            if (taskDic.Count > 0)
            {
                foreach (string s in taskDic.Keys)
                {
                    if (taskDic[s].State == DownloadStates.Downloading)
                    {
                        taskDic[s].Cancel();
                    }
                }
                // The count is zeroed here rather than waiting for each TaskFinished; later
                // decrements that would go negative are clamped in HttpDownloader_TaskFinished.
                taskRunningCount = 0;
            }
        }

        #region private方法

        /// <summary>
        /// Runs on a thread-pool thread, because the timer has no synchronizing object set.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (taskDic.Count > 0)
            {
                foreach (string s in taskDic.Keys)
                {
                    if (taskRunningCount >= maxTaskCount)
                    {
                        break;
                    }

                    if (taskDic[s].State == DownloadStates.Waitting)
                    {
                        // The count goes up before Start so the limit check on the next key
                        // already includes this task.
                        Interlocked.Increment(ref taskRunningCount);
                        taskDic[s].TaskFinished += new EventHandler(HttpDownloader_TaskFinished);
                        taskDic[s].Start();
                    }
                }
            }

            // The timer stops itself once fewer than maxTaskCount tasks are stored; it is started
            // again by StartDownload, Remove, Cancel and the end of a running task.
            if (taskDic.Count < maxTaskCount)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Raised on the task's worker thread, before the completed callback runs.
        /// </summary>
        private void HttpDownloader_TaskFinished(object sender, EventArgs e)
        {
            if (Interlocked.Decrement(ref taskRunningCount) < 0)
            {
                taskRunningCount = 0;
            }
            // A task left waiting at the limit starts once this one has ended.
            timer.Start();
        }

        #endregion
    }

    /// <summary>
    /// Runs one download. Its state begins as Waitting, becomes Downloading in Start, and ends as
    /// Successful, Failed or Cancelled.
    /// </summary>
    class DownloadTask
    {
        #region 变量
       
        private PriviZo.SDK.Utility.Http m_http;
        private System.Threading.Thread m_Thread = null;
        /// <summary>
        /// Read by the progress handler on each event, which hands it to Http as e.Cancel.
        /// </summary>
        private bool m_cancel = false;
        /// <summary>
        /// DateTime ticks of the first progress event; zero means none has arrived yet. It is never
        /// reset.
        /// </summary>
        private long m_ticks = 0;
        private DownloadStates state = DownloadStates.Waitting;
        private System.ComponentModel.ISynchronizeInvoke syncer;
        private bool showUrlMessagebox = true;

        private string source;
        private string savepath;
        /// <summary>
        /// Stopwatch ticks, whose length depends on Stopwatch.Frequency, not DateTime ticks.
        /// </summary>
        private long elapsed_ticks;

        private DownloadingCallback progressCallback;
        private DownloadCompletedCallback completedCallback;

        #endregion

        internal event EventHandler TaskFinished;

        #region 属性

        public string Source
        {
            get { return this.source; }
        }

        public DownloadStates State
        {
            get { return this.state; }
        }
        #endregion

        #region 构造和析构

        public DownloadTask(System.ComponentModel.ISynchronizeInvoke syncer, string source, string savepath
            , bool showUrlErrMsg, DownloadingCallback progressCallback, DownloadCompletedCallback completedCallback)
        {
            this.syncer = syncer;
            this.source = source;
            this.savepath = savepath;
            this.showUrlMessagebox = showUrlErrMsg;
            this.progressCallback = progressCallback;
            this.completedCallback = completedCallback;

            m_http = new Http();
            m_http.ProgressChanged += new PriviZo.SDK.Utility.Http.ProgressChangedEventHandler(m_http_ProgressChanged);
        }


        ~DownloadTask()
        {
            try
            {
                m_http.ProgressChanged -= new PriviZo.SDK.Utility.Http.ProgressChangedEventHandler(m_http_ProgressChanged);
                m_http = null;

                if (m_Thread != null)
                {
                    if (m_Thread.IsAlive)
                    {
                        try { m_Thread.Abort(); }
                        catch { }
                    }
                    m_Thread = null;
                }
            }
            catch { }
        }

        #endregion

        #region 公有方法

        public void Start()
        {
            // A new thread is made only when none is alive, so calling Start during a download
            // does nothing.
            if ((m_Thread == null) || (!m_Thread.IsAlive))
            {
                this.state = DownloadStates.Downloading;

                m_Thread = new System.Threading.Thread(new ThreadStart(DoTask));
                m_Thread.IsBackground = true;
                m_Thread.Start();
            }
        }

        /// <summary>
        /// Only sets the flag and the state; the download stops when Http next raises
        /// ProgressChanged and sees e.Cancel. The caller is blocked for 100 ms on each call.
        /// </summary>
        public void Cancel()
        {
            m_cancel = true;
            this.state = DownloadStates.Cancelled;
            System.Threading.Thread.Sleep(100);
        }

        #endregion

        #region 私有方法

        private delegate void ThreadInvokeDelegate();

        private void DoTask()
        {
            // No progress bar is handed to Http; progress is reported through ProgressChanged
            // instead.
            ProgressBar pb = null;

            System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();
            bool result = m_http.DownLoadFile(this.source, this.savepath, pb, showUrlMessagebox);
            timer.Stop();
            this.elapsed_ticks = timer.ElapsedTicks;

            // The outcome is only written while the state is still Downloading, so a Cancelled
            // state set during the download is kept.
            if (this.state == DownloadStates.Downloading)
            {
                if (result)
                {
                    this.state = DownloadStates.Successful;
                }
                else
                {
                    this.state = DownloadStates.Failed;
                }
            }

            if (this.TaskFinished != null)
                this.TaskFinished.Invoke(this, new EventArgs());

            DoCompletedCallback();
        }

        /// <summary>
        /// Invoke is synchronous, so the worker thread waits until the syncer's thread has run the
        /// callback.
        /// </summary>
        public void DoCompletedCallback()
        {
            if (this.completedCallback != null)
            {
                if (this.syncer != null && this.syncer.InvokeRequired)
                {
                    this.syncer.Invoke(new ThreadInvokeDelegate(delegate
                    {
                        this.completedCallback.Invoke(this.state, this.source, this.savepath, this.elapsed_ticks);
                    }), null);
                }
                else
                {
                    this.completedCallback.Invoke(this.state, this.source, this.savepath, this.elapsed_ticks);
                }
            }
        }

        private void m_http_ProgressChanged(object sender, PriviZo.SDK.Utility.DownLoadEventArgs e)
        {
            // The state follows the flag on every event, so a cancelled download reports Cancelled
            // in its last progress callback.
            e.Cancel = m_cancel;		//取消下载
            if (m_cancel)
            {
                this.state = DownloadStates.Cancelled;
            }
            else
            {
                this.state = DownloadStates.Downloading;
            }

            if (this.progressCallback != null)
            {
                long speed = 0;
                long lefttime = 0;

                //处理下载速度
                long timeticks = System.DateTime.Now.Ticks;
                if (m_ticks == 0)
                {
                    m_ticks = timeticks;
                }
                else
                {
                    // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds
                    // since the first event, rounded down. Until one full second has passed, speed
                    // and lefttime stay zero.
                    long SecondCount = (timeticks - m_ticks) / 10000000;

                    if (SecondCount >= 1)
                    {
                        // Speed is the total received divided by whole seconds. For example, 3.5 s
                        // after the first event SecondCount is 3, and ReceiveLength 300000 gives
                        // speed 100000; with Length 1000000, lefttime is 700000 / 100000 = 7
                        // seconds.
                        speed = e.ReceiveLength / SecondCount;
                        if (speed != 0)
                        {
                            lefttime = (e.Length - e.ReceiveLength) / speed;
                        }
                    }
                }

                //同步UI线程中回调
                if (this.syncer != null && this.syncer.InvokeRequired)
                {
                    this.syncer.Invoke(new ThreadInvokeDelegate(delegate
                    {
                        this.progressCallback.Invoke(this.state, this.source, this.savepath, e.Length, e.ReceiveLength, speed, lefttime);
                    }), null);
                }
                else
                {
                    this.progressCallback.Invoke(this.state, this.source, this.savepath, e.Length, e.ReceiveLength, speed, lefttime);
                }
            }
        }

        #endregion
    }
}
