/*
 * Reads phone entries, contact names, the database identifier and contact photos from an SQLite
 * address book through the instance's addressBookConn connection. The three lookup methods share
 * one query shape: a person is joined to its multivalue entries, filtered by record, identifier or
 * value, and then joined to the label text. Each lookup turns the rows into PropertyDTO objects
 * plus a map from record id to a last-plus-first name. The two photo methods first load every
 * entry with property 3 and normalise each number in memory with Common2.PhoneNumberFormat. They
 * then match the caller's numbers against that table to find the record id whose photos they
 * replace or read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using PriviZo.SDK.Utility;
using System.Windows.Forms;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// AddressBook.sqlitedb(电话本)
    /// </summary>
    public sealed partial class AddressBookDB : IDisposable
    {
        private static AddressBookDB instance = null;
        private static readonly object locker = new object();

        #region 方法：依据姓名(person ID)获取电话号码(property ID)


        /// <summary>
        /// 依据姓名(person ID)获取电话号码(property ID)
        /// </summary>
        /// <param name="personID"></param>
        /// <param name="names">key:property ID，vaule：姓名</param>
        /// <returns></returns>
        public List<PropertyDTO> GetPropertyByPersonID(int personID, out Dictionary<int, string> names)
        {
            // The inner query keeps this person's entries with property 3 and renames the entry's
            // value to phoneNumber. The outer left join on the label rowid brings in the label
            // table's value column, so in the result "value" is the label text and "phoneNumber"
            // is the number. Entries with no matching label still appear, with a null label.
            string sql = string.Format(@" select first,last,record_id,identifier,value,phoneNumber  from ( select a.first,a.last,b.record_id,b.identifier,b.label,b.value as phoneNumber         from abperson as a         left join abmultivalue as b         on a.ROWID= b.record_id         where b.record_id={0} and b.property=3 ) as NameValue  left join abmultivaluelabel  on label=abmultivaluelabel.rowid", personID);

            DataTable dt = ExecuteQuery(sql, this.addressBookConn);
            // names is assigned before the early return, so the out parameter is null whenever the
            // method returns null for no rows.
            names = null;
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<PropertyDTO> properties = new List<PropertyDTO>();
            names = new Dictionary<int, string>();
            foreach (DataRow row in dt.Rows)
            {
                PropertyDTO p = new PropertyDTO();
                p.UID = this.GetValue<int>(row["record_id"], -1);
                p.Identifier = this.GetValue<int>(row["identifier"], -1);
                // LabelKey comes from the joined label text, not from the number; the number
                // itself is kept as the raw cell object in Value.
                p.LabelKey = this.GetValue<string>(row["value"], string.Empty);
                p.Value = row["phoneNumber"];

                // Family name is placed before given name with no separator, so last "Li" and
                // first "Lei" give "LiLei".
                string name = this.GetValue<string>(row["last"], string.Empty) + this.GetValue<string>(row["first"], string.Empty);
                // All rows here share the same record_id, so the dictionary ends with one entry;
                // the check stops Add from throwing on the second and later rows.
                if (!names.ContainsKey(p.UID))
                {
                    names.Add(p.UID, name);
                }
                properties.Add(p);
            }
            return properties;
        }

        #endregion

        #region 方法：依电话号码(address book ID)获取姓名

        /// <summary>
        /// 依电话号码(address book ID)获取姓名
        /// </summary>
        /// <param name="value"></param>     
        /// <param name="names">key:property ID，vaule：姓名</param>
        /// <returns></returns>
        public List<PropertyDTO> GetPropertyAndNameByPhoneNumber(string value, out Dictionary<int, string> names)
        {
            // Single quotes are doubled so the number stays inside the SQL string literal, and a
            // null number is searched as an empty string. The match on b.value is exact, so a
            // number stored with other spacing or a prefix is not found. Unlike the other two
            // lookups, this select omits phoneNumber, so Value is left unset on the returned
            // objects.
            string sql = string.Format(@" select first,last,record_id,identifier,value  from ( select a.first,a.last,b.record_id,b.identifier,b.label,b.value as phoneNumber         from abperson as a         left join abmultivalue as b         on a.ROWID= b.record_id         where b.value='{0}' and b.property=3 ) as NameValue  left join abmultivaluelabel  on label=abmultivaluelabel.rowid", (value ?? string.Empty).Replace("'", "''"));

            DataTable dt = ExecuteQuery(sql, this.addressBookConn);
            names = null;
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            List<PropertyDTO> properties = new List<PropertyDTO>();
            names = new Dictionary<int, string>();
            foreach (DataRow row in dt.Rows)
            {
                PropertyDTO p = new PropertyDTO();
                p.UID = this.GetValue<int>(row["record_id"], -1);
                p.Identifier = this.GetValue<int>(row["identifier"], -1);
                p.LabelKey = this.GetValue<string>(row["value"], string.Empty);

                string name = this.GetValue<string>(row["last"], string.Empty) + this.GetValue<string>(row["first"], string.Empty);
                // Several contacts can share a number, so names can hold one entry per matching
                // record, each added once.
                if (!names.ContainsKey(p.UID))
                {
                    names.Add(p.UID, name);
                }
                properties.Add(p);
            }
            return properties;
        }

        /// <summary>
        /// 依电话号码(address book ID)以及PersonID获取姓名
        /// </summary>
        /// <param name="recordId"></param>     
        /// <param name="identifier"></param>     
        /// <param name="names">key:property ID，vaule：姓名</param>
        /// <returns></returns>
        public List<PropertyDTO> GetNumPropertyAndNameByRecordIdAndIdentifier(int recordId,int identifier, out Dictionary<int, string> names)
        {
            // Adds identifier to the filter, narrowing the result to the given record's entries
            // with that identifier rather than all of its numbers.
            string sql = string.Format(@" select first,last,record_id,identifier,value,phoneNumber  from ( select a.first,a.last,b.record_id,b.identifier,b.label,b.value as phoneNumber         from abperson as a         left join abmultivalue as b         on a.ROWID= b.record_id         where b.record_id={0} and b.identifier={1} and b.property=3 ) as NameValue left join abmultivaluelabel  on label=abmultivaluelabel.rowid", recordId, identifier);

            DataTable dt = ExecuteQuery(sql, this.addressBookConn);
            names = null;
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            List<PropertyDTO> properties = new List<PropertyDTO>();
            names = new Dictionary<int, string>();
            foreach (DataRow row in dt.Rows)
            {
                PropertyDTO p = new PropertyDTO();
                p.UID = this.GetValue<int>(row["record_id"], -1);
                p.Identifier = this.GetValue<int>(row["identifier"], -1);
                p.LabelKey = this.GetValue<string>(row["value"], string.Empty);
                p.Value = row["phoneNumber"];

                string name = this.GetValue<string>(row["last"], string.Empty) + this.GetValue<string>(row["first"], string.Empty);
                if (!names.ContainsKey(p.UID))
                {
                    names.Add(p.UID, name);
                }
                properties.Add(p);
            }
            return properties;
        }

        #endregion

        #region 方法：获取ABDatabase UUID

        /// <summary>
        /// 获取ABDatabase UUID
        /// </summary>
        public string GetABDatabaseUUID()
        {
            // Reads the database's own _UniqueIdentifier from its key/value table; only the first
            // row is used, and an absent row gives an empty string.
            string sql = "SELECT value FROM _sqlitedatabaseproperties AS p WHERE p.key = '_UniqueIdentifier' ;";
            DataTable dt = ExecuteQuery(sql, this.addressBookConn);
            if (dt == null || dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            return dt.Rows[0]["value"].ToString();
        }

        #endregion

        #region 方法：更新联系人图片
        /// <summary>
        /// 更新IOS联系人图片，根据联系人电话号码
        /// </summary>
        /// <param name="dicPhoneumberAndImage">根据联系人电话号码以及图片键值对</param>
        public Dictionary<string, int> UpdateContactImage(Dictionary<string, Image> dicPhoneumberAndImage)
        {
            // Maps each input number that was matched to the record id whose photos were replaced;
            // unmatched numbers are absent.
            Dictionary<string, int> dicContactID = new Dictionary<string, int>();
            // Any exception ends the work and is swallowed, so the caller receives whatever
            // numbers were processed before it.
            try
            {
                string sql = "select record_id,value from [ABMultiValue] where property=3";
                string error = string.Empty;
                DataTable dtContact = SQLiteClass.ExecuteSQL(sql, this.addressBookConn, ref error);
                if (dtContact != null && dtContact.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtContact.Rows)
                    {
                        // Every stored number is rewritten in the in-memory table with the same
                        // formatting routine, so the Select below compares normalised forms on
                        // both sides; this loop does not change the database rows themselves.
                        dr["value"] = Common2.PhoneNumberFormat(Common.DBConvertTo<string>(dr["value"], string.Empty));
                    }

                    foreach (string phonenumber in dicPhoneumberAndImage.Keys)
                    {
                        // The caller's number is formatted with the extra true argument, while
                        // stored numbers use the default overload; both must produce comparable
                        // forms for a match.
                        string formatNumber = Common2.PhoneNumberFormat(phonenumber, true);
                        // With no wildcard, this LIKE requires the whole formatted value to equal
                        // formatNumber; GetContactSourceImage instead prefixes % and so also
                        // accepts stored numbers that merely end with it. When several rows match,
                        // only the first row's record_id receives the picture.
                        DataRow[] matchRows = dtContact.Select(string.Format("value like '{0}'", formatNumber));
                        if (matchRows != null && matchRows.Length > 0)
                        {
                            int recordId = Common.DBConvertTo<int>(matchRows[0]["record_id"], 0);
                            if (!dicContactID.ContainsKey(phonenumber))
                            {
                                // Existing photos of the record are removed before the three new
                                // formats are written.
                                Image.DeletePhoto(recordId);
                                // Application.DoEvents after each step lets the window's message
                                // queue run between these slow writes, so the UI keeps responding
                                // during long batches.
                                Application.DoEvents();

                                #region 320*480
                                Photo photo320 = new Photo();
                                photo320.Format = PhotoFormats.MEDIUM;
                                // The MEDIUM photo is the image scaled by Common2.GetThumbnail to
                                // a 320 by 480 size and stored as PNG.
                                photo320.Data = Common2.GetThumbnail(dicPhoneumberAndImage[phonenumber], new Size(320, 480));
                                Image.UpdatePhoto(recordId, photo320, null, ImageFormat.Png);
                                Application.DoEvents();
                                #endregion

                                #region 640*480
                                Photo photo640 = new Photo();
                                photo640.Format = PhotoFormats.ORIGINAL;
                                // The ORIGINAL photo uses a 640 by 480 size with GetThumbnail's
                                // extra true argument, and calls UpdatePhoto without an image
                                // format, unlike the other two sizes.
                                photo640.Data = Common2.GetThumbnail(dicPhoneumberAndImage[phonenumber], new Size(640, 480), true);
                                Image.UpdatePhoto(recordId, photo640, null);
                                Application.DoEvents();
                                #endregion

                                #region 320*320
                                Photo photo = new Photo();
                                photo.Format = PhotoFormats.THUMBNAIL;
                                // The THUMBNAIL photo is 320 by 320 and stored as PNG; this is the
                                // format GetContactSourceImage reads back.
                                photo.Data = Common2.GetThumbnail(dicPhoneumberAndImage[phonenumber], new Size(320, 320));
                                Image.UpdatePhoto(recordId, photo, null, ImageFormat.Png);
                                Application.DoEvents(); 
                                #endregion

                                // The number is recorded only after all three writes, so a failure
                                // partway leaves this number out of the result.
                                dicContactID.Add(phonenumber, recordId);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return dicContactID;
        }
        #endregion

        #region 方法：获取联系人原图
        /// <summary>
        /// 获取联系人原图
        /// </summary>
        /// <param name="lstPhoneNumber">联系人电话号码</param>
        /// <returns>联系人原图,键值对，Key：联系人的号码，value：联系人的原图</returns>
        public Dictionary<string, Image> GetContactSourceImage(List<string> lstPhoneNumber)
        {
            // Maps each input number that matched a record with a stored thumbnail to that image;
            // numbers without a match or without a photo are left out.
            Dictionary<string, Image> dicImages = new Dictionary<string, Image>();
            try
            {
                string sql = "select record_id,value from [ABMultiValue] where property=3";
                string error = string.Empty;
                DataTable dtContact = SQLiteClass.ExecuteSQL(sql, this.addressBookConn, ref error);
                if (dtContact != null && dtContact.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtContact.Rows)
                    {
                        dr["value"] = Common2.PhoneNumberFormat(Common.DBConvertTo<string>(dr["value"], string.Empty));
                    }

                    foreach (string phonenumber in lstPhoneNumber)
                    {
                        string formatNumber = Common2.PhoneNumberFormat(phonenumber, true);
                        // The leading % turns this into a suffix match: a formatted input
                        // 13800001111 matches a stored value 8613800001111 as well as an exact
                        // one.
                        DataRow[] matchRows = dtContact.Select(string.Format("value like '%{0}'", formatNumber));
                        if (matchRows != null && matchRows.Length > 0)
                        {
                            int recordId = Common.DBConvertTo<int>(matchRows[0]["record_id"], 0);
                            // A number listed twice is looked up once, which keeps Add from
                            // throwing on the repeat.
                            if (!dicImages.ContainsKey(phonenumber))
                            {
                                // Although the method's name speaks of the original image, the
                                // THUMBNAIL format is what is fetched, the 320 by 320 one written
                                // by UpdateContactImage.
                                Photo photo = Image.GetPhoto(recordId, PhotoFormats.THUMBNAIL);
                                if (photo != null)
                                {
                                    Image img = photo.Data;
                                    dicImages.Add(phonenumber, img);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return dicImages;
        }

        #endregion
    }
}
