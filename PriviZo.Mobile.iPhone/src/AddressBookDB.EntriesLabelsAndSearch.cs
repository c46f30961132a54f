/*
 * Reads and writes the contact tables of a SQLite address-book database over the shared
 * addressBookConn connection, or over a connection the caller passes in. Write methods build SQL
 * text by joining values into literals, then report success as true when the final statement
 * affected at least one row. Labels and entry keys are stored once each in ABMultiValueLabel and
 * ABMultiValueEntryKey, and multi-value rows refer to them by ROWID, so writers find or create
 * that row first. The search methods run one or more LIKE or equality queries and merge the
 * matching ABPerson ROWIDs into a list with no duplicates.
 */
using System;
using System.Data.SQLite;
using System.Data;
using System.Collections.Generic;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    public sealed partial class AddressBookDB : IDisposable
    {
		#region 底层的Add Delete Edit SelectByKey

		/// <summary>
		/// 插入多值字段
		/// </summary>
		/// <param name="personId"></param>
		/// <param name="label"></param>
		/// <param name="property"></param>
		/// <param name="dto">这里直接传一个类，省得函数元素个数太多</param>
		/// <returns></returns>
		public int ImportABMultiValueEntry(int personId, string label, PropertyTypes property, AddressDTO dto)
		{
			// GetLabelRowId returns -1 when no ABMultiValueLabel row has this exact value, and
			// that is the signal to create one.
			int labelId = GetLabelRowId(label);
			if (labelId == -1)
			{ 
				// InsertLabel runs its own lookup before inserting, so a label that appeared
				// between the two calls is not inserted twice; it still returns -1 if the insert
				// affects no rows or throws.
				labelId=InsertLabel(label);
			}

			// Only the address parts of dto are passed on, along with the property cast to its
			// integer code; the new row's result from AddABMultiValueEntry is returned unchanged.
			return AddABMultiValueEntry(personId, (int)property, labelId, dto.Street, dto.City, dto.Zip,
				dto.State, dto.CountryCode, dto.Country);
		}

        /// <summary>
        /// 编辑一条联系人记录
        /// </summary>
        /// <param name="rowId">主键</param>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <param name="middle"></param>
        /// <param name="firstPhonetic"></param>
        /// <param name="middlePhonetic"></param>
        /// <param name="lastPhonetic"></param>
        /// <param name="organization"></param>
        /// <param name="department"></param>
        /// <param name="note"></param>
        /// <param name="birthday"></param>
        /// <param name="jobTitle"></param>
        /// <param name="nickName"></param>
        /// <param name="prefix"></param>
        /// <param name="suffix"></param>
        /// <param name="creationDate"></param>
        /// <param name="modificationDate">这个字段不是自动生成的</param>
        /// <param name="compositeNameFallback">编辑时不能不传该值，因为iPhone固件包AB里的轻巧插件会用到</param>
        /// <returns></returns>
        public bool EditABPerson
            (int rowId, string first, string last, string middle
            , string firstPhonetic, string middlePhonetic, string lastPhonetic
            , string organization, string department, string note, string birthday
            , string jobTitle, string nickName, string prefix, string suffix
            , int creationDate, int modificationDate, string compositeNameFallback)
        {

			// Every text field passes through ReplaceSQL before it is placed between single quotes
			// in the UPDATE below.
			first = SQLiteClass.ReplaceSQL(first);
			last = SQLiteClass.ReplaceSQL(last);
			middle = SQLiteClass.ReplaceSQL(middle);

			firstPhonetic = SQLiteClass.ReplaceSQL(firstPhonetic);
			middlePhonetic = SQLiteClass.ReplaceSQL(middlePhonetic);
			lastPhonetic = SQLiteClass.ReplaceSQL(lastPhonetic);
			organization = SQLiteClass.ReplaceSQL(organization);

			department = SQLiteClass.ReplaceSQL(department);
			note = SQLiteClass.ReplaceSQL(note);
			birthday = SQLiteClass.ReplaceSQL(birthday);
			jobTitle = SQLiteClass.ReplaceSQL(jobTitle);

			nickName = SQLiteClass.ReplaceSQL(nickName);
			prefix = SQLiteClass.ReplaceSQL(prefix);
			suffix = SQLiteClass.ReplaceSQL(suffix);
			compositeNameFallback = SQLiteClass.ReplaceSQL(compositeNameFallback);
			
            string err = String.Empty;
            string sql = "UPDATE ABPerson SET ";

            // Each text column follows the same rule: a null or empty value is written as SQL
            // null, not as an empty string, so an edit always overwrites all fifteen text columns,
            // including ones the caller left blank.
            if (!string.IsNullOrEmpty(first))
            {
                sql += " First = '" + first + "',";
            }
            else
            {
                sql += " First = null,";
            }

            if (!string.IsNullOrEmpty(last))
            {
                sql += " Last = '" + last + "',";
            }
            else
            {
                sql += " Last = null,";
            }

            if (!string.IsNullOrEmpty(middle))
            {
                sql += " Middle = '" + middle + "',";
            }
            else
            {
                sql += " Middle = null,";
            }

            if (!string.IsNullOrEmpty(firstPhonetic))
            {
                sql += " FirstPhonetic = '" + firstPhonetic + "',";
            }
            else
            {
                sql += " FirstPhonetic = null,";
            }

            if (!string.IsNullOrEmpty(middlePhonetic))
            {
                sql += " MiddlePhonetic = '" + middlePhonetic + "',";
            }
            else
            {
                sql += " MiddlePhonetic = null,";
            }
            if (!string.IsNullOrEmpty(lastPhonetic))
            {
                sql += " LastPhonetic = '" + lastPhonetic + "',";
            }
            else
            {
                sql += " LastPhonetic = null,";
            }
            if (!string.IsNullOrEmpty(organization))
            {
                sql += " Organization = '" + organization + "',";
            }
            else
            {
                sql += " Organization = null,";
            }

            if (!string.IsNullOrEmpty(department))
            {
                sql += " Department = '" + department + "',";
            }
            else
            {
                sql += " Department = null,";
            }
            if (!string.IsNullOrEmpty(note))
            {
                sql += " Note = '" + note + "',";
            }
            else
            {
                sql += " Note = null,";
            }
            if (!string.IsNullOrEmpty(birthday))
            {
                sql += " Birthday = '" + birthday + "',";
            }
            else
            {
                sql += " Birthday = null,";
            }

            if (!string.IsNullOrEmpty(jobTitle))
            {
                sql += " JobTitle = '" + jobTitle + "',";
            }
            else
            {
                sql += " JobTitle = null,";
            }
            if (!string.IsNullOrEmpty(nickName))
            {
                sql += " NickName = '" + nickName + "',";
            }
            else
            {
                sql += " NickName = null,";
            }
            if (!string.IsNullOrEmpty(prefix))
            {
                sql += " Prefix = '" + prefix + "',";
            }
            else
            {
                sql += " Prefix = null,";
            }


            if (!string.IsNullOrEmpty(suffix))
            {
                sql += " Suffix = '" + suffix + "',";
            }
            else
            {
                sql += " Suffix = null,";
            }

            if (!string.IsNullOrEmpty(compositeNameFallback))
            {
                sql += " compositeNameFallback = '" + compositeNameFallback + "',";
            }
            else
            {
                sql += " compositeNameFallback = null,";
            }

            // The two dates are written as bare integers in every case, with no null branch;
            // ModificationDate is the last assignment and carries no trailing comma.
            sql += " CreationDate = " + creationDate + ",";
            sql += " ModificationDate = " + modificationDate;

            if (sql.EndsWith(","))
            {
                sql.TrimEnd(new char[] { ',' });
            }

            // rowId selects exactly one ABPerson row; if none has that ROWID, the count is 0 and
            // the method returns false.
            sql += " WHERE ROWID =" + rowId;

            // The err text filled in by ExecuteNoneQuery is not examined; only the affected-row
            // count decides the result.
            int count = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref err);

            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 编辑多值字段
        /// </summary>
        /// <param name="UID"></param>
        /// <param name="property">更改属性只需把旧记录删除，再重新插入就可以了</param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool EditABMultiValue(int UID, int property, int label, string value)
        {
			// Only label and value are updated; the property argument is never written to
			// ABMultiValue and serves only to choose whether ABPhoneLastFour is touched.
			value = SQLiteClass.ReplaceSQL(value);
			string err = String.Empty;

            string sql = "UPDATE ABMultiValue ";
            // label is the ROWID of an ABMultiValueLabel row, not its text, so callers resolve the
            // text through InsertLabel or GetLabelRowId first.
            sql += "SET label = " + label + ",";
            sql += " value = '" + value + "'";
            sql += " WHERE UID = " + UID;

            int count = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref err);

			// keep ABPhoneLastFour in step when property is 3
			if (property == 3)
			{
				// Values of 4 characters or fewer are stored whole; longer ones keep their last 4.
				// For example, "13800138000" (11 chars) gives Substring(7, 4) = "8000", and
				// "12345" gives "2345". The value used is the one returned by ReplaceSQL.
				string phoneLastFourStr = value.Length < 5 ? value : value.Substring(value.Length - 4, 4);
				string phoneLastFourErr = string.Empty;
				string phoneLastFourSql = "UPDATE ABPhoneLastFour";
				phoneLastFourSql += " SET value ='" + phoneLastFourStr + "'";
				phoneLastFourSql += " WHERE multivalue_id = " + UID;
				// The row count of this second UPDATE is ignored, and the method's result depends
				// only on the ABMultiValue update above.
				SQLiteClass.ExecuteNoneQuery(phoneLastFourSql, addressBookConn, null, null, ref phoneLastFourErr);
			}

            // true means the ABMultiValue row with this UID existed and was updated.
            if (count > 0)
            {
                return true;
            }
            else
            {

                return false;
            }

        }

        public bool EditABMultiValueEntry(int UID, string keyLabel, string value)
        {
			value = SQLiteClass.ReplaceSQL(value);
            string err = String.Empty;

			// The key is looked up by its stored text, and a missing key is added first.
			int keyRowId = AddABMultiValueEntryKey(keyLabel);
            // The UPDATE and the INSERT fallback together make an upsert keyed by (parent_id,
            // key): an existing entry is overwritten, and a missing one is created.
            string sql = "UPDATE ABMultiValueEntry ";
            
            sql += " SET value = '" + value + "'";
            sql += " WHERE parent_id = " + UID;
			sql += " AND key = " + keyRowId;

			// Zero affected rows is taken to mean that the entry does not exist yet, not that the
			// update failed.
			if (ExecuteNonQuery(sql) <= 0)
			{ 
				// The INSERT gives no column list, so it depends on ABMultiValueEntry having
				// exactly three columns in the order parent_id, key, value.
				string insertSql = "Insert into ABMultiValueEntry Values(" + UID + "," + keyRowId + ",'" + value + "')";
				if (ExecuteNonQuery(insertSql) <=0)
				{ 
					return false;
				}
				return true;
			}
			// Reached when the UPDATE matched at least one row; in that case no insert is
			// attempted.
			return true;
        }

        /// <summary>
        /// 删除联系人
        /// </summary>
        /// <param name="rowId"></param>
        /// <returns></returns>
        public bool DeleteABPerson(int rowId)
        {
            // Uses the shared addressBookConn; the overload below lets a caller run the same
            // deletes on another connection.
            return DeleteABPerson(rowId, addressBookConn);
        }

        public bool DeleteABPerson(int rowId, SQLiteConnection conn)
        {
            string err = String.Empty;

            // Entries go first because this subquery finds them through their ABMultiValue parents
            // with property 5; once those parents are deleted, the entries can no longer be found.
            string sql = "DELETE FROM ABMultiValueEntry WHERE parent_id IN (SELECT UID FROM ABMultiValue WHERE record_id = " + rowId + " AND property =5)";
            SQLiteClass.ExecuteNoneQuery(sql, conn, null, null, ref err);

            // Removes every multi-value row of the person, whatever its property, including the
            // property-5 parents whose entries were just cleared.
            sql = "DELETE FROM ABMultiValue WHERE record_id = " + rowId;
            SQLiteClass.ExecuteNoneQuery(sql, conn, null, null, ref err);

            // Only this last statement decides the result, so failures in the two earlier deletes
            // are not reported.
            sql = "DELETE FROM ABPerson WHERE ROWID = " + rowId;
            int count = SQLiteClass.ExecuteNoneQuery(sql, conn, null, null, ref err);

            // false when no ABPerson row had this ROWID, even if orphaned multi-value rows were
            // deleted above.
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DeleteABPerson(List<int> rowIds)
        {
            return DeleteABPerson(rowIds, addressBookConn);
        }

        public bool DeleteABPerson(List<int> rowIds, SQLiteConnection conn)
        {
            string err = String.Empty;
            // A null or empty list skips the database entirely and returns false.
            if (rowIds != null && rowIds.Count > 0)
            { 
                string rowsString = String.Empty;
                // Builds a comma-joined ID list. For example, [4, 7] gives "4,7," here, then "4,7"
                // after TrimEnd, then " (4,7) " for use with IN.
                foreach (int eachRowID in rowIds)
                {
                    rowsString += eachRowID.ToString() + ",";
                }

                rowsString = rowsString.TrimEnd(new char[] { ',' });
                rowsString = " (" + rowsString + ") ";

                // Same three-step order as the single-row overload: property-5 entries, then all
                // multi-value rows, then the persons.
                string sql = "DELETE FROM ABMultiValueEntry WHERE parent_id IN (SELECT UID FROM ABMultiValue WHERE record_id in " + rowsString + " AND property =5)";
                SQLiteClass.ExecuteNoneQuery(sql, conn, null, null, ref err);

                sql = "DELETE FROM ABMultiValue WHERE record_id in " + rowsString;
                SQLiteClass.ExecuteNoneQuery(sql, conn, null, null, ref err);

                sql = "DELETE FROM ABPerson WHERE ROWID in " + rowsString;
                int count = SQLiteClass.ExecuteNoneQuery(sql, conn, null, null, ref err);

                if (count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Reached only for a null or empty list.
            return false;
        }

        /// <summary>
        /// 删除联系人详细信息
        /// </summary>
        /// <param name="UID">主键</param>
        /// <returns></returns>
        public bool DeleteABMultiValue(int UID)
        {
            string err = String.Empty;
            // Only the ABMultiValue row is deleted; any ABMultiValueEntry rows whose parent_id
            // equals this UID stay in place.
            string sql = "DELETE FROM ABMultiValue WHERE UID = " + UID;
            int count = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref err);
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Label
        /// <summary>
        /// 标签
        /// </summary>
        /// <returns></returns>
        public DataTable GetLabel()
        {
            string err = String.Empty;
            // Column types are fixed before reading: rowid is int, while value and displayText are
            // strings.
            DataTable dt = new DataTable();
            string sql = "SELECT ROWID,value from ABMultiValueLabel";
            IDataReader reader = ExecuteReader(sql);
            // The rowid is read as a string and assigned to an int column, so the DataTable
            // converts it when the row is set.
            dt.Columns.Add("rowid", typeof(int));
            dt.Columns.Add("value", typeof(string));
            dt.Columns.Add("displayText", typeof(string));

			// Any exception while reading ends the loop quietly, and the rows added so far are
			// returned; the reader is always closed and disposed.
			try
			{
				while (reader.Read())
				{
					DataRow dr = dt.NewRow();
					// displayText is the stored value run through LabelToTextMapping, so built-in
					// labels show their mapped text and custom labels show unchanged.
					dr["rowid"] = reader[0].ToString();					
					dr["value"] = reader[1].ToString();
					dr["displayText"] = LabelToTextMapping(reader[1].ToString());
					dt.Rows.Add(dr);
				}
			}
			catch
			{ 
			}
			finally
			{
				reader.Close();
				reader.Dispose();
            }
            return dt;
        }

        /// <summary>
        /// 取得自定义标签
        /// </summary>
        /// <returns></returns>
        public List<string> GetCustomLabel()
        {
            List<string> customLabel = new List<string>();
            // In LIKE, "_" matches any one character and "%" any run, so this drops every value
            // whose 2nd to 4th characters are "$!<". That covers all the built-in forms such as
            // "_$!<Home>!$_" and keeps user-defined labels.
            string sql = "SELECT value from ABMultiValueLabel where value not like '_$!<%'";
            IDataReader reader = ExecuteReader(sql);
            try
			{
				while (reader.Read())
				{
					customLabel.Add(reader[0].ToString());					
				}
			}
			catch
			{ 
			}
			finally
			{
				reader.Close();
				reader.Dispose();
            }
            return customLabel;
        }

        /// <summary>
        /// 返回该标签的主键
        /// 如果不存在则创建一个，
        /// 如果出现异常则返回-1
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int InsertLabel(string name)
        {
            // Stays -1 if the lookup, the insert or the re-select fails; exceptions are swallowed,
            // so the caller only sees -1.
            int rowId = -1;
            try
            {
				name = SQLiteClass.ReplaceSQL(name);
                string sql = "select rowid from ABMultiValueLabel where value = '" + name + "'";
                // Looks up an existing label first so the same text is never stored twice by this
                // method.
                rowId = ExecuteAndGetId(sql);
                if (rowId == -1)
                {
                    // The INSERT gives no column list, so it depends on ABMultiValueLabel having
                    // the value as its only column; the new ROWID is then fetched by a second
                    // lookup.
                    sql = "Insert into ABMultiValueLabel Values('" + name + "')";
                    if (ExecuteNonQuery(sql) > 0)
                    {
                        // Runs only when the insert reported an affected row.
                        sql = "select rowid from ABMultiValueLabel where value = '" + name + "'";
                        rowId = ExecuteAndGetId(sql);
                    }
                }
            }
            catch
            {
            }
            return rowId;
        }

        public bool DeleteLabel(string name)
        {
            try
            {
                // A name changes under TextToLabelMapping only if it is one of the mapped display
                // texts or the empty string, and such names are refused. A stored form like
                // "_$!<Home>!$_" maps to itself and passes this check.
                if (name != TextToLabelMapping(name))
                {
                    //如果以系统的标签名操作的话
                    //返回false 
                    return false;
                }

				// The check above uses the name before ReplaceSQL, and the delete uses it after.
				name = SQLiteClass.ReplaceSQL(name);
                string sql = "Delete From ABMultiValueLabel Where value = '" + name + "'";
                int result = ExecuteNonQuery(sql);
                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            
        }

        /// <summary>
        /// serch label'rowid by label's name
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        private int GetLabelRowId(string label)
        {
            // Doubles each single quote so the label can sit inside a SQL string literal; label
            // must not be null, since Replace is called on it.
            label = label.Replace("'", "''");
            string sql = "Select rowid from ABMultiValueLabel where value = '" + label + "'";
            return ExecuteAndGetId(sql);
        }

        private string GetLabelValue(int labelRowId)
        {

            return GetLabelValue(labelRowId, addressBookConn);
        }

        private string GetLabelValue(int labelRowId, SQLiteConnection conn)
        {
            // Empty string is the result when no row has this ROWID; LabelToTextMapping(int) then
            // maps "" to the same text as "_$!<Other>!$_".
            string returnValue = string.Empty;

            // Unlike GetEntryKeyValue, this overload takes the connection to query from the
            // caller.
            DataTable dt = ExecuteQuery("Select value from ABMultiValueLabel where ROWID = " + labelRowId, conn);
            if (dt != null && dt.Rows.Count > 0)
            {
                returnValue = dt.Rows[0][0].ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// 数据库中的Label和显示在界面上的文本进行映射
        /// </summary>
        /// <param name="labelValue">该值为ABMultiValueLabel表中的Value值</param>
        /// <returns>界面显示所需要的文本</returns>
        public string LabelToTextMapping(string labelValue)
        {          
            // Values not listed in the switch, such as custom labels, are returned unchanged.
            string text = labelValue;

            // Matching is exact and case-sensitive on the stored form, such as "_$!<Work>!$_".
            switch (labelValue)
            {
                case "_$!<HomePage>!$_":
                    text = "个人主页";
                    break;
                case "_$!<Home>!$_":
                    text = "家庭";
                    break;
                case "_$!<Mobile>!$_":
                    text = "移动电话";
                    break;
                case "_$!<Work>!$_":
                    text = "工作";
                    break;
                case "_$!<Main>!$_":
                    text = "主要的";
                    break;
                case "_$!<HomeFAX>!$_":
                    text = "家庭传真";
                    break;
                case "_$!<WorkFAX>!$_":
                    text = "工作传真";
                    break;
                case "_$!<Pager>!$_":
                    text = "主页";
                    break;
                // An empty stored value is shown the same way as "_$!<Other>!$_".
                case "":
                case "_$!<Other>!$_":
                    text = "其他";
                    break;
                case "_$!<Anniversary>!$_":
                    text = "纪念日";
                    break;
            }
            return text;

        }

        /// <summary>
        /// 数据库中的LabelID和显示在界面上的文本进行映射
        /// </summary>
        /// <param name="label">该值为ABMultiValueLabel表中的ROWID值</param>
        /// <returns>界面显示所需要的文本</returns>
        public string LabelToTextMapping(int label)
        { 
            // Resolves the ROWID to its stored text first; an unknown ROWID yields "" and so maps
            // to the same text as the Other label.
            string labelValue = GetLabelValue(label);
            string text = labelValue;

            switch (labelValue)
            {
                case "_$!<HomePage>!$_":
                    text = "个人主页";
                    break;
                case "_$!<Home>!$_":
                    text = "家庭";
                    break;
                case "_$!<Mobile>!$_":
                    text = "移动电话";
                    break;
                case "_$!<Work>!$_":
                    text = "工作";
                    break;
                case "_$!<Main>!$_":
                    text = "主要的";
                    break;
                case "_$!<HomeFAX>!$_":
                    text = "家庭传真";
                    break;
                case "_$!<WorkFAX>!$_":
                    text = "工作传真";
                    break;
                case "_$!<Pager>!$_":
                    text = "主页";
                    break;
                case "":
                case "_$!<Other>!$_":
                    text = "其他";
                    break;
                case "_$!<Anniversary>!$_":
                    text = "纪念日";
                    break;
            }
            return text;
        }

        /// <summary>
        /// 界面上的文本和数据库中的Label进行映射，传入中文返回数据库中的Label
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string TextToLabelMapping(string text)
        {
            // Inverse of LabelToTextMapping: each of the ten display texts maps back to its stored
            // form, and any other text is returned as given.
            string labelText = text;

            switch (text)
            {
                case "个人主页":
                    labelText = "_$!<HomePage>!$_";
                    break;
                case "家庭":
                    labelText = "_$!<Home>!$_";
                    break;
                case "移动电话":
                    labelText = "_$!<Mobile>!$_";
                    break;
                case "工作":
                    labelText = "_$!<Work>!$_";
                    break;
                case "主要的":
                    labelText = "_$!<Main>!$_";
                    break;
                case "家庭传真":
                    labelText = "_$!<HomeFAX>!$_";
                    break;
                case "工作传真":
                    labelText = "_$!<WorkFAX>!$_";
                    break;
                // This display text maps to the Pager label, which is separate from the HomePage
                // label mapped above.
                case "主页":
                    labelText = "_$!<Pager>!$_";
                    break;
                // "" maps to the Other label, so LabelToTextMapping of "" followed by this method
                // returns "_$!<Other>!$_" rather than "".
                case "":
                case "其他":
                    labelText = "_$!<Other>!$_";
                    break;
                case "纪念日":
                    labelText = "_$!<Anniversary>!$_";
                    break;
            }
            return labelText;
        }
        #endregion

        #region 详细信息关键字EntryKey
        /// <summary>
        ///当存在时返回该关键字的主键，当关键字不存在时添加一个关键字，然后再返回，
        ///如果出现异常，则返回-1
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int AddABMultiValueEntryKey(string value)
        {
            // Same find-or-insert pattern as InsertLabel, but with no try/catch, so a database
            // exception reaches the caller instead of becoming -1.
            int rowId = -1;
			value = SQLiteClass.ReplaceSQL(value);
            string sql = "Select ROWID From ABMultiValueEntryKey Where value = '" + value + "'";
            // -1 from the lookup means that no key with this exact text exists yet.
            rowId = ExecuteAndGetId(sql);
            if (rowId == -1)
            {
                // The INSERT gives no column list, so it depends on ABMultiValueEntryKey having
                // the value as its only column.
                sql = "Insert into ABMultiValueEntryKey Values('" + value + "')";
                if (ExecuteNonQuery(sql) > 0)
                {
                    sql = "Select ROWID From ABMultiValueEntryKey Where value = '" + value + "'";
                    rowId = ExecuteAndGetId(sql);
                }
            }
            return rowId;
        }

        /// <summary>
        /// get EntryKeyRowId by EntryKey's Label
        /// </summary>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        private int GetEntryKeyRowId(string keyValue)
        { 
            // Quote doubling as in GetLabelRowId; this lookup never inserts a missing key, and
            // keyValue must not be null.
            keyValue = keyValue.Replace("'","''");
            string sql = "Select rowid from ABMultiValueEntryKey where value = '" + keyValue + "'";
            return ExecuteAndGetId(sql);
        }

        private string GetEntryKeyValue(int keyRowId)
        {
            // Returns "" when no ABMultiValueEntryKey row has this ROWID, and the connection is
            // chosen inside ExecuteQuery.
            string returnValue = string.Empty;

            DataTable dt = ExecuteQuery("Select value from ABMultiValueEntryKey where ROWID = " + keyRowId);
            if (dt != null && dt.Rows.Count > 0)
            { 
                returnValue = dt.Rows[0][0].ToString();
            }
            return returnValue;
        }

        #endregion

        private DataTable GetPropertyEntry(int profileId)
        {
            string errMsgEntry = string.Empty;
            // Returns every column of the entries whose parent_id equals profileId, which is the
            // UID of an ABMultiValue row; the error text is not examined.
            string sqlEntry = "SELECT * FROM ABMultiValueEntry WHERE parent_id = " + profileId;

            DataTable dtEntry = SQLiteClass.ExecuteSQL(sqlEntry, addressBookConn, ref errMsgEntry);

            return dtEntry;
        }
        #endregion


		/// <summary>
		/// 根据关键字搜到符合要求的联系人的ID
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public List<int> SearchPerson(string key)
		{
			// One key is tried against four sources, and the IDs are added in the order first
			// found. In SQLite, LIKE ignores ASCII case, and a % or _ inside key works as a
			// wildcard. An empty key gives '%%', which matches any non-null column.
			key = SQLiteClass.ReplaceSQL(key);
			List<int> iDs = new List<int>();
			string errMsgEntry = string.Empty;
			// Matches the key anywhere in nine ABPerson text columns, with the columns combined by
			// OR.
			string sqlEntry = @"select ROWID as ID FROM [ABPerson] WHERE 
						First like '%{0}%' OR
						Last like '%{0}%' OR
						Middle like '%{0}%' OR
						Organization like '%{0}%' OR
						Department like '%{0}%' OR
						Note like '%{0}%' OR
						JobTitle like '%{0}%' OR
						Nickname like '%{0}%' OR
						CompositeNameFallback like '%{0}%';";
			DataTable dtEntry = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, key), addressBookConn, ref errMsgEntry);

			int id;

			// Rows whose ID comes back as -1 are skipped, and Contains keeps each person at most
			// once across all four queries.
			if (dtEntry != null && dtEntry.Rows.Count > 0)
			{
				foreach (DataRow dr in dtEntry.Rows)
				{
					// GetValue is given -1 as its fallback, so an ID that cannot be read becomes
					// -1 and is skipped by the check below.
					id = this.GetValue<int>(dr["ID"], -1);
					if (id != -1 && !iDs.Contains(id))
					{
						iDs.Add(id);
					}
				}
			}

			//根据分组名称搜索
			sqlEntry = @"select A.ROWID as ID from [abperson] as A left join 
					(Select * from [abgroup] as B left join 
						(select * from [abgroupmembers]) as C on 
						B.rowid = C.group_id) as D on A.rowid = D.member_id WHERE
						D.name like '%{0}%';";
			// Group-name matches: the WHERE on D.name drops people with no group, so only members
			// of a group whose name contains the key are returned.
			dtEntry = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, key), addressBookConn, ref errMsgEntry);

			if (dtEntry != null && dtEntry.Rows.Count > 0)
			{
				foreach (DataRow dr in dtEntry.Rows)
				{
					id = this.GetValue<int>(dr["ID"], -1);
					if (id != -1 && !iDs.Contains(id))
					{
						iDs.Add(id);
					}
				}
			}

			//根据关键字在ABMultiValue中搜索
			sqlEntry = @"select E.ROWID as ID from [abperson] AS E left join
					(select * from [abMultiValue]) as F on 
					 E.ROWID = F.record_id WHERE
					 F.value like '%{0}%';";
			// Matches the key against the value of any multi-value row of the person, whatever its
			// property.
			dtEntry = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, key), addressBookConn, ref errMsgEntry);

			if (dtEntry != null && dtEntry.Rows.Count > 0)
			{
				foreach (DataRow dr in dtEntry.Rows)
				{
					id = this.GetValue<int>(dr["ID"], -1);
					if (id != -1 && !iDs.Contains(id))
					{
						iDs.Add(id);
					}
				}
			}

			//根据关键字在ABMultiValue.ABMultiValueEntry中搜索
			sqlEntry = @"select ROWID as ID from [abperson] left join
					(select * from [abMultiValue] as H left join
						[abMultiValueEntry] AS I on
						H.ROWID = I.parent_id WHERE
						I.value like '%{0}%') as J on 
					 ROWID = J.record_id where J.Property = 5;";
			// Matches the key in the entry values of property-5 multi-value rows; the filter on
			// J.Property removes people with no such match.
			dtEntry = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, key), addressBookConn, ref errMsgEntry);

			if (dtEntry != null && dtEntry.Rows.Count > 0)
			{
				foreach (DataRow dr in dtEntry.Rows)
				{
					id = this.GetValue<int>(dr["ID"], -1);
					if (id != -1 && !iDs.Contains(id))
					{
						iDs.Add(id);
					}
				}
			}

			// IDs are in first-found order: direct columns, then groups, then multi-value rows,
			// then entries.
			return iDs;
		}

		/// <summary>
		/// 根据各种关键字搜到符合要求的联系人的ID
		/// </summary>
		/// <returns></returns>
		public List<int> SearchPerson(string groupKey, string nameKey, string numberKey, string mailKey, string homepageKey, string addressKey)
		{
			// Each non-empty key adds its own matches, and the results are joined as a union, not
			// an intersection. For example, nameKey "Li" with mailKey "@x" returns people matching
			// either one. If every key is empty, no query runs and the list is empty.
			groupKey = SQLiteClass.ReplaceSQL(groupKey);
			nameKey = SQLiteClass.ReplaceSQL(nameKey);
			numberKey = SQLiteClass.ReplaceSQL(numberKey);
			mailKey = SQLiteClass.ReplaceSQL(mailKey);
			homepageKey = SQLiteClass.ReplaceSQL(homepageKey);
			addressKey = SQLiteClass.ReplaceSQL(addressKey);

			// A single list is shared by all six searches, so an ID found by an earlier key is not
			// added again.
			List<int> iDs = new List<int>();
			string errMsgEntry = string.Empty;
			string sqlEntry = string.Empty;
			//根据分组名称搜索
			if (!string.IsNullOrEmpty(groupKey))
			{
				// Same group-name join as the single-key search.
				sqlEntry = @"select A.ROWID as ID from [abperson] as A left join 
					(Select * from [abgroup] as B left join 
						(select * from [abgroupmembers]) as C on 
						B.rowid = C.group_id) as D on A.rowid = D.member_id WHERE
						D.name like '%{0}%';";
				DataTable dtEntry1 = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, groupKey), addressBookConn, ref errMsgEntry);

				if (dtEntry1 != null && dtEntry1.Rows.Count > 0)
				{
					int id;
					foreach (DataRow dr in dtEntry1.Rows)
					{
						id = this.GetValue<int>(dr["ID"], -1);
						if (id != -1 && !iDs.Contains(id))
						{
							iDs.Add(id);
						}
					}
				}
			}

			//根据姓名搜索
			if (!string.IsNullOrEmpty(nameKey))
			{
				// Name search covers only First, Last, Middle, Nickname and CompositeNameFallback,
				// a narrower set than the single-key search.
				sqlEntry = @"select ROWID as ID FROM [ABPerson] WHERE 
						First like '%{0}%' OR
						Last like '%{0}%' OR
						Middle like '%{0}%' OR						
						Nickname like '%{0}%' OR
						CompositeNameFallback like '%{0}%';";
				DataTable dtEntry1 = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, nameKey), addressBookConn, ref errMsgEntry);
				if (dtEntry1 != null && dtEntry1.Rows.Count > 0)
				{
					int id;
					foreach (DataRow dr in dtEntry1.Rows)
					{
						id = this.GetValue<int>(dr["ID"], -1);
						if (id != -1 && !iDs.Contains(id))
						{
							iDs.Add(id);
						}
					}
				}
				
			}

			//根据电话号码搜索
			if (!string.IsNullOrEmpty(numberKey))
			{
				// Restricted to multi-value rows with property 3; the mail and homepage blocks
				// below use the same query with property 4 and property 22.
				sqlEntry = @"select E.ROWID as ID from [abperson] AS E left join
					(select * from [abMultiValue] where property = 3) as F on 
					 E.ROWID = F.record_id WHERE
					 F.value like '%{0}%';";
				DataTable dtEntry1 = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, numberKey), addressBookConn, ref errMsgEntry);
				if (dtEntry1 != null && dtEntry1.Rows.Count > 0)
				{
					int id;
					foreach (DataRow dr in dtEntry1.Rows)
					{
						id = this.GetValue<int>(dr["ID"], -1);
						if (id != -1 && !iDs.Contains(id))
						{
							iDs.Add(id);
						}
					}
				}
				
			}

			//根据Mail搜索
			if (!string.IsNullOrEmpty(mailKey))
			{
				sqlEntry = @"select E.ROWID as ID from [abperson] AS E left join
					(select * from [abMultiValue] where property = 4) as F on 
					 E.ROWID = F.record_id WHERE
					 F.value like '%{0}%';";
				DataTable dtEntry1 = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, mailKey), addressBookConn, ref errMsgEntry);
				if (dtEntry1 != null && dtEntry1.Rows.Count > 0)
				{
					int id;
					foreach (DataRow dr in dtEntry1.Rows)
					{
						id = this.GetValue<int>(dr["ID"], -1);
						if (id != -1 && !iDs.Contains(id))
						{
							iDs.Add(id);
						}
					}
				}
				
			}

			//根据个人主页搜索
			if (!string.IsNullOrEmpty(homepageKey))
			{
				sqlEntry = @"select E.ROWID as ID from [abperson] AS E left join
					(select * from [abMultiValue] where property = 22) as F on 
					 E.ROWID = F.record_id WHERE
					 F.value like '%{0}%';";
				DataTable dtEntry1 = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, homepageKey), addressBookConn, ref errMsgEntry);
				if (dtEntry1 != null && dtEntry1.Rows.Count > 0)
				{
					int id;
					foreach (DataRow dr in dtEntry1.Rows)
					{
						id = this.GetValue<int>(dr["ID"], -1);
						if (id != -1 && !iDs.Contains(id))
						{
							iDs.Add(id);
						}
					}
				}
				
			}

			//根据地址城市搜索
			if (!string.IsNullOrEmpty(addressKey))
			{
				// Same property-5 entry query as the single-key search; the code's comment names
				// it a search by address city, but it matches any entry value.
				sqlEntry = @"select ROWID as ID from [abperson] left join
					(select * from [abMultiValue] as H left join
						[abMultiValueEntry] AS I on
						H.ROWID = I.parent_id WHERE
						I.value like '%{0}%') as J on 
					 ROWID = J.record_id where J.Property = 5;";
				DataTable dtEntry1 = SQLiteClass.ExecuteSQL(string.Format(sqlEntry, addressKey), addressBookConn, ref errMsgEntry);
				if (dtEntry1 != null && dtEntry1.Rows.Count > 0)
				{
					int id;
					foreach (DataRow dr in dtEntry1.Rows)
					{
						id = this.GetValue<int>(dr["ID"], -1);
						if (id != -1 && !iDs.Contains(id))
						{
							iDs.Add(id);
						}
					}
				}
				
			}

		

			// Order is group, name, number, mail, homepage, then address matches, with each ID at
			// most once.
			return iDs;
		}

		/// <summary>
        /// 根据人名搜到符合要求的联系人的ID
        /// </summary>
        /// <param name="first"></param>
        /// <param name="middle"></param>
        /// <param name="last"></param>
        /// <returns></returns>
        public List<int> SreachPerson(string first,string middle,string last)
        { 
            // Exact-name lookup on the shared connection.
            return SreachPerson(first,middle,last, addressBookConn);
        }


        public List<int> SreachPerson(string first, string middle, string last, SQLiteConnection conn)
        {
			// Each part becomes a SQL condition: a null or empty part becomes "is null", and any
			// other becomes an exact "= '…'" comparison, so a column holding an empty string never
			// matches an empty argument.
			first = SQLiteClass.ReplaceSQL(first);
			middle = SQLiteClass.ReplaceSQL(middle);
			last = SQLiteClass.ReplaceSQL(last);
			if (string.IsNullOrEmpty(first))
            {
                first = "is null";
            }
            else
            { 
                first = "= '"+first+"'";
            }
            if(string.IsNullOrEmpty(middle))
            { 
                middle = "is null";
            }
            else
            {
                middle = "= '" + middle + "'";
            }
            if(string.IsNullOrEmpty(last))
            { 
                last = "is null";
            }
            else
            {
                last = "= '" + last + "'";
            }
            List<int> iDs = new List<int>();
            string errMsgEntry = string.Empty;
            string sqlEntry = string.Empty;

			// Placeholders are filled as {0}=first, {1}=last, {2}=middle. For example, ("Ann", "",
			// "Lee") gives "where first = 'Ann' and last = 'Lee' and middle is null".
			sqlEntry = @"select ROWID as ID from [abperson] WHERE first {0} and last {1} and middle {2};";
			// All three parts must match, so this returns only people whose full name is exactly
			// as given.
			DataTable dtEntry = SQLiteClass.ExecuteSQL(string.Format(sqlEntry,first,last,middle), conn, ref errMsgEntry);

			if (dtEntry != null && dtEntry.Rows.Count > 0)
			{
				int id;
				foreach (DataRow dr in dtEntry.Rows)
				{
					id = this.GetValue<int>(dr["ID"], -1);
					if (id != -1 && !iDs.Contains(id))
					{
						iDs.Add(id);
					}
				}
			}

            return iDs;
        }


        /// <summary>
        /// 创建数据文件
        /// </summary>
        /// <param name="path"></param>
		/// <param name="iphoneVersion"></param>
        /// <returns>是否创建成功</returns>
        public bool CreateAddressBoodDBFile(string path, string iphoneVersion)
        {
            try
            {
                // Creates the database file at path before opening it, so the connection below has
                // a file to open.
                SQLiteConnection.CreateFile(path);
                // The connection string names only the path and SQLite version 3.
                SQLiteConnection conn = SQLiteClass.GetSQLiteConnection("Data Source=" + path + ";Version=3");
                // Schema creation for the given version is handed to the two-argument CreateDB,
                // and the connection is closed once it returns.
                bool flag = CreateDB(conn, iphoneVersion);
                conn.Close();
                return flag;
            }
            catch
            {
                // Any exception from file creation, opening or CreateDB becomes false.
                return false;
            }
        }

        public bool CreateDB()
        {
            // Builds the schema on the shared addressBookConn.
            return CreateDB(addressBookConn);
        }

        public bool CreateDB(SQLiteConnection conn)
        { 
            // Uses the version of the object's own iphone field, where CreateAddressBoodDBFile
            // takes the version as an argument.
            return CreateDB(conn,this.iphone.Version);
        }
    }

}
