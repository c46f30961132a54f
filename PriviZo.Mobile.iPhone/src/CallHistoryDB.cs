/*
 * Keeps a local working copy of the phone's call log database and lets callers read, delete,
 * export and restore its rows. GetInstance hands out one shared instance. Reload downloads the
 * phone's file into a temp path, or builds an empty one when the phone has none, and opens a
 * SQLite connection on it. Reads and edits of the log then go through that connection, and they
 * reach the phone only when Sync closes the connection, uploads the temp file and reopens it.
 * Queries return a fixed-column DataTable whose contact names come from the shared address book,
 * and ConvertTableToDTO and ExportCallHistoryData turn that table into DTO lists.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

using PriviZo.SDK.Utility;
using static PriviZo.SDK.Utility.FunctionClass;
namespace PriviZo.Mobile.iPhone
{
	#region class CallHistoryDB{...}
    /// <summary>
    /// The constructor is private, so GetInstance is the only way to get an object of this class.
    /// </summary>
    public sealed class CallHistoryDB : IDisposable
    {
        #region Instance
        /// <summary>
        /// The shared instance is built once by GetInstance and is never reset, not even by
        /// Dispose.
        /// </summary>
        private static CallHistoryDB instance = null;
        /// <summary>
        /// Guards the second null check in GetInstance, so two threads racing on the first call
        /// cannot both build an instance.
        /// </summary>
        private static readonly object locker = new object();
        #endregion

        #region Flds
        /// <summary>
        /// The device handle from the first GetInstance call; every transfer and every address book
        /// lookup uses it.
        /// </summary>
        private iPhoneInterface iphone;
        /// <summary>
        /// Stays null until one of Reload's paths opens it. Reload closes and disposes the old
        /// connection before replacing it.
        /// </summary>
        private SQLiteConnection callHistoryConn;
        /// <summary>
        /// Computed once per instance. Reload downloads into this path or builds a new database in
        /// it, and Sync uploads it, so it is the working copy that every edit lands in.
        /// </summary>
        private string mstrCallTempDB = Folder.TempFolder + Common.GetTempFileName();
        /// <summary>
        /// The name used in the backup folder; each successful download overwrites the file there.
        /// </summary>
        private readonly string CallHistoryDBFileName = "call_history.db";
        #endregion

        #region Events
        /// <summary>
        /// Raised by each Reload path that ends with an open connection.
        /// </summary>
        public event EventHandler CallHistoryUpdated; // 調用記錄更新事件
        public event EventHandler<DataTransferEventArgs> DataTransfer; // 數據傳送中
        public event EventHandler<DataTransferCompletedEventArgs> DataTransferCompleted; // 數據傳送完成       
        public event EventHandler<ImOrExportEventArgs> ExportCallHistory; // 導出調用記錄中
        #endregion

        #region Event Method
        /// <summary>
        /// 調用記錄更新
        /// </summary>
        /// <param name="args"></param>
        private void OnCallHistoryUpdated(EventArgs args)
        {
            // With no subscribers nothing is raised.
            if (CallHistoryUpdated != null)
            {
                CallHistoryUpdated(this, args);
            }
        }
        /// <summary>
        /// 數據傳送中
        /// </summary>
        /// <param name="totalSize"></param>
        /// <param name="completeSize"></param>
        /// <param name="speed"></param>
        /// <param name="cancel"></param>
        private void OnDataTransfer(long totalSize,long completeSize, int speed,string file,ref bool cancel)
        {
            // Without subscribers, cancel keeps the value the caller passed in.
            if (DataTransfer != null)
            {
                DataTransferEventArgs args = new DataTransferEventArgs(totalSize, completeSize, speed, file, cancel);
                DataTransfer(this, args);
                // The handler's Cancel is copied back through the ref parameter, so a subscriber
                // can stop the transfer that invoked this callback.
                cancel = args.Cancel;
            }

        }
        /// <summary>
        /// 數據傳送完成
        /// </summary>
        /// <param name="args"></param>
        private void OnDataTransferCompleted(DataTransferCompletedEventArgs e)
        {
            if (DataTransferCompleted != null)
            {
                DataTransferCompleted(this, e);
            }
        }
        /// <summary>
        /// 導出調用記錄中....
        /// </summary>
        /// <param name="args"></param>
        private void OnExportCallHistory(ImOrExportEventArgs args)
        {
            if (ExportCallHistory != null)
            {

                ExportCallHistory(this, args);
            }
        }
        #endregion  Event Method

        #region ctor
        /// <summary>
        /// Folder.CheckFolder runs only once, when the shared instance is made.
        /// </summary>
        private CallHistoryDB(iPhoneInterface iphone)
        {            
            Folder.CheckFolder();
            this.iphone = iphone;
        }
        /// <summary>
        /// Double-checked locking. The iphone argument is used only on the first call; later calls
        /// return that first instance whatever device they pass.
        /// </summary>
        public static CallHistoryDB GetInstance(iPhoneInterface iphone)
        {
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new CallHistoryDB(iphone);
                    }
                }
            }
            return instance;
        }
        #endregion ctor

        #region public method
        public bool Reload()
        {
            bool success = false;
            // With no device, or no connection to it, Reload returns false and leaves the current
            // connection untouched.
            if (iphone != null && iphone.IsConnected)
            {

                // The old connection is closed first because the download below writes to the same
                // temp file that it has open.
                if (callHistoryConn != null)
                {
                    callHistoryConn.Close();
                    callHistoryConn.Dispose();
                    callHistoryConn = null;
                }

                // There are three outcomes. A successful download opens the fresh copy. If the
                // phone has no log file, an empty one is built and pushed. Otherwise an earlier
                // local copy is opened, if there is one.
                if (iphone.DownFromPhone(iphone.CommonPath.CallHistory_DB, mstrCallTempDB, new DataTransferDelegate(OnDataTransfer), new DataTransferCompletedDelegate(OnDataTransferCompleted)))
                {
                    // 下載完成，拷貝到備份區
                    try
                    {
                        // A failed backup copy is ignored and does not stop the load.
                        System.IO.File.Copy(mstrCallTempDB, Folder.BackupFolder + CallHistoryDBFileName, true);
                    }
                    catch { }
                    // Failures in the download branch are not caught here. An exception from
                    // opening the connection leaves Reload by throwing.
                    string strSql = "Data Source=" + mstrCallTempDB + ";Version=3";
                    callHistoryConn = SQLiteClass.GetSQLiteConnection(strSql);
                    success = true;
                    this.OnCallHistoryUpdated(new EventArgs());
                }
                else if(!iphone.Exists(iphone.CommonPath.CallHistory_DB))
                {
                    // 手機中沒有call_history.db 新建一個
                    try
                    {
                        // CreateDB drops the tables first, so a leftover temp file from an earlier
                        // session is emptied rather than reused.
                        if (CreateDB(mstrCallTempDB))
                        {
                            // 檢查CallHistory資料夾
                            if (!iphone.Exists(iphone.CommonPath.CallHistory_Folder))
                            {
                                // The Chown call runs only when the folder was created here and
                                // the version check passes.
                                if (iphone.CreateDirectory(iphone.CommonPath.CallHistory_Folder) && iphone.VersionNumber > 112)
                                {
                                    iphone.Chown(iphone.CommonPath.CallHistory_Folder, "501");
                                }

                            }
                            // The copy result decides only whether Chown runs. The local
                            // connection is opened and success is reported either way.
                            if (iphone.CopyToPhone(mstrCallTempDB, iphone.CommonPath.CallHistory_DB, true) && iphone.VersionNumber > 112)
                            {
                                iphone.Chown(iphone.CommonPath.CallHistory_DB, "501");
                            }
                            string strSql = "Data Source=" + mstrCallTempDB + ";Version=3"; ;
                            callHistoryConn = SQLiteClass.GetSQLiteConnection(strSql);
                            success = true;
                            this.OnCallHistoryUpdated(new EventArgs());
                        }
                       
                    }
                    catch { }
                }
                else
                {
                    // 下載沒有成功，直接連接到本版
                    try
                    {
                        // The log exists on the phone but the download failed, so the copy of an
                        // earlier download is opened. Without one nothing is opened, as an empty
                        // copy would go over the phone's log on Sync.
                        if (!System.IO.File.Exists(mstrCallTempDB))
                        {
                            return false;
                        }
                        string strSql = "Data Source=" + mstrCallTempDB + ";Version=3"; ;
                        callHistoryConn = SQLiteClass.GetSQLiteConnection(strSql);
                        success = true;
                        this.OnCallHistoryUpdated(new EventArgs());
                    }
                    catch 
                    {
                        
                    }
                }


            }
            // False when no device is connected, when a branch's try block throws, or when
            // CreateDB reports failure.
            return success;

        }
        /// <summary>
        /// 根據rowid刪除
        /// </summary>
        /// <param name="rowid"></param>
        /// <returns></returns>
        public bool Delete(int rowid)
        {
            // Wraps the single id in a list so both overloads share one delete path.
            List<int> rowidList = new List<int>();
            rowidList.Add(rowid);
            return Delete(rowidList);
        }
        /// <summary>
        /// 根據rowidList刪除
        /// </summary>
        /// <param name="rowidList"></param>
        /// <returns></returns>
        public bool Delete(List<int> rowidList)
        {
            // A null list returns false. An empty list still runs the statement, with the text
            // "()" as its list.
            if (rowidList != null)
            {
                // The ids are joined by commas, so [3,7,9] becomes "(3,7,9)".
                string rowidStr = string.Empty;
                foreach (int rowid in rowidList)
                {
                    rowidStr += rowid + ",";
                }
                rowidStr = rowidStr.TrimEnd(new char[] { ',' });
                rowidStr = "("+rowidStr+")";
                try
                {
                    string _msg = string.Empty;
                    // Only the working copy changes; the phone sees the deletion after Sync. True
                    // is returned whenever the call does not throw, and _msg is not examined.
                    SQLiteClass.ExecuteNoneQuery("Delete From [call] where rowid in " + rowidStr, this.callHistoryConn,null,null, ref _msg);
                    return true;
                }
                catch { return false; }

            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 獲取所有的調用記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetCalls()
        {           
            // Returns every row, each with its contact name resolved by GetCalls(string).
            return GetCalls("select * from [call]");
        }
        /// <summary>
        /// 根據ROWID來獲取調用記錄
        /// </summary>
        /// <param name="rowid"></param>
        /// <returns></returns>
        public DataTable GetCalls(int rowid)
        {            
            // The id is written into the SQL text; GetCalls(string) returns an empty table if no
            // row matches.
            string sql = "select * from [call] where rowid = "+ rowid;
            return GetCalls(sql);
        }
        /// <summary>
        /// 獲取呼入的調用記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetCallIn()
        {
            // Matches only rows whose flags equal the Call_In value exactly, so a row with any
            // other bit also set is not returned.
            string sql = "select * from [call] where flags = " + (int)CallType.Call_In;
            return GetCalls(sql);
        }
        /// <summary>
        /// 根據呼入的成功與否來獲取
        /// </summary>
        /// <param name="success"></param>
        /// <returns></returns>
        public DataTable GetCallIn(bool success)
        {
            // success true builds "... and duration <>0" and keeps calls with talk time; false
            // builds "... and duration =0" and keeps calls that lasted zero seconds.
            string sql = "select * from [call] where flags = " + (int)CallType.Call_In + " and duration " + (success?"<>":"=")+ 0;
            return GetCalls(sql);
        }
        /// <summary>
        /// 獲取呼出的調用記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetCallOut()
        {
            string sql = "select * from [call] where flags = " + (int)CallType.Call_Out;
            return GetCalls(sql);
        }
        /// <summary>
        /// 根據呼出的成功與否來獲取
        /// </summary>
        /// <param name="success"></param>
        /// <returns></returns>
        public DataTable GetCallOut(bool success)
        {
            // Same duration split as GetCallIn(bool), applied to the Call_Out flags value.
            string sql = "select * from [call] where flags = " + (int)CallType.Call_Out + " and duration " + (success ? "<>" : "=") + 0;
            return GetCalls(sql);
        }
        /// <summary>
        /// 根據人物ID來獲取該人的通訊記錄
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public DataTable GetCallsByPerson(int personId)
        {
            // Filters on the id column, which GetCalls(string) reports as ContactPersonId.
            string sql = "select * from [call] where id = " + personId;
            return GetCalls(sql);
        }
        
        /// <summary>
        /// 根據SQL來獲取調用記錄
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        internal DataTable GetCalls(string sql)
        {
            // The output columns are fixed. The given SQL must return ROWID, address, date,
            // duration, flags and id, because each is read by name.
            DataTable table = new DataTable("callhistory");
            table.Columns.Add("ROWID",typeof(int));
            table.Columns.Add("PhoneNumber",typeof(string));
            table.Columns.Add("Date",typeof(string));
            table.Columns.Add("Duration",typeof(int));
            table.Columns.Add("Calltype",typeof(int));
            table.Columns.Add("ContactPersonId",typeof(int));
            table.Columns.Add("ContactPersonName",typeof(string));
            IDataReader reader = null;
            // Any exception ends the loop silently. Rows added before it stay in the table, and a
            // failed query gives an empty table, not null.
            try
            {
                string _msg = "";
                string _strSql = sql;
                reader = SQLiteClass.ExecuteReader(_strSql,
                    callHistoryConn, ref _msg);
                while (reader.Read())
                {

                    // The stored date is read as seconds added to 1970-01-01 08:00. For example,
                    // 86400 becomes 1970/01/02 08:00 after formatting below.
                    DateTime dtDate = DateTime.Parse("1970-01-01 08:00").AddSeconds(Convert.ToInt64(reader["date"]));
                    string phoneNumber = reader["address"].ToString();
					// The formatted number is both what the row shows and what the name lookup by
					// number uses.
					phoneNumber = Common2.PhoneNumberFormat( phoneNumber);
                    DataRow row = table.NewRow();
                    row["ROWID"] = Common.DBConvertToInt32(reader["ROWID"]);
                    row["PhoneNumber"] = phoneNumber;
                    row["Date"] = dtDate.ToString("yyyy/MM/dd HH:mm");
                    row["Duration"] = Common.DBConvertToInt32(reader["duration"]);
                    row["Calltype"] = Common.DBConvertToInt32(reader["flags"]);

                    // When a contact id is stored, the name comes from the id lookup, and the
                    // number lookup is used only when that returns an empty string.
                    if (!(reader["id"] is DBNull))
                    {
                        int contactPersonId = Common.DBConvertToInt32(reader["id"]);
                        row["ContactPersonId"] = contactPersonId;
                        // A blank number skips both lookups and leaves the name empty, even when
                        // an id is present.
                        if (phoneNumber.Length > 0)
                        {
                            string callMan = GetCallMan(contactPersonId);
                            if (callMan == string.Empty)
                            {
                                callMan = GetCallMan(phoneNumber);
                            }
                            row["ContactPersonName"] = callMan;
                        }
                        else
                        {
                            row["ContactPersonName"] = "";
                        }

                    }
                    else
                    {
                        // Here the value is DBNull, so the row carries DBNull as its
                        // ContactPersonId.
                        row["ContactPersonId"] = reader["id"];
                        if (phoneNumber.Length > 0)
                        {
                            row["ContactPersonName"] = GetCallMan(phoneNumber);
                        }
                        else
                        {
                            row["ContactPersonName"] = "";
                        }
                    }
                    table.Rows.Add(row);

                }
            }
            catch { }
            finally
            {
                // The reader is closed on both the normal path and the error path.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }            
            return table;
        }
        /// <summary>
        /// 轉換成為DTO
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public List<CallHistoryDTO> ConvertTableToDTO(DataTable table)
        {
            // Null is returned for a null or empty table, and for any conversion error, never an
            // empty list.
            if (table != null && table.Rows.Count > 0)
            {
                try
                {
                    List<CallHistoryDTO> list = new List<CallHistoryDTO>();
                    foreach (DataRow row in table.Rows)
                    {
                        CallHistoryDTO model = new CallHistoryDTO();
                        model.ROWID = Common.DBConvertToInt32(row["ROWID"]);
                        model.PhoneNumber = row["PhoneNumber"].ToString();
                        model.Date = row["Date"].ToString();
                        model.Duration = Common.DBConvertToInt32(row["Duration"]);
                        // The flags value is cast as is, so values not defined in CallType pass
                        // through unchanged.
                        model.Calltype = (CallType)Common.DBConvertToInt32(row["Calltype"]);
                        model.ContactPersonId = Common.DBConvertToInt32(row["ContactPersonId"]);
                        model.ContactPersonName = row["ContactPersonName"].ToString();
                        list.Add(model);                    
                    }
                    return list;
                }
                catch { return null; }
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// 導出調用記錄資料
        /// 這裡是給備份用的！
        /// </summary>
        /// <returns></returns>
        public List<CallHistoryDTO> ExportCallHistoryData()
        {
            // Reads the whole log through GetCalls, so names are resolved just as they are in that
            // method.
            DataTable table = GetCalls();
            if (table != null && table.Rows.Count > 0)
            {
                try
                {
                    List<CallHistoryDTO> list = new List<CallHistoryDTO>();
                    // One args object is reused for every row; Current starts at 0 and the total
                    // is the row count.
                    ImOrExportEventArgs args = new ImOrExportEventArgs(0, table.Rows.Count, string.Empty, false);
                    foreach (DataRow row in table.Rows)
                    {
                        // Current is raised before the event fires, so with 3 rows the handler
                        // sees 1, 2 and 3 of 3.
                        args.Current += 1;
                        this.OnExportCallHistory(args);
                        if (args.Cancel)
                        {
                            // A cancel stops the loop before the current row is converted. For
                            // example, cancelling at the second event of 3 returns a list holding
                            // one item.
                            break;
                        }
                        CallHistoryDTO model = new CallHistoryDTO();
                        model.ROWID = Common.DBConvertToInt32(row["ROWID"]);
                        model.PhoneNumber = row["PhoneNumber"].ToString();
                        model.Date = row["Date"].ToString();
                        model.Duration = Common.DBConvertToInt32(row["Duration"]);
                        model.Calltype = (CallType)Common.DBConvertToInt32(row["Calltype"]);
                        model.ContactPersonId = Common.DBConvertToInt32(row["ContactPersonId"]);
                        model.ContactPersonName = row["ContactPersonName"].ToString();
                        list.Add(model);
                    }
                    return list;
                }
                catch { return null; }
            }
            else
            {
                return null;
            }
        }
    
        #endregion public method

        #region private method
        /// <summary>
        /// Before the first lookup the address book is still Unknown, so it is loaded once here.
        /// </summary>
        private string GetCallMan(string phoneNumber)
        {
            // The address book is loaded on first use, while its state is still Unknown.
            if (AddressBookDB.GetInstance(iphone).CurrentState == DBStates.Unknown)
            {
                AddressBookDB.GetInstance(iphone).ReloadContact();
            }
            // Looks the name up by formatted phone number in the shared address book instance.
            return AddressBookDB.GetInstance(iphone).GetPersonName(phoneNumber, true);
        }
        private string GetCallMan(int personID)
        {
            if (AddressBookDB.GetInstance(iphone).CurrentState == DBStates.Unknown)
            {
                AddressBookDB.GetInstance(iphone).ReloadContact();
            }
            // Looks the name up by contact id; GetCalls treats an empty result as a miss.
            return AddressBookDB.GetInstance(iphone).GetPersonName(personID);
         
        }
        #endregion private method

        #region Transfer
        public bool Sync()
        {
            bool success = false;
            if (iphone != null && iphone.IsConnected)
            {
                try
                {
                    // If Reload never opened a connection, this access throws, the catch swallows
                    // it, and Sync returns false.
                    if (callHistoryConn.State != ConnectionState.Closed)
                    {
                        callHistoryConn.Close();
                    }                   
                    // Uploads the working temp file in place of the phone's log, with progress
                    // reported through the same events as the download.
                    if (iphone.CopyToPhone(mstrCallTempDB, iphone.CommonPath.CallHistory_DB, new DataTransferDelegate(OnDataTransfer), new DataTransferCompletedDelegate(OnDataTransferCompleted)))
                    {
                        success = true;
                    }
                    // The connection is reopened whether or not the upload succeeded, so queries
                    // keep working on the local copy.
                    callHistoryConn.Open();
                }
                catch { }

            }
            return success;
        }
        /// <summary>
        /// 創造db檔
        /// 同時還要檢查一下call資料夾是否存在!
        /// 這隻方法只能建立一個新的db檔，不能直接插入到phone中，
        /// 因為插入的時候，還要chown和chmod等的修改它的權限
        /// </summary>
        /// <returns></returns>
        public bool CreateDB(string path)
        {
            // The table is dropped first, so running this on an existing file leaves an empty call
            // table. The triggers only add the durations of newly inserted calls into the timer_*
            // rows of _SqliteDatabaseProperties, which is made here with those rows at 0; a call
            // with flags bit 0 set counts as outgoing,
            // and one with it clear counts as incoming.
            string strSql = @"
							Drop Table IF Exists [call];
							Drop Table IF Exists [_SqliteDatabaseProperties];
							Create  TABLE [call](
							[ROWID] INTEGER PRIMARY KEY AUTOINCREMENT
							,[address] TEXT
							,[date] INTEGER
							,[duration] INTEGER
							,[flags] INTEGER
							,[id] INTEGER  
							);

							CREATE INDEX date_index on call(date);

							CREATE TABLE _SqliteDatabaseProperties (key TEXT, value TEXT, UNIQUE(key));
							INSERT INTO _SqliteDatabaseProperties (key, value) SELECT 'timer_last', '0' UNION SELECT 'timer_outgoing', '0' UNION SELECT 'timer_incoming', '0' UNION SELECT 'timer_all', '0' UNION SELECT 'timer_lifetime', '0';

							CREATE TRIGGER timer_last_trigger INSERT ON call WHEN (NEW.duration != 0) BEGIN UPDATE _SqliteDatabaseProperties SET value = NEW.duration WHERE key = 'timer_last'; END;
							CREATE TRIGGER timer_outgoing_trigger INSERT ON call WHEN (NEW.flags & (1 << 0) == 1) BEGIN UPDATE _SqliteDatabaseProperties SET value = (SELECT NEW.duration + (SELECT value FROM _SqliteDatabaseProperties WHERE key = 'timer_outgoing')) WHERE key = 'timer_outgoing'; END;
							CREATE TRIGGER timer_incoming_trigger INSERT ON call WHEN (NEW.flags & (1 << 0) == 0) BEGIN UPDATE _SqliteDatabaseProperties SET value = (SELECT NEW.duration + (SELECT value FROM _SqliteDatabaseProperties WHERE key = 'timer_incoming')) WHERE key = 'timer_incoming'; END;
							CREATE TRIGGER timer_all_trigger INSERT ON call WHEN (NEW.duration != 0) BEGIN UPDATE _SqliteDatabaseProperties SET value = (SELECT NEW.duration + (SELECT value FROM _SqliteDatabaseProperties WHERE key = 'timer_all')) WHERE key = 'timer_all'; END;
							CREATE TRIGGER timer_lifetime_trigger INSERT ON call WHEN (NEW.duration != 0) BEGIN UPDATE _SqliteDatabaseProperties SET value = (SELECT NEW.duration + (SELECT value FROM _SqliteDatabaseProperties WHERE key = 'timer_lifetime')) WHERE key = 'timer_lifetime'; END;
							";
            string strMsg = string.Empty;
                       
            // Uses its own connection to the given path, separate from the working connection, so
            // it can build any file.
            string strSql1 = "Data Source=" + path + ";Version=3"; ;
            SQLiteConnection conn = SQLiteClass.GetSQLiteConnection(strSql1);
            try
            {
                SQLiteClass.ExecuteNoneQuery(strSql,
                    conn, null,null, ref strMsg);
                // Success depends on the message filled in by ExecuteNoneQuery staying empty; a
                // non-empty message returns false.
                return string.IsNullOrEmpty(strMsg);
            }
            catch 
            {
                return false;
            }
            finally
            {
                // The connection is closed on success and failure alike.
                conn.Close();
            }
        }
        /// <summary>
        /// Copies every row of the call and _SqliteDatabaseProperties tables from another SQLite
        /// file into the working connection, then runs Sync. Reload must already have opened that
        /// connection, because every insert goes through it.
        /// </summary>
        public bool RestoreDb(string file, RestoreDbCallback callback)
        {
            string msg = string.Empty;
            string strSql1 = "Data Source=" + file + ";Version=3"; ;
            SQLiteConnection conn = SQLiteClass.GetSQLiteConnection(strSql1);
            try
            {
                bool cancel = false;
                int total = 0;
                int current = 0;
                // call
                DataTable tableCall = SQLiteClass.ExecuteSQL("select * from [call]", conn, ref msg);
                DataTable tableProp = SQLiteClass.ExecuteSQL("select * from [_SqliteDatabaseProperties]", conn, ref msg);
                conn.Close();
                if (tableCall != null && tableCall.Rows.Count > 0)
                {
                    total = tableCall.Rows.Count;
                    current = 0;
                    foreach (DataRow row in tableCall.Rows)
                    {
                        current++;
                        if (callback != null)
                        {
                            callback(total, current, string.Empty, ref cancel);
                        }
                        if (cancel)
                        {
                            break;
                        }                        
                        // Values are bound by column position, which assumes the source file has
                        // the column order that CreateDB gives. Insert or Replace overwrites a
                        // working row that has the same rowid and leaves the other rows in place.
                        string appendSql = "Insert OR Replace Into [call] Values(@rowid,@address,@date,@duration,@flags,@id);";
                        SQLiteParameter[] appendParams = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@rowid", Common.DBConvertToInt32(row[0]))
                          , new SQLiteParameter("@address", ((row[1] as string) ?? string.Empty))
                          , new SQLiteParameter("@date", Common.DBConvertToInt32(row[2]))
                          , new SQLiteParameter("@duration", Common.DBConvertToInt32(row[3]))
                          , new SQLiteParameter("@flags", Common.DBConvertToInt32(row[4]))
                          , new SQLiteParameter("@id", Common.DBConvertToInt32(row[5]))
                        };
                        string appendMsg = string.Empty;
                        SQLiteClass.ExecuteNoneQuery(appendSql, this.callHistoryConn, appendParams, null, ref appendMsg);
                        if (appendMsg != string.Empty)
                        {
                            // Rows inserted before the failing one stay in the working copy.
                            return false;
                        }
                    }
                }
                // _SqliteDatabaseProperties
                if (tableProp != null && tableProp.Rows.Count > 0 && !cancel)
                {
                    // The progress counts restart for each table. With 10 call rows and 5 property
                    // rows, the callback sees 1 to 10 of 10, then 1 to 5 of 5.
                    total = tableProp.Rows.Count;
                    current = 0;
                    foreach (DataRow row in tableProp.Rows)
                    {
                        current++;
                        if (callback != null)
                        {
                            callback(total, current, string.Empty, ref cancel);
                        }
                        if (cancel)
                        {
                            break;
                        }

                        // Key is UNIQUE in the CreateDB schema, so a key that is already present
                        // has its value replaced.
                        string appendSql = "Insert OR Replace Into [_SqliteDatabaseProperties] Values(@key,@value);";
                        SQLiteParameter[] appendParams = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@key", ((row[0] as string) ?? string.Empty))
                          , new SQLiteParameter("@value", ((row[1] as string) ?? string.Empty))
                        };
                        string appendMsg = string.Empty;
                        SQLiteClass.ExecuteNoneQuery(appendSql, this.callHistoryConn, appendParams, null, ref appendMsg);
                        if (appendMsg != string.Empty)
                        {
                            return false;
                        }
                    }
                }
                // A row that fails to go in makes the restore return false, and nothing is pushed to
                // the phone. A cancelled restore keeps the rows already written in the working copy
                // but does not push them to the phone. The method still returns true, and Sync's
                // result is not checked.
                if (!cancel)
                {
                    Sync();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region IDisposable 成員
        /// <summary>
        /// Only closes the connection. The field and the shared instance stay in place, so a later
        /// Reload disposes the connection before opening a new one.
        /// </summary>
        public void Dispose()
        {
            if (this.callHistoryConn != null)
            {
                try { this.callHistoryConn.Close(); }
                catch { }
            }
        }

        #endregion
    }
	#endregion class CallHistoryDB{...}
}
