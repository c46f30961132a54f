/*
 * Edits, deletes and lists contacts stored in SQLite address-book tables. EditPerson works inside
 * one transaction: it rewrites the ABPerson row, deletes and re-inserts the person's ABMultiValue
 * rows with their entry and last-four rows, then adds group memberships. Only after commit does it
 * replace the photos through the image connection. DeletePerson hands row removal to
 * DeleteABPerson and photo removal to the Image helper. The three GetPersonWithPhoneNum overloads
 * left-join the selected contacts to their phone-number multi-values, then fold the repeated
 * joined rows into one row or list per contact, with GetName building the display name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    public sealed partial class AddressBookDB : IDisposable
    {
        /// <summary>
        ///     编辑联系人
        /// </summary>
        /// <param name="person">修改后的联系人</param>
        /// <param name="conn">通讯录的数据库连接</param>
        /// <param name="imgConn">图像数据库的连接</param>
        /// <returns>编辑后的联系人是否与原联系人相同</returns>
        public bool EditPerson(ContactPerson person, SQLiteConnection conn, SQLiteConnection imgConn)
        {

            //连接数据库
            if (conn == null)
            {
                // A null connection returns false before any transaction opens, so nothing is
                // written and no photo is touched.
                return false;
            }

            // This runs before IsNoname and ToString are read further down, and those two calls
            // decide what goes into CompositeNameFallback.
            person.MakeCompositeNameFallback();
            // Statements on conn up to Commit belong to this transaction. An exception reaching
            // the outer catch rolls all of them back, so the person row, multi-values and groups
            // change together or not at all.
            SQLiteTransaction tran = conn.BeginTransaction();
            try
            {
                string sql = string.Empty;
                int time = 0;

                //更新ABPerson表

                sql = "Update ABPerson Set ";

                // Every text field follows the same rule. A non-empty value is written quoted
                // after ReplaceSQL, and null or empty writes SQL null, so clearing a field on the
                // edited person clears its column. Each fragment ends with a comma because
                // ModificationDate is appended last without one.
                if (!string.IsNullOrEmpty(person.FirstName))
                {
                    sql += " First = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.FirstName) + "',";
                }
                else
                {
                    sql += " First = null,";
                }

                if (!string.IsNullOrEmpty(person.LastName))
                {
                    sql += " Last = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.LastName) + "',";
                }
                else
                {
                    sql += " Last = null,";
                }

                if (!string.IsNullOrEmpty(person.MiddleName))
                {
                    sql += " Middle = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.MiddleName) + "',";
                }
                else
                {
                    sql += " Middle = null,";
                }

                if (!string.IsNullOrEmpty(person.FirstPhonetic))
                {
                    sql += " FirstPhonetic = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.FirstPhonetic) + "',";
                }
                else
                {
                    sql += " FirstPhonetic = null,";
                }

                if (!string.IsNullOrEmpty(person.LastPhonetic))
                {
                    sql += " LastPhonetic = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.LastPhonetic) + "',";
                }
                else
                {
                    sql += " LastPhonetic = null,";
                }

                if (!string.IsNullOrEmpty(person.MiddlePhonetic))
                {
                    sql += " MiddlePhonetic = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.MiddlePhonetic) + "',";
                }
                else
                {
                    sql += " MiddlePhonetic = null,";
                }

                if (!string.IsNullOrEmpty(person.Organization))
                {
                    sql += " Organization = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.Organization) + "',";
                }
                else
                {
                    sql += " Organization = null,";
                }

                if (!string.IsNullOrEmpty(person.Department))
                {
                    sql += " Department = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.Department) + "',";
                }
                else
                {
                    sql += " Department = null,";
                }

                if (!string.IsNullOrEmpty(person.Note))
                {
                    sql += " Note = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.Note) + "',";
                }
                else
                {
                    sql += " Note = null,";
                }

                if (!string.IsNullOrEmpty(person.JobTitle))
                {
                    sql += "JobTitle = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.JobTitle) + "',";
                }
                else
                {
                    sql += " JobTitle = null,";
                }

                if (!string.IsNullOrEmpty(person.NickName))
                {
                    sql += " NickName = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.NickName) + "',";
                }
                else
                {
                    sql += " NickName = null,";
                }

                if (!string.IsNullOrEmpty(person.Prefix))
                {
                    sql += " Prefix = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.Prefix) + "',";
                }
                else
                {
                    sql += " Prefix = null,";
                }

                if (!string.IsNullOrEmpty(person.Suffix))
                {
                    sql += " Suffix = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.Suffix) + "',";
                }
                else
                {
                    sql += " Suffix = null,";
                }

                // A missing birthday, or one whose formatted text exactly equals 4501-01-01
                // 00:00:00, is stored as null. Any other date goes through GetPhoneTime and is
                // stored as its quoted ToString text.
                if (person.Birthday != null && person.Birthday.Value.ToString("yyyy-MM-dd HH:mm:ss") != "4501-01-01 00:00:00")
                {
                    sql += " Birthday = '" + PriviZo.SDK.Utility.Common.GetPhoneTime(person.Birthday.Value).ToString() + "',";
                }
                else
                {
                    sql += " Birthday = null,";
                }

                // CompositeNameFallback is filled from person.ToString() only when IsNoname is
                // true, and cleared in every other case.
                if (person.IsNoname() == true)
                {
                    sql += " CompositeNameFallback = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(person.ToString()) + "',";
                }
                else
                {
                    sql += " CompositeNameFallback = null,";
                }

                // The current time goes through GetPhoneTime and is cast to int, so
                // ModificationDate is written as an unquoted integer, unlike the quoted Birthday.
                time = (int)PriviZo.SDK.Utility.Common.GetPhoneTime(DateTime.Now);
                sql += " ModificationDate = " + time;
                // The update is matched on ROWID equal to person.ID. No row is inserted here, so
                // the person must already exist for the edit to land.
                sql += " where ROWID = " + person.ID;

                this.ExecuteNonQuery(sql, conn);

                // Multi-values are replaced wholesale rather than compared. Entry rows are deleted
                // first through a subquery on ABMultiValue, because once the parent rows are gone
                // their UIDs can no longer be found to reach those entries.
                int objid = person.ID;

                //删除多值
                this.ExecuteNonQuery("delete from ABMultiValueEntry where parent_id in (select UID from ABMultiValue where record_id = " + objid + ")", conn);
                // After this the person has no multi-values left, so the identifier numbering
                // below restarts at 0 for each property.
                this.ExecuteNonQuery("delete from ABMultiValue where record_id = " + objid, conn);

                //添加多值
                if (person.PropertyList != null && person.PropertyList.Count > 0)
                {
                    // Properties are inserted in list order. An entry whose Value is null is
                    // skipped entirely and gets no row and no UID.
                    foreach (PropertyDTO p in person.PropertyList)
                    {
                        if (p.Value != null)
                        {
                            // Ring tones carry no label. Every other property resolves its label
                            // key to an ABMultiValueLabel ROWID, inserting the key when it is
                            // missing, and the id is stored back into p.Label.
                            if (p.Property != PropertyTypes.RingTone)
                            {
                                string labelKey = p.LabelKey;
                                if (string.IsNullOrEmpty(labelKey))
                                {
                                    // An empty label key falls back to the fixed other-label key,
                                    // so every labelled value refers to some label row.
                                    labelKey = "_$!<Other>!$_";
                                }

                                int lableid = this.ExecuteAndGetId("select ROWID from ABMultiValueLabel where value = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(labelKey) + "'", conn);
                                // -1 means the lookup found no row. The key is then inserted and
                                // looked up again; if the insert reports no affected rows, lableid
                                // stays -1.
                                if (lableid == -1)
                                {
                                    if (this.ExecuteNonQuery("Insert into ABMultiValueLabel Values('" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(labelKey) + "')", conn) > 0)
                                    {
                                        lableid = this.ExecuteAndGetId("select ROWID from ABMultiValueLabel where value = '" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(labelKey) + "'", conn);
                                    }
                                }
                                p.Label = lableid;
                            }

                            // The identifier is one more than the highest one already stored for
                            // this person and property, or 0 when none exists. Example: three
                            // phone numbers in a row get 0, 1 and 2, since each insert raises the
                            // maximum the next lookup sees.
                            int identfier = this.ExecuteAndGetId("SELECT MAX(identifier) FROM ABMultiValue where record_id = "
                                                                + objid + " and property = " + (int)p.Property, conn);
                            if (identfier == -1)
                            {
                                identfier = 0;
                            }
                            else
                            {
                                identfier++;
                            }

                            // The columns are record_id, property, identifier, label and value, in
                            // that order. The label slot becomes SQL null for ring tones.
                            string sqlItem = "INSERT INTO ABMultiValue(record_id,property,identifier,label,value) VALUES(";
                            sqlItem += objid + ",";
                            sqlItem += (int)p.Property + ",";
                            sqlItem += identfier + ",";
                            if (p.Property != PropertyTypes.RingTone)
                            {
                                sqlItem += p.Label + ",";
                            }
                            else
                            {
                                sqlItem += " null ,";
                            }

                            // Dates store the quoted GetPhoneTime value of
                            // Convert.ToDateTime(p.Value). Addresses and IM store an empty string
                            // because their parts go into ABMultiValueEntry rows below. Everything
                            // else stores its escaped ToString text.
                            if (p.Property == PropertyTypes.Date)
                            {
                                sqlItem += "'" + PriviZo.SDK.Utility.Common.GetPhoneTime(Convert.ToDateTime(p.Value)) + "')";
                            }
                            else if (p.Property == PropertyTypes.Address || p.Property == PropertyTypes.IM)
                            {
                                sqlItem += "'')";
                            }
                            else
                            {
                                sqlItem += "'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(p.Value.ToString()) + "')";
                            }

                            // Only an insert that reports affected rows goes on to the entry rows.
                            // The new row's UID is read as MAX(UID) over the whole table, which
                            // relies on the row just inserted having the highest UID.
                            if (ExecuteNonQuery(sqlItem, conn) > 0)
                            {
                                int MultiValueId = this.ExecuteAndGetId("SELECT MAX(UID) FROM ABMultiValue", conn);
                                if (MultiValueId != -1)
                                {
                                    // The UID is written into the caller's PropertyDTO, so after
                                    // the call the edited person object carries the newly assigned
                                    // UIDs.
                                    p.UID = MultiValueId;
                                    string eId;
                                    if (p.Property == PropertyTypes.Address)
                                    {
                                        AddressDTO add = null;
                                        // A Value that is not an AddressDTO makes the cast throw.
                                        // The exception is swallowed and add stays null, so the
                                        // address keeps its ABMultiValue row but gets no entry
                                        // rows.
                                        try
                                        {
                                            add = (AddressDTO)p.Value;
                                        }
                                        catch
                                        {
                                            // ignored
                                        }

                                        // Each non-empty address part repeats one pattern. It
                                        // finds the ABMultiValueEntryKey ROWID for its fixed key
                                        // name, inserts the key and looks it up again when
                                        // missing, and then writes an entry of (MultiValueId, key
                                        // ROWID, escaped text). Empty parts write nothing.
                                        if (add != null)
                                        {
                                            //streeet
                                            if (!string.IsNullOrEmpty(add.Street))
                                            {
                                                eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'Street'", conn).ToString();
                                                // ExecuteAndGetId returns an int, which is turned
                                                // into text here. The not-found test is therefore a
                                                // string comparison with -1, and eId is concatenated
                                                // into the entry insert exactly as it stands.
                                                if (eId == "-1")
                                                {
                                                    if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values('Street')", conn) > 0)
                                                    {
                                                        eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'Street'", conn).ToString();
                                                    }
                                                }

                                                this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + MultiValueId + "," + eId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(add.Street) + "')", conn);
                                            }

                                            //City
                                            if (!string.IsNullOrEmpty(add.City))
                                            {
                                                // City follows the same lookup, insert and retry
                                                // steps as Street, under its own key name.
                                                eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'City'", conn).ToString();
                                                if (eId == "-1")
                                                {
                                                    if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values('City')", conn) > 0)
                                                    {
                                                        eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'City'", conn).ToString();
                                                    }
                                                }

                                                this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + MultiValueId + "," + eId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(add.City) + "')", conn);
                                            }

                                            // The postcode is stored under the key text ZIP in
                                            // capitals. A lookup must use that exact text to find
                                            // the same key row.
                                            if (!string.IsNullOrEmpty(add.Zip))
                                            {
                                                eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'ZIP'", conn).ToString();
                                                if (eId == "-1")
                                                {
                                                    if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values('ZIP')", conn) > 0)
                                                    {
                                                        eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'ZIP'", conn).ToString();
                                                    }
                                                }

                                                this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + MultiValueId + "," + eId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(add.Zip) + "')", conn);
                                            }

                                            // State follows the same key lookup and entry insert
                                            // as the parts above.
                                            if (!string.IsNullOrEmpty(add.State))
                                            {
                                                eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'State'", conn).ToString();
                                                if (eId == "-1")
                                                {
                                                    if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values('State')", conn) > 0)
                                                    {
                                                        eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'State'", conn).ToString();
                                                    }
                                                }

                                                this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + MultiValueId + "," + eId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(add.State) + "')", conn);
                                            }

                                            // CountryCode and Country are separate keys, so one
                                            // address can hold both a code and a country name as
                                            // two entry rows.
                                            if (!string.IsNullOrEmpty(add.CountryCode))
                                            {
                                                eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'CountryCode'", conn).ToString();
                                                if (eId == "-1")
                                                {
                                                    if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values('CountryCode')", conn) > 0)
                                                    {
                                                        eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'CountryCode'", conn).ToString();
                                                    }
                                                }

                                                this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + MultiValueId + "," + eId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(add.CountryCode) + "')", conn);
                                            }

                                            if (!string.IsNullOrEmpty(add.Country))
                                            {
                                                eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'Country'", conn).ToString();
                                                if (eId == "-1")
                                                {
                                                    if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values('Country')", conn) > 0)
                                                    {
                                                        eId = ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = 'Country'", conn).ToString();
                                                    }
                                                }

                                                this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + MultiValueId + "," + eId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(add.Country) + "')", conn);
                                            }
                                        }

                                    }
                                    else if (p.Property == PropertyTypes.IM && p.Value is IMDTO)
                                    {
                                        //IM: service and username entries, as AddPerson writes them
                                        IMDTO im = (IMDTO)p.Value;
                                        // IM parts are written with parameters instead of
                                        // concatenated text. Each pair maps the key name service
                                        // to im.Service and username to im.Username, and an empty
                                        // member is skipped. An IM value that is not an IMDTO gets
                                        // no entries at all.
                                        foreach (string[] entry in new string[][] { new string[] { "service", im.Service }, new string[] { "username", im.Username } })
                                        {
                                            if (!string.IsNullOrEmpty(entry[1]))
                                            {
                                                // One command runs two statements. INSERT OR IGNORE
                                                // adds the key text without stopping on a uniqueness
                                                // conflict, so the subquery in the second statement
                                                // can resolve the key's ROWID. INSERT OR REPLACE
                                                // then writes the entry for this parent and key.
                                                using (SQLiteCommand cmd = new SQLiteCommand("INSERT OR IGNORE INTO ABMultiValueEntryKey VALUES(@key); INSERT OR REPLACE INTO ABMultiValueEntry VALUES(@parent, (SELECT ROWID FROM ABMultiValueEntryKey WHERE value = @key), @value)", conn))
                                                {
                                                    cmd.Parameters.AddWithValue("@key", entry[0]);
                                                    cmd.Parameters.AddWithValue("@parent", MultiValueId);
                                                    cmd.Parameters.AddWithValue("@value", entry[1]);
                                                    cmd.ExecuteNonQuery();
                                                }
                                            }
                                        }
                                    }

                                    // Every phone number also gets an ABPhoneLastFour row under
                                    // the same UID as its multi-value.
                                    if (p.Property == PropertyTypes.PhoneNumber)
                                    {
                                        string phonenum = p.Value.ToString();
                                        // Numbers shorter than five characters are stored whole;
                                        // longer ones keep their last four characters. Example:
                                        // 5551234567 stores 4567, 1234 stores 1234, and 12345
                                        // stores 2345.
                                        string pnval = phonenum.Length < 5 ? phonenum : phonenum.Substring(phonenum.Length - 4, 4);
                                        string strPn = "INSERT INTO ABPhoneLastFour VALUES(" + MultiValueId + ",'" + PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(pnval) + "')";
                                        this.ExecuteNonQuery(strPn, conn);
                                    }
                                }
                            }
                        }
                    }
                }

                //添加组
                foreach (string oneGroup in (person.GroupName ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // GroupName is a comma-separated list. A null value, and the empty pieces left
                    // by doubled or trailing commas, add no group. Pieces are not trimmed, so
                    // Family, Work looks up Family and the name Work with a leading space.
                    string groupName = PriviZo.SDK.Utility.SQLiteClass.ReplaceSQL(oneGroup);
                    int groupId = -1;
                    // A group that does not exist yet is created first. When the device version
                    // number is 200 or higher, the insert also sets StoreID to 0.
                    if (!this.ChackHasData("select * from ABGroup where name = '" + groupName + "'", conn))
                    {
                        //创建组
                        string cmdTxt = "insert into ABGroup(name) values( '" + groupName + "')";
                        if (this.iphone.VersionNumber >= 200)
                        {
                            cmdTxt = "insert into ABGroup(name,StoreID) values( '" + groupName + "',0)";
                        }
                        if (this.ExecuteNonQuery(cmdTxt, conn) > 0)
                        {
                            // The new group's ROWID is looked up by name only when the insert
                            // reports affected rows; otherwise groupId stays -1.
                            groupId = this.ExecuteAndGetId("select ROWID from ABGroup where name = '" + groupName + "'", conn);
                        }
                    }
                    else
                    {
                        groupId = this.ExecuteAndGetId("select ROWID from ABGroup where name = '" + groupName + "'", conn);
                    }

                    // A group that was neither found nor created is skipped. Memberships are
                    // written with member_type 0 and the person's ROWID as member_id.
                    if (groupId != -1)
                    {
                        //添加到组
                        this.ExecuteNonQuery("INSERT INTO ABGroupMembers(group_id,member_type,member_id) Values(" + groupId + ",0," + objid + ")", conn);
                    }
                }

                //更改图片数据库
                tran.Commit();//提交数据库，如果图片处理失败则忽略
                // Old photos for objid are deleted before the new ones are written. A person whose
                // three photo fields are all null ends up with no photo, and a failure here does
                // not change the returned true.
                try
                {
                    this.Image.DeletePhoto(objid, imgConn);
                    if (person.Photo != null)
                    {
                        // Photo and Photo_Thumbnail are written as PNG, while Phote_Src goes
                        // through the overload without an image format. Setting Format on each
                        // object changes the caller's photo objects and marks which size each one
                        // fills.
                        person.Photo.Format = PhotoFormats.MEDIUM;
                        this.Image.UpdatePhoto(objid, person.Photo, imgConn, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    if (person.Phote_Src != null)
                    {
                        person.Phote_Src.Format = PhotoFormats.ORIGINAL;
                        this.Image.UpdatePhoto(objid, person.Phote_Src, imgConn);
                    }
                    if (person.Photo_Thumbnail != null)
                    {
                        person.Photo_Thumbnail.Format = PhotoFormats.THUMBNAIL;
                        this.Image.UpdatePhoto(objid, person.Photo_Thumbnail, imgConn, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                // ReSharper disable EmptyGeneralCatchClause
                catch
                // ReSharper restore EmptyGeneralCatchClause
                {
                    // ignored
                }

                // True means the ABPerson, multi-value and group changes were committed. It does
                // not reflect the photo step or whether the update matched any row.
                return true;

            }
            catch
            {
                // The rollback undoes every statement since BeginTransaction, including the
                // multi-value deletes, so the stored record stays as it was. Label and UID values
                // already written into the person's PropertyDTO objects are not restored.
                tran.Rollback();//回滚
                return false;
            }


        }

        /// <summary>
        /// 删除联系人
        /// </summary>
        /// <param name="person">要删除的联系人</param>
        /// <returns>成功返回true</returns>
        public bool DeletePerson(ContactPerson person)
        {
            // This uses the instance's own address-book connection and passes null as the image
            // connection, so what photo removal does here depends on how DeletePhoto treats a null
            // connection.
            return this.DeletePerson(person, this.addressBookConn, null);
        }

        public bool DeletePerson(ContactPerson person, SQLiteConnection conn, SQLiteConnection imgConn)
        {
            if (conn == null)
            {
                return false;
            }

            // Row removal and photo removal are independent. The photo is deleted even when
            // DeleteABPerson returns false, and the result reports only the row removal.
            bool res = this.DeleteABPerson(person.ID, conn);
            this.Image.DeletePhoto(person.ID, imgConn);
            return res;
        }

        /// <summary>
        /// 获取联系人和电话号码
        /// </summary>
        /// <param name="groupId">指定组的ID,如果是-1则返回全部的联系人，如果是-2则返回没有组的联系人</param>
        /// <param name="searchKey">要查找的关键字，null则是全部的数据</param>
        /// <param name="Filter"></param>
        /// <param name="orderbyFirstSort">按first排序，false是按last排序</param>
        /// <param name="numfilter">过滤号码的区域代码</param>
        /// <returns>联系人表</returns>
        public System.Data.DataTable GetPersonWithPhoneNum(int groupId, string searchKey, string Filter, bool orderbyFirstSort, bool numfilter)
        {
            // The result has one row per contact, keyed by ROWID as primary key, with a display
            // name and at most one formatted number in each of four label columns.
            DataColumn[] pk = new DataColumn[1];
            var tableAddressBook = new DataTable("PersonWithPhoneNum");
            pk[0] = tableAddressBook.Columns.Add("ROWID", typeof(int));
            tableAddressBook.Columns.Add("Name", typeof(string));
            tableAddressBook.Columns.Add("Mobile", typeof(string));//移动电话
            tableAddressBook.Columns.Add("Home", typeof(string));//家庭电话
            tableAddressBook.Columns.Add("Work", typeof(string));//工作电话
            tableAddressBook.Columns.Add("Main", typeof(string));//主要电话
            tableAddressBook.PrimaryKey = pk;

            // The ids returned by InsertLabel for the four fixed label keys are compared with each
            // joined row's Label. A number with any other label never reaches the table.
            int mobileLable = this.InsertLabel("_$!<Mobile>!$_");
            int homeLable = this.InsertLabel("_$!<Home>!$_");
            int workLable = this.InsertLabel("_$!<Work>!$_");
            int mainLable = this.InsertLabel("_$!<Main>!$_");
            // A null key becomes empty, so the search clause is skipped and the Substring call
            // below works on an empty string.
            if (searchKey == null)
            {
                searchKey = string.Empty;
            }

            // firstName holds a column name, firstsort or lastsort, which is placed as {1} into
            // both the index filter and the ORDER BY.
            string firstName = "lastsort";
            if (orderbyFirstSort)
            {
                firstName = "firstsort";
            }

            //联系人
            string bexString = string.Empty;
            string cmdPerson = string.Empty;
            // groupId -1 selects every person, -2 selects those with no membership row, and any
            // other value selects members of that group. The -1 form ends in WHERE 1=1 so every
            // later clause can start with AND.
            if (groupId == -1)
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE 1=1 ";
            }
            else if (groupId == -2)
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE ROWID NOT IN (SELECT member_id FROM ABGroupMembers)";
            }
            else
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE ROWID IN (SELECT member_id FROM ABGroupMembers WHERE group_Id = {0})";
            }

            if (!string.IsNullOrEmpty(Filter))
            {
                // Filter is a prefix test on the sort column, and rows whose sort key is empty or
                // null always pass. The value ~ also passes keys that start with any digit from 0
                // to 9.
                if (Filter == "~")
                {
                    cmdPerson += " AND ({1} like '" + SQLiteClass.ReplaceSQL(Filter) + "%' OR {1} = '' OR {1} is null OR {1} like '0%' OR {1} like '1%' OR {1} like '2%' OR {1} like '3%' OR {1} like '4%' OR {1} like '5%' OR {1} like '6%' OR {1} like '7%' OR {1} like '8%' OR {1} like '9%' ) ";
                }
                else
                {
                    cmdPerson += " AND ({1} like '" + SQLiteClass.ReplaceSQL(Filter) + "%' OR {1} = '' OR {1} is null) ";
                }
            }

            if (!string.IsNullOrEmpty(searchKey))
            {
                // The key matches Last or First by prefix through {2}, or the sort column by the
                // key's first character through {3}. Example: key Li with last-name sorting gives
                // Last like 'Li%' OR First like 'Li%' OR lastsort like 'L%'.
                cmdPerson += " AND (Last like '{2}%' OR First like '{2}%' OR {1} like '{3}%') ";
            }

            cmdPerson += " ORDER BY {1}";
            // The search key goes in as a format argument, so braces in it stay text.
            cmdPerson = string.Format(cmdPerson, groupId, firstName, SQLiteClass.ReplaceSQL(searchKey), SQLiteClass.ReplaceSQL(searchKey.Substring(0, Math.Min(1, searchKey.Length))));

            //联系人的电话号码
            string wherecmd = string.Format("( Select * from [abmultivalue] where property = {0})", (int)PropertyTypes.PhoneNumber);
            // The person query becomes subquery A, which is left-joined to the phone-number rows.
            // A person with n numbers yields n joined rows, and a person with none yields one row
            // whose Property, Label and Value are null.
            cmdPerson = string.Format("SELECT A.*,B.Property AS Property,B.Label AS Label,B.Value As Value FROM ({0}) AS A LEFT join {1} AS B ON A.ROWID = B.record_id", cmdPerson, wherecmd);

            try
            {
                // Query errors and errors while folding rows fall into the empty catch. The caller
                // then gets whatever rows were added so far, possibly an empty table that still
                // has every column.
                DataTable table = SQLiteClass.ExecuteSQL(cmdPerson, this.addressBookConn, ref bexString);
                // rowids maps each contact's ROWID to its output row, so later joined rows for the
                // same contact fill that row instead of adding a duplicate.
                var rowids = new Dictionary<int, DataRow>();
                if (table != null && table.Rows.Count > 0)
                {
                    int curRowid = -1;
                    int curLable = -1;
                    string curName = string.Empty;
                    string curValue = string.Empty;
                    foreach (DataRow row in table.Rows)
                    {
                        curRowid = Convert.ToInt32(row["ROWID"]);

                        if (!rowids.ContainsKey(curRowid))
                        {
                            DataRow newRow = tableAddressBook.NewRow();
                            newRow["ROWID"] = curRowid;
                            // The name falls back from GetName to CompositeNameFallback and then
                            // to the text No Name. Convert.ToString turns DBNull into an empty
                            // string, so a null column counts as empty here.
                            curName = this.GetName(Convert.ToString(row["First"]), Convert.ToString(row["Middle"]), Convert.ToString(row["Last"]), orderbyFirstSort);
                            if (curName == string.Empty)
                            {
                                curName = Convert.ToString(row["CompositeNameFallback"]);
                                if (curName == string.Empty)
                                {
                                    curName = "No Name";
                                }
                            }

                            newRow["Name"] = curName;
                            curValue = Convert.ToString(row["value"]);
                            curValue = Common2.PhoneNumberFormat(curValue, numfilter);
                            tableAddressBook.Rows.Add(newRow);
                            rowids.Add(curRowid, newRow);
                        }

                        // Only a joined row that carries a phone property, a label and a value
                        // fills a column. The all-null row of a contact without numbers stops
                        // here, leaving its four number columns empty.
                        if (row["property"] is DBNull == false && Convert.ToInt32(row["property"]) == (int)PropertyTypes.PhoneNumber &&
                            row["Label"] is DBNull == false && row["value"] is DBNull == false)
                        {
                            curLable = Convert.ToInt32(row["Label"]);
                            curValue = this.GetValue<string>(row["value"], string.Empty);
                            curValue = Common2.PhoneNumberFormat(curValue, numfilter);
                            // Each label column keeps the first number seen and ignores later ones
                            // with the same label. Example: mobile numbers 111 and then 222 leave
                            // Mobile holding the formatted 111.
                            if (curLable == mobileLable && rowids[curRowid]["Mobile"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Mobile"] = curValue;
                            }
                            else if (curLable == homeLable && rowids[curRowid]["Home"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Home"] = curValue;
                            }
                            else if (curLable == workLable && rowids[curRowid]["Work"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Work"] = curValue;
                            }
                            else if (curLable == mainLable && rowids[curRowid]["Main"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Main"] = curValue;
                            }
                        }

                    }
                }
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            {
            }
            // ReSharper restore EmptyGeneralCatchClause

            return tableAddressBook;
        }

        /// <summary>
        /// 获取联系人和电话号码
        /// </summary>
        /// <param name="groupId">指定组的ID,如果是-1则返回全部的联系人，如果是-2则返回没有组的联系人</param>
        /// <param name="searchType">1：search conatct；2：search number</param>
        /// <param name="searchKey">要查找的关键字，null则是全部的数据</param>
        /// <param name="Filter"></param>
        /// <param name="orderbyFirstSort">按first排序，false是按last排序</param>
        /// <param name="numfilter">过滤号码的区域代码</param>
        /// <returns>联系人表</returns>
        public System.Data.DataTable GetPersonWithPhoneNum(int groupId, int searchType, string searchKey, string Filter, bool orderbyFirstSort, bool numfilter)
        {
            // This follows the five-argument overload except for searchType. With 1 the key is
            // matched against names in SQL, with 2 contacts are filtered in code by phone number,
            // and any other value ignores searchKey.
            DataColumn[] pk = new DataColumn[1];
            var tableAddressBook = new DataTable("PersonWithPhoneNum");
            pk[0] = tableAddressBook.Columns.Add("ROWID", typeof(int));
            tableAddressBook.Columns.Add("Name", typeof(string));
            tableAddressBook.Columns.Add("Mobile", typeof(string));//移动电话
            tableAddressBook.Columns.Add("Home", typeof(string));//家庭电话
            tableAddressBook.Columns.Add("Work", typeof(string));//工作电话
            tableAddressBook.Columns.Add("Main", typeof(string));//主要电话
            tableAddressBook.PrimaryKey = pk;

            int mobileLable = this.InsertLabel("_$!<Mobile>!$_");
            int homeLable = this.InsertLabel("_$!<Home>!$_");
            int workLable = this.InsertLabel("_$!<Work>!$_");
            int mainLable = this.InsertLabel("_$!<Main>!$_");
            if (searchKey == null)
            {
                searchKey = string.Empty;
            }

            string firstName = "lastsort";
            if (orderbyFirstSort)
            {
                firstName = "firstsort";
            }

            //联系人
            string bexString = string.Empty;
            string cmdPerson = string.Empty;
            // The group selection and Filter handling match the other DataTable overload exactly.
            if (groupId == -1)
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE 1=1 ";
            }
            else if (groupId == -2)
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE ROWID NOT IN (SELECT member_id FROM ABGroupMembers)";
            }
            else
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE ROWID IN (SELECT member_id FROM ABGroupMembers WHERE group_Id = {0})";
            }

            if (!string.IsNullOrEmpty(Filter))
            {
                if (Filter == "~")
                {
                    cmdPerson += " AND ({1} like '" + SQLiteClass.ReplaceSQL(Filter) + "%' OR {1} = '' OR {1} is null OR {1} like '0%' OR {1} like '1%' OR {1} like '2%' OR {1} like '3%' OR {1} like '4%' OR {1} like '5%' OR {1} like '6%' OR {1} like '7%' OR {1} like '8%' OR {1} like '9%' ) ";
                }
                else
                {
                    cmdPerson += " AND ({1} like '" + SQLiteClass.ReplaceSQL(Filter) + "%' OR {1} = '' OR {1} is null) ";
                }
            }

            if (!string.IsNullOrEmpty(searchKey))
            {
                // A search type other than 1 adds no SQL clause, so a number search returns every
                // contact from the query and the filtering happens while rows are folded.
                if (searchType == 1)//按联系人搜索
                {
                    cmdPerson += " AND (Last like '{2}%' OR First like '{2}%' OR {1} like '{3}%') ";
                }
            }

            cmdPerson += " ORDER BY {1}";
            // The search key goes in as a format argument, so braces in it stay text.
            cmdPerson = string.Format(cmdPerson, groupId, firstName, SQLiteClass.ReplaceSQL(searchKey), SQLiteClass.ReplaceSQL(searchKey.Substring(0, Math.Min(1, searchKey.Length))));

            //联系人的电话号码
            string wherecmd = string.Format("( Select * from [abmultivalue] where property = {0})", (int)PropertyTypes.PhoneNumber);
            cmdPerson = string.Format("SELECT A.*,B.Property AS Property,B.Label AS Label,B.Value As Value FROM ({0}) AS A LEFT join {1} AS B ON A.ROWID = B.record_id", cmdPerson, wherecmd);

            try
            {
                DataTable table = SQLiteClass.ExecuteSQL(cmdPerson, this.addressBookConn, ref bexString);
                var rowids = new Dictionary<int, DataRow>();
                if (table != null && table.Rows.Count > 0)
                {
                    int curRowid = -1;
                    int curLable = -1;
                    string curName = string.Empty;
                    string curValue = string.Empty;
                    foreach (DataRow row in table.Rows)
                    {
                        curRowid = Convert.ToInt32(row["ROWID"]);

                        if (!rowids.ContainsKey(curRowid))
                        {
                            DataRow newRow = tableAddressBook.NewRow();
                            newRow["ROWID"] = curRowid;
                            curName = this.GetName(Convert.ToString(row["First"]), Convert.ToString(row["Middle"]), Convert.ToString(row["Last"]), orderbyFirstSort);
                            if (curName == string.Empty)
                            {
                                curName = Convert.ToString(row["CompositeNameFallback"]);
                                if (curName == string.Empty)
                                {
                                    curName = "No Name";
                                }
                            }

                            newRow["Name"] = curName;
                            // For a number search, the contact is kept only if the formatted
                            // number on the current joined row contains searchKey as a substring.
                            // A rejected contact is not put into rowids, so its next joined row is
                            // tested again; the contact is kept if any number matches, and numbers
                            // on rows before the match do not reach its columns.
                            if (searchType == 2 && !string.IsNullOrEmpty(searchKey))//按号码搜索
                            {
                                if (row["value"] is DBNull)
                                {
                                    // A contact without phone numbers has a null value and can
                                    // never pass a number search.
                                    continue;
                                }
                                curValue = Convert.ToString(row["value"]);
                                curValue = Common2.PhoneNumberFormat(curValue, numfilter);
                                // The key is compared with the formatted number, so it has to be
                                // written in the same form that PhoneNumberFormat produces with
                                // this numfilter.
                                if (!curValue.Contains(searchKey))
                                {
                                    continue;
                                }
                            }
                            tableAddressBook.Rows.Add(newRow);
                            rowids.Add(curRowid, newRow);
                        }

                        if (row["property"] is DBNull == false && Convert.ToInt32(row["property"]) == (int)PropertyTypes.PhoneNumber &&
                            row["Label"] is DBNull == false && row["value"] is DBNull == false)
                        {
                            curLable = Convert.ToInt32(row["Label"]);
                            curValue = this.GetValue<string>(row["value"], string.Empty);
                            curValue = Common2.PhoneNumberFormat(curValue, numfilter);
                            if (curLable == mobileLable && rowids[curRowid]["Mobile"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Mobile"] = curValue;
                            }
                            else if (curLable == homeLable && rowids[curRowid]["Home"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Home"] = curValue;
                            }
                            else if (curLable == workLable && rowids[curRowid]["Work"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Work"] = curValue;
                            }
                            else if (curLable == mainLable && rowids[curRowid]["Main"].DBConvertTo<string>(string.Empty).Length == 0)
                            {
                                rowids[curRowid]["Main"] = curValue;
                            }
                        }
                    }
                }
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            {
            }
            // ReSharper restore EmptyGeneralCatchClause

            return tableAddressBook;
        }

        /// <summary>
        /// For each selected contact ROWID this returns the list of its phone numbers, with no
        /// names, sorting or filters. A contact without numbers still gets an empty list.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, List<string>> GetPersonWithPhoneNum(int groupId)
        {
            string bexString = string.Empty;
            string cmdPerson = string.Empty;
            if (groupId == -1)
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE 1=1 ";
            }
            else if (groupId == -2)
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE ROWID NOT IN (SELECT member_id FROM ABGroupMembers)";
            }
            else
            {
                cmdPerson = "SELECT ROWID,Last,Middle,First,CompositeNameFallback From ABPerson WHERE ROWID IN (SELECT member_id FROM ABGroupMembers WHERE group_Id = {0})";
            }
            // Only the group template contains {0}. The -1 and -2 templates have no placeholder
            // and come through unchanged.
            cmdPerson = string.Format(cmdPerson, groupId);

            //联系人的电话号码
            string wherecmd = string.Format("( Select * from [abmultivalue] where property = {0})", (int)PropertyTypes.PhoneNumber);
            cmdPerson = string.Format("SELECT A.*,B.Property AS Property,B.Label AS Label,B.Value As Value FROM ({0}) AS A LEFT join {1} AS B ON A.ROWID = B.record_id", cmdPerson, wherecmd);

            var contactsDictionary = new Dictionary<int, List<string>>();

            try
            {
                DataTable table = SQLiteClass.ExecuteSQL(cmdPerson, this.addressBookConn, ref bexString);
                if (table != null && table.Rows.Count > 0)
                {
                    int curRowid = -1;

                    string curValue = string.Empty;

                    foreach (DataRow row in table.Rows)
                    {
                        // Errors are caught for each joined row, so one bad row drops only that
                        // number. The outer catch covers a failed query and returns the dictionary
                        // as filled so far.
                        try
                        {
                            curRowid = Convert.ToInt32(row["ROWID"]);

                            // The key is added before the property checks, so a contact whose only
                            // joined row is the null row still appears with an empty list.
                            if (contactsDictionary.ContainsKey(curRowid) == false)
                            {
                                var list = new List<string>();

                                contactsDictionary.Add(curRowid, list);
                            }

                            if (row["property"] is DBNull || Convert.ToInt32(row["property"]) != (int)PropertyTypes.PhoneNumber)
                            {
                                continue;
                            }

                            if (row["Label"] is DBNull || row["value"] is DBNull)
                            {
                                continue;
                            }

                            curValue = this.GetValue<string>(row["value"], string.Empty);
                            // Numbers are formatted with PhoneNumberFormat(true), and only the
                            // text before the first comma is kept. Example: a formatted
                            // 5551234567,89 is stored as 5551234567.
                            curValue = curValue.PhoneNumberFormat(true);

                            int k = curValue.IndexOf(',');
                            if (k != -1)
                            {
                                curValue = curValue.Substring(0, k);
                            }

                            // Unlike the DataTable overloads, every label is kept and repeated
                            // numbers are not removed; they appear in join order.
                            contactsDictionary[curRowid].Add(curValue);
                        }
                        // ReSharper disable EmptyGeneralCatchClause
                        catch
                        {
                            // ignored
                        }
                        // ReSharper restore EmptyGeneralCatchClause
                    }
                }
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            {
            }
            // ReSharper restore EmptyGeneralCatchClause

            return contactsDictionary;
        }

        // ReSharper disable InconsistentNaming
        private string GetName(string first, string middle, string last, bool orderbyFirstSort)
        // ReSharper restore InconsistentNaming
        {
            // The order follows the sort choice, first middle last or last middle first. Trim
            // removes the space left by an empty outer part, so an empty first name with last name
            // Li gives Li. All parts empty give an empty string, which the callers replace with a
            // fallback name.
            if (string.IsNullOrEmpty(middle))
            {
                if (orderbyFirstSort)
                {
                    return (first + " " + last).Trim();
                }
                return (last + " " + first).Trim();
            }

            if (orderbyFirstSort)
            {
                return (first + " " + middle + " " + last).Trim();
            }
            return (last + " " + middle + " " + first).Trim();
        }
    }
}
