/*
 * Stores contact photos in an SQLite table ABImage, keyed by record_id and an integer format code,
 * on a connection opened by the constructor or on one passed per call. CreateImageDB drops and
 * recreates that table according to the leading digit of a version string. Reads and writes run
 * multi-statement scripts built with string.Format around a temporary table whose name carries a
 * fresh GUID. The photo read, update, delete and list methods set State to Executing and restore
 * Enable in a finally block. Those methods and CreateImageDB report failures as false or null
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// 苹果手机图像数据库
    /// </summary>
    public sealed partial class ImageDB : IDisposable
    {
        #region 为图像表创建结构
        /// <summary>
        /// 为Ver1.X创建图像表的SQL语句
        /// </summary>
        private const string CreateDBSql1X = @"DROP TABLE IF EXISTS [ABImage];
                                        Create TABLE [ABImage](
                                        [record_id] INTEGER,
                                        [format] INTEGER,
                                        [crop_x] INTEGER,
                                        [crop_y] INTEGER,
                                        [crop_width] INTEGER,
                                        [crop_height] INTEGER,
                                        [data] TEXT                                          
                                        );";
        /// <summary>
        /// 为Ver2.X创建图像表的SQL语句
        /// </summary>
        private const string CreateDBSql2X = @"DROP TABLE IF EXISTS [ABImage];
									CREATE TABLE [ABImage](
                                        [record_id] INTEGER,
                                        [format] INTEGER,
                                        [crop_x] INTEGER,
                                        [crop_y] INTEGER,
                                        [crop_width] INTEGER,
                                        [crop_height] INTEGER,
                                        [data] TEXT                                          
                                        )";
		#endregion
		/// <summary>
		/// 查询某个联系人的某种格式图片
		/// 需要三个参数：
		///【0】创建临时表所使用的临时表名
		///【1】record_id
		///【2】format枚举值
		/// </summary>
		private const string SelectOneSql = @"
										DROP TABLE IF EXISTS [ABImage_{0}];
                                        Create TEMP TABLE [ABImage_{0}](
                                        [record_id] INTEGER,
                                        [format] INTEGER,
                                        [crop_x] INTEGER,
                                        [crop_y] INTEGER,
                                        [crop_width] INTEGER,
                                        [crop_height] INTEGER,
                                        [data] blob                                          
                                        );
                                        Insert Into [ABImage_{0}] ([record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data]) 
                                         Select [record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data] From [ABImage] Where record_id={1} and format={2};
                                        select [format],[crop_x],[crop_y],[crop_width],[crop_height],[data] From [ABImage_{0}];
                                        DROP TABLE [ABImage_{0}];
										";
		/// <summary>
		/// 为某个联系人更新某个照片类型的SQL语句
		///需要八个参数：
		///【0】创建临时表所使用的临时表名
		///【1】record_id
		///【2】format枚举值
		///【3】crop_x
		///【4】crop_y
		///【5】crop_width
		///【6】crop_height
		///【7】照片数据的参数名
		/// </summary>
		private const string UpdateContactImgSql = @"
										DROP TABLE IF EXISTS [ABImage_{0}];
                                        Create TEMP TABLE [ABImage_{0}](
                                        [record_id] INTEGER,
                                        [format] INTEGER,
                                        [crop_x] INTEGER,
                                        [crop_y] INTEGER,
                                        [crop_width] INTEGER,
                                        [crop_height] INTEGER,
                                        [data] blob                                          
                                        );
                                        Insert Into [ABImage_{0}] ([record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data]) values(@record_id,{2},{3},{4},{5},{6},{7});
                                        Delete From ABImage Where record_id={1} and format = {2};

                                        Insert Into ABImage ([record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data])
                                        Select [record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data] From [ABImage_{0}];
                                        DROP TABLE [ABImage_{0}];
										";
		/// <summary>
		/// 删除某个联系人照片的SQL语句，需要一个record_id
		/// </summary>
		private const string DeleteContactImgSql = @"Delete From ABImage Where record_id={0};";
        /// <summary>
        /// 获取某种格式所有图像的SQL语句
        /// </summary>
        private const string SelectAllSql = @"
										DROP TABLE IF EXISTS [ABImage_{0}];
                                        Create TEMP TABLE [ABImage_{0}](
                                        [record_id] INTEGER,
                                        [format] INTEGER,
                                        [crop_x] INTEGER,
                                        [crop_y] INTEGER,
                                        [crop_width] INTEGER,
                                        [crop_height] INTEGER,
                                        [data] blob                                          
                                        );
                                        Insert Into [ABImage_{0}] ([record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data]) 
                                         Select [record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data] From [ABImage] Where format={1};
                                        select [record_id],[format],[crop_x],[crop_y],[crop_width],[crop_height],[data] From [ABImage_{0}];
										DROP TABLE [ABImage_{0}];
										";
        /// <summary>
        /// Default connection, used by the overloads without a connection argument and whenever a
        /// caller passes null; internal, so other code in the assembly can reach it.
        /// </summary>
        internal SQLiteConnection ImgConn;

        /// <summary>
        /// Set to Executing while a photo method runs and back to Enable in its finally block; it
        /// is a plain field with no synchronisation.
        /// </summary>
        private DBStates m_state;
        /// <summary>
        /// Lets callers see whether a photo call is in progress; the constructor sets it to Enable.
        /// </summary>
        public DBStates State
        {
            get { return m_state; }
        }
        /// <summary>
        /// Maps each format to the SQL parameter name that carries its image bytes. UpdatePhoto
        /// uses the same string both as the parameter name and as placeholder {7} in the update
        /// script, so the two always match. A format missing from the map throws
        /// KeyNotFoundException, which UpdatePhoto turns into false.
        /// </summary>
        private Dictionary<PhotoFormats, string> formatsDic = new Dictionary<PhotoFormats, string>();
        /// <summary>
        /// 初始化本机器上苹果手机照片的访问
        /// </summary>
        public ImageDB(string connstr)
        {
            // In a new instance the field is still null, so the connection is always created and
            // opened here; a bad connection string or a failed open propagates out of the
            // constructor.
            if (ImgConn == null)
            {
                ImgConn = new SQLiteConnection(connstr);
                ImgConn.Open();
            }
            formatsDic.Clear();
            formatsDic.Add(PhotoFormats.MEDIUM, "@MEDIUM");
            formatsDic.Add(PhotoFormats.ORIGINAL, "@ORIGINAL");
            formatsDic.Add(PhotoFormats.THUMBNAIL, "@THUMBNAIL");

            m_state = DBStates.Enable;
        }

        /// <summary>
        /// Only closes the default connection and ignores any error; the field keeps its reference,
        /// so Open can reopen the same object afterwards.
        /// </summary>
        public void Dispose()
        {
            //释放数据库连接
            if (ImgConn != null)
            {
                try
                {
                    this.ImgConn.Close();
                }
                catch { }
            }
        }
        /// <summary>
        /// 在本机上重新新建图片库结构
        /// </summary>
        /// <returns></returns>
        public bool CreateImageDB(string iphoneVersion)
        {
            return CreateImageDB(this.ImgConn, iphoneVersion);
        }
        /// <summary>
        /// 在指定的连接上新建图片库结构
        /// </summary>
        /// <param name="conn"></param>
        public bool CreateImageDB(SQLiteConnection conn, string iphoneVersion)
        {
            // Stays false unless one of the three branches runs and succeeds.
            bool isOk = false;
            // A null or empty version, or one whose first character is not 1, 2 or 3, leaves the
            // database untouched and returns false. Example: "2.2.1" starts with "2" and runs the
            // 2.x script; "10.0" starts with "1" and runs the 1.x script.
            if (!String.IsNullOrEmpty(iphoneVersion))
            {
                if (iphoneVersion.StartsWith("1"))
                {
                    //V1.x版照片数据库
                    isOk = this.CreateImageDB_For_1X(conn);
                }
                else if (iphoneVersion.StartsWith("2"))
                {
                    //V2.x版照片数据库
                    isOk = this.CreateImageDB_For_2X(conn);
                }
                else if (iphoneVersion.StartsWith("3"))
                {
                    //V3.x版照片数据库
                    isOk = this.CreateImageDB_For_3X(conn);
                }
            }

            return isOk;
        }
        /// <summary>
        /// 在指定的连接上新建图片库结构
        /// </summary>
        /// <param name="conn"></param>
        private bool CreateImageDB_For_1X(SQLiteConnection conn)
        {
            // A null connection falls back to ImgConn, as in every method here that takes a
            // connection.
            if (conn == null)
            {
                conn = ImgConn;
            }
            try
            {
                // The script first drops any existing ABImage table, so every photo stored on this
                // connection is lost; ExecuteNonQuery opens the connection if it is closed.
                ExecuteNonQuery(conn, CreateDBSql1X);
                return true;
            }
            catch
            {
                // Any SQL or connection error becomes false.
                return false;
            }
        }
        /// <summary>
        /// 在指定的连接上新建图片库结构
        /// </summary>
        /// <param name="conn"></param>
        private bool CreateImageDB_For_2X(SQLiteConnection conn)
        {
            if (conn == null)
            {
                conn = ImgConn;
            }
            try
            {
                ExecuteNonQuery(conn, CreateDBSql2X);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 在指定的连接上新建图片库结构
        /// </summary>
        /// <param name="conn"></param>
        private bool CreateImageDB_For_3X(SQLiteConnection conn)
        {
            if (conn == null)
            {
                conn = ImgConn;
            }
            try
            {
                // Runs the same script as the 2.x branch.
                ExecuteNonQuery(conn, CreateDBSql2X);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取本机的某个联系人照片数据
        /// </summary>
        /// <param name="record_id"></param>
        /// <returns>成功时返回照片数据，失败时返回null</returns>
        public Photo GetPhoto(int record_id, PhotoFormats type)
        {
            return GetPhoto(record_id, type, this.ImgConn);
        }
        /// <summary>
        /// 获取指定连接上的某个联系人照片数据
        /// </summary>
        /// <param name="record_id"></param>
        /// <returns>成功时返回照片数据，失败时返回null</returns>
        public Photo GetPhoto(int record_id, PhotoFormats type, SQLiteConnection conn)
        {
            if (conn == null)
            {
                conn = ImgConn;
            }
            //标记现在正要执行SQL
            m_state = DBStates.Executing;
            Photo resultPhoto = null;

            // The GUID with its hyphens removed gives the temporary table a name unique to this
            // call. The script copies the matching rows into that table, selects them and drops
            // it, and the SELECT is the only statement returning rows to fill the DataTable.
            // record_id and the format's integer value are written straight into the SQL text; a
            // failed script gives a null table.
            DataTable tbl = ExecuteDataTable(conn, string.Format(SelectOneSql,
															  Guid.NewGuid().ToString().Replace("-", ""),
															  record_id, (int)type));
            //整理返回结果
            try
            {
                // When several rows match, only the first is used; no rows or a null table leaves
                // the result null.
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    resultPhoto = new Photo();
                    // Convert.ToInt32 accepts the 64-bit integers that SQLite returns; a NULL
                    // column throws, and the catch turns that into a null result.
                    resultPhoto.Format = (PhotoFormats)Convert.ToInt32(tbl.Rows[0]["format"]);
                    resultPhoto.InnerX = Convert.ToInt32(tbl.Rows[0]["crop_x"]);
                    resultPhoto.InnerY = Convert.ToInt32(tbl.Rows[0]["crop_y"]);
                    resultPhoto.InnerWidth = Convert.ToInt32(tbl.Rows[0]["crop_width"]);
                    resultPhoto.InnerHeight = Convert.ToInt32(tbl.Rows[0]["crop_height"]);
                    // A NULL data value cannot be cast to byte[], and data that is no picture
                    // cannot be read; either gives null.
                    byte[] imgD = (byte[])tbl.Rows[0]["data"];
                    // The stream is not disposed, because a Bitmap built from a stream needs that
                    // stream for its whole lifetime.
                    MemoryStream ms = new MemoryStream(imgD);
                    resultPhoto.Data = new Bitmap(ms);
                }
            }
            catch
            {
                resultPhoto = null;
            }
            finally
            {
                // Runs on success and on failure, so State returns to Enable even when reading the
                // row throws.
                m_state = DBStates.Enable;
            }
            return resultPhoto;
        }
        /// <summary>
        /// 更新某个联系人的某种格式图片
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="srcImg"></param>
        /// <returns></returns>
        public bool UpdatePhoto(int record_id, Photo srcImg)
        {
            return UpdatePhoto(record_id, srcImg, this.ImgConn);
        }
        /// <summary>
        /// 更新某个联系人的某种格式图片
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="srcImg"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public bool UpdatePhoto(int record_id, Photo srcImg, SQLiteConnection conn)
        {
            // Uses JPEG encoding when no format is given.
            return UpdatePhoto(record_id, srcImg, conn, ImageFormat.Jpeg);
        }
        /// <summary>
        /// 更新某个联系人的某种格式图片
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="srcImg"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public bool UpdatePhoto(int record_id, Photo srcImg, SQLiteConnection conn, ImageFormat imgType)
        {
            // Null falls back to ImgConn. The parameterized ExecuteNonQuery does not open
            // connections, so the connection used must already be open.
            if (conn == null)
            {
                conn = ImgConn;
            }
            //标记现在正要执行SQL
            m_state = DBStates.Executing;
            try
            {
                List<SQLiteParameter> parms = new List<SQLiteParameter>();
                //	@record_id
                SQLiteParameter parms1 = new SQLiteParameter();
                parms1.DbType = DbType.Int32;
                parms1.ParameterName = "@record_id";
                parms1.Value = record_id;
                parms.Add(parms1);

                //	照片数据
                SQLiteParameter parms2 = new SQLiteParameter();
                parms2.DbType = DbType.Binary;
                // For example, PhotoFormats.THUMBNAIL gives "@THUMBNAIL", the same text that
                // string.Format puts into the script as {7}. A null srcImg throws here and the
                // method returns false.
                parms2.ParameterName = formatsDic[srcImg.Format];
                // Encodes the bitmap through a temporary file; a null Data makes the method return
                // false.
                parms2.Value = GetImgByte(srcImg.Data, imgType);
                parms.Add(parms2);

                // For record_id 5 with crop 0, 0, 120, 120 the script inserts (@record_id, format,
                // 0, 0, 120, 120, @name) into the temporary table. It then deletes record 5's
                // existing row of that format from ABImage, copies the temporary row in and drops
                // the temporary table. An update therefore replaces the earlier row, and a first
                // write simply inserts. record_id reaches the script both as a parameter and as
                // formatted text.
                ExecuteNonQuery(conn, string.Format(UpdateContactImgSql,
													 Guid.NewGuid().ToString().Replace("-", ""),
													 record_id,
													 (int)srcImg.Format,
													 srcImg.InnerX,
													 srcImg.InnerY,
													 srcImg.InnerWidth,
													 srcImg.InnerHeight,
                                                     formatsDic[srcImg.Format]), parms);

                return true;
            }
            catch
            {
                // Any exception, from encoding, from the format lookup or from the SQL, gives
                // false.
                return false;
            }
            finally
            {
                m_state = DBStates.Enable;
            }

        }
        /// <summary>
        /// 删除的某个联系人的照片数据
        /// </summary>
        /// <param name="record_id"></param>
        /// <returns></returns>
        public bool DeletePhoto(int record_id)
        {
            return DeletePhoto(record_id, this.ImgConn);
        }
        /// <summary>
        /// 从指定的连接中删除的某个联系人照片数据
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public bool DeletePhoto(int record_id, SQLiteConnection conn)
        {
            if (conn == null)
            {
                conn = ImgConn;
            }
            //标记现在正要执行SQL
            m_state = DBStates.Executing;
            try
            {
                // Removes the record's rows of every format, not just one. The affected-row count
                // is ignored, so a record with no photos also returns true.
                ExecuteNonQuery(conn, string.Format(DeleteContactImgSql, record_id));
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                m_state = DBStates.Enable;
            }
        }
        /// <summary>
        /// 获取本机中所有图片及其record_id
        /// </summary>
        /// <returns></returns>
        public SortedList<int, Image> GetAllImg(PhotoFormats type)
        {
            return GetAllImg(type, this.ImgConn);
        }
        /// <summary>
        /// 获取指定的连接中所有图片及其record_id
        /// </summary>
        /// <returns></returns>
        public SortedList<int, Image> GetAllImg(PhotoFormats type, SQLiteConnection conn)
        {
            if (conn == null)
            {
                conn = ImgConn;
            }
            //标记现在正要执行SQL
            m_state = DBStates.Executing;
            try
            {
                // Keys are record ids in ascending order, and each value is a decoded Bitmap.
                SortedList<int, Image> imgs = new SortedList<int, Image>();
                // ExecuteDataTable gives null on error; the loop then throws and the catch returns
                // null. Null therefore means failure, while an empty list means no rows of that
                // format.
                DataTable tbl = ExecuteDataTable(conn, string.Format(SelectAllSql,
                                                              Guid.NewGuid().ToString().Replace("-", ""),
                                                              (int)type));

                foreach (DataRow row in tbl.Rows)
                {
                    // A NULL data value or unreadable image in any row makes the whole call return
                    // null rather than a partial list.
                    byte[] imgD = (byte[])row["data"];
                    MemoryStream ms = new MemoryStream(imgD);
                    Bitmap img = new Bitmap(ms);
                    // SortedList.Add throws on a duplicate key, so two rows with the same
                    // record_id and format also make the call return null.
                    imgs.Add(Convert.ToInt32(row["record_id"]), img);
                }
                return imgs;
            }
            catch
            {
                return null;
            }
            finally
            {
                m_state = DBStates.Enable;
            }
        }
        public void Close()
        {
            // Does nothing when the connection is missing or already closed; the same connection
            // object stays in ImgConn for a later Open.
            if (this.ImgConn != null
                && this.ImgConn.State != System.Data.ConnectionState.Closed)
            {
                ImgConn.Close();
            }
        }

        public void Open()
        {
            // Does nothing when the connection is already open. After Close, calls on the default
            // connection through the parameterized ExecuteNonQuery need this reopen, because that
            // overload does not open connections itself.
            if (this.ImgConn != null
                && this.ImgConn.State != System.Data.ConnectionState.Open)
            {
                ImgConn.Open();
            }
        }
    }
}
