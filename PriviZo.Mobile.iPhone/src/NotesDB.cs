/*
 * Keeps a local working copy of the phone's notes SQLite database and edits it through one shared
 * instance. Reload downloads the database from the connected device into a temp file with a GUID
 * name, or writes a template for the phone's version when the phone has none, and opens notesConn
 * on that file. The add, edit, rename, delete, query and restore methods all act on that local
 * copy through notesConn. Changes reach the phone only when Sync copies the file back, so
 * GetInstance, then Reload or ReLoadIfNessary, must come before any query or edit, and Sync must
 * follow the edits. Transfer progress, cancellation and completion are raised as events, and
 * NotesUpdated fires after each successful load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SQLite;

using PriviZo.SDK.Utility;
using static PriviZo.SDK.Utility.FunctionClass;
using PriviZo.Mobile.iPhone.Properties;


namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// Wrap the utils for Notes in iPhone/iPod
    /// </summary>   
    public sealed class NotesDB
    {
        #region Event

        /// <summary>
        /// the DataTransfer event
        /// </summary>
        public event EventHandler<DataTransferEventArgs> DataTransfer;

        /// <summary>
        /// the DataTransferCompleted event
        /// </summary>
        public event EventHandler<DataTransferCompletedEventArgs> DataTransferCompleted;


        /// <summary>
        /// the NotesUpdated event, update the Db in phone
        /// </summary>
        public event EventHandler NotesUpdated;



        /// <summary>
        /// the OnNotesUpdated event
        /// </summary>
        private void OnNotesUpdated()
        {
            // Raised by Reload once notesConn points at a newly loaded file, so subscribers can
            // query again; nothing happens when no handler is attached.
            if (this.NotesUpdated != null)
            {
                this.NotesUpdated(this, new EventArgs());
            }
        }


        /// <summary>
        /// occurs when the backup or restore taking place
        /// </summary>
        /// <param name="totalSize">the total size for data</param>
        /// <param name="completeSize">the complete size for data</param>
        /// <param name="speed">the speed for data per/second</param>
        /// <param name="file">the file transfer progress</param>
        /// <param name="cancel">the flag for cancel</param>
        private void OnDataTransfer(long totalSize, long completeSize, int speed, string file, ref bool cancel)
        {
            // Passed as a callback to the phone transfer calls in Reload and Sync. The incoming
            // cancel flag goes into the event args and is read back after the handlers run, so a
            // subscriber that sets e.Cancel hands the request back to the transfer through the ref
            // parameter; with no subscribers cancel is left as it came in.
            if (this.DataTransfer != null)
            {
                DataTransferEventArgs e = new DataTransferEventArgs(totalSize, completeSize, speed, file, cancel);
                this.DataTransfer(this, e);
                cancel = e.Cancel;
            }
        }

        /// <summary>
        /// occurs when the backup or restore completed
        /// </summary>
        /// <param name="e">the argument of the DataTransferCompleted event</param>
        private void OnDataTransferCompleted(DataTransferCompletedEventArgs e)
        {
            // Forwards the transfer's completion args unchanged to subscribers.
            if (this.DataTransferCompleted != null)
            {
                this.DataTransferCompleted(this, e);
            }
        }

        #endregion
      
        /// <summary>
        /// The one shared instance, created on the first GetInstance call.
        /// </summary>
        private static NotesDB instance = null;
        /// <summary>
        /// Guards instance creation and is also taken by Reload, so a reload cannot overlap another
        /// reload or the first creation.
        /// </summary>
        private static readonly object locker = new object();
        private iPhoneInterface iphone = null;
        /// <summary>
        /// Open connection to the local temp copy; it stays null until Reload succeeds, and every
        /// query and edit method uses it as it is.
        /// </summary>
        private SQLiteConnection notesConn = null;
        /// <summary>
        /// Path of the local working copy, made unique by a new GUID under Folder.TempFolder;
        /// Reload writes the downloaded or template database here and Sync copies this file back to
        /// the phone.
        /// </summary>
        private string mstrNotesTempDB = Folder.TempFolder + Guid.NewGuid().ToString();

        private NotesDB(iPhoneInterface iphone)
        {
            Folder.CheckFolder();
            this.iphone = iphone;
        }


        /// <summary>
        /// Get an NotesDB instance.
        /// </summary>
        /// <param name="iphone">the iphone interface</param>
        /// <returns>the NotesDB instance</returns>
        public static NotesDB GetInstance(iPhoneInterface iphone)
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both passed the outer test from each creating
            // one. Only the call that creates the instance uses its iphone argument; later calls
            // return that instance whatever they pass.
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new NotesDB(iphone);
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Load the Notes database from phone.
        /// </summary>
        /// <returns>true if success; otherwise, false</returns>
        public bool Reload()
        {
            lock (locker)
            {
                bool result = false;
                // With no phone, or a disconnected one, the method returns false and leaves any
                // current connection as it is.
                if (this.iphone != null && this.iphone.IsConnected)
                {
                    // The old connection is released before the download writes to the same temp
                    // path.
                    if (this.notesConn != null)
                    {
                        this.notesConn.Close();
                        this.notesConn.Dispose();
                        this.notesConn = null;
                    }

                    string connString = "Data Source=" + this.mstrNotesTempDB + ";Version=3";
                    // Downloads the phone's notes database into the temp path, reporting progress
                    // and completion through the event raisers. When the download fails but the
                    // file does exist on the phone, neither branch runs and the method returns
                    // false with notesConn left null.
                    if (this.iphone.DownFromPhone(this.iphone.CommonPath.Notes_DB, this.mstrNotesTempDB, new DataTransferDelegate(OnDataTransfer), new DataTransferCompletedDelegate(OnDataTransferCompleted)))
                    {
                        // The new connection points at the freshly downloaded file.
                        this.notesConn = SQLiteClass.GetSQLiteConnection(connString);
                        result = true;
                        OnNotesUpdated();
                    }
                    else if (!this.iphone.Exists(this.iphone.CommonPath.Notes_DB))
                    {
                        // Reached only when the phone has no notes database: the notes folder is
                        // created if it is missing, and when VersionNumber is above 112 its owner
                        // is set through Chown.
                        if (!this.iphone.Exists(this.iphone.CommonPath.Notes_Folder))
                        {
                            //If the folder is not exists
                            this.iphone.CreateDirectory(this.iphone.CommonPath.Notes_Folder);
                            if (this.iphone.VersionNumber > 112)
                            {
                                this.iphone.Chown(this.iphone.CommonPath.Notes_Folder, "501");
                            }
                        }

                        //If the notes DB is not exist,then create a new one
                        if (this.CreateDB(this.mstrNotesTempDB))
                        {
                            // The template is copied to the phone, but the connection is opened on
                            // the local template whether or not this copy succeeds, so edits still
                            // work locally and reach the phone at the next Sync.
                            if (this.iphone.CopyToPhone(this.mstrNotesTempDB, this.iphone.CommonPath.Notes_DB))
                            {
                                if (this.iphone.VersionNumber > 112)
                                {
                                    this.iphone.Chown(this.iphone.CommonPath.Notes_DB, "501");
                                }
                            }
                            this.notesConn = SQLiteClass.GetSQLiteConnection(connString);
                            result = true;
                            OnNotesUpdated();
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Reload the notes DB if the connection is null or closed.
        /// </summary>
        /// <returns>true if success; otherwise, false.</returns>
        public bool ReLoadIfNessary()
        {
            // When a connection already exists it is only reopened if not open, and a failure to
            // reopen returns false without downloading again. Only a null connection, meaning no
            // Reload has succeeded yet, leads to a full Reload.
            if (this.notesConn != null)
            {
                if (this.notesConn.State != ConnectionState.Open)
                {
                    try
                    {
                        this.notesConn.Open();
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
            return this.Reload();
        }
      
        /// <summary>
        /// Add a new note
        /// </summary>
        /// <param name="title">the title</param>
        /// <param name="summary">the summary</param>
        /// <param name="data">the note content</param>
        /// <returns>true if success; otherwise false</returns>
        public bool AddNote(string title, string summary, string data)
        {
            bool result = false;

            try
            {
                string error = string.Empty;
                string cmd = string.Empty;

                // Stays -1 unless the max query yields a row; the insert steps below run only for
                // a positive id.
                int rowid = -1;
                //find current max rowid
                cmd = "select max(rowid) as id from [note]  order by rowid;";
                IDataReader rdr = SQLiteClass.ExecuteReader(cmd, this.notesConn, ref error);
                if (rdr != null)
                {
                    if (rdr.Read())
                    {
                        rowid = Common.DBConvertToInt32(rdr["id"], 0) + 1;
                    }
                    rdr.Close();
                    rdr.Dispose();
                }


                if (rowid > 0)
                {
                    // The insert's column set depends on VersionNumber: at 300 and above both
                    // creation_date and modification_date get the same current phone time; from
                    // 200 the id is written explicitly with only creation_date; below 200 ROWID is
                    // left out of the insert. Times come from Common.GetPhoneTime with
                    // DateTime.Now and the base 2001-01-01 08:00 used throughout this class.
                    if (this.iphone.VersionNumber >= 300)
                    {
                        long now = Common.GetPhoneTime(DateTime.Now, DateTime.Parse("2001-01-01 08:00"));
                        cmd = "Insert into [note](ROWID,title,summary,creation_date,modification_date) values({0},'{1}','{2}',{3},{4})";
                        cmd = string.Format(cmd, rowid, SQLiteClass.ReplaceSQL(title), SQLiteClass.ReplaceSQL(summary), now, now);
                    }
                    else if (this.iphone.VersionNumber >= 200)
                    {
                        //SettingVersion < 3.0
                        cmd = "Insert into [note](ROWID,title,summary,creation_date) values({0},'{1}','{2}',{3})";
                        cmd = string.Format(cmd, rowid, SQLiteClass.ReplaceSQL(title), SQLiteClass.ReplaceSQL(summary), Common.GetPhoneTime(DateTime.Now, DateTime.Parse("2001-01-01 08:00")));
                    }
                    else
                    {
                        //SettingVersion < 2.0
                        cmd = "Insert into [note](title,summary,creation_date) values('{0}','{1}',{2})";
                        cmd = string.Format(cmd, SQLiteClass.ReplaceSQL(title), SQLiteClass.ReplaceSQL(summary), Common.GetPhoneTime(DateTime.Now, DateTime.Parse("2001-01-01 08:00")));
                    }

                    // Errors come back through the ref error string rather than as exceptions; the
                    // body is written only when this insert left error empty.
                    SQLiteClass.ExecuteNoneQuery(cmd, this.notesConn, null, null, ref error);

                    if (string.IsNullOrEmpty(error))
                    {
                        // Any body row already holding this note_id is deleted before the insert,
                        // so it is replaced rather than duplicated; both statements run as one
                        // batch.
                        cmd = "delete from [note_bodies] where note_id={0};insert into [note_bodies](note_id,data) values({0},'{1}')";
                        cmd = string.Format(cmd, rowid, SQLiteClass.ReplaceSQL(data));
                        SQLiteClass.ExecuteNoneQuery(cmd, this.notesConn, null, null, ref error);
                    }
                }

                // The result reflects the last statement that ran; an exception anywhere gives
                // false.
                result = string.IsNullOrEmpty(error);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Edit a note
        /// </summary>
        /// <param name="rowid">the rowid</param>
        /// <param name="title">the title</param>
        /// <param name="summary">the summary</param>
        /// <param name="data">the note content</param>
        /// <returns>true if success otherwise false</returns>
        public bool EditNote(int rowid, string title, string summary, string data)
        {
            bool result = false;
            try
            {
                bool isNoteChanged = false;
                string error = string.Empty;

                // The SET clause is built piece by piece, and a null title or summary leaves that
                // column untouched. Each added assignment ends with a comma because a date
                // assignment always follows it, e.g. a title alone gives "update [note] set title
                // = 'x' , modification_date = n where ROWID = r".
                string cmd = "update [note] set";
                if (title != null)
                {
                    cmd += " title = '" + SQLiteClass.ReplaceSQL(title) + "' ,";
                    isNoteChanged = true;
                }

                if (summary != null)
                {
                    cmd += " summary = '" + SQLiteClass.ReplaceSQL(summary) + "' ,";
                    isNoteChanged = true;
                }

                // When title and summary are both null, no note update runs and the date is not
                // changed. Below version 300 the edit writes creation_date instead, the column
                // that the queries for those versions read.
                if (isNoteChanged)
                {
                    if (this.iphone.VersionNumber >= 300)
                    {
                        cmd += " modification_date = " + Common.GetPhoneTime(DateTime.Now, DateTime.Parse("2001-01-01 08:00")) + " where ROWID = " + rowid;
                        SQLiteClass.ExecuteNoneQuery(cmd, this.notesConn, null, null, ref error);
                    }
                    else
                    {
                        cmd += " creation_date = " + Common.GetPhoneTime(DateTime.Now, DateTime.Parse("2001-01-01 08:00")) + " where ROWID = " + rowid;
                        SQLiteClass.ExecuteNoneQuery(cmd, this.notesConn, null, null, ref error);
                    }
                }

                // A null data leaves the body as it is. This is an UPDATE, so a note with no
                // note_bodies row gains no body here.
                if (data != null)
                {
                    cmd = "update [note_bodies] set data = '" + SQLiteClass.ReplaceSQL(data) + "' where note_id = " + rowid;
                    SQLiteClass.ExecuteNoneQuery(cmd, this.notesConn, null, null, ref error);
                }

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Rename a note
        /// </summary>
        /// <param name="rowid">the rowid</param>
        /// <param name="title">the new title</param>
        /// <returns>true if success; otherwise false</returns>
        public bool RenameNote(int rowid, string title)
        {
            bool result = false;
            try
            {
                string error = string.Empty;

                // Changes only the title and leaves the date columns alone; success means the
                // error string came back empty.
                string cmd = "update [note] set title = '{0}'where ROWID = {1}";
                SQLiteClass.ExecuteNoneQuery(string.Format(cmd, (SQLiteClass.ReplaceSQL(title)), rowid), this.notesConn, null, null, ref error);

                result = error == string.Empty;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Delete a note
        /// </summary>
        /// <param name="rowid">the rowid</param>
        /// <returns>true if success; otherwise false</returns>
        public bool DeleteNote(int rowid)
        {
            // Wraps the id in a one-element array so single and bulk deletes share the same
            // statement.
            int[] rowids = new int[] { rowid };
            return this.DeleteNote(rowids);
        }

        /// <summary>
        /// Delete some Notes
        /// </summary>
        /// <param name="rowids">the rowids</param>
        /// <returns>true if success; otherwise false</returns>
        public bool DeleteNote(int[] rowids)
        {
            // A null or empty array deletes nothing and returns false.
            if (rowids != null && rowids.Length > 0)
            {
                string ids = string.Empty;
                foreach (int rowid in rowids)
                {
                    // Builds the IN list: ids 3 and 5 give "3,5," and, after the trim and the
                    // brackets, "(3,5)".
                    ids += rowid + ",";
                }
                ids = "(" + ids.TrimEnd(',') + ")";

                string error = "";
                // Removes the body rows first and then the notes themselves, both in one batch and
                // with the same id list.
                string sql = "Delete From [note_bodies] where note_id in " + ids + ";Delete From [Note] where ROWID in " + ids;
                SQLiteClass.ExecuteNoneQuery(sql, this.notesConn, null, null, ref error);
                if (!string.IsNullOrEmpty(error))
                {
                    //delete failed
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the notes in database.
        /// </summary>
        /// <returns>the DataTable include the notes with body</returns>
        public DataTable GetNotes()
        {
            string sql = string.Empty;

            // From version 300, modification_date is aliased to creation_date, so GetNotes(string)
            // reads one column name on every version and the list is sorted by last change.
            if (this.iphone.VersionNumber < 300)
            {
                // The left join keeps notes that have no note_bodies row; their data comes back
                // null.
                sql = "SELECT [Note].ROWID, title, summary, creation_date, data FROM [Note] left join [note_bodies] on [Note].ROWID = [note_bodies].note_id ORDER BY creation_date DESC";
            }
            else
            {
                sql = "SELECT [Note].ROWID, title, summary, modification_date as creation_date, data FROM [Note] left join [note_bodies] on [Note].ROWID = [note_bodies].note_id ORDER BY creation_date DESC";
            }
            return this.GetNotes(sql);
        }


        /// <summary>
        /// Get one note by rowid in database.
        /// </summary>
        /// <param name="id">the rowid for the note</param>
        /// <returns>the DataTable for the note</returns>
        public DataTable GetNotes(int id)
        {
            string sql = string.Empty;

            if (this.iphone.VersionNumber < 300)
            {
                sql = "SELECT [Note].ROWID, title, summary, creation_date, data FROM [Note] left join [note_bodies] on [Note].ROWID = [note_bodies].note_id where [Note].ROWID ={0} ORDER BY creation_date DESC";
            }
            else
            {
                sql = "SELECT [Note].ROWID, title, summary, modification_date as creation_date, data FROM [Note] left join [note_bodies] on [Note].ROWID = [note_bodies].note_id where [Note].ROWID ={0} ORDER BY creation_date DESC";
            }
            // The id is formatted into the query as an integer; the result holds one row or none.
            return this.GetNotes(string.Format(sql, id));
        }

        /// <summary>
        /// Get the notes in database without body
        /// </summary>
        /// <returns>the DataTable include the notes without body</returns>
        public DataTable GetNotesSummary()
        {
            // Same five-column shape as GetNotes and SearchNotes, so callers can treat the tables
            // alike; here Data is always an empty string because no body is read.
            DataTable dt = new DataTable("note");
            dt.Columns.Add("ROWID", typeof(int));
            dt.Columns.Add("Title", typeof(string));
            dt.Columns.Add("Summary", typeof(string));
            dt.Columns.Add("Data", typeof(string));
            dt.Columns.Add("CreationDate", typeof(string));

            IDataReader rdr = null;
            try
            {
                string error = "";
                // Reads creation_date on every version, even where GetNotes reads
                // modification_date.
                string sql = "SELECT ROWID, title, summary, creation_date FROM [Note] ORDER BY creation_date DESC";


                rdr = SQLiteClass.ExecuteReader(sql, this.notesConn, ref error);
                if (rdr != null)
                {
                    while (rdr.Read())
                    {
                        // A creation_date that is null or cannot be converted leaves the row dated
                        // DateTime.Now instead of dropping the row.
                        DateTime creationDate = DateTime.Now;
                        try
                        {
                            creationDate = Common.GetPcTime(Convert.ToInt64(rdr["creation_date"]), DateTime.Parse("2001-01-01 08:00"));
                        }
                        catch
                        {
                        }
                        DataRow row = dt.NewRow();
                        row["ROWID"] = Common.DBConvertToInt32(rdr["ROWID"]);
                        row["Title"] = rdr["title"] as string;
                        row["Summary"] = rdr["summary"] as string;
                        row["Data"] = string.Empty;
                        // Only the date part is kept here; GetNotes and SearchNotes also keep
                        // hours and minutes.
                        row["CreationDate"] = creationDate.ToString("yyyy/MM/dd");
                        dt.Rows.Add(row);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // An error while reading returns the rows gathered so far; the reader is closed on
                // every path.
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
            }

            return dt;
        }



        /// <summary>
        /// Search notes with keyword
        /// </summary>
        /// <param name="key">the keyword for filter</param>
        /// <returns>the notes</returns>
        public DataTable SearchNotes(string key)
        {
            DataTable dt = new DataTable("note");
            dt.Columns.Add("ROWID", typeof(int));
            dt.Columns.Add("Title", typeof(string));
            dt.Columns.Add("Summary", typeof(string));
            dt.Columns.Add("Data", typeof(string));
            dt.Columns.Add("CreationDate", typeof(string));

            IDataReader rdr = null;
            try
            {
                string error = "";
                // The keyword goes through SQLiteClass.ReplaceSQL like every other text value in
                // this class and is matched anywhere in the title or the body text, e.g. the key
                // "milk" matches a title "Buy milk".
                string safeKey = SQLiteClass.ReplaceSQL(key);
                string sql = "SELECT [Note].ROWID, title, summary, creation_date, data FROM [Note] left join [note_bodies] on [Note].ROWID = [note_bodies].note_id where [Note].title like '%" + safeKey + "%' or [note_bodies].data like '%" + safeKey + "%' ORDER BY creation_date DESC";


                rdr = SQLiteClass.ExecuteReader(sql, this.notesConn, ref error);
                if (rdr != null)
                {
                    while (rdr.Read())
                    {
                        DateTime creationDate = DateTime.Now;
                        try
                        {
                            creationDate = Common.GetPcTime(Convert.ToInt64(rdr["creation_date"]), DateTime.Parse("2001-01-01 08:00"));
                        }
                        catch
                        {
                        }
                        DataRow row = dt.NewRow();
                        row["ROWID"] = Common.DBConvertToInt32(rdr["ROWID"]);
                        row["Title"] = rdr["title"] as string;
                        row["Summary"] = rdr["summary"] as string;
                        row["Data"] = rdr["data"] as string;
                        row["CreationDate"] = creationDate.ToString("yyyy/MM/dd HH:mm");
                        dt.Rows.Add(row);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
            }

            return dt;
        }

        /// <summary>
        /// Execute the sql cmd for getting notes
        /// </summary>
        /// <param name="sql">the sql cmd</param>
        /// <returns>the notes</returns>
        internal DataTable GetNotes(string sql)
        {
            // Shared reader for the GetNotes overloads; the query must return ROWID, title,
            // summary, creation_date and data columns, since every row reads those names.
            DataTable dt = new DataTable("note");
            dt.Columns.Add("ROWID", typeof(int));
            dt.Columns.Add("Title", typeof(string));
            dt.Columns.Add("Summary", typeof(string));
            dt.Columns.Add("Data", typeof(string));
            dt.Columns.Add("CreationDate", typeof(string));

            IDataReader rdr = null;
            try
            {
                string error = "";
                string cmd = sql;


                rdr = SQLiteClass.ExecuteReader(cmd, this.notesConn, ref error);
                if (rdr != null)
                {
                    while (rdr.Read())
                    {
                        // There is no per-row try here: Common.DBConvertTo is given the phone time
                        // of the base date as its fallback for creation_date, and any other
                        // failure goes to the outer catch, ending the read with the rows already
                        // added.
                        DateTime creationDate = Common.GetPcTime(Common.DBConvertTo<long>(rdr["creation_date"], Common.GetPhoneTime(DateTime.Parse("2001-01-01 08:00"))));
                        DataRow row = dt.NewRow();
                        row["ROWID"] = Common.DBConvertToInt32(rdr["ROWID"]);
                        row["Title"] = rdr["title"] as string;
                        row["Summary"] = rdr["summary"] as string;
                        row["Data"] = rdr["data"] as string;
                        row["CreationDate"] = creationDate.ToString("yyyy/MM/dd HH:mm");
                        dt.Rows.Add(row);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
            }
            return dt;
        }

        /// <summary>
        /// Sync the datas in DB with iphone
        /// </summary>
        /// <returns>true if success; otherwise false.</returns>
        public bool Sync()
        {
            // Returns false without touching the connection when no phone is connected.
            if (this.iphone != null && this.iphone.IsConnected)
            {
                try
                {
                    // The connection is closed so the local file is not held open while it is
                    // copied.
                    if (this.notesConn.State != ConnectionState.Closed)
                    {
                        this.notesConn.Close();
                    }

                    // Copies the whole local database over the phone's notes database, with
                    // progress and cancel passed through the transfer events; after a successful
                    // copy the owner is set through Chown with no version check.
                    if (this.iphone.CopyToPhone(this.mstrNotesTempDB, this.iphone.CommonPath.Notes_DB, new DataTransferDelegate(OnDataTransfer), new DataTransferCompletedDelegate(OnDataTransferCompleted)))
                    {
                        this.iphone.Chown(this.iphone.CommonPath.Notes_DB, "501");
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Runs on every path, failure included, so the instance stays usable for
                    // further edits after a sync.
                    if (this.notesConn.State != ConnectionState.Open)
                    {
                        this.notesConn.Open();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Create one new notes DB
        /// </summary>
        /// <param name="path">the path for save DB</param>
        /// <returns>ture if success; otherwise false.</returns>
        public bool CreateDB(string path)
        {
            byte[] buffer = null;
            try
            {
                // Picks the empty database template for the phone's version: below 200, below 300,
                // or 300 and above, the same thresholds the queries use.
                if (this.iphone.VersionNumber < 200)
                {
                    buffer = Resources._1X_notes;
                }
                else if (this.iphone.VersionNumber < 300)
                {
                    buffer = Resources._2X_notes;
                }
                else
                {
                    buffer = Resources._3X_notes;
                }

                // Writes the whole template resource to the path, in place of what it held.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Flush();
                }
                return true;
            }
            catch
            {
                // Any failure, such as a path that cannot be written, returns false, and Reload
                // then leaves the connection null.
                return false;
            }
        }

        /// <summary>
        /// restore the notes db with other backup file (force)
        /// </summary>
        /// <param name="file">the file to be restored</param>
        /// <param name="callback">the restore process callback</param>
        /// <returns>true - success; otherwise false</returns>
        public bool RestoreDb(string file, RestoreDbCallback callback)
        {
            // The backup file is opened as a second SQLite database; its rows are read, inserted
            // into the local copy through notesConn, and then pushed to the phone.
            string connString = "Data Source=" + file + ";Version=3";
            string error = "";
            try
            {
                bool cancel = false;
                using (SQLiteConnection conn = new SQLiteConnection(connString))
                {
                    conn.Open();

                    // Reads every note joined with its body; a backup with no notes goes straight
                    // to the Sync step.
                    DataTable dt = SQLiteClass.ExecuteSQL("select * from [Note] left join [note_bodies] on [Note].ROWID = [note_bodies].note_id", conn, ref error);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string cmd = "select max(rowid) as id from [note]  order by rowid;";
                        int id = 1;
                        // The next free id in the current database, computed as in AddNote: a max
                        // of 9 gives 10. If the value cannot be converted, e.g. an empty table
                        // returning null, id stays 1.
                        DataTable dtIDS = SQLiteClass.ExecuteSQL(cmd, this.notesConn, ref error);
                        if (dtIDS != null && dtIDS.Rows.Count == 1)
                        {
                            try
                            {
                                id = Convert.ToInt32(dtIDS.Rows[0][0]) + 1;
                            }
                            catch
                            {
                            }
                        }

                        string cols = string.Empty;
                        string bodyCols = string.Empty;
                        cols = "ROWID,title,summary,creation_date";
                        bodyCols = "note_id,data";
                        // CheckField is given that next free id for both key columns of the backup
                        // rows.
                        SQLiteOperator.CheckField(dt, "note_id", typeof(long), id);
                        SQLiteOperator.CheckField(dt, "ROWID", typeof(long), id);
                        // The column list grows with the version: contains_cjk from 200, and
                        // modification_date, author and content_type from 300, where
                        // modification_date is also checked against creation_date in the table.
                        if (this.iphone.VersionNumber >= 200)
                        {
                            cols += ",contains_cjk";
                        }
                        if (this.iphone.VersionNumber >= 300)
                        {
                            cols += ",modification_date,author,content_type";
                            SQLiteOperator.CheckField(dt, "modification_date", "creation_date", typeof(long));
                        }

                        // Two insert descriptions, one for [Note] and one for [note_bodies], run
                        // for each row through SQLiteOperator.InsertExecuteNonQuery.
                        InsertParameter param = new InsertParameter(cols, "[Note]", dt.Columns);
                        InsertParameter bodyParam = new InsertParameter(bodyCols, "[note_bodies]", dt.Columns);
                        List<InsertParameter> lstparam = new List<InsertParameter>();
                        lstparam.Add(param);
                        lstparam.Add(bodyParam);

                        int total = dt.Rows.Count;
                        int index = 0;
                        foreach (DataRow row in dt.Rows)
                        {
                            index++;
                            error = "";
                            if (callback != null)
                            {
                                // The callback gets the row count and the 1-based index of the row
                                // about to be restored; setting cancel stops before that row is
                                // inserted.
                                callback(total, index, String.Empty, ref cancel);
                            }
                            if (cancel)
                            {
                                break;
                            }

                            // From version 300, rows whose note_id is null or blank, meaning the
                            // note had no body in the backup, are skipped; older versions insert
                            // every row.
                            if (this.iphone.VersionNumber < 300 || (!(row["note_id"] is DBNull) && row["note_id"].ToString().Trim().Length != 0))
                            {
                                SQLiteOperator.InsertExecuteNonQuery(lstparam, dt.Columns, row, this.notesConn);
                            }
                        }
                    }
                    conn.Close();
                }

                // Rows inserted before a cancel stay only in the local copy. A cancelled restore
                // returns true; a finished one returns whether Sync put it on the phone.
                if (!cancel)
                {
                    return this.Sync();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
