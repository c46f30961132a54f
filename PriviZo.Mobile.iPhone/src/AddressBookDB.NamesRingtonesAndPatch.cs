/*
 * Reads and edits the address book database behind addressBookConn and builds a ringtone list.
 * Contact counts, display names, phone lists and name-field swaps run as SQL through SQLiteClass.
 * Most name lookups join ABPerson to ABMultiValue rows with property 3 and build the display name
 * from First, Middle and Last, in an order set by the isSortByFirst field. GetRingtones combines a
 * fixed list of system entries with custom entries parsed from a plist file downloaded from the
 * phone. The remaining methods check for the pinyin tables and choose a pinyin patch install or
 * uninstall routine from the first character of a version string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PriviZo.SDK.Utility;
using System.IO;
using System.Data.SQLite;
namespace PriviZo.Mobile.iPhone
{
    public sealed partial class AddressBookDB : IDisposable
    {
        #region 根据联系人分组信息获取联系人的数量


        /// <summary>
        /// 根据联系人分组信息获取联系人的数量
        /// </summary>
        /// <param name="groupId">分组ID,分组id为-1时表示获取全部联系人的数量，为-2是表示获取未分组联系人的数量</param>
        /// <returns></returns>
        public int GetContactCountByGroupId(int groupId)
        {
            // Stays 0 when the query returns no row or anything in the try block throws, because
            // the empty catch hides the error.
            int count = 0;
            string err = string.Empty;
            string strSQL = string.Empty;
            // There are three cases: -1 counts every ABPerson row, -2 counts people whose ROWID is
            // absent from ABGroupMembers.member_id, and any other value counts members of that
            // group_Id.
            if (groupId == -1)
            {
                strSQL = @"SELECT Count(*) From ABPerson";
            }
            else if (groupId == -2)
            {
                strSQL = @"SELECT Count(*) From ABPerson";
                strSQL += " WHERE ROWID NOT IN (SELECT member_id FROM ABGroupMembers)";
            }
            else
            {
                strSQL = @"SELECT Count(*) From ABPerson";
                strSQL += " WHERE ROWID IN (SELECT member_id FROM ABGroupMembers WHERE group_Id = " + groupId.ToString() + ")";
            }
            IDataReader result = null;
            try
            {
                // The reader holds the connection until it is closed. Because of this, the finally
                // block closes and disposes it on both the success path and the exception path.
                result = SQLiteClass.ExecuteReader(strSQL, this.addressBookConn, ref err);
                if (result.Read())
                {
                    // Count(*) always produces exactly one row, so a single Read is enough.
                    // GetValue is passed 0 as its fallback.
                    count = this.GetValue<int>(result[0], 0);
                }
            }
            catch { }
            finally
            {
                if (result != null)
                {
                    result.Close();
                    result.Dispose();

                }
            }
            return count;
        }
        #endregion

        #region 1.2根据电话号获取名字

        /// <summary>
        /// 获取电话号码和名字
        /// </summary>
        /// <returns></returns>
        public DataTable GetPhoneNumbers()
        {
            // Because of the inner WHERE on abmultivalue.property, only people with at least one
            // property-3 value appear. A person with several such values appears once per value.
            string sql = "SELECT ROWID,Last,Middle,First,FirstSort,LastSort,abmultivalue.value "
                + "From ABPerson Left Join abmultivalue "
                + "       On abperson.rowid=abmultivalue.record_id "
                + "Where abmultivalue.property=3 "
                + "ORDER BY " + (this.IsOrderbyFirstSort() ? "First" : "Last");
            return this.ExecuteQuery(sql);
        }

        /// <summary>
        /// 获取联系人的列表，key为电话号码，value为姓名
        /// </summary>
        /// <returns>获取联系人的列表，key为电话号码，value为姓名</returns>
        public Dictionary<string, string> GetABPersonNameWithPhoneNum()
        {
            // Passes false for autoFilter, so the keys go through the non-filtering form of the
            // phone number formatter.
            return this.GetABPersonNameWithPhoneNum(false);
        }

        /// <summary>
        /// 获取联系人的列表，key为电话号码，value为姓名
        /// </summary>
        /// <returns>获取联系人的列表，key为电话号码，value为姓名</returns>
        public Dictionary<string, string> GetABPersonNameWithPhoneNum(bool autoFilter)
        {
            // Keys are phone numbers after Common2.PhoneNumberFormat. Values are display names
            // built in the same way as in GetPersonName.
            Dictionary<string, string> dictPerson = new Dictionary<string, string>();
            // This variable first receives the SQL error text through ref. After that it is reused
            // to hold each built display name.
            string result = string.Empty;
            string strSql = @"SELECT A.Last,A.Middle,A.First,B.value From ABPerson A Left Join ABMultiValue B ON A.rowid = B.record_id where B.property = 3";
            DataTable dt = SQLiteClass.ExecuteSQL(strSql, this.addressBookConn, ref result);

            if (dt != null && dt.Rows.Count > 0)
            {
                string phoNum = string.Empty;
                string first = string.Empty;
                string middle = string.Empty;
                string last = string.Empty;
                // The loop walks the rows from last to first. If two rows format to the same
                // number, the ContainsKey check keeps the one that sits later in the table and
                // drops the earlier one.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    phoNum = this.GetValue<string>(dt.Rows[i]["value"], string.Empty);
                    phoNum = Common2.PhoneNumberFormat(phoNum, autoFilter);
                    first = this.GetValue<string>(dt.Rows[i]["first"], string.Empty);
                    middle = this.GetValue<string>(dt.Rows[i]["middle"], string.Empty);
                    last = this.GetValue<string>(dt.Rows[i]["last"], string.Empty);
                    // The middle name gets a leading space only when it is present. Trim then
                    // removes the spaces left by an empty first or last name. For example, first
                    // "Ann", middle "" and last "Lee" give "Ann Lee", while only last "Lee" gives
                    // "Lee". When isSortByFirst is false the order is last, middle, first.
                    if (isSortByFirst)
                    {
                        if (middle != string.Empty)
                        {
                            middle = " " + middle;
                        }
                        result = (first + middle + " " + last).Trim();
                    }
                    else
                    {
                        if (middle != string.Empty)
                        {
                            middle = " " + middle;
                        }
                        result = (last + middle + " " + first).Trim();
                    }
                    // Only the first name seen for a formatted number is stored. Later duplicates
                    // are ignored rather than throwing from Dictionary.Add.
                    if (!dictPerson.ContainsKey(phoNum))
                    {
                        dictPerson.Add(phoNum, result);
                    }
                }
            }
            return dictPerson;
        }

        /// <summary>
        /// 根据联系人Id 获取与之匹配的联系人姓名
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public string GetPersonName(int personId)
        {
            string result = string.Empty;
            string name = string.Empty;
            string err = string.Empty;
            // Selects a single person by ROWID. CompositeNameFallback is fetched so it can be used
            // when both built name parts are empty.
            string strSql = @"SELECT Last,Middle,First,CompositeNameFallback From ABPerson Where ROWID =" + personId.ToString();
            DataTable dtResult = SQLiteClass.ExecuteSQL(strSql, this.addressBookConn, ref err);
            // If no row matches, the method returns an empty string. Unlike the phone-number
            // overloads, it does not fall back to its input.
            if ((dtResult != null) && (dtResult.Rows.Count > 0))
            {
                string first = this.GetValue<string>(dtResult.Rows[0]["first"], string.Empty);
                string middle = this.GetValue<string>(dtResult.Rows[0]["middle"], string.Empty);
                string last = this.GetValue<string>(dtResult.Rows[0]["last"], string.Empty);
                if (isSortByFirst)
                {
                    if (middle != string.Empty)
                    {
                        middle = " " + middle;
                    }
                    name = (first + middle + " " + last).Trim();
                }
                else
                {
                    if (middle != string.Empty)
                    {
                        middle = " " + middle;
                    }
                    name = (last + middle + " " + first).Trim();
                }
                // This fallback applies only when first, middle and last are all empty, so the
                // trimmed result is "".
                if (name == string.Empty)
                {
                    name = this.GetValue<string>(dtResult.Rows[0]["CompositeNameFallback"], string.Empty);
                }
            }
            return name;
        }


        /// <summary>
        /// 根据电话号码查询联系人
        /// </summary>
        /// <param name="phoneNum"></param>
        /// <returns></returns>
        public string GetPersonName(string phoneNum)
        {
            // Non-precise matching is the default, so a shorter query number can match the tail of
            // a longer stored number.
            return this.GetPersonName(phoneNum, false);
        }

        /// <summary>
        /// 根据电话号码查询联系人是否精确匹配
        /// </summary>
        /// <param name="phoneNum">电话号码</param>
        /// <param name="isPrecise">是否精确匹配</param>
        /// <returns>联系人名称</returns>
        public string GetPersonName(string phoneNum, bool isPrecise)
        {
            string result = string.Empty;
            string name = string.Empty;
            string strSql = @"SELECT A.Last,A.Middle,A.First,A.CompositeNameFallback,B.value From ABPerson A Left Join ABMultiValue B ON A.rowid = B.record_id where B.property = 3";
            // The exact pass compares the raw stored value with the raw query. Single quotes are
            // doubled so the text stays one SQL string literal, and a null number is treated as
            // empty.
            DataTable dtResult = SQLiteClass.ExecuteSQL(strSql + " and value = '" + (phoneNum ?? string.Empty).Replace("'", "''") + "'", this.addressBookConn, ref result);
            // Only the first exactly matching row is used. The display name is built in the same
            // way as in the ROWID overload.
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                string first = this.GetValue<string>(dtResult.Rows[0]["first"], string.Empty);
                string middle = this.GetValue<string>(dtResult.Rows[0]["middle"], string.Empty);
                string last = this.GetValue<string>(dtResult.Rows[0]["last"], string.Empty);
                if (isSortByFirst)
                {
                    if (middle != string.Empty)
                    {
                        middle = " " + middle;
                    }
                    name = (first + middle + " " + last).Trim();
                }
                else
                {
                    if (middle != string.Empty)
                    {
                        middle = " " + middle;
                    }
                    name = (last + middle + " " + first).Trim();
                }
                if (name == string.Empty)
                {
                    name = this.GetValue<string>(dtResult.Rows[0]["CompositeNameFallback"], string.Empty);
                }
            }
            else//可能号码为带区号的，模糊匹配一下
            {
                // The fallback reloads every property-3 row without a filter. It then compares
                // formatted values in memory, so formatting differences between the stored and
                // queried numbers can still match.
                dtResult = SQLiteClass.ExecuteSQL(strSql, this.addressBookConn, ref result);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    // From here on, phoneNum holds the formatted form. If nothing matches, this
                    // formatted form is the value returned at the end, not the caller's original
                    // text.
                    phoneNum = Common2.PhoneNumberFormat(phoneNum, true);
                    string tempValue = string.Empty;
                    for (int i = dtResult.Rows.Count - 1; i >= 0; i--)
                    {
                        tempValue = this.GetValue<string>(dtResult.Rows[i]["value"], string.Empty);
                        tempValue = Common2.PhoneNumberFormat(tempValue, true);
                        // In non-precise mode, a stored value longer than the query is cut to its
                        // last query-length characters. For example, with a formatted query of 8
                        // characters and a formatted stored value of 11, only the stored value's
                        // last 8 characters are compared. Precise mode compares the whole
                        // formatted values.
                        if (!isPrecise)
                        {
                            if (phoneNum.Length < tempValue.Length)
                            {
                                tempValue = tempValue.Substring(tempValue.Length - phoneNum.Length, phoneNum.Length);
                            }
                        }
                        // The scan stops at the first match found from the end of the table. If
                        // the built name is empty it uses CompositeNameFallback, and it breaks in
                        // both cases.
                        if (tempValue == phoneNum)
                        {
                            string first = this.GetValue<string>(dtResult.Rows[i]["first"], string.Empty);
                            string middle = this.GetValue<string>(dtResult.Rows[i]["middle"], string.Empty);
                            string last = this.GetValue<string>(dtResult.Rows[i]["last"], string.Empty);
                            if (isSortByFirst)
                            {
                                if (middle != string.Empty)
                                {
                                    middle = " " + middle;
                                }
                                name = (first + middle + " " + last).Trim();
                            }
                            else
                            {
                                if (middle != string.Empty)
                                {
                                    middle = " " + middle;
                                }
                                name = (last + middle + " " + first).Trim();
                            }
                            if (name != string.Empty)
                            {
                                break;
                            }
                            name = this.GetValue<string>(dtResult.Rows[i]["CompositeNameFallback"], string.Empty);
                            break;
                        }
                    }
                }
            }
            // When no name was found, the number itself is returned. That is the raw input if the
            // fuzzy pass found no rows at all, and the formatted input otherwise.
            if (name == string.Empty)
            {
                name = phoneNum;
            }
            return name;
        }

        /// <summary>
        /// 根据联系人电话查询联系人姓名
        /// </summary>
        /// <param name="phoneNum">号码</param>
        /// <returns>联系人姓名</returns>
        public string GetABPersonNameByPhoneNum(string phoneNum)
        {
            string result = string.Empty;
            string strSql = @"SELECT A.Last,A.Middle,A.First,B.value From ABPerson A Left Join ABMultiValue B ON A.rowid = B.record_id where B.property = 3";

            // strSql has no format placeholder, so phoneNum does not affect the query. All
            // property-3 rows are returned and filtered in the loop below.
            DataTable dt = SQLiteClass.ExecuteSQL(string.Format(strSql, phoneNum), this.addressBookConn, ref result);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The query number is formatted with the filtering flag. Each stored value below
                // is formatted with the single-argument overload.
                phoneNum = Common2.PhoneNumberFormat(phoneNum, true);
                string tempValue = string.Empty;
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    tempValue = this.GetValue<string>(dt.Rows[i]["value"], string.Empty);
                    tempValue = Common2.PhoneNumberFormat(tempValue);
                    // Longer stored values are cut to their last query-length characters before
                    // the Contains test. As a result, a stored number matches when its tail
                    // contains the formatted query.
                    if (phoneNum.Length < tempValue.Length)
                    {
                        tempValue = tempValue.Substring(tempValue.Length - phoneNum.Length, phoneNum.Length);
                    }
                    // The method returns directly from the first match found walking backward.
                    // Unlike GetPersonName, it has no CompositeNameFallback step, so a matching
                    // contact with empty name fields yields "".
                    if (tempValue.Contains(phoneNum))
                    {
                        string first = this.GetValue<string>(dt.Rows[i]["first"], string.Empty);
                        string middle = this.GetValue<string>(dt.Rows[i]["middle"], string.Empty);
                        string last = this.GetValue<string>(dt.Rows[i]["last"], string.Empty);
                        if (isSortByFirst)
                        {
                            if (middle != string.Empty)
                            {
                                middle = " " + middle;
                            }
                            return (first + middle + " " + last).Trim();
                        }
                        else
                        {
                            if (middle != string.Empty)
                            {
                                middle = " " + middle;
                            }
                            return (last + middle + " " + first).Trim();
                        }
                    }
                }
            }
            // When nothing matches, the formatted number is returned, because phoneNum was
            // overwritten above.
            return phoneNum;
        }

        #endregion

        #region 按联系人Id获取联系人的电话列表

        /// <summary>
        /// 按联系人Id获取联系人的电话列表
        /// </summary>
        /// <param name="id">联系人ID</param>
        /// <param name="autofilter">是否需要格式化号码</param>
        /// <returns>联系人电话列表</returns>
        public List<string> GetPhoneNumber(int id, bool autofilter)
        {
            List<string> result = new List<string>();
            string err = string.Empty;
            // The id is placed into the query through string.Format. Only property-3 values of
            // that one person are returned.
            string strSql = @"SELECT B.value From ABPerson A Left Join ABMultiValue B ON A.rowid = B.record_id where B.property = 3 and A.ROWID = {0}";
            DataTable dt = SQLiteClass.ExecuteSQL(string.Format(strSql, id), this.addressBookConn, ref err);
            if (dt != null && dt.Rows.Count > 0)
            {
                string strPhoneNum = string.Empty;
                // Rows are read from last to first, so the list order is the reverse of the
                // query's row order.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    strPhoneNum = this.GetValue<string>(dt.Rows[i]["value"], string.Empty);
                    // Formatting is applied only when asked. Otherwise the values are returned
                    // exactly as stored.
                    if (autofilter)
                    {
                        strPhoneNum = Common2.PhoneNumberFormat(strPhoneNum);
                    }
                    result.Add(strPhoneNum);
                }
            }
            return result;
        }

        /// <summary>
        /// 按联系人Id获取联系人的电话列表
        /// </summary>
        /// <param name="id">联系人ID</param>
        /// <returns>联系人电话列表</returns>
        public List<string> GetPhoneNumber(int id)
        {
            // Returns the numbers exactly as stored, without formatting.
            return this.GetPhoneNumber(id, false);
        }
        #endregion

        #region 获取手机铃声
        /// <summary>
        /// 获取手机铃声
        /// </summary>
        /// <returns></returns>
        public DataTable GetRingtones()
        {

            // All four columns are untyped string columns. Key is "system:" or "itunes:" followed
            // by an identifier, Text is the display name, and RingFile is "System" for built-in
            // rows.
            DataTable dt = new DataTable("Ringtones");
            dt.Columns.Add("ID");
            dt.Columns.Add("Key");
            dt.Columns.Add("Text");
            dt.Columns.Add("RingFile");
            //1，默认
            dt.Rows.Add(0, "system:Default", "Default", "System");
            //2，Marimba
            dt.Rows.Add(1, "system:Marimba", "Marimba", "System");
            //3，Alarm
            dt.Rows.Add(2, "system:Alarm", "Alarm", "System");
            //4，Ascending
            dt.Rows.Add(3, "system:Ascending", "Ascending", "System");
            //5，Bark
            dt.Rows.Add(4, "system:Bark", "Bark", "System");
            //6，Bell Tower
            dt.Rows.Add(5, "system:Bell Tower", "Bell Tower", "System");
            //7，Blues
            dt.Rows.Add(6, "system:Blues", "Blues", "System");
            //8，Boing
            dt.Rows.Add(7, "system:Boing", "Boing", "System");
            //9，Crickets
            dt.Rows.Add(8, "system:Crickets", "Crickets", "System");
            //10，Digital
            dt.Rows.Add(9, "system:Digital", "Digital", "System");
            //11，Doorbell
            dt.Rows.Add(10, "system:Doorbell", "Doorbell", "System");
            //12，Duck
            dt.Rows.Add(11, "system:Duck", "Duck", "System");
            //13，Harp
            dt.Rows.Add(12, "system:Harp", "Harp", "System");
            //14，Motorcycle
            dt.Rows.Add(13, "system:Motorcycle", "Motorcycle", "System");
            //15，Old Car Horn
            dt.Rows.Add(14, "system:Old Car Horn", "Old Car Horn", "System");
            //16，Old Phone
            dt.Rows.Add(15, "system:Old Phone", "Old Phone", "System");
            //17，Piano Riff
            dt.Rows.Add(16, "system:Piano Riff", "Piano Riff", "System");
            //18，Pinball
            dt.Rows.Add(17, "system:Pinball", "Pinball", "System");
            //19，Robot
            dt.Rows.Add(18, "system:Robot", "Robot", "System");
            //20，Sci-Fi
            dt.Rows.Add(19, "system:Sci-Fi", "Sci-Fi", "System");
            //21，Sonar
            dt.Rows.Add(20, "system:Sonar", "Sonar", "System");
            //22，Strum
            dt.Rows.Add(21, "system:Strum", "Strum", "System");
            //23，Timba
            dt.Rows.Add(22, "system:Timba", "Timba", "System");
            //24，Time Passing
            dt.Rows.Add(23, "system:Time Passing", "Time Passing", "System");
            //25，Trill
            dt.Rows.Add(24, "system:Trill", "Trill", "System");
            //26，Xylophone
            dt.Rows.Add(25, "system:Xylophone", "Xylophone", "System");

            #region 获取自定义铃声
            // If the download fails, the path is cleared. The list then holds only the fixed
            // system rows with IDs 0 to 25.
            string mstrFileLocal = mstrRingTempDB;//临时下载的Plist文件
            bool Result = iphone.DownFromPhone(iphone.CommonPath.Ringtones_Plist, mstrFileLocal);
            if (!Result)
            {
                mstrFileLocal = string.Empty;//没有这个文件
            }

            if (mstrFileLocal != string.Empty)
            {
                // Custom ringtone IDs continue after the last system one (25) and are assigned with
                // a post-increment as rows are added.
                int ID = 26;
                string Key = "";
                // The reader closes when the using block ends, before the accumulated text is
                // parsed into records.
                using (StreamReader _streamReader = new StreamReader(mstrFileLocal))
                {
                    string mstrTmp;
                    for (mstrTmp = _streamReader.ReadLine(); mstrTmp != null; mstrTmp = _streamReader.ReadLine())
                    {
                        // Each line is trimmed, so indented plist lines are still recognised by
                        // StartsWith("<key>"). Lines that do not start with a key are skipped,
                        // apart from the value lines read right after GUID and Name.
                        mstrTmp = mstrTmp.Replace("\r\n", "").Trim();
                        if (mstrTmp.StartsWith("<key>"))
                        {
                            // Values are packed into one string. A GUID value ends with '\0', a
                            // Name value ends with '\x0001' and closes a record, and any other key
                            // line is kept as text (with string tags removed) and ends with '\0'.
                            // The Ringtones key is skipped.
                            switch (mstrTmp)
                            {
                                case "<key>Ringtones</key>":
                                    continue;
                                case "<key>GUID</key>":
                                    // The value is assumed to sit on the line immediately after
                                    // its key. That line is consumed here so the outer loop does
                                    // not see it.
                                    mstrTmp = _streamReader.ReadLine();
                                    mstrTmp = mstrTmp.Replace("\r\n", "").Trim();
                                    Key += mstrTmp.Replace("<string>", "").Replace("</string>", "") + '\0';
                                    continue;
                                case "<key>Name</key>":
                                    mstrTmp = _streamReader.ReadLine();
                                    mstrTmp = mstrTmp.Replace("\r\n", "").Trim();
                                    Key += mstrTmp.Replace("<string>", "").Replace("</string>", "") + '\x0001';
                                    continue;
                            }
                            Key += mstrTmp.Replace("<string>", "").Replace("</string>", "") + '\0';
                        }
                    }
                }
                // Splitting on '\x0001' gives one segment per Name. For example,
                // "<key>A</key>\0g1\0Bells\x0001" splits into "<key>A</key>\0g1\0Bells" and an
                // empty tail.
                string[] strArray = Key.Split(new char[] { '\x0001' });
                foreach (string str4 in strArray)
                {
                    // A segment splits on '\0' into exactly three parts only when it holds one
                    // other key line, then a GUID, then a Name, in that order. In the example
                    // above this gives ["<key>A</key>", "g1", "Bells"]. Any other layout,
                    // including the empty tail, is skipped.
                    string[] strArray2 = str4.Split(new char[] { '\0' });
                    if (strArray2.Length == 3)
                    {
                        // Part 1 (the GUID) becomes the "itunes:" key, part 2 (the Name) becomes
                        // Text, and part 0 (the preceding key text) becomes RingFile. IDs count up
                        // from 26.
                        dt.Rows.Add(ID++, "itunes:" + strArray2[1], strArray2[2], strArray2[0]);
                    }
                }
            }
            #endregion
            return dt;
        }
        #endregion

        #region 获取单位DB名字列表

        /// <summary>
        /// 根据姓名的参照分类来获取不同的姓名列表
        /// </summary>
        /// <param name="nameFlag">1.选择没有姓氏的记录 2.选择没有名字的记录  3. 选择所有的记录，其他值返回null</param>
        /// <returns>姓名列表</returns>
        public DataTable GetABPersonName(int nameFlag)
        {
            string err = string.Empty;
            string strSql = string.Empty;
            // The three valid values select all people (3), people with a null or empty Last (1),
            // or people with a null or empty First (2).
            if (nameFlag == 3)
            {
                strSql = "SELECT ROWID,Last,First From ABPerson";
            }
            else if (nameFlag == 1)
            {
                strSql = "SELECT ROWID,Last,First From ABPerson where Last is null or Last = ''";
            }
            else if (nameFlag == 2)
            {
                strSql = "SELECT ROWID,Last,First From ABPerson where First is null or First = ''";
            }
            // Any other nameFlag leaves the SQL empty and returns null without querying the
            // database.
            if (strSql == string.Empty)
            {
                return null;
            }
            DataTable dt = SQLiteClass.ExecuteSQL(strSql, this.addressBookConn, ref err);
            return dt;
        }

        #endregion

        #region 交换姓名
        /// <summary>
        /// 姓名交换
        /// </summary>
        /// <param name="ids">联系人Id。为空时则交换所有的联系人的姓名</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool ExChange(params int[] ids)
        {
            string err = string.Empty;
            // In SQL every right-hand side reads the row's old values, so this statement swaps
            // First and Last instead of copying one over the other.
            string strSql = "update [ABPerson] set first=last,last=first";
            // With no ids, or a null array, the update runs over every row. Otherwise it is
            // limited to the given ROWIDs.
            if (ids != null && ids.Length > 0)
            {
                string strTmp = string.Empty;
                foreach (int i in ids)
                {
                    strTmp += i + ",";
                }
                // Removes the trailing comma. For example, ids 3 and 7 build "3,7," and then
                // "3,7", which gives "where RowId in (3,7)".
                strTmp = strTmp.Substring(0, strTmp.Length - 1);
                strSql = string.Format("update [ABPerson] set first=last,last=first where RowId in ({0})", strTmp);
            }
            try
            {
                // The returned value depends only on whether this call throws. The err text is not
                // inspected.
                SQLiteClass.ExecuteNoneQuery(strSql, this.addressBookConn, null, null, ref err);
                return true;
            }
            catch { return false; }
        }
        #endregion

        #region 把名移动到姓

        /// <summary>
        /// 把名移动到姓
        /// </summary>
        /// <returns></returns>
        public bool MoveFirstToLast()
        {
            string err = string.Empty;
            // For rows with no last name, the swap moves first into last and moves the null or
            // empty last into first.
            string strSql = "update [ABPerson] set last = first,first = last where last is null or last = ''";
            try
            {
                SQLiteClass.ExecuteNoneQuery(strSql, this.addressBookConn, null, null, ref err);
                return true;
            }
            catch { return false; }
        }
        #endregion

        #region 把姓移动到名

        /// <summary>
        /// 把姓移动到名
        /// </summary>
        /// <returns></returns>
        public bool MoveLastToFirst()
        {
            string err = string.Empty;
            // This is the mirror of MoveFirstToLast. For rows with no first name, the last name
            // moves into first and the empty value moves into last.
            string strSql = "update [ABPerson] set first = last , last = first where first is null or first = ''";
            try
            {
                SQLiteClass.ExecuteNoneQuery(strSql, this.addressBookConn, null, null, ref err);
                return true;
            }
            catch { return false; }
        }
        #endregion

        #region 检查拼音库是否已安装
        /// <summary>
        /// 检查拼音库是否已安装
        /// </summary>
        /// <param name="version">拼音库的版本（如果存在此表，则返回表中的版本信息）</param>
        /// <returns></returns>
        public bool CheckPinyinVersion(out string version)
        {
            // "0.0.0" is returned when the PinyinVersion table is missing, or when it exists but
            // has no rows.
            version = "0.0.0";
            string err = string.Empty;
            string strSql = "Select * from [sqlite_master] where type = 'table' and name = 'PinyinVersion'";
            if (SQLiteClass.CheckHasData(strSql, this.addressBookConn, ref err))
            {
                strSql = "Select * from [sqlite_master] where type = 'table' and name = 'PinyinVersion'";
                if (SQLiteClass.CheckHasData(strSql, this.addressBookConn, ref err))
                {
                    // The version comes from the first column of the first row. The method returns
                    // true whenever the table exists, even if that table is empty.
                    strSql = "Select * from PinyinVersion";
                    DataTable dt = SQLiteClass.ExecuteSQL(strSql, this.addressBookConn, ref err);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        version = dt.Rows[0][0].ToString();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断库是否已存在
        /// </summary>
        /// <returns>true:已安装；false:未安装</returns>
        public bool IsPatched()
        {
            // Checks only whether the PinyinVersion table exists. Any exception from the check is
            // reported as not patched.
            try
            {
                string err = string.Empty;
                string strSql = "Select * from [sqlite_master] " +
                                 "where type = 'table' and name = 'PinyinVersion'";
                if (SQLiteClass.CheckHasData(strSql, this.addressBookConn, ref err))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 打拼音补丁(通讯录拼音)

        /// <summary>
        /// 根据手机版本安装拼音补丁
        /// </summary>
        /// <param name="iphoneVersion">手机版本</param>
        /// <param name="pyVersion">拼音库版本</param>
        /// <returns></returns>
        public bool Patch_Install(string iphoneVersion, string pyVersion)
        {
            // The routine is chosen by the first character of the trimmed version string. For
            // example, " 3.1.3" goes to the 3.x installer. Null, empty, or any other leading
            // character returns false without changing anything.
            if (!string.IsNullOrEmpty(iphoneVersion))
            {
                iphoneVersion = iphoneVersion.Trim();
                if (iphoneVersion.StartsWith("1"))
                {
                    return SortPatchInstall_For_1_X(pyVersion);
                }
                else if (iphoneVersion.StartsWith("2"))
                {
                    return SortPatchInstall_For_2_X(pyVersion);
                }
                else if (iphoneVersion.StartsWith("3"))
                {
                    return SortPatchInstall_For_3_X(pyVersion);
                }
            }
            return false;
        }

        /// <summary>
        /// 已经打过拼音补丁后调用，卸载拼音补丁
        /// </summary>
        public bool Patch_UnInstall(string iphoneVersion)
        {
            // Uses the same first-character dispatch as Patch_Install. An unrecognised or missing
            // version returns false.
            if (!string.IsNullOrEmpty(iphoneVersion))
            {
                iphoneVersion = iphoneVersion.Trim();
                if (iphoneVersion.StartsWith("1"))
                {

                    return SortPatchUnInstall_For_1_X();
                }
                else if (iphoneVersion.StartsWith("2"))
                {

                    return SortPatchUnInstall_For_2_X();
                }
                else if (iphoneVersion.StartsWith("3"))
                {

                    return SortPatchUnInstall_For_3_X();
                }
            }
            return false;
        }

        #endregion

        #region 打补丁，卸载补丁业务接口

        /// <summary>
        /// 检查本地打拼音数据库补丁是否已经安装     
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public bool CheckDbHasPatched(SQLiteConnection conn)
        {
            try
            {
                string sql = string.Empty;
                string result = string.Empty;
                // Unlike IsPatched, this looks for a table named Pinyin, and on the caller's
                // connection rather than addressBookConn.
                sql = "select * from sqlite_master  where type ='table' and name='Pinyin'";
                DataTable dt = SQLiteClass.ExecuteSQL(sql, conn, ref result);

                // Table names in sqlite_master are unique, so the only match is exactly one row. A
                // null result or any exception counts as not patched.
                if (dt != null && dt.Rows.Count == 1)
                {
                    return true;
                }
                return false;

            }
            catch
            {
                return false;
            }

        }
        #endregion
    }
}
