/*
 * Keeps a local copy of the device's contacts database and its contact-image database, opens a
 * SQLite connection on that copy, and offers raw SQL helpers, contact-list file serialization and
 * group management on top of it. A single instance comes from GetInstance. Its constructor runs
 * ReloadContact and then ReloadImage, which download each database into a per-serial temp folder,
 * or create and upload an empty one when the device has none. The shared connection
 * addressBookConn and the currentState flag gate every later reload, and transfer progress reaches
 * subscribers through the DataTransfer events. The query helpers swallow most errors and return
 * -1, false, empty collections or empty strings instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;
using System.IO;
using DataTransferDelegate = PriviZo.SDK.Utility.FunctionClass.DataTransferDelegate;
using DataTransferCompletedDelegate = PriviZo.SDK.Utility.FunctionClass.DataTransferCompletedDelegate;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriviZo.SDK.Utility;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PriviZo.Mobile.iPhone1x;
using System.Xml.Serialization;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// 操作iPhone地址簿数据库类
    /// </summary>
    public sealed partial class AddressBookDB : IDisposable
    {
        private const string pyVersion = "1.0.0";
        private string iphoneVersion = string.Empty;
        private iPhoneInterface iphone = null;
        /// <summary>
        /// Both temp paths are computed once per instance from a generated file name under the temp
        /// folder, so they stay fixed for the instance's lifetime.
        /// </summary>
        private readonly string mstrSortSetting = PriviZo.SDK.Utility.Folder.TempFolder + Common.GetTempFileName();
        private readonly string mstrRingTempDB = PriviZo.SDK.Utility.Folder.TempFolder + Common.GetTempFileName();
        private SQLiteConnection addressBookConn = null;
        private ImageDB m_image = null;
        /// <summary>
        /// Starts as Disable, but the constructor sets Unknown before the first load. ReloadContact
        /// and ReloadImage act only in Unknown or Enable, so once a load leaves the state at
        /// Disable, later reloads do nothing.
        /// </summary>
        private DBStates currentState = DBStates.Disable;
        private bool isSortByFirst = false;
        /// <summary>
        /// Both data file paths sit in the application folder, not in the per-device temp folder.
        /// </summary>
        private string pyDatPath = PriviZo.SDK.Utility.Folder.AppFolder + "py.dat";
        private string pyCustomDatPath = PriviZo.SDK.Utility.Folder.AppFolder + "Py_Custom.dat";

        /// <summary>
        /// 获取图片数据库对象操作类
        /// </summary>
        public ImageDB Image
        {
            get
            {
                return this.m_image;
            }
        }
        /// <summary>
        /// 获取数据库的当前状态
        /// </summary>
        public DBStates CurrentState
        {
            get
            {
                return this.currentState;
            }
        }
        /// <summary>
        /// 获取通讯录是否按照首字母排序
        /// </summary>
        public bool IsSortByFirst
        {
            get
            {
                return this.isSortByFirst;
            }
        }

        #region 事件
        /// <summary>
        /// 通讯录数据库通讯录更新后触发的事件
        /// </summary>
        public event EventHandler AddressBookUpdated;
        /// <summary>
        /// 通讯录数据库头像更新后触发的事件
        /// </summary>
        public event EventHandler AddressBookImageUpdated;
        /// <summary>
        /// 导入联系人时触发
        /// </summary>
        public event EventHandler<ImOrExportEventArgs> ImportContact;
        /// <summary>
        /// 导出联系人时触发
        /// </summary>
        public event EventHandler<ImOrExportEventArgs> ExportContact;
        /// <summary>
        /// 通讯录冲突处理事件
        /// </summary>
        public event EventHandler<DataConflictEventArgs> DataConflict;
        /// <summary>
        /// 跨文件系统传输数据时触发的事件
        /// </summary>
        public event EventHandler<DataTransferEventArgs> DataTransfer;
        /// <summary>
        /// 跨文件系统传输数据完成后触发的事件
        /// </summary>
        public event EventHandler<DataTransferCompletedEventArgs> DataTransferCompleted;
        /// <summary>
        /// 安装补丁包的时候触发的事件
        /// </summary>
        public event EventHandler<ExecutingEventArgs> PatchInstalling;
        /// <summary>
        /// 补丁包安装完毕后触发的事件
        /// </summary>
        public event EventHandler PatchInstallCompleted;

        /// <summary>
        /// Builds the event args from the current cancel flag and copies the handler's Cancel back
        /// through the ref parameter, so a subscriber's cancel request reaches the transfer
        /// callback that passed the flag in. With no subscribers the flag is left as given.
        /// </summary>
        private void OnDataTransfer(long totalSize, long completeSize, int speed, string file, ref bool cancel)
        {
            if (this.DataTransfer != null)
            {
                DataTransferEventArgs e = new DataTransferEventArgs(totalSize, completeSize, speed, file, cancel);
                this.DataTransfer(this, e);
                cancel = e.Cancel;
            }
        }
        private void OnDataTransferCompleted(DataTransferCompletedEventArgs e)
        {
            if (this.DataTransferCompleted != null)
            {
                this.DataTransferCompleted(this, e);
            }
        }
        private void OnAddressBookUpdated(EventArgs args)
        {
            if (this.AddressBookUpdated != null)
            {
                this.AddressBookUpdated(this, args);
            }
        }
        private void OnAddressBookImageUpdated(EventArgs args)
        {
            if (this.AddressBookImageUpdated != null)
            {
                this.AddressBookImageUpdated(this, args);
            }
        }
        private void OnImportContact(ImOrExportEventArgs args)
        {
            if (this.ImportContact != null)
            {
                this.ImportContact(this, args);
            }
        }
        private void OnExportContact(ImOrExportEventArgs args)
        {
            if (this.ExportContact != null)
            {
                this.ExportContact(this, args);
            }
        }
        private void OnDataConflict(DataConflictEventArgs args)
        {
            if (this.DataConflict != null)
            {
                this.DataConflict(this, args);
            }
        }
        private void OnPatchInstalling(ExecutingEventArgs args)
        {
            if (this.PatchInstalling != null)
            {
                this.PatchInstalling(this, args);
            }
        }
        /// <summary>
        /// Raises the event with null event args, so handlers must not read the args.
        /// </summary>
        private void OnPatchInstallCompleted()
        {
            if (this.PatchInstallCompleted != null)
            {
                this.PatchInstallCompleted(this, null);
            }
        }

        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only the contacts connection is closed here, and any close error is ignored so
            // disposal does not throw.
            if (this.addressBookConn != null)
            {
                try
                {
                    this.addressBookConn.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Order matters here. The state is set to Unknown so ReloadContact will run, and
        /// ReloadImage runs second because it only proceeds while the contact load has left the
        /// state at Enable or Unknown.
        /// </summary>
        private AddressBookDB(iPhoneInterface iphone)
        {
            this.currentState = DBStates.Unknown;
            PriviZo.SDK.Utility.Folder.CheckFolder();
            this.iphone = iphone;
            this.ReloadContact(false);
            this.ReloadImage();
        }

        /// <summary>
        /// 获取该类的一个实例
        /// </summary>
        /// <param name="iphone">iPhoneInterface</param>
        /// <returns>AddressBookDB</returns>
        public static AddressBookDB GetInstance(iPhoneInterface iphone)
        {
            // Double-checked locking: the unlocked test skips the lock once the instance exists,
            // and the second test inside the lock stops two threads that both saw null from
            // building two instances. The iphone argument is used only by the first call; later
            // calls return the existing instance whatever device they pass.
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new AddressBookDB(iphone);
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 获取通讯录临时文件存储路径
        /// </summary>
        /// <param name="iphone">iPhoneInterface</param>
        /// <returns>通讯录临时文件存储路径</returns>
        public string GetAddressBookTempFile(iPhoneInterface iphone)
        {
            string strReturn = string.Empty;
            // Returns an empty string when the device is null or disconnected. Otherwise it makes
            // sure the per-serial folder exists; for example, serial ABC gives the temp folder
            // plus ABC\AddressBook.sqlitedb.
            if (iphone != null && iphone.IsConnected)
            {
                string strFolder = string.Format(PriviZo.SDK.Utility.Folder.TempFolder + @"{0}\", iphone.Serial);
                PriviZo.SDK.Utility.Folder.CheckFolder(strFolder);
                strReturn = strFolder + "AddressBook.sqlitedb";
            }
            return strReturn;
        }

        /// <summary>
        /// 获取通讯录头像临时文件存储路径
        /// </summary>
        /// <param name="iphone">iPhoneInterface</param>
        /// <returns>通讯录头像临时文件存储路径</returns>
        public string GetAddressBookImageTempFile(iPhoneInterface iphone)
        {
            string strReturn = string.Empty;
            if (iphone != null && iphone.IsConnected)
            {
                // Uses the same per-serial folder as the contacts copy, so both databases of one
                // device sit side by side.
                string strFolder = string.Format(PriviZo.SDK.Utility.Folder.TempFolder + @"{0}\", iphone.Serial);
                PriviZo.SDK.Utility.Folder.CheckFolder(strFolder);
                strReturn = strFolder + "AddressBookImages.sqlitedb";
            }
            return strReturn;
        }

        /// <summary>
        /// 重新读取通讯录数据库与头像数据库
        /// </summary>
        public void Reload()
        {
            // Passes false, so the contacts database is downloaded again even when the local copy
            // has the same size. ReloadImage always tries a fresh download as well.
            this.ReloadContact(false);
            this.ReloadImage();
        }

        /// <summary>
        /// 读取通讯录信息
        /// </summary>
        public void ReloadContact()
        {
            // Passes true, so a download happens only when the device file size differs from the
            // local copy's length.
            this.ReloadContact(true);
        }

        /// <summary>
        /// 读取通讯录信息
        /// </summary>
        /// <param name="checkUpdate">true如果数据源地址数据大小不相同,重新读取.false 时直接重新读取</param>
        public void ReloadContact(bool checkUpdate)
        {
            // Nothing happens when the device is disconnected or the state is already Disable. The
            // state drops to Disable first and is raised back to Enable only when a connection
            // object exists at the end, so a failed load leaves the instance disabled.
            if (this.iphone != null && this.iphone.IsConnected)
            {
                if (this.currentState == DBStates.Unknown || this.currentState == DBStates.Enable)
                {
                    this.currentState = DBStates.Disable;
                    // The old connection is closed and released before the local file can be
                    // overwritten by a new download.
                    if (this.addressBookConn != null)
                    {
                        this.addressBookConn.Close();
                        this.addressBookConn.Dispose();
                        this.addressBookConn = null;
                    }
                    string sqlitedbFile = GetAddressBookTempFile(this.iphone);
                    var strConn = "Data Source=" + sqlitedbFile + ";Version=3";
                    if (File.Exists(sqlitedbFile))
                    {
                        try
                        {
                            // When a local copy exists, the result of DownFromPhone is not
                            // checked. If the download fails, the connection is still made on the
                            // local file as it stands.
                            if (checkUpdate == true)
                            {
                                //数据源地址数据大小不相同,重新读取
                                if (this.iphone.FileSize(iphone.CommonPath.AddressBook_DB) != new FileInfo(sqlitedbFile).Length)
                                {
                                    this.iphone.DownFromPhone(iphone.CommonPath.AddressBook_DB, sqlitedbFile, this.OnDataTransfer, this.OnDataTransferCompleted);
                                }
                            }
                            else//否则,直接重新读取数据库
                            {
                                this.iphone.DownFromPhone(iphone.CommonPath.AddressBook_DB, sqlitedbFile, this.OnDataTransfer, this.OnDataTransferCompleted);
                            }

                            // An exception from the size check, the download or the connection
                            // factory leaves addressBookConn null, which keeps the state at
                            // Disable below.
                            this.addressBookConn = PriviZo.SDK.Utility.SQLiteClass.GetSQLiteConnection(strConn);
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        //无本地文件时，先尝试下载
                        if (this.iphone.DownFromPhone(iphone.CommonPath.AddressBook_DB, sqlitedbFile, this.OnDataTransfer, this.OnDataTransferCompleted))
                        {
                            this.addressBookConn = PriviZo.SDK.Utility.SQLiteClass.GetSQLiteConnection(strConn);
                        }
                        else
                        {
                            //确认手机中是否存在无缓存数据库文件
                            try
                            {
                                // A database is built locally only when the device has none at
                                // all. If the file exists on the device but could not be
                                // downloaded, no connection is made.
                                if (!this.iphone.Exists(iphone.CommonPath.AddressBook_DB))
                                {
                                    //如果文件不存在，尝试创建数据库文件
                                    //确认手机中是否存在文件路径
                                    if (!this.iphone.Exists(iphone.CommonPath.AddressBook_Folder))
                                    {
                                        this.iphone.CreateDirectory(iphone.CommonPath.AddressBook_Folder);
                                        // The ownership change to "501" is applied only when
                                        // VersionNumber is above 112, here and for each uploaded
                                        // database file.
                                        if (this.iphone.VersionNumber > 112)
                                        {
                                            this.iphone.Chown(iphone.CommonPath.AddressBook_Folder, "501");
                                        }
                                    }

                                    //生成数据库
                                    if (CreateAddressBoodDBFile(sqlitedbFile, this.iphone.Version))
                                    {
                                        //创建成功后，上传文件到手机中
                                        if (this.iphone.CopyToPhone(sqlitedbFile, iphone.CommonPath.AddressBook_DB))
                                        {
                                            if (this.iphone.VersionNumber > 112)
                                            {
                                                this.iphone.Chown(iphone.CommonPath.AddressBook_DB, "501");
                                            }
                                        }
                                        // The connection is made on the local file even when the
                                        // upload fails, so the instance then works on a copy the
                                        // device does not have.
                                        this.addressBookConn = PriviZo.SDK.Utility.SQLiteClass.GetSQLiteConnection(strConn);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Opening is a separate step, so each branch above only has to supply a
                    // connection object. An open failure is ignored, and because the object is
                    // still set, the state below still becomes Enable.
                    try
                    {
                        if (this.addressBookConn != null && this.addressBookConn.State != ConnectionState.Open)
                        {
                            this.addressBookConn.Open();
                        }
                    }
                    catch
                    {
                    }

                    //空的创建对象即可OK,其他的状态就丢了
                    if (this.addressBookConn != null)
                    {
                        this.currentState = DBStates.Enable;
                    }
                    // IsOrderbyFirstSort and the update event run even when no connection was
                    // made, so subscribers are notified after failed loads too.
                    this.IsOrderbyFirstSort();
                    this.OnAddressBookUpdated(new EventArgs());
                }
            }
        }
        /// <summary>
        /// 重新读取头像数据库信息
        /// </summary>
        public void ReloadImage()
        {
            // Uses the same state gate as ReloadContact and sets Disable first, so when called
            // after a failed contact load it does nothing.
            if (this.iphone != null && this.iphone.IsConnected)
            {
                if (this.currentState == DBStates.Unknown || this.currentState == DBStates.Enable)
                {
                    this.currentState = DBStates.Disable;
                    if (this.m_image != null)
                    {
                        // The previous image database is closed before its file may be replaced,
                        // and the new ImageDB object then takes over m_image.
                        this.m_image.Close();
                    }
                    string sqlitedbFile = GetAddressBookImageTempFile(this.iphone);
                    var strConn = "Data Source=" + sqlitedbFile + ";Version=3";
                    // A fresh download is tried first. On failure the existing local copy is used,
                    // and only when neither exists is an empty image database created.
                    if (this.iphone.DownFromPhone(iphone.CommonPath.AddressImages_DB, sqlitedbFile, this.OnDataTransfer, this.OnDataTransferCompleted))
                    {
                        this.m_image = new ImageDB(strConn);
                    }
                    else
                    {
                        if (File.Exists(sqlitedbFile))
                        {
                            this.m_image = new ImageDB(strConn);
                        }
                        else
                        {
                            // The new file gets its schema and is closed before upload, so a
                            // finished file is copied. It is uploaded under the same ownership
                            // rule as the contacts database and then reopened for local use, even
                            // if the upload failed.
                            SQLiteConnection.CreateFile(sqlitedbFile);
                            this.m_image = new ImageDB(strConn);
                            this.m_image.CreateImageDB(this.iphone.Version);
                            this.m_image.Close();
                            if (this.iphone.CopyToPhone(sqlitedbFile, iphone.CommonPath.AddressImages_DB))
                            {
                                if (this.iphone.VersionNumber > 112)
                                {
                                    this.iphone.Chown(iphone.CommonPath.AddressImages_DB, "501");
                                }
                            }
                            this.m_image.Open();
                        }
                    }
                    // The final state follows the contacts connection, not the image database, so
                    // the instance counts as enabled whenever contacts loaded.
                    if (this.addressBookConn != null)
                    {
                        this.currentState = DBStates.Enable;
                    }
                    this.OnAddressBookImageUpdated(new EventArgs());
                }
            }
        }

        /// <summary>
        /// 获取指定数据值
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="DBData">数据库数据</param>
        /// <param name="defaultValue">没有数据时使用的默认数据</param>
        /// <returns>指定类型的数据</returns>
        private T GetValue<T>(object DBData, object defaultValue)
        {
            // Returns defaultValue for null, DBNull or any value Convert.ChangeType cannot turn
            // into T. For example, an Int64 ROWID of 7 becomes int 7, while the text "abc" asked
            // for as int falls back to the default. defaultValue must itself be castable to T.
            try
            {
                if (DBData == null || DBData is DBNull)
                {
                    return (T)defaultValue;
                }
                else
                {
                    return (T)Convert.ChangeType(DBData, typeof(T));
                }
            }
            catch
            {
                return (T)defaultValue;
            }
        }

        /// <summary>
        /// 哈希表 用于 pinyin 加入标识
        /// </summary>
        private string PaddingPinyin(string s, Dictionary<string, int> indexDic)
        {
            // Expects text shaped like "first","pinyin" and rewrites it with a numbered,
            // fixed-width pinyin key. Text without a comma, with an empty part, or whose first
            // character has a code below 255 comes back unchanged, and any fields after the second
            // are dropped.
            string temp = s;
            string[] splits = temp.Split(',');
            if (splits.Length > 1)
            {
                string first = splits[0].Replace("\"", string.Empty).Trim();
                string pinyin = splits[1].Replace("\"", string.Empty).Trim();

                if (!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(pinyin))
                {
                    //第一位不是汉字时不转换
                    if (first[0] < 255)
                    {
                        return s;
                    }

                    // Pinyin is padded to six characters, upper-cased and suffixed with a running
                    // count per key held in indexDic, so repeated readings stay distinct. For
                    // example, "王","wang" gives '王','WANG  0' the first time and '王','WANG  1' the
                    // next.
                    pinyin = pinyin.PadRight(6, ' ').ToUpper();
                    if (!indexDic.ContainsKey(pinyin))
                    {
                        indexDic.Add(pinyin, 0);
                    }
                    else
                    {
                        indexDic[pinyin] += 1;
                    }
                    return string.Format("'{0}','{1}'", first, pinyin + indexDic[pinyin]);
                }
                else
                {
                    return s;
                }
            }
            else
            {
                return s;
            }
        }

        #region ExecuteNonQuery
        /// <summary>
        /// 执行指定命令,不返回任何结果
        /// </summary>
        /// <param name="sql">SQL命令字符串</param>
        /// <returns>受影响的行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            // The overloads without a connection argument use addressBookConn, so they need a
            // successful ReloadContact first.
            return ExecuteNonQuery(sql, addressBookConn);
        }

        /// <summary>
        /// 执行指定命令,不返回任何结果
        /// </summary>
        /// <param name="sql">SQL命令字符串</param>
        /// <param name="conn">连接对象</param>
        /// <returns>受影响的行数</returns>
        public int ExecuteNonQuery(string sql, SQLiteConnection conn)
        {
            // Returns the affected row count, or -1 when the command throws; the command is
            // disposed in the finally block either way.
            int returnVal = -1;
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            try
            {
                returnVal = cmd.ExecuteNonQuery();
            }
            catch
            {
            }
            finally
            {
                cmd.Dispose();
            }
            return returnVal;
        }
        #endregion

        #region ExecuteAndGetId
        /// <summary>
        /// 执行指定SQL返回主键ID
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>主键值</returns>
        public int ExecuteAndGetId(string sql)
        {
            return ExecuteAndGetId(sql, addressBookConn);
        }

        /// <summary>
        /// 执行指定SQL返回主键ID
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="conn">数据库连接</param>
        /// <returns>主键值</returns>
        public int ExecuteAndGetId(string sql, SQLiteConnection conn)
        {
            // Reads only the first column of the first row and parses it as an int. No row, an
            // empty value or a parse error gives -1. An error thrown while starting the reader
            // happens before the try block and reaches the caller.
            int returnVal = -1;
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            IDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    string temp = reader[0].ToString();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        returnVal = int.Parse(temp.Trim());
                    }
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                cmd.Dispose();
            }
            return returnVal;
        }
        #endregion

        #region ExecuteAndGetIdList
        /// <summary>
        /// 执行指定SQL返回主键ID集合
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>主键值集合</returns>
        public List<int> ExecuteAndGetIdList(string sql)
        {
            return ExecuteAndGetIdList(sql, addressBookConn);
        }

        /// <summary>
        /// 执行指定SQL返回主键ID集合
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="conn">数据库连接</param>
        /// <returns>主键值集合</returns>
        public List<int> ExecuteAndGetIdList(string sql, SQLiteConnection conn)
        {
            // Collects the first column of every row as an int and skips empty values. A parse
            // error ends the loop and returns the ids read so far; for example, rows 3, 5, x, 9
            // give [3, 5].
            List<int> returnVal = new List<int>();

            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            IDataReader reader = cmd.ExecuteReader();
            try
            {
                while (reader.Read())
                {
                    string temp = reader[0].ToString();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        returnVal.Add(int.Parse(temp.Trim()));
                    }
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                cmd.Dispose();
            }
            return returnVal;
        }
        #endregion

        #region ChackHasData
        public bool ChackHasData(string sql)
        {
            return ChackHasData(sql, addressBookConn);
        }

        public bool ChackHasData(string sql, SQLiteConnection conn)
        {
            // True when the query yields at least one row; column values are not inspected.
            bool returnVal = false;
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            IDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    returnVal = true;
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                cmd.Dispose();
            }
            return returnVal;
        }
        #endregion

        #region ExecuteQuery
        /// <summary>
        /// 执行指定sql返回结果集,注意要将返回结果及时释放
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteQuery(string sql)
        {
            return ExecuteQuery(sql, addressBookConn);
        }

        /// <summary>
        /// 执行指定sql返回结果集,注意要将返回结果及时释放
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <returns>结果集</returns>
        public DataTable ExecuteQuery(string sql, SQLiteConnection conn)
        {
            // Any error is swallowed and the table is returned as filled so far, which is empty
            // when the query fails outright, so callers cannot tell a failure from an empty
            // result.
            SQLiteDataAdapter returnVal = null;
            DataTable dt = new DataTable();
            try
            {
                returnVal = new SQLiteDataAdapter(sql, conn);
                returnVal.Fill(dt);
            }
            catch
            {
            }
            finally
            {
                if (returnVal != null)
                {
                    returnVal.Dispose();
                }
            }
            return dt;
        }
        #endregion

        #region ExecuteReader
        /// <summary>
        /// 执行指定sql返回结果集,注意要将返回结果及时释放
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <returns>结果集</returns>
        public IDataReader ExecuteReader(string sql)
        {
            return ExecuteReader(sql, addressBookConn);
        }

        /// <summary>
        /// 执行指定sql返回结果集,注意要将返回结果及时释放
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <returns>结果集</returns>
        public IDataReader ExecuteReader(string sql, SQLiteConnection conn)
        {
            // The reader stays open on the connection and is handed to the caller, who must close
            // it; the command is not disposed here.
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            return cmd.ExecuteReader();
        }
        #endregion

        #region 联系人序列化与反序列化

        /// <summary>
        /// 联系人对象序列化保存
        /// </summary>
        /// <param name="file">文件名称</param>
        /// <param name="contactList">联系人列表</param>
        /// <returns>成功失败状态</returns>
        public bool SerializeContact(string file, List<ContactPerson> contactList)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // FileMode.Create replaces any existing file. Any error, such as an unserializable
                // member, makes the method return false.
                using (Stream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, contactList);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 联系人对象序列化下载
        /// </summary>
        /// <param name="file">文件名称</param>
        /// <returns>联系人列表</returns>
        public List<ContactPerson> DeserializeContact(string file)
        {
            // Tries the binary format first, and if that throws for any reason, falls back to the
            // older XML contact format and converts the result. When the XML read also fails the
            // fallback yields an empty list, so null comes back only if the binary data itself
            // held null.
            List<ContactPerson> contatcList = null;
            try
            {
                // The file may come from anywhere, so it may only hold the contact types.
                IFormatter formatter = new BinaryFormatter { Binder = new ContactBinder() };
                // The file is opened read-only with read sharing, so other readers can hold it
                // open at the same time.
                using (Stream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    contatcList = (List<ContactPerson>)formatter.Deserialize(stream);
                }
            }
            catch
            {
                try
                {
                    //如果出现异常,尝试下载1.x之前的版本
                    contatcList = this.ConvertNewDTO(this.DeserializeContact1x(file));
                }
                catch
                {
                }
            }
            return contatcList;
        }

        /// <summary>
        /// Binds only the types a contact list is made of: this library's own, lists, nullables,
        /// strings, primitives, DateTime and Bitmap; any other type in the file stops the read.
        /// </summary>
        private sealed class ContactBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The name from the stream is resolved together with its assembly. An unresolvable
                // name is treated like a disallowed type and ends the read with a
                // SerializationException, which DeserializeContact catches.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsContactType(type))
                {
                    throw new SerializationException("Not a contact type: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Checks recursively: arrays by their element type, and generics only for List&lt;&gt;
            /// and Nullable&lt;&gt;, then by every type argument. List&lt;ContactPerson&gt; passes
            /// because List&lt;&gt; and ContactPerson's assembly are both allowed, while
            /// Dictionary&lt;string,int&gt; fails at its generic definition.
            /// </summary>
            private static bool IsContactType(Type type)
            {
                if (type.IsArray)
                {
                    return IsContactType(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    Type definition = type.GetGenericTypeDefinition();
                    return (definition == typeof(List<>) || definition == typeof(Nullable<>)) && Array.TrueForAll(type.GetGenericArguments(), IsContactType);
                }
                return type.Assembly == typeof(ContactPerson).Assembly || type.IsPrimitive || type == typeof(string)
                    || type == typeof(DateTime) || type == typeof(System.Drawing.Bitmap);
            }
        }

        /// <summary>
        /// 下载1.x以前的版本文件
        /// </summary>
        /// <param name="file">文件名称</param>
        /// <returns>1.x版本的联系人列表</returns>
        private List<PriviZo.Mobile.iPhone1x.ContactDTO> DeserializeContact1x(string file)
        {
            // Returns null on any error. This includes a file whose first line does not start with
            // "<?xml", since then nothing is copied and the serializer reads an empty stream.
            List<PriviZo.Mobile.iPhone1x.ContactDTO> contatcList = null;
            try
            {
                string line = null;
                using (StreamReader sr = new StreamReader(file))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<PriviZo.Mobile.iPhone1x.ContactDTO>));
                    // Each later line is cleaned through CheckXmlString into a memory stream
                    // before parsing. Deserialization happens inside the writer's using block
                    // because disposing the writer also closes the memory stream.
                    Stream stream = new MemoryStream();
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        line = sr.ReadLine();
                        if (!string.IsNullOrEmpty(line) && line.StartsWith("<?xml"))
                        {
                            sw.WriteLine(line);//read file in xml format
                            while (!sr.EndOfStream)
                            {
                                line = CheckXmlString(sr.ReadLine());
                                sw.WriteLine(line);
                            }

                        }

                        sw.Flush();
                        stream.Position = 0;
                        contatcList = (List<PriviZo.Mobile.iPhone1x.ContactDTO>)serializer.Deserialize(stream);
                    }
                }
            }
            catch
            {
            }
            return contatcList;
        }
        private string CheckXmlString(string line)
        {
            // Removes every hexadecimal character reference from the line; for example, a&#x1F;b
            // becomes ab. Lines without one, and decimal references such as &#31;, pass through
            // unchanged.
            if (line == null)
            {
                return null;
            }

            Regex regx = new Regex("&#x[\\da-f]*;", RegexOptions.IgnoreCase);
            Match m = regx.Match(line);
            if (m.Success)
            {
                return regx.Replace(line, string.Empty);
            }
            else
            {
                return line;
            }
        }

        /// <summary>
        /// 将1.x 版本的联系人列表转换为2.0版本
        /// </summary>
        /// <param name="oldDTO"></param>
        /// <returns></returns>
        private List<ContactPerson> ConvertNewDTO(List<PriviZo.Mobile.iPhone1x.ContactDTO> oldDTO)
        {
            // Builds one ContactPerson per old entry whose Person is not null, copying the scalar
            // fields one by one. A null or empty input gives an empty list.
            List<ContactPerson> list = new List<ContactPerson>();
            if (oldDTO != null && oldDTO.Count > 0)
            {
                foreach (PriviZo.Mobile.iPhone1x.ContactDTO old in oldDTO)
                {
                    if (old.Person != null)
                    {
                        ContactPerson newPersion = new ContactPerson();
                        newPersion.Birthday = old.Person.Birthday;
                        newPersion.CreationTime = old.Person.CreationTime;
                        newPersion.Department = old.Person.Department;
                        newPersion.FirstName = old.Person.FirstName;
                        newPersion.GroupName = old.Person.GroupName;
                        newPersion.ID = old.Person.ID;
                        newPersion.JobTitle = old.Person.JobTitle;
                        newPersion.LastModificationTime = old.Person.LastModificationTime;
                        newPersion.LastName = old.Person.LastName;
                        newPersion.MiddleName = old.Person.MiddleName;
                        newPersion.NickName = old.Person.NickName;
                        newPersion.Note = old.Person.Note;
                        newPersion.Organization = old.Person.Organization;
                        newPersion.Prefix = old.Person.Prefix;
                        newPersion.Suffix = old.Person.Suffix;

                        // Plain properties are added first and addresses after them, each address
                        // becoming a PropertyDTO whose Value is an AddressDTO. The old LabelText
                        // goes into LabelKey, and the numeric NdProperty is cast straight to
                        // PropertyTypes.
                        if (old.PropertyList != null && old.PropertyList.Count > 0)
                        {
                            foreach (PriviZo.Mobile.iPhone1x.PropertyDTO p in old.PropertyList)
                            {
                                PropertyDTO newProperty = new PropertyDTO();
                                newProperty.Label = p.Label;
                                newProperty.LabelKey = p.LabelText;
                                newProperty.Property = (PropertyTypes)p.NdProperty;
                                newProperty.UID = p.UID;
                                newProperty.Value = p.Value;
                                newPersion.PropertyList.Add(newProperty);
                            }
                        }
                        if (old.AddressList != null && old.AddressList.Count > 0)
                        {
                            foreach (PriviZo.Mobile.iPhone1x.AddressDTO a in old.AddressList)
                            {
                                PropertyDTO newProperty = new PropertyDTO();
                                newProperty.Label = a.Label;
                                newProperty.LabelKey = a.LabelText;
                                newProperty.Property = (PropertyTypes)a.NdProperty;
                                newProperty.UID = a.UID;

                                AddressDTO newAddressDTO = new AddressDTO();
                                newAddressDTO.City = a.City;
                                newAddressDTO.Country = a.Country;
                                newAddressDTO.CountryCode = a.CountryCode;
                                newAddressDTO.State = a.State;
                                newAddressDTO.Street = a.Street;
                                newAddressDTO.Zip = a.Zip;
                                newProperty.Value = newAddressDTO;
                                newPersion.PropertyList.Add(newProperty);
                            }
                        }
                        list.Add(newPersion);
                    }
                }

            }
            return list;
        }
        #endregion

        #region 分组管理

        /// <summary>
        /// 查询通讯录分组
        /// </summary>
        /// <returns>分组Key:分组ID,Value:分组名称</returns>
        public Dictionary<int, string> GetAllGroups()
        {
            // Maps each ABGroup ROWID to its name. A duplicate id keeps the first name, an
            // unreadable ROWID becomes -1 and a null name becomes an empty string; errors leave
            // whatever was read so far.
            Dictionary<int, string> aGroup = new Dictionary<int, string>();
            string errorStr = string.Empty;
            string strSql = @"SELECT ROWID,Name from ABGroup";

            try
            {
                DataTable dt = PriviZo.SDK.Utility.SQLiteClass.ExecuteSQL(strSql, addressBookConn, ref errorStr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        int groupID = this.GetValue<int>(row["ROWID"], -1);
                        if (!aGroup.ContainsKey(groupID))
                        {
                            aGroup.Add(groupID, this.GetValue<string>(row["Name"], string.Empty));
                        }
                    }
                }
            }
            catch
            {
            }

            return aGroup;
        }

        /// <summary>
        /// 获取所有分组的数量
        /// Key:-1 常用分组.Key:-2 未分组
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, int> GetAllGroupCount()
        {
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            string errorStr = string.Empty;
            string strSql = string.Empty;
            DataTable dt = null;
            int allCount = 0;
            try
            {
                // The left join keeps groups that have no members, and ifnull gives them 0. Only
                // members of type 0 whose id still exists in ABPerson are counted.
                strSql = @"SELECT 
                                  A.ROWID AS Gid , 
                                  ifnull( B.Counts , 
                                  0 ) AS Gcount 
                                FROM 
                                  [ABGroup] A 
                                  LEFT JOIN ( 
                                    SELECT 
                                      count( member_id ) AS Counts , 
                                      group_id 
                                    FROM 
                                      [ABGroupMembers] 
                                    WHERE 
                                      member_type = 0 AND 
                                      member_id IN ( 
                                        SELECT 
                                          ROWID 
                                        FROM 
                                          [ABPerson] 
                                      ) 
                                    GROUP BY 
                                      group_id 
                                  ) B 
                                  ON 
                                    A.ROWID = B.group_id ;";
                dt = PriviZo.SDK.Utility.SQLiteClass.ExecuteSQL(strSql, addressBookConn, ref errorStr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // An unreadable Gid falls back to -1 and a missing count to 0, and a
                        // repeated Gid keeps its first count.
                        int gId = this.GetValue<int>(row["Gid"], -1);
                        int gCount = 0;
                        if (!dictionary.ContainsKey(gId))
                        {
                            gCount = this.GetValue<int>(row["Gcount"], 0);
                            dictionary.Add(gId, gCount);
                        }


                    }
                }
                // Key -1 gets the total number of persons, and it is added only if no group
                // already uses that id.
                strSql = " select count(ROWID) as Counts from [ABPerson] ";
                dt = PriviZo.SDK.Utility.SQLiteClass.ExecuteSQL(strSql, addressBookConn, ref errorStr);
                if (dt != null && dt.Rows.Count == 1)
                {
                    allCount = this.GetValue<int>(dt.Rows[0][0], 0);
                }

                if (!dictionary.ContainsKey(-1))
                {
                    dictionary.Add(-1, allCount);
                }

                // Key -2 counts persons absent from every ABGroupMembers row of any member type.
                // For example, groups 1 and 2 with 3 and 0 members, and 10 persons of whom 6 are
                // in no group, give {1:3, 2:0, -1:10, -2:6}.
                strSql = @" select count(ROWID) as Counts from [ABPerson] where ROWID not in (select distinct member_id from [ABGroupMembers])";
                dt = PriviZo.SDK.Utility.SQLiteClass.ExecuteSQL(strSql, addressBookConn, ref errorStr);
                if (!dictionary.ContainsKey(-2))
                {
                    dictionary.Add(-2, this.GetValue<int>(dt.Rows[0][0], 0));//没有分组的
                }
            }
            catch
            {
            }

            return dictionary;
        }

        /// <summary>
        /// 根据分组的名称获取分组的ID
        /// </summary>
        /// <param name="groupName">群组名称</param>
        /// <returns>groudID</returns>
        public int GetGroupID(string groupName)
        {
            // Empty or whitespace names return -1 without a query. Otherwise the name passes
            // through SQLiteClass.ReplaceSQL before being placed in a quoted literal, and the
            // first matching ROWID is returned, or -1 when none matches.
            if (!string.IsNullOrEmpty(groupName) && groupName.Trim() != string.Empty)
            {
                //检查输入值
                groupName = SQLiteClass.ReplaceSQL(groupName);
                string errorStr = string.Empty;
                string strSql = @"SELECT ROWID from ABGroup Where Name = '" + groupName + "'";
                DataTable dt = PriviZo.SDK.Utility.SQLiteClass.ExecuteSQL(strSql, addressBookConn, ref errorStr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    try
                    {
                        return this.GetValue<int>(dt.Rows[0]["ROWID"], -1);
                    }
                    catch
                    {
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// 根据分组的ID获取分组名称
        /// </summary>
        /// <param name="groupId">群组ID</param>
        /// <returns>分组名称</returns>
        public string GetGroupName(int groupId)
        {
            string value = string.Empty;
            string errorStr = string.Empty;
            // groupId is an int, so it goes into the SQL as a bare number.
            var sql = @"SELECT Name from ABGroup Where ROWID = " + groupId;
            IDataReader reader = PriviZo.SDK.Utility.SQLiteClass.ExecuteReader(sql, addressBookConn, ref errorStr);
            // Returns an empty string when no group has the id, the reader cannot be created or
            // the name is null. The reader is closed in both branches.
            if (reader != null && reader.Read())
            {
                try
                {
                    value = this.GetValue<string>(reader["Name"], string.Empty);
                }
                catch
                {
                }
                finally
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
            else if (reader != null)
            {
                reader.Close();
            }
            return value;
        }

        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="name">新加的群组名称</param>
        /// <returns>分组ID,失败：-1</returns>
        public int AddGroup(string name)
        {
            int id = -1;
            // Empty or whitespace names are refused with -1 before any SQL runs.
            if (string.IsNullOrEmpty(name) || name.Trim() == string.Empty)
            {
                return -1;
            }
            else
            {
                //检查输入值
                name = SQLiteClass.ReplaceSQL(name);
                string errorStr = string.Empty;
                string strSql = "INSERT INTO ABGroup(Name) Values('" + name + "')";
                // When VersionNumber is 200 or more, the insert also sets StoreID to 0.
                if (iphone.VersionNumber >= 200)  //兼容iPhone OS3
                {
                    strSql = "INSERT INTO ABGroup(Name,StoreID) Values('" + name + "',0)";
                }

                SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, null, ref errorStr);
                // The new id is looked up again by name with the highest rowid first, so with
                // duplicate names the newest row's id is returned. An insert error leaves -1.
                if (errorStr == string.Empty)
                {
                    //获取插入结果
                    strSql = "select rowid from ABGroup Where Name = '" + name + "' order by rowid Desc";
                    IDataReader reader = PriviZo.SDK.Utility.SQLiteClass.ExecuteReader(strSql, addressBookConn, ref errorStr);
                    if (reader != null && reader.Read())
                    {
                        try
                        {
                            id = this.GetValue<int>(reader["rowid"], -1);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            reader.Close();
                            reader.Dispose();
                        }
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// 修改分组
        /// </summary>
        /// <param name="id">分组ID</param>
        /// <param name="name">新分组名称</param>
        /// <returns>成功失败状态</returns>
        public bool EditGroup(int id, string name)
        {
            // Returns true only when the update touched at least one row, so an unknown id gives
            // false. As in AddGroup, StoreID is set to 0 when VersionNumber is 200 or more.
            if (string.IsNullOrEmpty(name) || name.Trim() == string.Empty)
            {
                return false;
            }
            else
            {
                //检查输入值
                name = SQLiteClass.ReplaceSQL(name);

                string errorStr = string.Empty;
                string strSql = @"UPDATE ABGroup set name = '" + name +
                "' where ROWID = " + id;
                if (iphone.VersionNumber >= 200)  //兼容iPhone OS3
                {
                    strSql = @"UPDATE ABGroup set name = '" + name +
                   "' , StoreID = 0 where ROWID = " + id;
                }
                int result = PriviZo.SDK.Utility.SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, null, ref errorStr);
                if (result > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 删除分组
        /// </summary>
        /// <param name="id">分组的ID</param>
        /// <returns>成功失败状态</returns>
        public bool DeleteGroup(int id)
        {
            // Wraps the single id in a one-element list and delegates to the list overload.
            List<int> ids = new List<int>();
            ids.Add(id);
            return this.DeleteGroup(ids);
        }

        #endregion
    }
}
