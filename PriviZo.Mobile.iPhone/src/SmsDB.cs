/*
 * Keeps a local working copy of the phone's SMS SQLite database and edits it through one shared
 * connection. Reload downloads the file into a temp path, or builds an empty layout and pushes it
 * when the phone has none, then opens smsConn on it, registers the read() SQL function, fills MMS
 * addresses, computes the repair flags and lists MMS part files. The query, delete, update, import
 * and export methods all work on smsConn after that. Sync rebuilds the grouping tables when
 * flagged, closes the connection, copies the temp file back to the phone, deletes queued part
 * files and reopens the connection. Callers therefore get the instance with GetInstance and call
 * Reload or InstanceSmsConn before anything else; edits reach the phone only through Sync, and
 * table layouts branch on the phone's VersionNumber at 113 and 300.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using PriviZo.SDK.Utility;
using System.Data;
using System.IO;
using System.Data.SQLite;
using System.Windows.Forms;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// Single shared access object: the constructor is private and GetInstance hands out one
    /// instance per process. All of its state belongs to whichever phone was passed first: the open
    /// connection, the temp file path, the part-file map, the delete queue and the hash map.
    /// </summary>
    public sealed class SmsDB : IDisposable
    {
        /// <summary>
        /// Raised each time Reload opens a connection on a freshly loaded or created copy, so views
        /// holding results from an older copy can query again.
        /// </summary>
        public event EventHandler SmsUpdated;

        /// <summary>
        /// Progress of the database download in Reload and of the upload in Sync; a handler stops
        /// the transfer by setting Cancel on the event args.
        /// </summary>
        public event EventHandler<DataTransferEventArgs> DataTransfer;

        /// <summary>
        /// Raised when one of those transfers finishes; the args come straight from the transfer
        /// code.
        /// </summary>
        public event EventHandler<DataTransferCompletedEventArgs> DataTransferCompleted;

        private void OnSmsUpdated(EventArgs args)
        {
            if (SmsUpdated != null) SmsUpdated(this, args);
        }

        /// <summary>
        /// 文件传输
        /// </summary>
        /// <param name="totalSize">
        /// 文件总大小
        /// </param>
        /// <param name="completeSize">
        /// 已传输大小
        /// </param>
        /// <param name="speed">
        /// 传输速度(byte/s)
        /// </param>
        /// <param name="file">
        /// 传输文件
        /// </param>
        /// <param name="cancel">
        /// 是否取消传输
        /// </param>
        private void OnDataTransfer(long totalSize, long completeSize, int speed, string file, ref bool cancel)
        {
            // With no handler attached no args object is built, and cancel keeps the value the
            // transfer code passed in.
            if (DataTransfer != null)
            {
                DataTransferEventArgs e = new DataTransferEventArgs(totalSize, completeSize, speed, file, cancel);
                DataTransfer(this, e);
                // Copying Cancel back through ref is how a handler's request reaches the transfer
                // loop that was given OnDataTransfer as its callback.
                cancel = e.Cancel;
            }
        }

        /// <summary>
        /// 文件传输完成
        /// </summary>
        private void OnDataTransferCompleted(DataTransferCompletedEventArgs e)
        {
            if (DataTransferCompleted != null) DataTransferCompleted(this, e);
        }

        /// <summary>
        /// Singleton storage; locker guards only the creation in GetInstance, not any database
        /// access.
        /// </summary>
        private static SmsDB instance = null;
        private static readonly object locker = new object();

        /// <summary>
        /// Only closes the connection and ignores errors from Close. smsConn keeps the closed
        /// object, so a later ReLoadIfNessary reopens that same file instead of downloading again,
        /// and GetInstance still returns this instance.
        /// </summary>
        public void Dispose()
        {
            if (smsConn != null)
            {
                try
                {
                    smsConn.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Phone this instance was created for; every layout and query branch reads its
        /// VersionNumber, and every file transfer goes through it.
        /// </summary>
        private iPhoneInterface iphone;
        /// <summary>
        /// Null until Reload succeeds; every query, insert and delete runs on it. Sync closes it
        /// for the upload and reopens it afterwards.
        /// </summary>
        private SQLiteConnection smsConn;
        /// <summary>
        /// Local path of the working copy, fixed for the lifetime of the instance: Reload downloads
        /// into it, Sync uploads from it and ExportAllSMSAndMMS copies it out.
        /// </summary>
        private string mstrSmsTempDB = Folder.TempFolder + Common.GetTempFileName();
       
        /// <summary>
        /// Sqlite db file name
        /// </summary>
        private readonly string SmsDBFileName = "sms.db";

        /// <summary>
        /// Normalized member address to msg_group hash. CheckSmsGroup and ImportAllSMSAndMMS add to
        /// it, the first hash for an address wins, and nothing clears it, so values from earlier
        /// loads remain; RecountSms copies them into the single-address groups it rebuilds.
        /// </summary>
        private Dictionary<string, long> m_dicHash = new Dictionary<string, long>();
        /// <summary>
        ///  Key : file relative path 
        ///  Value : file name
        /// </summary>
        private Dictionary<string, string> mDicPartFiles = new Dictionary<string, string>();
        /// <summary>
        /// Phone paths of MMS part files to delete after the next successful upload in Sync.
        /// DoLoopDeleteMessage and DeleteMMS add to it without duplicates; Reload clears it, since
        /// the ids it was built from belong to the copy being replaced.
        /// </summary>
        private List<string> mDelMMSFiles = new List<string>();

        /// <summary>
        /// Private so that GetInstance is the only way in; Folder.CheckFolder runs once here,
        /// before any download or backup writes into the temp and backup folders.
        /// </summary>
        private SmsDB(iPhoneInterface iphone)
        {
            Folder.CheckFolder();
            this.iphone = iphone;
        }

        /// <summary>
        /// Double-checked locking: the unlocked test keeps the common path free of the lock, and
        /// the second test inside it stops two threads that both saw null from each building an
        /// instance. The iphone argument of every later call is ignored.
        /// </summary>
        public static SmsDB GetInstance(iPhoneInterface iphone)
        {
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new SmsDB(iphone);
                    }
                }
            }

            return instance;
        }

        public void InstanceSmsConn()
        {
            // Loads only when no connection object exists. A connection that exists but is closed
            // is left as is, which keeps edits not yet synced; ReLoadIfNessary is the call that
            // reopens it.
            if (smsConn == null)
            {
                this.Reload();
            }
        }

        /// <summary>
        /// 从文件重新加载数据库
        /// <b>注意: 当手机里没有相关的数据文件, 该函数会创建对应的数据库文件到手机中.</b>
        /// </summary>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool Reload()
        {
            // Stays false unless one of the three branches below opens a connection.
            bool result = false;

            // With no phone or a disconnected one nothing changes: the old connection stays as it
            // was and false is returned.
            if (this.iphone != null && this.iphone.IsConnected)
            {
                // The old connection is closed and released before the download writes over the
                // same temp file, and set to null so a failed load leaves no stale connection
                // behind.
                if (smsConn != null)
                {
                    smsConn.Close();
                    smsConn.Dispose();
                    smsConn = null;
                }

                // Three outcomes: the download succeeds; it fails and the phone has no database,
                // so an empty one is built and pushed; or it fails although the file exists, so
                // the local copy left by an earlier download is reused.
                if (iphone.DownFromPhone(iphone.CommonPath.SMS_DB, mstrSmsTempDB, OnDataTransfer, OnDataTransferCompleted))
                {
                    try
                    {
                        // Each successful download also overwrites sms.db in the backup folder; a
                        // failed copy is ignored and does not stop the load.
                        File.Copy(mstrSmsTempDB, Folder.BackupFolder + SmsDBFileName, true);
                    }
                    catch { }
                    string strConn = @"Data Source=" + mstrSmsTempDB + ";Version=3";
                    smsConn = SQLiteClass.GetSQLiteConnection(strConn);
                    // read() must be registered for every opened copy, because the unread triggers
                    // of the V2 layout call it whenever a message row is inserted, updated or
                    // deleted.
                    RegFunc();
                    result = true;
                    // Raised only after smsConn is assigned, so handlers can query at once.
                    OnSmsUpdated(new EventArgs());
                }
                else if (!iphone.Exists(iphone.CommonPath.SMS_DB))
                {
                    try
                    {
                        // The layout is built in the local temp file first; that same file becomes
                        // the working copy below.
                        if (CreateDB(mstrSmsTempDB))
                        {
                            // The SMS folder is created only when missing, and its owner is
                            // changed only when this call created it and VersionNumber is above
                            // 112.
                            if (!iphone.Exists(iphone.CommonPath.SMS_Folder) && iphone.CreateDirectory(iphone.CommonPath.SMS_Folder))
                            {
                                if (iphone.VersionNumber > 112) iphone.Chown(iphone.CommonPath.SMS_Folder, "501");
                            }
                            // The new file is pushed with overwrite; the connection below is
                            // opened on the local file whether or not the push succeeded.
                            if (iphone.CopyToPhone(mstrSmsTempDB, iphone.CommonPath.SMS_DB, true))
                            {
                                if (iphone.VersionNumber > 112) iphone.Chown(iphone.CommonPath.SMS_DB, "501");
                            }
                            string strConn = @"Data Source=" + mstrSmsTempDB + ";Version=3";
                            smsConn = SQLiteClass.GetSQLiteConnection(strConn);
                            RegFunc();
                            result = true;
                            OnSmsUpdated(new EventArgs());
                        }
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        // The download failed but the file exists on the phone, so the temp file
                        // from the last download, if any, is opened instead. Without one nothing
                        // is opened, as an empty database would go over the phone's on Sync.
                        if (!File.Exists(mstrSmsTempDB))
                        {
                            // Returning here skips the post-load steps below; smsConn stays null,
                            // so the next InstanceSmsConn or ReLoadIfNessary tries the whole load
                            // again.
                            return false;
                        }
                        string strConn = @"Data Source=" + mstrSmsTempDB + ";Version=3";
                        smsConn = SQLiteClass.GetSQLiteConnection(strConn);
                        RegFunc();
                        result = true;
                        OnSmsUpdated(new EventArgs());
                    }
                    catch { }
                }

                // These steps run after every branch that left a connection open.
                if (smsConn != null)
                {
                    // Queued file deletions name part files of the copy being replaced, so they
                    // are dropped.
                    mDelMMSFiles.Clear();

                    if (iphone.VersionNumber >= 300)
                    {
                        // Must run before CheckSmsCount: that check deletes rows whose address is
                        // null or empty, and MMS rows would be lost before their address could be
                        // filled from recipients.
                        UpgradeMmsAddress(smsConn);
                    }

                    // The two flags only record that grouping needs repair; Sync runs RecountSms
                    // when either is set.
                    m_NeedRepairCount = CheckSmsCount();
                    m_NeedRepairGroup = CheckSmsGroup();

                    // The part-file map is rebuilt so that later deletes can queue the files of
                    // the messages they remove.
                    GetPartFiles();
                }
            }

            return result;
        }

        public bool ReLoadIfNessary()
        {
            // Reuses the existing copy when there is one: a closed connection is reopened without
            // a new download, so local edits survive. A failed Open returns false with no fallback
            // to a reload; only a missing connection triggers Reload.
            if (smsConn != null)
            {
                if (smsConn.State != ConnectionState.Open)
                {
                    try
                    {
                        smsConn.Open();
                    }
                    catch { return false; }
                }
                return true;
            }
            return Reload();
        }
        /// <summary>
        /// 创建空的数据库
        /// </summary>
        /// <param name="path">
        /// 数据库路径
        /// </param>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool CreateDB(string path)
        {
            // Creates an empty database file at path, then writes the layout that matches the
            // phone: the single-table V1 layout below VersionNumber 113, otherwise V2 with groups,
            // triggers and indexes. Any exception, including one from CreateFile, gives false.
            try
            {
                SQLiteConnection.CreateFile(path);
                if (iphone.VersionNumber < 113)
                {
                    return CreateDBV1(path);
                }
                else
                {
                    return CreateDBV2(path);
                }
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Builds the single message table. Success is judged by the error text that
        /// ExecuteNoneQuery writes into strMessage staying empty; the connection is closed in
        /// finally on every path.
        /// </summary>
        private bool CreateDBV1(string path)
        {
            // DROP before CREATE makes the call repeatable on a file that already holds the table.
            string LCmdText =
                "DROP TABLE IF EXISTS [message];" +
                "CREATE TABLE [message] (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, address TEXT, date INTEGER, text TEXT, flags INTEGER, replace INTEGER, svc_center TEXT)";
            
            string strMessage = string.Empty;
            string strConn = @"Data Source=" + path + ";Version=3";
            SQLiteConnection conn = SQLiteClass.GetSQLiteConnection(strConn);
            try
            {
                SQLiteClass.ExecuteNoneQuery(LCmdText, conn, null, null, ref strMessage);
                return string.IsNullOrEmpty(strMessage);
            }
            catch { }
            finally
            {
                conn.Close();
            }
            return false;
        }

        /// <summary>
        /// Builds the V2 layout in three batches under one transaction: tables, then triggers, then
        /// indexes. The triggers are declared on message and update msg_group, so the tables batch
        /// has to run first.
        /// </summary>
        private bool CreateDBV2(string path)
        {
            //「group_member」群成员
            string tableGroup = "DROP TABLE IF EXISTS [group_member];" +
                "CREATE TABLE [group_member] (" +
                "  ROWID INTEGER PRIMARY KEY AUTOINCREMENT," +
                "  group_id INTEGER," +
                "  address TEXT" +
                ");";

            //「message」单条消息内容
            string tableMessage = "DROP TABLE IF EXISTS [message];" +
                "CREATE TABLE [message] (" +
                "  ROWID INTEGER PRIMARY KEY AUTOINCREMENT," +
                "  address TEXT," +
                "  date INTEGER," +
                "  text TEXT," +
                "  flags INTEGER," +
                "  replace INTEGER," +
                "    svc_center TEXT," +

                "  group_id INTEGER," +
                "  association_id INTEGER," +
                "  height INTEGER," +
                "  UIFlags INTEGER," +
                "    version INTEGER" +
                ");";

            //「msg_group」消息组
            string tableMsgGroup = "DROP TABLE IF EXISTS [msg_group];" +
                "CREATE TABLE [msg_group] (" +
                "  ROWID INTEGER PRIMARY KEY AUTOINCREMENT," +
                "  type INTEGER," +
                "  newest_message INTEGER," +
                "  unread_count INTEGER" +
                ");";

            // The triggers keep msg_group.unread_count and newest_message in step with message
            // rows; unread means read(flags) is 0. Example: a message with flags 0 inserted into
            // group 5 whose unread_count is 2 raises it to 3; updating that row to flags 2 takes
            // read from 0 to 1 and brings the count back to 2; deleting an unread row lowers it by
            // one.
            string tableTrigger =
                @"Drop Trigger IF EXISTS [delete_message];
Create  Trigger [delete_message] AFTER DELETE On [message] when not read(old.flags) begin  update msg_group set unread_count = (select unread_count from msg_group where rowid = old.group_id) - 1 where rowid = old.group_id; end;
Drop Trigger IF EXISTS [delete_newest_message];
Create  Trigger [delete_newest_message] AFTER DELETE On [message] WHEN old.ROWID = (SELECT newest_message FROM msg_group WHERE ROWID = old.group_id) BEGIN UPDATE msg_group SET newest_message = (SELECT ROWID FROM message WHERE group_id = old.group_id AND ROWID = (SELECT max(ROWID) FROM message WHERE group_id = old.group_id)) WHERE ROWID = old.group_id; END;
Drop Trigger IF EXISTS [insert_newest_message];
Create  Trigger [insert_newest_message] AFTER INSERT On [message] WHEN new.ROWID >= IFNULL((SELECT MAX(ROWID) FROM message WHERE message.group_id = new.group_id), 0) BEGIN UPDATE msg_group SET newest_message = new.ROWID WHERE ROWID = new.group_id; END;
Drop Trigger IF EXISTS [insert_unread_message];
Create Trigger [insert_unread_message] AFTER INSERT On [message] WHEN NOT read(new.flags) BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group WHERE ROWID = new.group_id) + 1 WHERE ROWID = new.group_id; END;
Drop Trigger IF EXISTS [mark_message_read];
Create  Trigger [mark_message_read] AFTER UPDATE On [message] WHEN NOT read(old.flags) AND read(new.flags) BEGIN  UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group WHERE ROWID = new.group_id) - 1 WHERE ROWID = new.group_id; END;
Drop Trigger IF EXISTS [mark_message_unread];
Create  Trigger [mark_message_unread] AFTER UPDATE On [message] WHEN read(old.flags) AND NOT read(new.flags) BEGIN  UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group WHERE ROWID = new.group_id) + 1 WHERE ROWID = new.group_id;  END;";


            // The index on (group_id, ROWID) serves the trigger subqueries that look for the
            // largest ROWID within one group.
            string tableIndex =
@"Drop Index If Exists [message_flags_index];
CREATE  INDEX [message_flags_index] On [message] ([flags] ) ;
Drop Index If Exists [message_group_index];
CREATE  INDEX [message_group_index] On [message] ([group_id] ,[ROWID] );";


            string strMessage = string.Empty;
            string strConn = @"Data Source=" + path + ";Version=3";
            SQLiteConnection conn = SQLiteClass.GetSQLiteConnection(strConn);
            // A thrown exception from any batch rolls back all three, so a failed build leaves no
            // partial layout; the connection is closed in finally either way.
            SQLiteTransaction transaction = conn.BeginTransaction();
            try
            {
                SQLiteClass.ExecuteNoneQuery(tableGroup + tableMessage + tableMsgGroup, conn, null, transaction, ref strMessage);
                SQLiteClass.ExecuteNoneQuery(tableTrigger, conn, null, transaction, ref strMessage);
                SQLiteClass.ExecuteNoneQuery(tableIndex, conn, null, transaction, ref strMessage);
                transaction.Commit();
                return true;
            }
            catch
            {
                transaction.Rollback();
                return false;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 从指定的数据库导入本地的短信数据
        /// </summary>
        /// <param name="file">
        /// 数据库文件
        /// </param>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        [Obsolete]
        public bool ImportFromDb(string file)
        {
            // Copies all rows of group_member, message and msg_group from another database file
            // into the working copy, one INSERT per row with explicit ROWIDs and no transaction.
            // An exception stops the copy and returns false, leaving rows already inserted in
            // place.
            string strConn = @"Data Source=" + file + ";Version=3";
            string strMessage = string.Empty;
            SQLiteConnection conn = SQLiteClass.GetSQLiteConnection(strConn);
            try
            {
                #region 读取数据
                // All three tables are read before the source connection is closed below.
                DataTable dtGroup = SQLiteClass.ExecuteSQL("select * from [group_member]", conn, ref strMessage);
                DataTable dtMessage = SQLiteClass.ExecuteSQL("select * from [message]", conn, ref strMessage);
                DataTable dtMsgGroup = SQLiteClass.ExecuteSQL("select * from [msg_group]", conn, ref strMessage);
                conn.Close();
                #endregion

                #region 写入组信息
                if (dtGroup != null && dtGroup.Rows.Count > 0)
                {
                    // From VersionNumber 300 group_member has four columns: a four-column source
                    // supplies country, any other source gets 'cn'. Below 300 three values are
                    // written.
                    if (iphone.VersionNumber >= 300)
                    {
                        if (dtGroup.Columns.Count == 4)
                        {
                            foreach (DataRow row in dtGroup.Rows)
                            {
                                // The values are positional, so the source's column order must
                                // match the target's.
                                string strCmdText = "Insert Into [group_member] Values({0},{1},'{2}','{3}');"; ;
                                strCmdText = string.Format(strCmdText
                                    , Common.DBConvertToInt32(row["ROWID"])
                                    , Common.DBConvertToInt32(row["group_id"])
                                    , SQLiteClass.ReplaceSQL((row["address"] as string) ?? string.Empty)
                                    , SQLiteClass.ReplaceSQL((row["country"] as string) ?? string.Empty));

                                SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                            }
                        }
                        else
                        {
                            foreach (DataRow row in dtGroup.Rows)
                            {
                                string strCmdText = "Insert Into [group_member] Values({0},{1},'{2}','cn');"; ;
                                strCmdText = string.Format(strCmdText
                                    , Common.DBConvertToInt32(row["ROWID"])
                                    , Common.DBConvertToInt32(row["group_id"])
                                    , SQLiteClass.ReplaceSQL((row["address"] as string) ?? string.Empty));

                                SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                            }
                        }
                    }
                    else
                    {
                        foreach (DataRow row in dtGroup.Rows)
                        {
                            string strCmdText = "Insert Into [group_member] Values({0},{1},'{2}');";
                            strCmdText = string.Format(strCmdText
                                , Common.DBConvertToInt32(row["ROWID"])
                                , Common.DBConvertToInt32(row["group_id"])
                                , SQLiteClass.ReplaceSQL((row["address"] as string) ?? string.Empty));

                            SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                        }
                    }
                }
                #endregion

                #region 写入组消息
                if (dtMsgGroup != null && dtMsgGroup.Rows.Count > 0)
                {
                    // msg_group likewise: from VersionNumber 300 a five-column source supplies
                    // hash and any other inserts null for it; below 300 only four values are
                    // written.
                    if (iphone.VersionNumber >= 300)
                    {
                        if (dtMsgGroup.Columns.Count == 5)
                        {
                            foreach (DataRow row in dtMsgGroup.Rows)
                            {
                                string strCmdText = "Insert Into [msg_group] Values({0},{1},{2},{3},{4});";
                                strCmdText = string.Format(strCmdText
                                    , Common.DBConvertToInt32(row["ROWID"])
                                    , Common.DBConvertToInt32(row["type"])
                                    , Common.DBConvertToInt32(row["newest_message"])
                                    , Common.DBConvertToInt32(row["unread_count"])
                                    , Common.DBConvertToInt32(row["hash"]));

                                SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                            }
                        }
                        else
                        {
                            foreach (DataRow row in dtMsgGroup.Rows)
                            {
                                string strCmdText = "Insert Into [msg_group] Values({0},{1},{2},{3},null);";
                                strCmdText = string.Format(strCmdText
                                    , Common.DBConvertToInt32(row["ROWID"])
                                    , Common.DBConvertToInt32(row["type"])
                                    , Common.DBConvertToInt32(row["newest_message"])
                                    , Common.DBConvertToInt32(row["unread_count"]));

                                SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                            }
                        }
                    }
                    else
                    {
                        foreach (DataRow row in dtMsgGroup.Rows)
                        {
                            string strCmdText = "Insert Into [msg_group] Values({0},{1},{2},{3});";
                            strCmdText = string.Format(strCmdText
                                , Common.DBConvertToInt32(row["ROWID"])
                                , Common.DBConvertToInt32(row["type"])
                                , Common.DBConvertToInt32(row["newest_message"])
                                , Common.DBConvertToInt32(row["unread_count"]));

                            SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                        }
                    }
                }
                #endregion

                #region 写入消息
                if (dtMessage != null && dtMessage.Rows.Count > 0)
                {
                    foreach (DataRow row in dtMessage.Rows)
                    {
                        // The first twelve source columns are taken by position, so the source
                        // needs at least the twelve columns of the V2 message table in that order;
                        // the three text columns go through ReplaceSQL before formatting.
                        string strCmdText = "Insert Into [message] Values({0},'{1}',{2},'{3}',{4},{5},'{6}',{7},{8},{9},{10},{11});";
                        strCmdText = string.Format(strCmdText
                            , Common.DBConvertToInt32(row[0])
                            , SQLiteClass.ReplaceSQL((row[1] as string) ?? string.Empty)
                            , Common.DBConvertToInt32(row[2])
                            , SQLiteClass.ReplaceSQL((row[3] as string) ?? string.Empty)
                            , Common.DBConvertToInt32(row[4])
                            , Common.DBConvertToInt32(row[5])
                            , SQLiteClass.ReplaceSQL((row[6] as string) ?? string.Empty)
                            , Common.DBConvertToInt32(row[7])
                            , Common.DBConvertToInt32(row[8])
                            , Common.DBConvertToInt32(row[9])
                            , Common.DBConvertToInt32(row[10])
                            , Common.DBConvertToInt32(row[11])
                            );

                        SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn);
                    }
                }
                #endregion

                return true;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// 从手机里面另存一个短信库
        /// </summary>
        /// <param name="callback">
        /// 进度回调
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable ExportToTable(ProgressCallback callback)
        {
            // Converts every message row into a four-column table of phone, date, text and flags,
            // in the order the query returns them.
            DataTable dt = new DataTable("SMS");
            dt.Columns.Add("phone", typeof(string));
            dt.Columns.Add("date", typeof(DateTime));
            dt.Columns.Add("text", typeof(string));
            dt.Columns.Add("flags", typeof(int));

            string strMessage = "";

            string strCmdText = "select * from [message]";
            DataTable dtMessage = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dtMessage != null && dtMessage.Rows.Count > 0)
            {
                int total = dtMessage.Rows.Count;
                int completed = 0;
                bool cancel = false;
                foreach (DataRow row in dtMessage.Rows)
                {
                    // The phone's integer date is turned into a DateTime by GetPcTime against a
                    // base of 1970-01-01 08:00; ImportFromTable passes the same base to
                    // GetPhoneTime on the way back.
                    dt.Rows.Add(
                        row["address"]
                        , Common.GetPcTime(Common.DBConvertToInt64(row["date"],0), DateTime.Parse("1970-01-01 08:00"))//往回退8个小时
                        , row["text"]
                        , Common.DBConvertToInt32(row["flags"],0)
                        );

                    if (callback != null)
                    {
                        // The count passed is the value before the increment: for three rows the
                        // calls get 0, 1 and 2, never 3. Setting cancel stops the loop and returns
                        // the rows added so far.
                        callback(total, completed++, ref cancel);
                        if (cancel)
                        {
                            break;
                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// 导入短信
        /// </summary>
        /// <param name="smsTable">
        /// 短信数据
        /// </param>
        /// <param name="callback">
        /// 进度回调
        /// </param>
        public void ImportFromTable(DataTable smsTable,ProgressCallback callback)
        {
            // A null or empty table does nothing. All inserts run in one transaction; each row is
            // formatted on its own, and a row that throws is skipped without ending the import.
            if (smsTable != null && smsTable.Rows.Count > 0)
            {
                int total = smsTable.Rows.Count;
                int completed = 0;
                bool cancel = false;

                SQLiteTransaction transaction = smsConn.BeginTransaction();
                try
                {
                    string strCmdText;

                    // From VersionNumber 113 each message takes its group_id from the group_member
                    // row whose address equals the phone value, or null when there is none;
                    // RecountSms after the commit rebuilds the groups from the rows.
                    if (iphone.VersionNumber >= 113)
                    {
                        strCmdText = @"Insert Into [message]([address],[date],[text],[flags],[replace],[svc_center],[group_id],[association_id],[height],[UIFlags],[version]) Values('{0}',{1},'{2}',{3},0,null,(select group_id from [group_member] where address = '{0}'),0,0,0,0);";
                    }
                    else
                    {
                        strCmdText = @"Insert Into [message]([address],[date],[text],[flags],[replace],[svc_center]) Values('{0}',{1},'{2}',{3},0,null);";
                    }

                    string strPhoneAddr = "";
                    string strError = "";
                    foreach (DataRow row in smsTable.Rows)
                    {
                        try
                        {
                            // DBNull phone and text become empty strings; a null date, or one
                            // Convert.ToDateTime cannot read, throws and only that row is skipped.
                            strPhoneAddr = (row["phone"] is DBNull) ? "" : row["phone"].ToString();

                            // The date goes back to the phone's integer form through GetPhoneTime
                            // with the base 1970-01-01 08:00; a missing flags value becomes 0.
                            string strCmd = string.Format(strCmdText
                                , SQLiteClass.ReplaceSQL(strPhoneAddr)
                                , Common.GetPhoneTime(Convert.ToDateTime(row["date"]), DateTime.Parse("1970-01-01 08:00"))
                                , SQLiteClass.ReplaceSQL((row["text"] is DBNull) ? "" : row["text"].ToString())
                                , Common.DBConvertToInt32(row["flags"],0));
                            SQLiteClass.ExecuteNoneQuery(strCmd, this.smsConn, null, transaction, ref strError);
                        }
                        catch { }

                        if (callback != null)
                        {
                            callback(total, completed++, ref cancel);
                            if (cancel)
                            {
                                break;
                            }
                        }
                    }

                    // Rows inserted before a cancel are still committed.
                    transaction.Commit();

                    if (iphone.VersionNumber >= 113)
                    {
                        // Regrouping runs after the commit, on the committed rows.
                        RecountSms();
                    }
                }
                catch
                {
                    // An exception outside the per-row try, such as one from Commit, rolls the
                    // whole import back.
                    transaction.Rollback();
                }
            }
        }

        private int GetGroupId(string address)
        {
            // Returns the group id stored for an address or creates a member row for it: the new
            // group_id is one more than the largest group_member rowid, and the same batch selects
            // it back. On an empty table max(rowid) is null, so that id is null; -1 when neither
            // query yields a row.
            int groupid = -1;

            string strError = "";
            string strFormat = "select group_id from [group_menber] where address = '{0}'";
            DataTable dtTemp = SQLiteClass.ExecuteSQL(string.Format(strFormat, SQLiteClass.ReplaceSQL(address)), smsConn, ref strError);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                groupid = Common.DBConvertToInt32(dtTemp.Rows[0][0], -1);
            }
            else
            {
                strFormat = "insert into [group_member](group_id,address) values((select max(rowid)+1 from [group_member]),'{0}');select group_id from [group_member] where address = '{0}';";
                dtTemp = SQLiteClass.ExecuteSQL(string.Format(strFormat, SQLiteClass.ReplaceSQL(address)), smsConn, ref strError);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    groupid = Common.DBConvertToInt32(dtTemp.Rows[0][0], -1);
                }
            }
            return groupid;
        }

        /// <summary>
        /// 根据 rowid 删除数据库中的短信(精确匹配)
        /// </summary>
        /// <param name="rowid">
        /// ROW ID
        /// </param>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool DeleteMessage(int rowid)
        {
            // Wraps one id so both overloads share the same delete path.
            int[] rowids = { rowid };
            return DeleteMessage(rowids);
        }

        /// <summary>
        /// 根据 rowids 数组 删除数据库中的短信(精确匹配)
        /// </summary>
        /// <param name="rowids">
        /// RowID列表
        /// </param>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool DeleteMessage(int[] rowids)
        {
            // Null or empty input runs nothing and returns false.
            if (rowids != null && rowids.Length > 0)
            {
                string sRowIDs = string.Empty;
                foreach (int rowid in rowids)
                {
                    sRowIDs += rowid + ",";
                }

                // The ids are joined into one IN list: {4, 9, 12} gives "(4,9,12)".
                sRowIDs = "(" + sRowIDs.TrimEnd(',') + ")";

                string strMessage = "";
                string strCmdText = "Delete From [message] where ROWID in " + sRowIDs;
                // From VersionNumber 300 the pieces of those messages go in the same batch. This
                // overload queues no part files for deletion on the phone, unlike
                // DoLoopDeleteMessage and DeleteMMS.
                if (iphone.VersionNumber >= 300)
                {
                    strCmdText += "; delete from [msg_pieces] where message_id in " + sRowIDs;
                }

                // Success means ExecuteNoneQuery left strMessage empty.
                SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
                if (!string.IsNullOrEmpty(strMessage))
                { return false; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据 短信号码 删除数据库中的短信(模糊匹配)
        /// </summary>
        /// <param name="tel">
        /// 电话号码
        /// </param>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool DeleteMessage(string tel)
        {
            // Wraps one number in a list for the batching overload.
            List<string> tels = new List<string>();
            tels.Add(tel);
            return DeleteMessage(tels);
        }

        /// <summary>
        /// 根据 短信号码 删除数据库中的短信(模糊匹配)
        /// </summary>
        /// <param name="tels">
        /// 电话号码列表
        /// </param>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool DeleteMessage(List<string> tels)
        {
            // Starts true, so a null or empty list reports success with nothing deleted.
            bool deleteResult=true;
            int SplitNum = 0;
            if (tels != null && tels.Count > 0)
            {
                string strWhere = string.Empty;
                for (int i = 0; i < tels.Count; i++)
                {
                    SplitNum += 1;
                    // Each number becomes a suffix match: "0001" matches "0001" and "99990001". A
                    // null entry becomes "address like '%'", which matches every non-null address.
                    strWhere += " address like '%" + SQLiteClass.ReplaceSQL(tels[i] ?? string.Empty) + "' or ";
                    // Conditions are sent in batches of 200: 450 numbers make calls with 200, 200
                    // and 50 conditions. A failed batch sets the result to false, but later
                    // batches still run.
                    if (SplitNum == 200)
                    {
                        if (!DoLoopDeleteMessage(strWhere))
                        {
                            deleteResult = false;
                        }
                        strWhere = string.Empty;
                        SplitNum = 0;
                    }
                }
                if (strWhere.Length > 0)
                {
                    if (!(DoLoopDeleteMessage(strWhere)))
                    {
                        deleteResult= false;
                    }
                }
            }
            return deleteResult;
        }


        /// <summary>
        /// 执行删除短信方法体
        /// </summary>
        /// <param name="strWhere"></param>
        private bool DoLoopDeleteMessage(string strWhere)
        {
            // Removes the trailing " or " left by the caller's loop.
            if (strWhere.EndsWith(" or "))
            {
                strWhere = strWhere.Substring(0, strWhere.Length - 4);
            }

            string strMessage = "";

            string strCmdText = string.Empty;

            DataTable dtTemp = new DataTable();
            // From VersionNumber 300 the ids are read first to queue part files, then the
            // msg_pieces rows go while their messages still exist, because the piece delete finds
            // its ids through a subquery on message.
            if (iphone.VersionNumber >= 300)
            {
                strCmdText = string.Format("select ROWID from [message] where {0};", strWhere);
                dtTemp = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    string message_id;
                    foreach (DataRow row in dtTemp.Rows)
                    {
                        message_id = Common.DBConvertTo<string>(row["ROWID"], string.Empty);
                        // A file is queued when its name starts with the message id and "-". Files
                        // are queued before the rows go, while the ids can still be read.
                        foreach (KeyValuePair<string, string> kvp in mDicPartFiles)
                        {
                            // The "-" after the id keeps message 12 from taking the files of
                            // message 123, whose names start with "123-".
                            if (kvp.Value.StartsWith(message_id + "-"))
                            {
                                if (!mDelMMSFiles.Contains(kvp.Key))
                                {
                                    mDelMMSFiles.Add(kvp.Key);
                                }
                            }
                        }
                    }
                }
                strCmdText = "delete from [msg_pieces] where message_id in (select distinct rowid from [message] where " + strWhere + " )";
                SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
            }
            strCmdText = "Delete From [message] where " + strWhere;
            // The same strMessage is passed to every call, and any text left in it after the last
            // one makes the method return false.
            SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);

            if (!string.IsNullOrEmpty(strMessage))
            { return false; }

            return true;
        }
        /// <summary>
        /// 返回短信库(倒序)
        /// </summary>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMessages()
        {
            // Five columns, newest ROWID first; GetMessagesBySQL adds contact names and the MMS
            // flag.
            return GetMessagesBySQL("select ROWID,address,date,text,flags from [message] order by ROWID desc ");
        }

        /// <summary>
        /// 返回短信地址库(倒序)
        /// </summary>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMsgAddress()
        {
            // Distinct addresses ordered by date, returned raw through GetAddressBySQL without
            // contact names.
            string sql =
                @" SELECT DISTINCT 
                              address 
                            FROM                              
                              [message] 
                            ORDER BY 
                              date DESC;";

            return GetAddressBySQL(sql);
        }

        /// <summary>
        /// 返回短信库(倒序) , 短信地址 模糊匹配
        /// </summary>
        /// <param name="tel">
        /// 电话号码
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMessages(string tel)
        {
            // Suffix match on the address: "0001" finds "0001" and "+990001". Null becomes an
            // empty pattern, which matches every non-null address.
            string sql = 
                @" SELECT 
                              *
                            FROM 
                              [message]                              
                            WHERE                              
                                  address LIKE '%{0}' 
                            ORDER BY 
                                ROWID DESC ;";

            return GetMessagesBySQL(string.Format(sql,SQLiteClass.ReplaceSQL(tel ?? string.Empty)));
        }

        /// <summary>
        /// 返回短信地址(倒序) , 短信地址 模糊匹配
        /// </summary>
        /// <param name="tel">
        /// 电话号码
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMsgAddress(string tel)
        {
            // Unlike the other lookups this one matches the number anywhere in the address and has
            // neither ORDER BY nor DISTINCT, so an address appears once per message.
            string sql = 
                @" SELECT 
                               address 
                            FROM
                               [message]                                  
                            WHERE 
                              address LIKE '%{0}%' ;";

            return GetAddressBySQL(string.Format(sql,SQLiteClass.ReplaceSQL(tel ?? string.Empty)));
        }

        /// <summary>
        /// 返回短信库(倒序) , 短信地址 和 内容 模糊匹配
        /// </summary>
        /// <param name="tel">
        /// 电话号码
        /// </param>
        /// <param name="text">
        /// 短信内容
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMessages(string tel, string text)
        {
            // Address suffix match and text containing the given text; rows whose text is null
            // never match, because LIKE on null is not true.
            return GetMessagesBySQL("select * from [message] where address like '%" + SQLiteClass.ReplaceSQL(tel ?? string.Empty) + "' and text like '%" + SQLiteClass.ReplaceSQL(text ?? string.Empty) + "%' order by ROWID desc");
        }
        /// <summary>
        /// 返回短信库(倒序) , 短信地址 和 内容 模糊匹配
        /// </summary>
        /// <param name="tel">
        /// 电话号码
        /// </param>
        /// <param name="text">
        /// 短信内容
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMsgAddress(string tel, string text)
        {
            // Same filter as the overload above, but only ROWID and address come back, raw.
            return GetAddressBySQL("select ROWID,address from [message] where address like '%" + SQLiteClass.ReplaceSQL(tel ?? string.Empty) + "' and text like '%" + SQLiteClass.ReplaceSQL(text ?? string.Empty) + "%' order by ROWID desc");
        }

        /// <summary>
        /// 根据号码列表返回对应短信信息
        /// </summary>
        /// <param name="lstAddress"></param>
        /// <returns></returns>
        public DataTable GetMsgListAddress(List<string> lstAddress)
        {
            // An empty text means no text filter in the overload below.
            return GetMsgListAddress(lstAddress,string.Empty);
        }

        /// <summary>
        /// 根据号码列表返回对应短信信息
        /// </summary>
        /// <param name="lstAddress">号码列表</param>
        /// <param name="text">提供在短信内容里搜索的字符</param>
        /// <returns></returns>
        public DataTable GetMsgListAddress(List<string> lstAddress,string text)
        {
            string sqlformat=string.Empty;
            // Each address adds a suffix match joined with OR; the trailing "OR " is cut after the
            // loop.
            string strBuff = " where ";
            string txtValue = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                txtValue = string.Format(" AND text like '%{0}%'", SQLiteClass.ReplaceSQL(text));
            }
            foreach(string addresss in lstAddress)
            {
                strBuff+=string.Format(" [message].address LIKE '%{0}' OR ",SQLiteClass.ReplaceSQL(addresss ?? string.Empty));
            }
            // With an empty list no OR was added, so the WHERE is dropped entirely.
            if(strBuff.EndsWith("OR "))
            {
                strBuff=strBuff.Substring(0,strBuff.Length-3);
            }
            else
                strBuff=string.Empty;

            // Newest date first, ties broken by ROWID descending.
            sqlformat= @"SELECT 
                      *
                    FROM 
                      [message] 
                      {0}
                      {1} 
                    ORDER BY 
                      [message].date DESC,[message].ROWID DESC ;";
            return GetMessagesBySQL(string.Format(sqlformat,strBuff,txtValue));
        }


        /// <summary>
        /// 返回短信地址(倒序) , 短信内容 模糊匹配
        /// </summary>
        /// <param name="text">
        /// 短信内容
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetLikeText(string text)
        {
            // Text contains match, returning ROWID and address, newest ROWID first.
            return GetAddressBySQL("select ROWID,address from [message] where text like '%" + SQLiteClass.ReplaceSQL(text ?? string.Empty) + "%' order by ROWID desc");
        }

        /// <summary>
        /// 更新一条短信
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public bool UpdateMessages(int RowID, string Msg)
        {
            string strMessage = "";
            string strCmdText;
            // From VersionNumber 113 the row's height is reset to 0 together with the new text.
            if (iphone.VersionNumber >= 113)
            {
                strCmdText = "update [message] set text='" + SQLiteClass.ReplaceSQL(Msg) + "' , height = 0 where ROWID=" + RowID;
            }
            else
            {
                strCmdText = "update [message] set text='" + SQLiteClass.ReplaceSQL(Msg) + "' where ROWID=" + RowID;
            }

            SQLiteClass.ExecuteNoneQuery(strCmdText, this.smsConn, null, null, ref strMessage);
            // False when ExecuteNoneQuery reported an error text.
            if (!string.IsNullOrEmpty(strMessage))
            { return false; }
            return true;
        }

        /// <summary>
        /// 返回短信库(倒序)(过滤类型)
        /// </summary>
        /// <param name="flags">
        /// 规定发件箱为2 收件箱 3 所有为-1
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetSMS(int flags)
        {
            string sql = "select * from [message]";
            // A negative flags value drops the filter. Unlike most lookups here, results are
            // ordered by date ascending.
            if (flags >= 0)
            {
                sql += " where flags = " + flags;
            }
            sql += " order by date";
            return GetMessagesBySQL(sql);
        }

        /// <summary>
        /// 根据联系人实时检索对应的短信
        /// </summary>
        public DataTable GetMsgByName(string strName, AddressBookDB AddressDB)
        {
            // Finds people by name in the address book, turns their phone fields into suffix
            // matches and returns ROWID and address of the matching messages, newest first. When
            // no person matches, the person table itself is returned, null or with no rows, not a
            // message table.
            DataTable dtP = new DataTable();
            dtP = AddressDB.GetPersonWithPhoneNum(-1, 1, strName, "", AddressDB.IsSortByFirst, false);
            if (dtP == null || dtP.Rows.Count == 0)
            {
                return dtP;
            }

            string sql = "select ROWID,address from [message]";
            string strWhere = " where ";
            //构造where条件语句
            string strMobile, strHome, strWork, strMain;
            foreach (DataRow rowPerson in dtP.Rows)
            {
                strMobile = string.Empty; strHome = string.Empty; strWork = string.Empty; strMain = string.Empty;
                if (!(rowPerson["Mobile"] is DBNull) || rowPerson["Mobile"].ToString().Trim().Length > 0)
                {
                    strMobile = rowPerson["Mobile"].ToString();
                }

                if (!(rowPerson["Home"] is DBNull) || rowPerson["Home"].ToString().Trim().Length > 0)
                {
                    strHome = rowPerson["Home"].ToString();
                }

                if (!(rowPerson["Work"] is DBNull) || rowPerson["Work"].ToString().Trim().Length > 0)
                {
                    strWork = rowPerson["Work"].ToString();
                }

                if (!(rowPerson["Main"] is DBNull) || rowPerson["Main"].ToString().Trim().Length > 0)
                {
                    strMain = rowPerson["Main"].ToString();
                }

                // Each number is normalized with PhoneNumberFormat(…, true) before it becomes a
                // pattern; an empty result adds no condition.
                strMobile = Common2.PhoneNumberFormat(strMobile, true);
                strHome = Common2.PhoneNumberFormat(strHome, true);
                strWork = Common2.PhoneNumberFormat(strWork, true);
                strMain = Common2.PhoneNumberFormat(strMain, true);

                if (strMobile.Length != 0 || strHome.Length != 0 || strWork.Length != 0 || strMain.Length != 0)
                {

                    if (strMobile.Length > 0)
                    {
                        strWhere += "address like '%" + SQLiteClass.ReplaceSQL(strMobile) + "' or ";
                    }
                    if (strHome.Length > 0)
                    {
                        strWhere += "address like '%" + SQLiteClass.ReplaceSQL(strHome) + "' or ";
                    }
                    if (strWork.Length > 0)
                    {
                        strWhere += "address like '%" + SQLiteClass.ReplaceSQL(strWork) + "' or ";
                    }
                    if (strMain.Length > 0)
                    {
                        strWhere += "address like '%" + SQLiteClass.ReplaceSQL(strMain) + "' or ";
                    }
                }
            }
            // Cuts the trailing " or " left by the loop.
            if (strWhere.EndsWith(" or "))
            { strWhere = strWhere.Substring(0, strWhere.Length - 4); }

            sql = sql + strWhere + " order by ROWID desc";
            return GetAddressBySQL(sql);
        }

        /// <summary>
        /// 返回短信库(倒序) , 模糊匹配电话号码
        /// </summary>
        /// <param name="tel">
        /// 电话号码
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetLikeSMS(string tel)
        {
            // Same suffix match and order as GetMessages(string).
            string sql = "select * from [message] where address like '%" + SQLiteClass.ReplaceSQL(tel ?? string.Empty) + "' order by ROWID desc";
            return GetMessagesBySQL(sql);
        }
        /// <summary>
        /// 短信收件箱
        /// </summary>
        /// <returns></returns>
        public DataTable GetIncomingBox()
        {
            // flags 3 marks a sent message; every other value (0 unread, 2 read) is received.
            string sql = "select ROWID,address,date,text,flags from [message] where flags <> 3";
            return GetMessagesBySQL(sql);
        }
        /// <summary>
        /// 短信发件箱
        /// </summary>
        /// <returns></returns>
        public DataTable GetOutcomingBox()
        {
            // No ORDER BY, so rows come in whatever order SQLite returns them.
            string sql = "select ROWID,address,date,text,flags from [message] where flags = 3";
            return GetMessagesBySQL(sql);
        }
        /// <summary>
        /// 返回短信库(倒序)(rowid查询)
        /// </summary>
        /// <param name="rowid">
        /// RowID
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        public DataTable GetMessages(int rowid)
        {
            // At most one row, since ROWID is unique.
            string sql = "select ROWID,address,date,text,flags from [message] where ROWID = " + rowid;
            return GetMessagesBySQL(sql);
        }

        /// <summary>
        /// 返回带联系人的短信库(根据SQL语句)
        /// </summary>
        /// <param name="sql">
        /// 构建好的查询SQL
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        internal DataTable GetMessagesBySQL(string sql)
        {
            // The result always has these eight columns whatever the query selects; the query must
            // supply ROWID, address, date, text and flags, and may add recipients and subject.
            DataTable dt = new DataTable("sms");

            dt.Columns.Add("ROWID", typeof(int));
            dt.Columns.Add("ContactPersonName", typeof(string));
            dt.Columns.Add("address", typeof(string));
            dt.Columns.Add("Date", typeof(string));
            dt.Columns.Add("Text", typeof(string));
            dt.Columns.Add("flags", typeof(int));
            dt.Columns.Add("mms", typeof(bool));
            dt.Columns.Add("subject", typeof(string));

            IDataReader idr = null;
            try
            {
                string strMessage = "";

                string strCmdText = sql;

                idr = SQLiteClass.ExecuteReader(strCmdText, smsConn, ref strMessage);

                bool isHasRecipient=false;
                bool isHasSubject=false;
                // recipients and subject are looked up by column name only from VersionNumber 300;
                // below that mms stays false and subject empty even when the query returns them.
                if(iphone.VersionNumber >= 300)
                {
                    string columnName;
                    for(int i=0;i<idr.FieldCount;i++)
                    {
                        columnName = idr.GetName(i).ToLower().Trim();
                        if(columnName=="recipients")
                            isHasRecipient=true;
                        else if(columnName=="subject")
                            isHasSubject=true;
                    }
                }


                // The date is converted by GetPcTime against the 1970-01-01 08:00 base and stored
                // as text in "yyyy/MM/dd HH:mm" form. A null date throws in Convert.ToInt64, and
                // the catch below ends the loop with the rows read so far.
                while (idr!=null && idr.Read())
                {
                    //需要转换时区
                    DateTime dtUTC = Common.GetPcTime(Convert.ToInt64(idr["date"]), DateTime.Parse("1970-01-01 08:00"));//往回退8个小时
                    DataRow row = dt.NewRow();
                    row["ROWID"] = Common.DBConvertToInt32(idr["ROWID"]);
                    // The contact name is looked up in the address book once per row.
                    row["ContactPersonName"] = GetCallMan(idr["address"].ToString());
                    row["address"] = idr["address"].ToString();
                    row["Date"] = dtUTC.ToString("yyyy/MM/dd HH:mm");
                    row["Text"] = idr["text"];
                    row["flags"] = idr["flags"];
                    row["mms"] = false;
                    if (isHasRecipient)
                    {
                        // A non-null recipients value marks the row as MMS.
                        if (!(idr["recipients"] is DBNull))
                        {
                            row["mms"] = true;//是否是彩信
                        }
                    }
                    if (isHasSubject)
                    {
                        row["subject"] = idr["subject"];
                    }
                    dt.Rows.Add(row);
                }
            }
            catch
            {
            }
            finally
            {
                // The reader is closed and disposed whether reading ended normally or by an
                // exception; on an exception the caller gets a partial or empty table rather than
                // an error.
                if (idr != null)
                {
                    if(!idr.IsClosed)
                        idr.Close();
                    idr.Dispose();
                }
            }

            return dt;
        }

        /// <summary>
        /// 返回短信表(根据SQL语句)
        /// </summary>
        /// <param name="sql">
        /// 构建好的查询SQL
        /// </param>
        /// <returns>
        /// 短信表
        /// </returns>
        internal DataTable GetAddressBySQL(string sql)
        {
            // Passes the query straight to ExecuteSQL and returns its table as is, dropping the
            // error text.
            string strMessage = "";

            DataTable dt = SQLiteClass.ExecuteSQL(sql, smsConn, ref strMessage);
            return dt;
        }

        public List<string> GetAllMMSAddress()
        {
            // Below VersionNumber 300 the list comes back empty.
            List<string> result = new List<string>();

            string strCmdText = string.Empty;
            if (iphone.VersionNumber >= 300)
            {
                strCmdText =
                    @"SELECT DISTINCT 
                              address 
                            FROM 
                              message
                            WHERE 
                              recipients IS NOT NULL;";

                string strMessage = string.Empty;
                DataTable dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);

                // On a query error the list stays empty.
                if (strMessage.Length == 0)
                {
                    string address = string.Empty;
                    foreach (DataRow row in dt.Rows)
                    {
                        address = Common.DBConvertTo<string>(row["address"], string.Empty);
                        if (address.Length > 0)
                        {
                            // Addresses are normalized with the one-argument PhoneNumberFormat;
                            // two raw addresses that normalize alike both stay in the list.
                            address = Common2.PhoneNumberFormat(address);
                            result.Add(address);
                        }
                    }
                }
            }

            return result;
        }

        private void RegFunc()
        {
            // Registers the read() function of the Read class; Reload calls this each time it
            // opens a connection.
            SQLiteFunction.RegisterFunction(typeof(Read));
        }

        /// <summary>
        /// read(flags): whether a message has been read; flags 0 marks an unread message, as the
        /// unread counts of this class take it.
        /// </summary>
        [SQLiteFunction(Name = "read", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Read : SQLiteFunction
        {
            /// <summary>
            /// Returns 1 for any non-zero flags value and 0 for zero; a value DBConvertTo cannot
            /// turn into a long falls back to 0. Examples: read(2) is 1, read(0) is 0.
            /// </summary>
            public override object Invoke(object[] args)
            {
                return Common.DBConvertTo<long>(args[0], 0) != 0 ? 1 : 0;
            }
        }

        /// <summary>
        /// Progress callback of ExportToTable and ImportFromTable; setting cancel stops their loops
        /// after the current row.
        /// </summary>
        public delegate void ProgressCallback(int total, int completed, ref bool cancel);

        /// <summary>
        /// Set by Reload; Sync runs RecountSms and clears both flags when either one is set.
        /// </summary>
        private bool m_NeedRepairCount;
        public bool NeedRepairCount
        {
            get { return m_NeedRepairCount; }
        }
        private bool m_NeedRepairGroup;
        public bool NeedRepairGroup
        {
            get { return m_NeedRepairGroup; }
        }

        private bool CheckSmsCount()
        {
            // Below VersionNumber 113 there are no group tables and so nothing to repair.
            if (iphone.VersionNumber < 113) { return false; }
            string strMessage = "";
            string strCmdText = string.Empty;
            DataTable dt = null;

            // This check also changes data: messages with a null or empty address are deleted
            // before counting.
            strCmdText = "DELETE from message where ifnull(address,'')='' ;";
            SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn);

            // Four checks, any one of which returns true: a group with a negative unread count, a
            // member whose group_id has no msg_group row, a message whose group_id has no
            // msg_group row, and a total of unread counts that differs from the number of messages
            // with flags 0.
            strCmdText =
@"SELECT ifnull(
      sum( CASE WHEN unread_count < 0 THEN 1 ELSE 0 END )
    , 0) AS unread_count
FROM [msg_group] ;";
            dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dt != null && dt.Rows.Count > 0 && Common.DBConvertToInt32(dt.Rows[0][0], 0) > 0) { return true; }

            strCmdText =
@"select count(group_id) as no_group from [group_member] where group_id not in (select rowid from [msg_group]) ;";
            dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dt != null && dt.Rows.Count > 0 && Common.DBConvertToInt32(dt.Rows[0][0], 0) > 0) { return true; }

            // count(group_id) counts non-null values only, and a null group_id never satisfies NOT
            // IN, so ungrouped messages do not trigger a repair here.
            strCmdText =
@" SELECT count(group_id) as grp_count 
 FROM (SELECT DISTINCT [message].group_id AS group_id FROM [message] ) t1 
 WHERE t1.group_id NOT IN 
 ( SELECT ROWID AS group_id FROM [msg_group] ) ;";
            dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dt != null && dt.Rows.Count > 0 && Common.DBConvertToInt32(dt.Rows[0][0], 0) > 0) { return true; }

            // Example: groups holding unread counts 2 and 1 against four messages with flags 0
            // give 3 - 4 = -1, which is not zero, so repair is needed.
            strCmdText =
@" SELECT t1.unread_count - t2.unread_count AS unread_count 
 FROM 
 ( SELECT 
      IFNULL(
      sum( unread_count ) 
      , 0 
      ) AS unread_count 
  FROM [msg_group] 
 ) t1 , 
 ( SELECT 
        IFNULL( sum( CASE WHEN [message].flags = 0 THEN 1 ELSE 0 END ) 
        , 0 ) AS unread_count 
   FROM [message] 
 ) t2 ;";
            dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dt != null && dt.Rows.Count > 0 && Common.DBConvertToInt32(dt.Rows[0][0], 0) != 0) { return true; }
            return false;
        }

        private bool CheckSmsGroup()
        {
            // Same version guard as CheckSmsCount.
            if (iphone.VersionNumber < 113) { return false; }

            string strCmdText = string.Empty;
            string strMessage = string.Empty;

            bool result = false;

            DataTable dt = null;

            // Any group with a null or empty type needs repair.
            strCmdText = @"select count(type) from [msg_group] where ifnull(type,'')='' ;";
            dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (null != dt && dt.Rows.Count == 1)
            {
                if (Convert.ToInt64(dt.Rows[0][0]) > 0)
                {
                    result = true;
                }
            }

            if (iphone.VersionNumber >= 300)
            {
                // From VersionNumber 300 each group not of type 1 has its hash recorded under its
                // member's normalized address. A later row for an address already recorded but
                // carrying hash 0 flags repair; the map persists across loads, so an entry from an
                // earlier load counts too.
                strCmdText = @"Select [msg_group].hash, [group_member].address From [msg_group] Left Join [group_member] On [msg_group].ROWID = [group_member].group_id where [msg_group].type != 1";
                DataTable dtHash = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
                if (dtHash != null)
                {
                    foreach (DataRow row in dtHash.Rows)
                    {
                        long hash = Common.DBConvertTo<long>(row["hash"], 0);
                        // Groups without members give an empty address after the left join, and it
                        // is normalized like any other.
                        string address = Common.DBConvertTo<string>(row["address"], string.Empty);
                        address = Common2.PhoneNumberFormat(address, true);
                        if (hash != 0 && !m_dicHash.ContainsKey(address))
                        {
                            m_dicHash.Add(address, hash);
                        }
                        else if (hash == 0 && m_dicHash.ContainsKey(address))
                        {
                            result = true;
                        }
                    }
                }
            }

            // Otherwise type-0 groups are checked for a raw member address used by more than one
            // group, e.g. two groups both holding member "X".
            if (!result)
            {
                strCmdText =
    @" SELECT 
      [group_member].address 
    FROM 
      [group_member] 
      LEFT JOIN [msg_group] 
      ON 
        [group_member].group_id = [msg_group].rowid 
    WHERE 
      [msg_group].type = 0 ;";
                dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
                if (dt != null && dt.Rows.Count > 0)
                {
                    Dictionary<string, string> DicAddress = new Dictionary<string, string>();
                    string strAddress;
                    foreach (DataRow row in dt.Rows)
                    {
                        strAddress = Common.DBConvertTo<string>(row["address"], string.Empty);
                        if (strAddress.Length > 0)
                        {
                            if (DicAddress.ContainsKey(strAddress))
                            {
                                // One duplicate is enough, so the scan stops there.
                                result = true;
                                break;
                            }
                            DicAddress.Add(strAddress, strAddress);
                        }
                    }
                }
            }
            return result;
        }

        private bool UpgradeMmsAddress(SQLiteConnection conn)
        {
            // For messages with no address but a recipients value, fills address from recipients,
            // all in one transaction; an exception rolls back and returns false.
            string xs = string.Empty;
            string error = string.Empty;
            DataTable dt = null;
            SQLiteTransaction trans = null;
            try
            {
                trans = conn.BeginTransaction();

                xs = @"select ROWID,recipients from [message] where address is null and recipients is not null";
                dt = SQLiteClass.ExecuteSQL(xs, conn, ref error);
                if (dt != null)
                {
                    xs = @"update [message] set address='{0}' where ROWID={1};";
                    string rowid, recipients, address;
                    int ga, la, len;
                    foreach (DataRow row in dt.Rows)
                    {
                        rowid = Common.DBConvertTo<string>(row["ROWID"], "");
                        // recipients is decoded as UTF-8, and the address is the text between the
                        // first "<string>" and the first "</string>". Example:
                        // "<string>ab</string>" gives ga 0, la 10 and len 10 - 0 - 8 = 2, so
                        // address "ab". With no "<string>" both indexes are -1 and len is -8, so
                        // the row is skipped.
                        recipients = Encoding.UTF8.GetString(Common.DBConvertTo<byte[]>(row["recipients"], null));
                        ga = recipients.IndexOf("<string>");
                        la = recipients.IndexOf("</string>");
                        len = la - ga - "<string>".Length;
                        if (len > 0)
                        {
                            address = recipients.Substring(ga + "<string>".Length, len);
                            SQLiteClass.ExecuteNoneQuery(
                                string.Format(xs, SQLiteClass.ReplaceSQL(address), rowid)
                                , conn, null, trans, ref error);
                        }
                    }
                }

                trans.Commit();
                return true;
            }
            catch
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                return false;
            }
        }

        public void RecountSms()
        {
            // Rebuilds msg_group and group_member from the message rows and points every message
            // at its new group. Below VersionNumber 113 there are no group tables.
            if (iphone.VersionNumber < 113) { return; }
            // Only above VersionNumber 300, strictly, missing MMS part data is first filled from
            // the phone.
            if (iphone.VersionNumber > 300)
            {
                WriteMMSParts2SMSWhenExport(smsConn);
            }
            string strMessage = string.Empty;
            string strCmdText = string.Empty;

            // The same batch that reads the messages also empties both group tables. A message
            // with a non-zero association_id belongs to a multi-recipient group keyed by that id;
            // the others are grouped by address.
            strCmdText =
            @" SELECT 
                      [message].rowid , 
                      [message].address , 
                      [message].flags , 
                      CASE WHEN ifnull([message].association_id,0)<>0 THEN [message].association_id ELSE 0 END AS groupid 
                    FROM 
                      [message] 
                    ORDER BY 
                      [message].group_id ;
                    DELETE FROM [msg_group] ;
                    DELETE FROM [group_member] ;";

            DataTable dtMessage = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            Dictionary<string, SMSInfoClass> DicSMInfo = new Dictionary<string, SMSInfoClass>();

            if (dtMessage != null && dtMessage.Rows.Count > 0)
            {
                int rowid;
                int groupid;
                // New group ids are handed out from 1 in the order keys are first met.
                int newGroupid = 1;
                int flags;
                string address;
                string sformatAddress,accordAddress;
                foreach (DataRow row in dtMessage.Rows)
                {
                    // DoEvents lets the window process pending messages during the long loops, so
                    // UI handlers can run while this method is still in progress.
                    Application.DoEvents();

                    rowid = Common.DBConvertToInt32(row["rowid"], -1);
                    flags = Common.DBConvertToInt32(row["flags"], -1);
                    address = Common.DBConvertToString(row["address"], string.Empty);
                    groupid = Common.DBConvertToInt32(row["groupid"], -1);
                    // Single conversations are keyed by the normalized address, so raw forms that
                    // normalize to the same string share one group.
                    sformatAddress = Common2.PhoneNumberFormat(address, true);
                    accordAddress = string.Empty;
                    // Rows without an address, a rowid or flags are left out and keep their old
                    // group_id.
                    if (!string.IsNullOrEmpty(address) && rowid != -1 && flags != -1)
                    {
                        if (groupid > 0)
                        {
                            // The "tmp" suffix keeps group keys apart from address keys:
                            // association id 7 gives "7tmp", distinct from an address key "7".
                            accordAddress = groupid + "tmp";
                            if (!DicSMInfo.ContainsKey(accordAddress))
                            {
                                SMSInfoClass smsInfo = new SMSInfoClass();
                                smsInfo.GroupID = newGroupid;
                                smsInfo.GroupType = MessageGroupType.PersonGroup;
                                smsInfo.NewestMsgID = rowid;
                                smsInfo.UnreadCount = 0;
                                smsInfo.AddressList = new List<string>();
                                smsInfo.MsgIdList = new List<int>();
                                smsInfo.AddressList.Add(sformatAddress);
                                smsInfo.MsgIdList.Add(rowid);
                                DicSMInfo.Add(accordAddress, smsInfo);
                                newGroupid++;
                            }
                            else
                            {
                                if (!DicSMInfo[accordAddress].AddressList.Contains(sformatAddress))
                                {
                                    DicSMInfo[accordAddress].AddressList.Add(sformatAddress);
                                }
                                DicSMInfo[accordAddress].MsgIdList.Add(rowid);
                            }
                        }
                        else
                        {
                            if (!DicSMInfo.ContainsKey(sformatAddress))
                            {
                                SMSInfoClass smsInfo = new SMSInfoClass();
                                smsInfo.GroupID = newGroupid;
                                smsInfo.GroupType = MessageGroupType.PersonSingle;
                                smsInfo.NewestMsgID = rowid;
                                // Unread counts are kept only for single conversations;
                                // multi-recipient groups start at 0 and are never raised.
                                smsInfo.UnreadCount = (flags == 0) ? 1 : 0;
                                if (m_dicHash.ContainsKey(sformatAddress))
                                {
                                    smsInfo.Hash = m_dicHash[sformatAddress];
                                }
                                smsInfo.AddressList = new List<string>();
                                smsInfo.MsgIdList = new List<int>();
                                smsInfo.AddressList.Add(address);
                                smsInfo.MsgIdList.Add(rowid);
                                DicSMInfo.Add(sformatAddress, smsInfo);
                                newGroupid++;
                            }
                            else
                            {
                                if (!DicSMInfo[sformatAddress].AddressList.Contains(address))
                                {
                                    DicSMInfo[sformatAddress].AddressList.Add(address);
                                }
                                DicSMInfo[sformatAddress].MsgIdList.Add(rowid);
                                // NewestMsgID becomes the last row met, in the group_id order of
                                // the query.
                                DicSMInfo[sformatAddress].NewestMsgID = rowid;
                                DicSMInfo[sformatAddress].UnreadCount += (flags == 0) ? 1 : 0;
                            }
                        }
                    }
                }

                string fSimpleAddress;
                string sndFormatAddr;
                List<string> sndLstAddr;

                SMSInfoClass sndMute;
                int indexMute;
                SMSInfoClass sndCurrent;

                List<string> delMulTipKey = new List<string>();
                List<string> lstKeys = new List<string>();
                // The keys are copied because the loop below adds entries to DicSMInfo, which
                // would break an enumeration of its live key collection.
                foreach (string key in DicSMInfo.Keys)
                {
                    lstKeys.Add(key);
                }

                Dictionary<string, List<string>> DicSndFormat = new Dictionary<string, List<string>>();

                foreach (string key in lstKeys)
                {
                    Application.DoEvents();

                    if (DicSMInfo[key].GroupType == MessageGroupType.PersonGroup)
                    {
                        // A multi-recipient group with one distinct address joins that address's
                        // single conversation, or a new one is made for it; its own key is removed
                        // after the loop.
                        if (DicSMInfo[key].AddressList.Count == 1)
                        {
                            address = DicSMInfo[key].AddressList[0];
                            rowid = DicSMInfo[key].MsgIdList[0];
                            fSimpleAddress = Common2.PhoneNumberFormat(address, true);
                            delMulTipKey.Add(key);

                            if (DicSMInfo.ContainsKey(fSimpleAddress))
                            {
                                if (!DicSMInfo[fSimpleAddress].AddressList.Contains(address))
                                {
                                    DicSMInfo[fSimpleAddress].AddressList.Add(address);
                                }
                                DicSMInfo[fSimpleAddress].MsgIdList.AddRange(DicSMInfo[key].MsgIdList);
                            }
                            else
                            {
                                SMSInfoClass smsInfo = new SMSInfoClass();
                                smsInfo.GroupID = newGroupid;
                                smsInfo.GroupType = MessageGroupType.PersonSingle;
                                smsInfo.NewestMsgID = rowid;
                                if (m_dicHash.ContainsKey(fSimpleAddress))
                                {
                                    smsInfo.Hash = m_dicHash[fSimpleAddress];
                                }
                                smsInfo.AddressList = new List<string>();
                                smsInfo.MsgIdList = new List<int>();
                                smsInfo.AddressList.Add(address);
                                smsInfo.MsgIdList.AddRange(DicSMInfo[key].MsgIdList);
                                DicSMInfo.Add(fSimpleAddress, smsInfo);
                                newGroupid++;
                            }
                        }
                        else
                        {
                            // Groups with two or more addresses are keyed by their normalized
                            // addresses joined with commas, in the order met; groups with the same
                            // key are merged below, while "A,B" and "B,A" stay separate.
                            sndFormatAddr = string.Empty;
                            foreach (string strAddress in DicSMInfo[key].AddressList)
                            {
                                sndFormatAddr += ((sndFormatAddr.Length == 0)
                                    ? ""
                                    : ",")
                                    + Common2.PhoneNumberFormat(strAddress, true);
                            }
                            if (!DicSndFormat.ContainsKey(sndFormatAddr))
                            {
                                sndLstAddr = new List<string>();
                                sndLstAddr.Add(key);
                                DicSndFormat.Add(sndFormatAddr, sndLstAddr);
                            }
                            else
                            {
                                DicSndFormat[sndFormatAddr].Add(key);
                            }
                        }
                    }
                }

                // Keys of the one-address groups merged above are dropped here.
                foreach (string key in delMulTipKey)
                {
                    DicSMInfo.Remove(key);
                }

                foreach (KeyValuePair<string, List<string>> DicLst in DicSndFormat)
                {
                    // Example: "7tmp" and "9tmp" both with addresses A,B: "7tmp" keeps its group
                    // id and takes the message ids of "9tmp" it lacks, NewestMsgID becomes the
                    // last id walked, and "9tmp" is removed. Group ids are not renumbered, so gaps
                    // remain.
                    if (DicLst.Value.Count > 1)
                    {
                        sndMute = DicSMInfo[DicLst.Value[0]];
                        for (indexMute = 1; indexMute < DicLst.Value.Count; indexMute++)
                        {
                            sndCurrent = DicSMInfo[DicLst.Value[indexMute]];
                            foreach (int rowint in sndCurrent.MsgIdList)
                            {
                                if (!sndMute.MsgIdList.Contains(rowint))
                                {
                                    sndMute.MsgIdList.Add(rowint);
                                }

                                sndMute.NewestMsgID = rowint;
                            }

                            DicSMInfo.Remove(DicLst.Value[indexMute]);
                        }
                    }
                }

                // All inserts and updates go into one transaction; an exception rolls them back,
                // but the group tables were already emptied above.
                SQLiteTransaction trans = null;
                trans = smsConn.BeginTransaction();
                try
                {
                    foreach (string key in DicSMInfo.Keys)
                    {
                        Application.DoEvents();

                        //insert group_member
                        if (DicSMInfo[key].GroupType == MessageGroupType.PersonGroup)
                        {
                            foreach (string straddress in DicSMInfo[key].AddressList)
                            {
                                SQLiteClass.ExecuteNoneQuery(
                                    string.Format("insert into [group_member](group_id,address) values({0},'{1}');"
                                    , DicSMInfo[key].GroupID
                                    , SQLiteClass.ReplaceSQL(straddress))
                                    , smsConn, null, trans, ref strMessage);
                            }
                        }
                        else
                        {
                            // A single conversation stores its key, the normalized address, as its
                            // member address. A multi-recipient group stores its addresses, which
                            // are normalized the same way.
                            SQLiteClass.ExecuteNoneQuery(
                                    string.Format("insert into [group_member](group_id,address) values({0},'{1}');"
                                    , DicSMInfo[key].GroupID
                                    , SQLiteClass.ReplaceSQL(key))
                                    , smsConn, null, trans, ref strMessage);
                        }

                        //insert msg_group
                        if (iphone.VersionNumber >= 300)
                        {
                            // The group type is stored as the enum's integer value; hash is
                            // written only from VersionNumber 300.
                            SQLiteClass.ExecuteNoneQuery(
                                string.Format("insert into [msg_group](rowid,type,newest_message,unread_count,hash) values({0},{1},{2},{3},{4});"
                                , DicSMInfo[key].GroupID
                                , Convert.ToInt32(DicSMInfo[key].GroupType).ToString()
                                , DicSMInfo[key].NewestMsgID
                                , DicSMInfo[key].UnreadCount
                                , DicSMInfo[key].Hash)
                                , smsConn, null, trans, ref strMessage);
                        }
                        else
                        {
                            SQLiteClass.ExecuteNoneQuery(
                            string.Format("insert into [msg_group](rowid,type,newest_message,unread_count) values({0},{1},{2},{3});"
                            , DicSMInfo[key].GroupID
                            , Convert.ToInt32(DicSMInfo[key].GroupType).ToString()
                            , DicSMInfo[key].NewestMsgID
                            , DicSMInfo[key].UnreadCount)
                            , smsConn, null, trans, ref strMessage);
                        }
                        //update message
                        foreach (int msgid in DicSMInfo[key].MsgIdList)
                        {
                            // Every message id collected for the key is pointed at the new group
                            // id, one UPDATE each.
                            SQLiteClass.ExecuteNoneQuery(
                                string.Format("update [message] set group_id = {0} where ROWID={1} ;"
                                , DicSMInfo[key].GroupID
                                , msgid.ToString())
                                , smsConn, null, trans, ref strMessage);
                        }
                    }

                    trans.Commit();
                }
                catch
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                }
            }
        }

        public void UpdateMessageIDbyDate()
        {
            // Renumbers all messages in date order above the current AUTOINCREMENT value, so ROWID
            // order follows date order. Example: with seq 50 and rowids 12, 3, 40 in date order,
            // they become 51, 52 and 53.
            string err = "";
            string sql = "Select rowid from [message] order by date asc;";
            long maxrowid = 0;
            DataTable dt = SQLiteClass.ExecuteSQL(sql, this.smsConn, ref err);
            DataTable dtsq = SQLiteClass.ExecuteSQL("select * from sqlite_sequence where name = 'message';", this.smsConn, ref err);
            if (dtsq != null && dtsq.Rows.Count == 1)
            {
                // Starting one above seq keeps every new id clear of existing rowids, since the
                // sequence is at least the largest rowid AUTOINCREMENT has handed out.
                maxrowid = Common.DBConvertTo<long>(dtsq.Rows[0]["seq"], 0) + 1;
            }

            SQLiteTransaction trans = this.smsConn.BeginTransaction();
            try
            {
                string msgsql;
                long oldrowid;
                foreach (DataRow dr in dt.Rows)
                {
                    Application.DoEvents();

                    msgsql = string.Empty;
                    oldrowid = Common.DBConvertTo<long>(dr["rowid"], 0);
                    msgsql += string.Format("update [message] set ROWID={0} where ROWID={1};", maxrowid, oldrowid);

                    // From VersionNumber 300 each piece follows its message to the new id in the
                    // same batch.
                    if (iphone.VersionNumber >= 300)
                    {
                        msgsql += string.Format("update [msg_pieces] set message_id={0} where message_id={1};", maxrowid, oldrowid);
                    }

                    SQLiteClass.ExecuteNoneQuery(msgsql, this.smsConn, null, trans, ref err);
                    maxrowid++;
                }

                // Updating ROWID does not advance sqlite_sequence; inserting a dummy row does,
                // taking the next id above the new maximum, and the delete removes it again. That
                // delete also removes any other row with empty address, empty text and date 0.
                sql = "insert into [message](address,text,date) values('','',0);delete from [message] where text='' and date=0 and address='';";
                SQLiteClass.ExecuteNoneQuery(sql, this.smsConn, null, trans, ref err);
                trans.Commit();
            }
            catch
            {
                // Any exception rolls back the whole renumbering.
                if (trans != null)
                {
                    trans.Rollback();
                }
            }
        }

        public string GetCallMan(string phoneNumber)
        {
            // Contact name from the address book instance of the same phone.
            return AddressBookDB.GetInstance(iphone).GetPersonName(phoneNumber);
        }

        [Obsolete]
        private bool FixSmsDb(bool deleteable)
        {
            // Recreates the six triggers. With deleteable false they match CreateDBV2; with true
            // the four unread triggers lose their WHEN clauses, so each insert adds 1 and each
            // delete subtracts 1 whatever the flags, and an update fires both update triggers for
            // a net change of 0. Opens the connection if it is closed.
            bool rtn = true;
            string strMessage = string.Empty;
            string strCmdText;

            try
            {
                if (iphone.VersionNumber >= 113)
                {
                    strCmdText =
                        "DROP TRIGGER IF EXISTS insert_unread_message;" +
                        "CREATE TRIGGER insert_unread_message AFTER INSERT ON message " + (deleteable ? string.Empty : "WHEN NOT read(new.flags)") +
                        " BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group WHERE ROWID = new.group_id) + 1 " +
                        "WHERE ROWID = new.group_id; END;" +

                        "DROP TRIGGER IF EXISTS mark_message_unread;" +
                        "CREATE TRIGGER mark_message_unread AFTER UPDATE ON message " + (deleteable ? string.Empty : "WHEN read(old.flags) AND NOT read(new.flags)") +
                        " BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group " +
                        "WHERE ROWID = new.group_id) + 1 WHERE ROWID = new.group_id; END;" +

                        "DROP TRIGGER IF EXISTS mark_message_read;" +
                        "CREATE TRIGGER mark_message_read AFTER UPDATE ON message " + (deleteable ? string.Empty : "WHEN NOT read(old.flags) AND read(new.flags)") +
                        " BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group " +
                        "WHERE ROWID = new.group_id) - 1 WHERE ROWID = new.group_id; END;" +

                        "DROP TRIGGER IF EXISTS delete_message;" +
                        "CREATE TRIGGER delete_message AFTER DELETE ON message " + (deleteable ? string.Empty : "WHEN NOT read(old.flags)") +
                        " BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group " +
                        "WHERE ROWID = old.group_id) - 1 WHERE ROWID = old.group_id; END;" +

                        "DROP TRIGGER IF EXISTS insert_newest_message;" +
                        "CREATE TRIGGER insert_newest_message AFTER INSERT ON message WHEN new.ROWID >= IFNULL((SELECT MAX(ROWID) FROM " +
                        "message WHERE message.group_id = new.group_id), 0)" +
                        " BEGIN UPDATE msg_group SET newest_message = new.ROWID WHERE ROWID = new.group_id; END;" +

                        "DROP TRIGGER IF EXISTS delete_newest_message;" +
                        "CREATE TRIGGER delete_newest_message AFTER DELETE ON message WHEN old.ROWID = (SELECT newest_message FROM " +
                        "msg_group WHERE ROWID = old.group_id) " +
                        "BEGIN UPDATE msg_group SET newest_message = (SELECT ROWID FROM message WHERE group_id = old.group_id AND " +
                        "ROWID = (SELECT max(ROWID) FROM message WHERE group_id = old.group_id)) WHERE ROWID = old.group_id; END;";

                    if (this.smsConn.State != ConnectionState.Open)
                    {
                        this.smsConn.Open();
                    }
                    SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
                }
            }
            catch
            {
                rtn = false;
            }

            return rtn;
        }

        /// Disable 下面触发器可以避免短信删除时ing卡死问题
        [Obsolete]
        private bool DisableSmsTriggers()
        {
            // Drops all six triggers; afterwards inserts, updates and deletes no longer adjust
            // unread counts or newest_message, and only RecountSms recomputes them from the rows.
            bool rtn = true;
            string strMessage = string.Empty;
            string strCmdText;

            try
            {
                if (iphone.VersionNumber >= 113)
                {
                    strCmdText = "DROP TRIGGER IF EXISTS [delete_message];";
                    strCmdText += "DROP TRIGGER IF EXISTS [insert_unread_message];";
                    strCmdText += "DROP TRIGGER IF EXISTS [mark_message_unread];";
                    strCmdText += "DROP TRIGGER IF EXISTS [mark_message_read];";
                    strCmdText += "DROP TRIGGER IF EXISTS [insert_newest_message];";
                    strCmdText += "DROP TRIGGER IF EXISTS [delete_newest_message];";
                    if (this.smsConn.State != ConnectionState.Open)
                    {
                        this.smsConn.Open();
                    }
                    SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
                }
            }
            catch
            {
                rtn = false;
            }

            return rtn;
        }

        [Obsolete]
        public bool CheckSmsCount_Obsolete()
        {
            // Same four checks as CheckSmsCount with the result inverted, true meaning consistent,
            // and without deleting empty-address rows first; below VersionNumber 113 it reports
            // true.
            if (iphone.VersionNumber < 113) { return true; }
            string strMessage = "";
            string strCmdText = "SELECT ifnull( sum( CASE WHEN unread_count < 0 THEN 1 ELSE 0 END ) , 0 ) AS unread_count FROM [msg_group] ;";
            DataTable dtNoEven = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);

            if (dtNoEven != null && dtNoEven.Rows.Count > 0 && Common.DBConvertToInt32(dtNoEven.Rows[0][0], 0) > 0) { return false; }

            strCmdText = "select count(group_id) as no_group from [group_member] where group_id not in (select rowid from [msg_group]) ;";
            DataTable dtGroupNo = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dtGroupNo != null && dtGroupNo.Rows.Count > 0 && Common.DBConvertToInt32(dtGroupNo.Rows[0][0], 0) > 0) { return false; }

            strCmdText = "SELECT count(group_id) as grp_count FROM (SELECT DISTINCT [message].group_id AS group_id FROM [message] ) t1 WHERE t1.group_id NOT IN ( SELECT ROWID AS group_id FROM [msg_group] ) ;";
            DataTable dtGroup = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dtGroup != null && dtGroup.Rows.Count > 0 && Common.DBConvertToInt32(dtGroup.Rows[0][0], 0) > 0) { return false; }

            strCmdText = "SELECT t1.unread_count - t2.unread_count AS unread_count FROM ( SELECT IFNULL( sum( unread_count ) , 0 ) AS unread_count FROM [msg_group] ) t1 , ( SELECT IFNULL( sum( CASE WHEN [message].flags = 0 THEN 1 ELSE 0 END ) , 0 ) AS unread_count FROM [message] ) t2 ;";
            DataTable dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
            if (dt != null && dt.Rows.Count > 0 && Common.DBConvertToInt32(dt.Rows[0][0], 0) != 0) { return false; }
            return true;
        }

        /// <summary>
        /// 重新生成短信数据
        /// </summary>
        [Obsolete]
        public void RecountSms_Obsolete()
        {
            // Groups messages by raw address, not normalized, in rowid order. Each address holds
            // {group id, newest rowid, unread count}: rows 1 (A, flags 0), 2 (B, flags 2), 3 (A,
            // flags 0) give A {1, 3, 2} and B {2, 2, 0}.
            if (iphone.VersionNumber >= 113)
            {
                string strMessage = "";
                DataTable dt = SQLiteClass.ExecuteSQL("Select rowid,address,flags from [message] order by rowid asc;" + "delete from [msg_group];" + "delete from [group_member];", smsConn, ref strMessage);
                Dictionary<string/*address*/, int[]> AddService = new Dictionary<string, int[]>();
                if (dt != null && dt.Rows.Count > 0)
                {
                    int groupid = 1;
                    foreach (DataRow dr in dt.Rows)
                    {
                        int RowID = Common.DBConvertToInt32(dr["rowid"], -1);
                        int Flags = Common.DBConvertToInt32(dr["flags"], -1);
                        string address = Common.DBConvertToString(dr["address"], string.Empty);
                        if (string.IsNullOrEmpty(address) || RowID == -1 || Flags == -1) { continue; }

                        if (!AddService.ContainsKey(address))
                        {
                            AddService.Add(address, new int[3] { groupid, RowID, (Flags == 0) ? 1 : 0 });
                            groupid++;
                        }
                        else
                        {
                            AddService[address][1] = RowID;
                            AddService[address][2] += (Flags == 0) ? 1 : 0;
                        }
                    }

                    SQLiteTransaction trans = smsConn.BeginTransaction();
                    try
                    {
                        foreach (string key in AddService.Keys)
                        {
                            SQLiteClass.ExecuteNoneQuery(
                                string.Format("insert into [group_member](group_id,address) values({0},'{1}');"
                                , AddService[key][0]
                                , SQLiteClass.ReplaceSQL(key))
                                , smsConn, null, trans, ref strMessage);
                            // Every group is written with type 0, and messages are linked by exact
                            // address match.
                            SQLiteClass.ExecuteNoneQuery(
                                string.Format("insert into [msg_group](rowid,type,newest_message,unread_count) values({0},0,{1},{2});"
                                , AddService[key][0]
                                , AddService[key][1]
                                , AddService[key][2])
                                , smsConn, null, trans, ref strMessage);
                            SQLiteClass.ExecuteNoneQuery(
                                string.Format("update [message] set group_id = {0} where address = '{1}';"
                                , AddService[key][0]
                                , SQLiteClass.ReplaceSQL(key))
                                , smsConn, null, trans, ref strMessage);
                        }
                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                    }
                }

            }
        }

        [Obsolete]
        private bool UpdateUnreadCount()
        {
            // Deletes groups and members whose id no message uses, then sets each group's
            // unread_count to its number of flags-0 messages.
            bool rtn = false;
            if (iphone.VersionNumber >= 113)
            {
                string strMessage = "";
                string strCmdText = "";

                strCmdText = "DELETE FROM [msg_group] WHERE [msg_group].ROWID NOT IN (SELECT DISTINCT [message].group_id FROM [message]);" +
                            "DELETE FROM [group_member] WHERE [group_member].group_id NOT IN (SELECT DISTINCT [message].group_id FROM [message]);";
                SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);

                strCmdText = "SELECT sum( CASE WHEN [message].flags = 0 THEN 1 ELSE 0 END ) AS unread_count ,[message].group_id AS group_id FROM [message] GROUP BY [message].group_id ;";
                DataTable dt = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
                int count = 0;
                if (dt != null && dt.Rows.Count > 0)
                {
                    strCmdText = "";
                    int groupid = -1;
                    int unread = 0;
                    foreach (DataRow row in dt.Rows)
                    {
                        unread = Common.DBConvertToInt32(row["unread_count"], 0);
                        groupid = Common.DBConvertToInt32(row["group_id"], -1);

                        // Messages with a null group_id convert to -1 and are skipped.
                        if (groupid != -1)
                        {
                            strCmdText += string.Format("update [msg_group] set unread_count ={0} where rowid ={1};"
                                 , unread
                                 , groupid);
                            count++;
                        }

                        // Updates are sent 200 per call: 450 groups go as 200, 200 and 50.
                        if (count == 200)
                        {
                            SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
                            count = 0;
                            strCmdText = string.Empty;
                        }
                    }

                    if (count > 0)
                    {
                        SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
                    }
                }

                rtn = true;
            }
            return rtn;
        }

        /// <summary>
        /// 同步方法
        /// </summary>
        /// <returns>
        /// 成功返回 True 失败返回 False
        /// </returns>
        public bool Sync()
        {
            // Without a connected phone nothing is uploaded and false is returned.
            if (this.iphone != null && this.iphone.IsConnected)
            {
                try
                {
                    // Grouping is rebuilt before the upload when Reload found inconsistencies; the
                    // flags are cleared right after, since RecountSms returns no result.
                    if (m_NeedRepairCount || m_NeedRepairGroup)
                    {
                        RecountSms();
                        m_NeedRepairGroup = false;
                        m_NeedRepairCount = false;
                    }

                    // Below VersionNumber 300 rows with a blank or null address are removed before
                    // the upload.
                    if (iphone.VersionNumber < 300)
                    {
                        string strMessage = string.Empty;

                        string strCmdText = string.Empty;
                        strCmdText = "Delete From [message] where trim(address)='' OR address is null";
                        SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, null, ref strMessage);
                    }

                    // Closing the connection makes the temp file complete and released while it is
                    // copied to the phone.
                    if (smsConn != null) { smsConn.Close(); }

                    if (iphone.CopyToPhone(mstrSmsTempDB, iphone.CommonPath.SMS_DB, OnDataTransfer, OnDataTransferCompleted))
                    {
                        // Queued part files are deleted only after a successful upload. The queue
                        // is not cleared here; Reload clears it.
                        foreach (string filename in mDelMMSFiles)
                        {
                            iphone.DeleteFile(filename);
                        }
                        return true;
                    }
                    else
                    { return false; }
                }
                catch
                { return false; }
                finally
                {
                    // The connection is reopened on the same temp copy whatever the outcome, so
                    // later edits continue against it.
                    if (smsConn != null && smsConn.State == ConnectionState.Closed)
                    {
                        smsConn.Open();
                    }
                }
            }
            return false;
        }

        private void GetFiles(string folder)
        {
            // Depth-first walk: subfolders are listed before the folder's own files. Each file is
            // keyed by its full path on the phone, built with "/", and mapped to its bare name; a
            // path already present is kept.
            foreach (string sFolder in iphone.GetDirectories(folder))
            {
                GetFiles(folder + @"/" + sFolder);
            }

            string path;
            foreach (string file in iphone.GetFiles(folder))
            {
                path = folder + @"/" + file;
                if (!mDicPartFiles.ContainsKey(path))
                {
                    mDicPartFiles.Add(path, file);
                }
            }
        }
        private void GetPartFiles()
        {
            // Only from VersionNumber 300; below that the map is left untouched. It is cleared
            // first so that files gone from the phone disappear from it.
            if (iphone.VersionNumber >= 300)
            {
                mDicPartFiles.Clear();
                if (iphone.Exists(iphone.CommonPath.SMS_Folder + @"/Parts"))
                {
                    GetFiles(iphone.CommonPath.SMS_Folder + @"/Parts");
                }
            }
        }

        public string GetPartFileByID(string message_id, string part_id)
        {
            // Defaults to the preview file.
            return GetPartFileByID(message_id, part_id, true);
        }

        public string GetPartFileByID(string message_id, string part_id, bool isPreview)
        {
            // Looks for a file name containing "message_id-part_id", e.g. "37-2"; with isPreview
            // the name must also contain "preview", otherwise it must not. The first match in the
            // dictionary's order wins, and an empty string means none.
            string item = string.Format("{0}-{1}", message_id, part_id);
            foreach (string key in mDicPartFiles.Keys)
            {
                if (mDicPartFiles[key].Contains(item))
                {
                    if (isPreview)
                    {
                        if (mDicPartFiles[key].Contains("preview"))
                        {
                            return key;
                        }
                    }
                    else
                    {
                        if (!mDicPartFiles[key].Contains("preview"))
                        {
                            return key;
                        }
                    }
                }
            }
            return string.Empty;
        }


        public Dictionary<long, MMS> GetAllMMSDictionary()
        {
            // Pieces whose content_type starts with "deleted" are left out, and the ordering by
            // message_id and part_id is what DataTableToMMS needs to group consecutive rows. An
            // error gives an empty dictionary.
            Dictionary<long, MMS> dic = new Dictionary<long, MMS>();

            try
            {
                string commandText = "select * from [msg_pieces] where content_type not like 'deleted%' order by message_id,part_id";
                string error = string.Empty;
                DataTable dt = SQLiteClass.ExecuteSQL(commandText, smsConn, ref error);

                if (dt == null)
                {
                    return dic;
                }

                dic = DataTableToMMS(dt);
            }
            catch 
            {
            }

            return dic;
        }

        public Dictionary<long, MMS> GetListMMS(long MessageId)
        {
            // Wraps one id for the list overload.
            List<long> listMessageId = new List<long>();
            listMessageId.Add(MessageId);
            return GetListMMS(listMessageId);
        }

        public Dictionary<long, MMS> GetListMMS(List<long> listMessageId)
        {
            Dictionary<long, MMS> dic = new Dictionary<long, MMS>();

            try
            {
                // The ids form one IN list: [5, 12] gives "in(5,12)". An empty list gives "in()",
                // which SQLite treats as an empty set, so nothing is returned.
                string commandText = "select * from [msg_pieces] where message_id in({0})" + " and content_type not like 'deleted%'" + " order by message_id,part_id";
                string error = string.Empty;
                string strMessageId = string.Empty;
                foreach (long item in listMessageId)
                {
                    strMessageId += item + ",";
                }
                strMessageId = strMessageId.TrimEnd(',');
                commandText = string.Format(commandText, strMessageId);
                DataTable dt = SQLiteClass.ExecuteSQL(commandText, smsConn, ref error);

                if (dt == null)
                {
                    return dic;
                }

                dic = DataTableToMMS(dt);
            }
            catch 
            {
            }

            return dic;
        }

        private Dictionary<long, MMS> DataTableToMMS(DataTable dt)
        {
            // Builds one MMS per run of rows with the same message_id, so the rows must be sorted
            // by message_id; a second run of an id already stored would be dropped by the
            // ContainsKey test.
            Dictionary<long, MMS> dic = new Dictionary<long, MMS>();
            try
            {
                long lastMessageId = -1;
                long message_id = -1, part_id = 0;
                string content_type = string.Empty;
                MMS mms = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    message_id = Common.DBConvertTo<long>(dt.Rows[i]["message_id"], 0);
                    part_id = Common.DBConvertTo<long>(dt.Rows[i]["part_id"], 0);
                    content_type = Common.DBConvertTo<string>(dt.Rows[i]["content_type"], string.Empty).ToLower();
                    // When the id changes the finished MMS is stored and a new one started; the
                    // last one is stored after the loop.
                    if (message_id != lastMessageId)
                    {
                        if (mms != null)
                        {
                            if (!dic.ContainsKey(lastMessageId))
                            {
                                dic.Add(lastMessageId, mms);
                            }

                        }
                        mms = new MMS();
                        mms.MesssageID = message_id;
                        lastMessageId = message_id;
                    }

                    // Parts are keyed by part_id. Example: rows (5, 1, image/jpeg) and (5, 1,
                    // image/png) give one item 1 holding the JPEG as data and the PNG as preview,
                    // while (5, 0, application/smil) fills SMIL instead of an item.
                    switch (content_type)
                    {
                        case "application/smil":
                            mms.SMIL = Encoding.UTF8.GetString(Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null));
                            break;
                        case "image/gif":
                        case "image/jpeg":
                            if (mms.DicMMSItems.ContainsKey(part_id))
                            {
                                mms.DicMMSItems[part_id].SetItemData(Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty), MMSItemType.SMSImage, Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null));
                            }
                            else
                            {
                                mms.DicMMSItems.Add(part_id, new MMSItem(MMSItemType.SMSImage
                                    , Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty)
                                    , Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null)));
                            }
                            break;
                        case "image/png":
                            if (mms.DicMMSItems.ContainsKey(part_id))
                            {

                                mms.DicMMSItems[part_id].SetItemPreviewData(Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty), MMSItemType.SMSImage, Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null));
                            }
                            else
                            {
                                mms.DicMMSItems.Add(part_id, new MMSItem(MMSItemType.SMSImage
                                    , Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty)
                                    , null
                                    , Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null)));
                            }
                            break;
                        case "text/plain":
                            if (!mms.DicMMSItems.ContainsKey(part_id))
                            {
                                mms.DicMMSItems.Add(part_id, new MMSItem(MMSItemType.SMSText
                                    , Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty)
                                    , Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null)));

                            }
                            break;
                        // vCard items take content_loc as their identifier, where every other type
                        // uses the piece ROWID.
                        case "text/x-vcard":
                            if (!mms.DicMMSItems.ContainsKey(part_id))
                            {
                                mms.DicMMSItems.Add(part_id, new MMSItem(MMSItemType.SMSVCard
                                    , Common.DBConvertTo<string>(dt.Rows[i]["content_loc"], string.Empty)
                                    , Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null)));
                            }
                            break;
                        // Other types are kept as Unknown items, their bytes stored as preview
                        // data.
                        default:
                            if (mms.DicMMSItems.ContainsKey(part_id))
                            {
                                mms.DicMMSItems[part_id].SetItemPreviewData(Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty), MMSItemType.Unknown, Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null));
                            }
                            else
                            {
                                mms.DicMMSItems.Add(part_id, new MMSItem(MMSItemType.Unknown
                                    , Common.DBConvertTo<string>(dt.Rows[i]["ROWID"], string.Empty)
                                    , null
                                    , Common.DBConvertTo<byte[]>(dt.Rows[i]["data"], null)));
                            }
                            break;
                    }
                }
                // If an exception stops the loop, messages already stored stay in the result and
                // the one being built is lost.
                if (mms != null)
                {
                    if (!dic.ContainsKey(lastMessageId))
                    {
                        dic.Add(lastMessageId, mms);
                    }

                }
            }
            catch { }
            return dic;
        }

        private string DeleteSIMLItem(string text, string filename)
        {
            // Removes from a SMIL document the first element under smil/body/par whose src
            // contains filename; if it is the only child of its par, the whole par goes. Returns
            // the resulting XML, or an empty string when the text cannot be parsed.
            string strSimlText = string.Empty;
            try
            {
                System.Xml.XmlReaderSettings setting = new System.Xml.XmlReaderSettings();
                // With a null resolver, external references in the document are not fetched while
                // it loads.
                setting.XmlResolver = null;
                setting.IgnoreComments = true;
                setting.ProhibitDtd = false;
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();

                document.Load(System.Xml.XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(text)), setting));

                foreach (System.Xml.XmlNode node in document.ChildNodes)
                {
                    if (node.Name == "smil")
                    {
                        foreach (System.Xml.XmlNode node2 in node.ChildNodes)
                        {
                            if (node2.Name == "body")
                            {
                                foreach (System.Xml.XmlNode node3 in node2.ChildNodes)
                                {
                                    if (node3.Name == "par")
                                    {
                                        foreach (System.Xml.XmlNode node4 in node3.ChildNodes)
                                        {
                                            System.Xml.XmlElement xe = node4 as System.Xml.XmlElement;
                                            if (xe.Attributes["src"] != null && xe.Attributes["src"].Value != null && xe.Attributes["src"].Value.IndexOf(filename) >= 0)
                                            {
                                                if (node3.ChildNodes.Count == 1)
                                                {
                                                    node2.RemoveChild(node3);
                                                    // break leaves the child loop at once, since its
                                                    // collection has just changed.
                                                    break;
                                                }
                                                else
                                                {
                                                    node3.RemoveChild(node4);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }


                strSimlText = document.InnerXml;
            }
            catch { }
            return strSimlText;
        }

        private bool UpdateSIMLItem(string text, long message_id)
        {
            // Writes the SMIL text as UTF-8 bytes into the application/smil piece with part_id 0
            // of the message; true when at least one row changed, false on any error.
            bool result = false;
            try
            {
                SQLiteParameter param = new SQLiteParameter();
                param.DbType = DbType.Object;
                param.ParameterName = "@data";
                param.Value = Encoding.UTF8.GetBytes(text);
                SQLiteCommand cmd = smsConn.CreateCommand();
                cmd.CommandText = string.Format("update [msg_pieces] set data=@data where message_id={0} and content_type='application/smil' and part_id=0 ;", message_id.ToString());
                cmd.Parameters.Add(param);
                int exeResult = cmd.ExecuteNonQuery();
                if (exeResult > 0)
                {
                    result = true;
                }

            }
            catch { }
            return result;
        }
        public bool DeleteMMSItem(long part_id, string filename, MMS mms)
        {
            // Deletes one part of an MMS and keeps the caller's MMS object in step by removing the
            // item on success. The message row stays, and no part file is queued for deletion on
            // the phone.
            bool result = false;
            try
            {
                // A part_id not in the object gives false with nothing changed.
                if (mms.DicMMSItems.ContainsKey(part_id))
                {
                    string commandText = string.Format("delete from [msg_pieces] where message_id={0} and part_id={1};", mms.MesssageID.ToString(), part_id.ToString());
                    // Removing the last item also deletes the SMIL piece at part 0; otherwise the
                    // SMIL is rewritten without the file's reference and saved before the part row
                    // is deleted.
                    if (mms.DicMMSItems.Count == 1)
                    {
                        commandText += string.Format("delete from [msg_pieces] where message_id={0} and part_id=0;", mms.MesssageID.ToString());
                    }
                    else
                    {
                        mms.SMIL = DeleteSIMLItem(mms.SMIL, filename);
                        UpdateSIMLItem(mms.SMIL, mms.MesssageID);
                    }
                    string error = string.Empty;
                    SQLiteClass.ExecuteNoneQuery(commandText, smsConn, null, null, ref error);
                    if (string.IsNullOrEmpty(error))
                    {
                        result = true;
                        mms.DicMMSItems.Remove(part_id);
                    }
                }
            }
            catch { }
            return result;
        }

        public bool DeleteMMS(long messageID)
        {
            // Wraps one id for the list overload.
            List<long> lstMessageID = new List<long>();
            lstMessageID.Add(messageID);
            return DeleteMMS(lstMessageID);
        }

        public bool DeleteMMS(List<long> lstMessageID)
        {
            bool result = false;
            try
            {
                string commandText = string.Empty, error = string.Empty;
                foreach (long messageID in lstMessageID)
                {
                    // One batch deletes each message and its pieces: ids 5 and 12 produce four
                    // statements.
                    commandText += string.Format("delete from [message] where rowid = {0}; delete from [msg_pieces] where message_id={0} ;", messageID.ToString());
                }
                SQLiteClass.ExecuteNoneQuery(commandText, smsConn, null, null, ref error);

                string strMessage;
                // Part files are queued only when the batch reported no error; the "id-" prefix
                // test keeps 12 from matching files of 123.
                if (string.IsNullOrEmpty(error))
                {
                    foreach (long messageID in lstMessageID)
                    {
                        strMessage = messageID.ToString();
                        foreach (KeyValuePair<string, string> kvp in mDicPartFiles)
                        {
                            if (kvp.Value.StartsWith(strMessage + "-"))
                            {
                                if (!mDelMMSFiles.Contains(kvp.Key))
                                {
                                    mDelMMSFiles.Add(kvp.Key);
                                }
                            }
                        }
                    }
                    result = true;
                }
            }
            catch { }
            return result;
        }

        public bool ExportAllSMSAndMMS(string outPath, RestoreDbCallback callback, List<string> lstLanguage)
        {
            try
            {
                // Fills missing MMS part data into the working copy from the phone, then copies
                // the working copy to outPath. lstLanguage[0] and [1] label the start and end
                // callbacks, which pass -1 as total; cancel is never read. Any exception gives
                // false.
                bool cancel = false;
                if (callback != null) { callback(-1, 0, lstLanguage[0], ref cancel); }
                bool result = WriteMMSParts2SMSWhenExport(smsConn);
                if (result)
                {
                    System.IO.File.Copy(mstrSmsTempDB, outPath, true);
                }
                if (callback != null) { callback(-1, 1, lstLanguage[1], ref cancel); }
            }
            catch { return false; }

            return true;
        }

        public bool ImportAllSMSAndMMS(string inPath, RestoreDbCallback callback, List<string> lstLanguage)
        {
            // Merges messages and MMS pieces from another SMS database into the working copy,
            // skipping messages already present, then renumbers by date and rebuilds grouping.
            // Needs an existing source file and a working connection; lstLanguage supplies
            // progress labels at indexes 0 to 3.
            bool result = false;

            if (!System.IO.File.Exists(inPath))
            {
                return result;
            }
            if (this.smsConn == null) { return result; }

            string strMessage = string.Empty;
            SQLiteTransaction trans = null;
            string strExistsRowIDs = string.Empty;
            try
            {
                #region 初始化各参数

                string strRowIDMax = string.Empty;
                string strCmdText = string.Empty;
                string strValue = string.Empty;

                int totalRows = 0;
                int completed = 0;

                bool cancel = false;

                DataTable dtTemp = null;
                // The source is copied to a new temp file, so the data filling and address fixes
                // below change the copy, never the caller's file.
                string ExportTempDB = Folder.TempFolder + Guid.NewGuid();

                System.IO.File.Copy(inPath, ExportTempDB, true);

                string strConn = @"Data Source=" + ExportTempDB + ";Version=3";
                SQLiteConnection smsImport = SQLiteClass.GetSQLiteConnection(strConn);
                if (callback != null) { callback(-1, 0, lstLanguage[0], ref cancel); }
                // Missing piece data is read from part files under the folder of the source file.
                WriteMMSParts2SMSWhenImport(smsImport, System.IO.Path.GetDirectoryName(inPath));
                if (callback != null) { callback(-1, 1, lstLanguage[0], ref cancel); }

                string strSmsData = string.Empty;

                // The two table tests decide the path: msg_group present means group types can be
                // read, msg_pieces present means MMS data can be imported.
                bool isAssociate = SQLiteClass.CheckHasData(
                    "SELECT tbl_name FROM [sqlite_master] WHERE type = 'table' AND tbl_name = 'msg_group' ;"
                    , smsImport, ref strMessage);
                bool isMmsPiece = SQLiteClass.CheckHasData(
                    "SELECT tbl_name FROM [sqlite_master] WHERE type = 'table' AND tbl_name = 'msg_pieces' ;"
                    , smsImport, ref strMessage);

                if (isAssociate)
                {
                    strSmsData =
                        @" SELECT 
                              CASE WHEN z.type = 1 THEN 1 ELSE 0 END AS isSendGroupMsg , 
                              x.* 
                            FROM 
                              [message] x 
                              LEFT JOIN [msg_group] z 
                              ON 
                                x.group_id = z.Rowid 
                            ORDER BY 
                              x.date ASC ;";
                }
                else
                {
                    strSmsData = @" Select * from [message] ORDER BY date ASC ";
                }

                if (isMmsPiece)
                {
                    UpgradeMmsAddress(smsImport);
                }

                DataTable dtSmsAll = SQLiteClass.ExecuteSQL(strSmsData, smsImport, ref strMessage);

                if (isAssociate)
                {
                    // Messages in type-1 groups get a group_id moved past the local msg_group
                    // sequence plus the row count: seq 40, old id 3 and 100 rows give 143. Every
                    // other row gets 0. The helper column is then removed so it is not inserted.
                    int tempGroidID = 0;
                    strSmsData = @" select seq from [sqlite_sequence] where name='msg_group' ";
                    DataTable dtInfo = SQLiteClass.ExecuteSQL(strSmsData, smsConn, ref strMessage);
                    if (dtInfo != null && dtInfo.Rows.Count == 1)
                    {
                        tempGroidID = Common.DBConvertToInt32(dtInfo.Rows[0][0], -1);
                    }

                    foreach (DataRow row in dtSmsAll.Rows)
                    {
                        if (Common.DBConvertTo<int>(row["isSendGroupMsg"], 0) == 1)//正常群
                        {
                            row["group_id"] = tempGroidID + Common.DBConvertTo<int>(row["group_id"], 1) + dtSmsAll.Rows.Count;
                        }
                        else//群光环
                        {
                            row["group_id"] = 0;
                        }
                    }

                    dtSmsAll.Columns.Remove("isSendGroupMsg");
                }

                // Everything from here until the commit runs in one transaction on the working
                // copy.
                trans = this.smsConn.BeginTransaction();

                #endregion

                if (dtSmsAll != null && dtSmsAll.Rows.Count > 0 && !cancel)
                {
                    #region 插入短信
                    // The insert column list grows with the version: group and layout columns from
                    // 113, MMS columns from 300. CheckField is called for the extra columns with a
                    // default of 0, 'cn' or 1.
                    strValue = "address,date,text,flags,replace,svc_center";
                    SQLiteOperator.CheckField(0, dtSmsAll, "replace", typeof(long));
                    if (iphone.VersionNumber >= 113)
                    {
                        strValue += ",group_id,association_id,height,UIFlags,version";
                        SQLiteOperator.CheckField(0, dtSmsAll, "association_id", typeof(long));
                        SQLiteOperator.CheckField(0, dtSmsAll, "height", typeof(long));
                        SQLiteOperator.CheckField(0, dtSmsAll, "UIFlags", typeof(long));
                        SQLiteOperator.CheckField(0, dtSmsAll, "version", typeof(long));
                    }
                    if (iphone.VersionNumber >= 300)
                    {
                        strValue += ",subject,country,headers,recipients,read";
                        SQLiteOperator.CheckField("cn", dtSmsAll, "country", typeof(string));
                        SQLiteOperator.CheckField(1, dtSmsAll, "read", typeof(long));
                    }

                    // The current message sequence is kept in strRowIDMax; rows inserted by this
                    // import get rowids above it, which the piece remapping and the final cleanup
                    // rely on.
                    dtTemp = SQLiteClass.ExecuteSQL("select * from sqlite_sequence where name = 'message';", smsConn, ref strMessage);
                    strRowIDMax = "0";
                    if (dtTemp.Rows.Count > 0)
                    {
                        strRowIDMax = Common.DBConvertTo<string>(dtTemp.Rows[0]["seq"], string.Empty);
                    }
                    InsertParameter IP = new InsertParameter(strValue, "[message]", dtSmsAll.Columns, DateTime.Parse("1970-01-01 08:00"));
                    totalRows = dtSmsAll.Rows.Count;

                    string where;
                    DataTable dtExists;
                    string whereValues;

                    // Existing messages are compared on their member address, their date, text and
                    // flags; the addresses on both sides are normalized with PhoneNumberFormat.
                    strCmdText = "select x.ROWID,y.address,x.date,ifnull(x.text,'') as text,x.flags from [message] x left join [group_member] y on x.group_id = y.group_id";
                    dtExists = SQLiteClass.ExecuteSQL(strCmdText, smsConn, ref strMessage);
                    foreach (DataRow row in dtExists.Rows)
                    {
                        row["address"] = Common2.PhoneNumberFormat(row["address"].ToString(), true);
                    }

                    foreach (DataRow row in dtSmsAll.Rows)
                    {
                        completed++;
                        if (callback != null) { callback(totalRows, completed, lstLanguage[1], ref cancel); }
                        if (cancel) { break; }

                        where = "address='{0}'  and date={1} and text='{2}' and flags={3}";
                        whereValues = string.Format(where
                            , SQLiteClass.ReplaceSQL(Common2.PhoneNumberFormat(Common.DBConvertTo(row["address"], string.Empty), true))
                            , Common.DBConvertTo<long>(row["date"], Common.GetPhoneTime(DateTime.Now))
                            , SQLiteClass.ReplaceSQL(Common.DBConvertTo(row["text"], string.Empty))
                            , Common.DBConvertTo<int>(row["flags"], 2));

                        // A row counts as present when an existing row has the same normalized
                        // address, date, text and flags; a missing date defaults to now and
                        // missing flags to 2. Its source rowid is recorded so that its pieces are
                        // skipped too.
                        if (dtExists != null && dtExists.Select(whereValues,"").Length > 0)
                        {
                            strExistsRowIDs += Common.DBConvertTo<long>(row["ROWID"], 0) + ",";
                            continue;
                        }

                        // Rows with an empty address are not inserted.
                        if (!string.IsNullOrEmpty(row["address"].ToString()))
                        {
                            // replace carries the source rowid for a while so pieces can find
                            // their new message: source rowid 7 inserted as 120 keeps replace 7,
                            // and its piece with message_id 7 is later updated to 120.
                            row["replace"] = row["rowid"];
                            SQLiteOperator.InsertExecuteNonQuery(IP, dtSmsAll.Columns, row, smsConn, trans);
                        }
                    }

                    #endregion
                }

                if (iphone.VersionNumber >= 300)
                {
                    #region 导入彩信基础数据
                    if (isMmsPiece)
                    {
                        // Hashes of the source's groups not of type 1 join m_dicHash under
                        // normalized addresses, the first value per address kept, so RecountSms
                        // can reuse them.
                        dtTemp = SQLiteClass.ExecuteSQL("Select [msg_group].hash, [group_member].address From [msg_group] Left Join [group_member] On [msg_group].ROWID = [group_member].group_id where [msg_group].type != 1 AND [msg_group].hash is not null ", smsImport, ref strMessage);
                        if (dtTemp != null)
                        {
                            long hashValue;
                            string addrValue;
                            foreach (DataRow row in dtTemp.Rows)
                            {
                                hashValue = Common.DBConvertTo<long>(row["hash"], 0);
                                addrValue = Common.DBConvertTo<string>(row["address"], string.Empty);
                                addrValue = Common2.PhoneNumberFormat(addrValue, true);
                                if (hashValue != 0 && !string.IsNullOrEmpty(addrValue) && !m_dicHash.ContainsKey(addrValue))
                                {
                                    m_dicHash.Add(addrValue, hashValue);
                                }
                            }
                        }

                        // Pieces of messages skipped as duplicates are excluded from both queries
                        // below.
                        if (strExistsRowIDs.Length > 0)
                        {
                            strExistsRowIDs = "and message_id not in(" + strExistsRowIDs.TrimEnd(',') + ")";
                        }

                        // This query only counts distinct message ids, for the progress total.
                        dtSmsAll = SQLiteClass.ExecuteSQL(string.Format("select 1 from [msg_pieces] where data is not null {0} group by message_id", strExistsRowIDs), smsImport, ref strMessage);
                        totalRows = dtSmsAll.Rows.Count;

                        dtTemp = SQLiteClass.ExecuteSQL("select * from sqlite_sequence where name = 'msg_pieces';", smsConn, ref strMessage);
                        string strPieceMaxID = "0";
                        if (dtTemp.Rows.Count > 0)
                        {
                            strPieceMaxID = Common.DBConvertTo<string>(dtTemp.Rows[0]["seq"], string.Empty);
                        }

                        dtSmsAll = SQLiteClass.ExecuteSQL(string.Format("select * from [msg_pieces] where data is not null {0} order by message_id ASC", strExistsRowIDs), smsImport, ref strMessage);
                        if (dtSmsAll != null && dtSmsAll.Rows.Count > 0 && !cancel)
                        {
                            strValue = "message_id,data,part_id,preview_part,content_type,height,version,flags,content_id,content_loc,headers";
                            InsertParameter IP = new InsertParameter(strValue, "[msg_pieces]", dtSmsAll.Columns, DateTime.Parse("1970-01-01 08:00"));

                            completed = 0;
                            string backValue = string.Empty;
                            string nowValue = string.Empty;
                            foreach (DataRow row in dtSmsAll.Rows)
                            {
                                nowValue = Common.DBConvertTo<string>(row["message_id"], string.Empty);
                                // Progress advances once per message, not per piece; the rows are
                                // ordered by message_id, so each id forms one run.
                                if (!backValue.Equals(nowValue))
                                {
                                    completed++;
                                    if (callback != null) { callback(totalRows, completed, lstLanguage[2], ref cancel); }
                                    if (cancel) { break; }
                                    backValue = nowValue;
                                }

                                SQLiteOperator.InsertExecuteNonQuery(IP, dtSmsAll.Columns, row, smsConn, trans);
                            }

                            // Only pieces inserted now, with rowid above the old piece sequence,
                            // are remapped, and only to messages inserted now, with rowid above
                            // strRowIDMax. A piece whose message was not inserted finds no match
                            // and gets a null message_id.
                            strCmdText = @"update [msg_pieces] set message_id=(select rowid from [message] where replace = [msg_pieces].message_id ";
                            if (strRowIDMax.Length > 0)
                            {
                                strCmdText += " and rowid > " + strRowIDMax;
                            }

                            strCmdText += ")";

                            if (strPieceMaxID.Length > 0)
                            {
                                strCmdText += " where rowid > " + strPieceMaxID;
                            }
                            SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, trans, ref strMessage);
                        }
                    }
                    #endregion
                }

                // replace is reset to 0 on every message, so the link values do not remain.
                strCmdText = "update [message] set replace = 0;";
                SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn, null, trans, ref strMessage);
                trans.Commit();

                // Renumbering runs after the commit in its own transaction; from VersionNumber 300
                // pieces follow their messages to the new ids.
                UpdateMessageIDbyDate();
                if (!cancel && iphone.VersionNumber >= 113)
                {
                    if (callback != null) { callback(-1, 0, lstLanguage[3], ref cancel); }

                    // Rows above the old maximum that still have a null address are deleted, then
                    // grouping is rebuilt from all rows.
                    strCmdText = "delete from [message] where rowid > " + strRowIDMax + " and address is null;";
                    SQLiteClass.ExecuteNoneQuery(strCmdText, smsConn);
                    RecountSms();

                    if (callback != null) { callback(-1, 1, lstLanguage[3], ref cancel); }
                }

                smsImport.Close();
                result = true;
            }
            catch
            {
                // An exception before the commit rolls the import back.
                if (trans != null)
                {
                    trans.Rollback();
                }
            }

            return result;
        }

        private string GetLastInsertRowid(SQLiteConnection conn)
        {
            // Returns the rowid of the last insert made on this connection, as text.
            string xs = @"select Last_Insert_Rowid() as newid;";
            string error = string.Empty;
            DataTable dt = SQLiteClass.ExecuteSQL(xs, conn, ref error);
            return dt.Rows[0]["newid"].ToString();
        }

        private byte[] GetImgByte(string imgPath, System.Drawing.Imaging.ImageFormat imgType)
        {
            // Reads a whole file into memory; a missing file or a read error gives null.
            try
            {
                if (System.IO.File.Exists(imgPath))
                {
                    using (FileStream fs = new FileStream(imgPath, FileMode.Open, FileAccess.Read))
                    {
                        byte[] buffer = new byte[fs.Length];

                        fs.Read(buffer, 0, (int)fs.Length);
                        fs.Close();

                        return buffer;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        private Dictionary<string, string> GetDicNeedUpdate(SQLiteConnection conn)
        {
            // For a database with msg_pieces, maps the rowid of each piece that has no data to the
            // relative path of its part file; returns null when the table is missing or a query
            // fails.
            try
            {
                string xs = string.Empty;
                DataTable dt = null;
                string error = string.Empty;

                xs = @"select 1 from sqlite_master where type = 'table' and name = 'msg_pieces';";
                dt = SQLiteClass.ExecuteSQL(xs, conn, ref error);
                if (dt.Rows.Count > 0)
                {
                    // Messages without pieces drop out: their joined content_type is null, and NOT
                    // LIKE on null is not true.
                    xs = @"select x.group_id, y.* from message x left join msg_pieces y on x.rowid = y.message_id where y.data is null and y.content_type not like 'deleted%' order by x.rowid, y.message_id, y.part_id;";

                    error = string.Empty;
                    dt = SQLiteClass.ExecuteSQL(xs, conn, ref error);

                    Dictionary<string, string> dic = new Dictionary<string, string>();

                    //要写入库的图片
                    string fileFolder = @"/Parts/";
                    foreach (DataRow row in dt.Rows)
                    {
                        string fileName = string.Empty;

                        string rowid = Common.DBConvertTo<string>(row["rowid"], string.Empty);
                        long preview_part = Common.DBConvertTo<long>(row["preview_part"], -1);
                        long message_id = Common.DBConvertTo<long>(row["message_id"], -1);
                        long group_id = Common.DBConvertTo<long>(row["group_id"], -1);
                        long part_id = Common.DBConvertTo<long>(row["part_id"], -1);

                        // Folder names come from the last two hex digits of group_id, then
                        // message_id modulo 16 as two decimal digits. Example: group_id 26,
                        // message_id 37, part 2, JPEG: "1a" and 37 % 16 = 5 give
                        // "/Parts/1a/05/37-2.jpg". group_id 5 gives "05" and 300 gives "2c".
                        string group_folder = Convert.ToString(group_id, 16).PadLeft(2, '0');
                        group_folder = group_folder.Substring(group_folder.Length - 2);

                        fileName = fileFolder + group_folder + @"/" + (message_id % 16).ToString("d2") + @"/" + message_id.ToString() + "-" + part_id.ToString();
                        // A piece with a preview_part value of 0 or more is a preview and gets
                        // "-preview" with no extension; a null preview_part reads as -1 and gets
                        // an extension by content type (.gif, .jpg, .png, .vcf), other types none.
                        if (preview_part > -1)
                        {
                            fileName += "-preview";
                        }
                        else if (preview_part == -1)
                        {
                            string type = Common.DBConvertTo<string>(row["content_type"], string.Empty).ToLower();
                            switch (type)
                            {
                                case "image/gif":
                                case "image/jpeg":
                                case "image/png":
                                    fileName += "." + type.Replace("image/", "");
                                    fileName = fileName.Replace(".jpeg", ".jpg");
                                    break;
                                case "text/x-vcard":
                                    fileName += ".vcf";
                                    break;
                            }
                        }

                        // Keyed by piece rowid; the first path per rowid is kept.
                        if (!string.IsNullOrEmpty(fileName) && !dic.ContainsKey(rowid))
                        {
                            dic.Add(rowid, fileName);
                            System.Console.WriteLine(rowid + "\t" + fileName);
                        }
                    }
                    return dic;
                }
            }
            catch
            {
            }
            return null;
        }

        private bool UpdateMMSData(SQLiteConnection conn, Dictionary<string, byte[]> dicData)
        {
            // Writes each byte array into msg_pieces.data by piece rowid in one transaction, the
            // bytes bound as a parameter rather than formatted into the SQL. An empty dictionary
            // writes nothing and returns false; an exception rolls everything back.
            if (dicData.Count > 0)
            {
                SQLiteTransaction trans = null;
                try
                {
                    trans = conn.BeginTransaction();

                    foreach (KeyValuePair<string, byte[]> kvp in dicData)
                    {
                        SQLiteParameter param = new SQLiteParameter();
                        param.DbType = DbType.Binary;
                        param.ParameterName = "@data";
                        param.Value = kvp.Value;
                        SQLiteCommand cmd = conn.CreateCommand();
                        cmd.CommandText = string.Format("update [msg_pieces] set data=@data where rowid={0}", kvp.Key);
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQuery();
                    }

                    trans.Commit();

                    return true;
                }
                catch
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private bool WriteMMSParts2SMSWhenExport(SQLiteConnection conn)
        {
            try
            {

                // Fills pieces without data from the part files on the phone. Each file is
                // downloaded into the mmsExport temp folder under its bare name; a failed download
                // leaves that piece without data.
                Dictionary<string, string> dicNeedUpdate = GetDicNeedUpdate(conn);

                if (dicNeedUpdate != null && dicNeedUpdate.Count > 0)
                {
                    Dictionary<string, byte[]> dicData = new Dictionary<string, byte[]>();

                    //如果可以链接手机
                    if (iphone != null && iphone.IsConnected)
                    {
                        string tempPath = Folder.TempFolder + @"mmsExport\";
                        Folder.CheckFolder(tempPath);

                        //from phone
                        foreach (KeyValuePair<string, string> kvp in dicNeedUpdate)
                        {
                            string filePath = tempPath + Path.GetFileName(kvp.Value);
                            if (iphone.DownFromPhone(iphone.CommonPath.SMS_Folder + "/" + kvp.Value, filePath))
                            {
                                dicData.Add(kvp.Key, GetImgByte(filePath, null));
                            }
                        }

                        UpdateMMSData(conn, dicData);

                        // The result is true on every path, including when the phone is
                        // disconnected or nothing needed filling.
                        return true;
                    }
                }
            }
            catch
            {
            }
            return true;
        }

        private bool WriteMMSParts2SMSWhenImport(SQLiteConnection conn, string smsdbFolder)
        {
            try
            {
                // Fills pieces without data from files next to the imported database. Example:
                // folder "D:\bak" and path "/Parts/1a/05/37-2.jpg" read
                // "D:\bak\Parts\1a\05\37-2.jpg". Missing files are skipped; the result is
                // UpdateMMSData's, false when nothing was needed or found.
                Dictionary<string, string> dicNeedUpdate = GetDicNeedUpdate(conn);
                if (dicNeedUpdate != null && dicNeedUpdate.Count > 0)
                {
                    Dictionary<string, byte[]> dicData = new Dictionary<string, byte[]>();
                    byte[] tmpBytes = null;
                    foreach (KeyValuePair<string, string> kvp in dicNeedUpdate)
                    {
                        tmpBytes = GetImgByte(smsdbFolder + kvp.Value.Replace("/", "\\"), null);
                        if (tmpBytes != null)
                        {
                            dicData.Add(kvp.Key, tmpBytes);
                        }
                    }

                    return UpdateMMSData(conn, dicData);
                }
            }
            catch
            {
            }
            return false;
        }

        public DataTable GetCallShowCheckMessage(string phoneNumber)
        {
            DataTable data = null;

            try
            {
                // The database is loaded only when no copy is open, so edits not yet synced stay.
                // Matches flags 2 or 0 with a suffix match on the number.
                InstanceSmsConn();
                // Null comes back when no connection could be opened or the query failed.
                if (smsConn != null)
                {
                    string sql = string.Format(
                        "select address,text from message where (flags = 2 or flags = 0) and address like '%{0}'"
                        , SQLiteClass.ReplaceSQL(phoneNumber ?? string.Empty));
                    string error = string.Empty;
                    data = SQLiteClass.ExecuteSQL(sql, smsConn, ref error);
                }
            }
            catch
            { ;}

            return data;
        }
    }
}
