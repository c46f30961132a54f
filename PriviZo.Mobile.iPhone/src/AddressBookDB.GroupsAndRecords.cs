/*
 * Runs group and contact operations on an iOS-style address book SQLite database through the
 * shared connection addressBookConn. Group methods keep ABGroup and its membership table
 * ABGroupMembers in step, while contact methods read and write ABPerson, the multi-value rows in
 * ABMultiValue and their per-part rows in ABMultiValueEntry. Ids are joined into the SQL text, and
 * free text goes through named SQLiteParameter values via ExecuteNonQueryWithParameters. After an
 * insert, the new row id is read back from sqlite_sequence or from MAX(UID), so the read must
 * follow its insert with no other insert in between. Deletes that span several tables run in a
 * transaction on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Data.SQLite;

using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// ios sql封装类
    /// </summary>
    public sealed partial class AddressBookDB:IDisposable
    {
        #region 组个联系人操作

        #region 删除分组
        /// <summary>
        /// Deletes the given groups together with their membership rows and returns true only when
        /// the ABGroup delete removed at least one row. A null or empty list returns false without
        /// touching the database. Any exception rolls the transaction back and also returns false.
        /// </summary>
        public bool DeleteGroup(List<int> idList)
        {
            string msg = string.Empty;
            if (idList != null && idList.Count > 0)
            {
                string str = string.Empty;
                foreach (int i in idList)
                {
                    // Builds a comma list that is trimmed and wrapped next, so ids {3, 7} become "
                    // (3,7) " for both IN clauses.
                    str += i.ToString() + ",";
                }
                str = str.TrimEnd(',');
                str = " ("+str+") ";

                // Both deletes share one transaction, so membership rows and group rows are
                // removed together or not at all.
                SQLiteTransaction trans = addressBookConn.BeginTransaction();
                try
                {
                    // Membership rows go first, keyed by group_id, so no member row is left
                    // pointing at a group that is gone.
                    string sql =  "DELETE FROM ABGroupMembers WHERE group_id in " + str;
                    SQLiteClass.ExecuteNoneQuery(sql,addressBookConn, null, trans,ref msg);
                    sql ="DELETE FROM ABGroup WHERE ROWID in " + str;
                    int result = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null,trans,ref msg);
                    // The commit runs before the row count is checked, so a call whose group
                    // delete matched nothing still commits and then returns false.
                    trans.Commit();
                    if(result>0)
                        return true;

                }
                catch
                {
                    trans.Rollback();
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves the name with GetGroupID and hands the resulting id to the id-based DeleteGroup
        /// overload.
        /// </summary>
        public bool DeleteGroup(string groupName)
        {
            return DeleteGroup(GetGroupID(groupName));
        }
        #endregion

        #region 往分组添加联系人
        /// <summary>
        /// 往用户组添加联系人，如果已添加则不操作
        /// </summary>
        /// <param name="groupId">组id</param>
        /// <param name="memberType">成员类型</param>
        /// <param name="memberId">成员id</param>
        /// <returns></returns>
        public bool AddPersonToGroup(int groupId, int memberType, int memberId)
        {
            // A group name of string.Empty from GetGroupName is taken to mean the group does not
            // exist, and the method then returns false.
            string msg = string.Empty;
            bool result = false;
            string groupName = GetGroupName(groupId);
            if (groupName != string.Empty)
            {
                // The duplicate check matches group and member only, not memberType, so an
                // existing membership returns true without any insert.
                string sql = "SELECT * FROM ABGroupMembers WHERE group_id = " + groupId + " and member_id = " + memberId;
                if (SQLiteClass.CheckHasData(sql,addressBookConn,ref msg))
                    return true;
                // The positional VALUES list relies on ABGroupMembers having four columns in this
                // order: UID, group_id, the member type and member_id. The UID is computed in the
                // statement as the current maximum plus one.
                sql = "INSERT INTO ABGroupMembers Values((SELECT max(UID)+1 FROM ABGroupMembers)," + groupId + "," + 
                memberType + "," + memberId + ")";
                int i = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref msg);
                if (i > 0)
                    result = true;
            }
            return result;
        }
        /// <summary>
        /// 往用户组添加联系人，如果已添加则不操作
        /// </summary>
        /// <param name="groupName">组名</param>
        /// <param name="menberId">成员id</param>
        /// <param name="createGroupIfNotExist">如果是否自动创建相应组</param>
        /// <returns></returns>
        public bool AddPersonToGroup(string groupName, int menberId, bool createGroupIfNotExist)
        {
            // GetGroupID yields -1 for an unknown name. A new group is created only when
            // createGroupIfNotExist is set.
            int groupId = GetGroupID(groupName);
            if (groupId == -1)
            {
                if (!createGroupIfNotExist)
                {
                    return false;
                }
                else
                {
                    groupId = AddGroup(groupName);
                }
            }
            // AddGroup may also yield -1, so this check is made again after creation. The member
            // is then added with member type 0.
            if(groupId != -1)
                return AddPersonToGroup(groupId, 0, menberId);
            return false;
        }
        #endregion

        #region 从用户组移除联系人
        /// <summary>
        /// 从用户组移除联系人
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public bool RemovePersonFromGroup(int groupId, int memberId)
        {
            // Returns true only when a membership row was actually deleted. A member who was not
            // in the group gives false.
            string msg = string.Empty;
            string sql = "DELETE FROM ABGroupMembers WHERE group_id = " + groupId + " and member_id = " + memberId;
            int i = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref msg);
            if (i > 0)
                return true;

            return false;
        }
        /// <summary>
        /// 从用户组移除联系人
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="memberIdList"></param>
        /// <returns></returns>
        public bool RemovePersonFromGroup(int groupId, List<int> memberIdList)
        {
            // A single DELETE with an IN list needs no transaction. The method returns true if at
            // least one listed member was removed, and false for a null or empty list.
            string msg = string.Empty;
            if (memberIdList != null && memberIdList.Count > 0)
            {
                string str = string.Empty;
                foreach (int id in memberIdList)
                {
                    str += id.ToString() + ",";
                }
                str = str.TrimEnd(',');
                str = " (" + str + ") ";
                // With groupId 2 and members {5, 8}, this produces "... WHERE group_id = 2 and
                // member_id in  (5,8) ".
                string sql = "DELETE FROM ABGroupMembers WHERE group_id = " + groupId + " and member_id in " + str;
                int i = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref msg);
                if (i > 0)
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 删除组并且组内联系人信息
        /// </summary>
        /// <param name="groupId"></param>
        public bool DeleteGroupWithMembers(int groupId)
        {
            // Removes the group and then deletes every person who was in it, together with their
            // multi-value and address-entry rows. Returns true only when the person deletion
            // commits.
            bool result = false;
            string msg = string.Empty;
            // Member ids must be read before DeleteGroup runs, because that call removes the
            // membership rows this query depends on.
            List<int> personIds = GetPersonFromGroup(groupId);
            // The group delete commits in its own transaction. If the person deletion later fails,
            // the group stays deleted and the method returns false. An empty group is deleted, but
            // result stays false.
            if (DeleteGroup(groupId))
            {
                if (personIds != null && personIds.Count > 0)
                {
                    string str = string.Empty;
                    foreach (int i in personIds)
                    {
                        str += i.ToString() + ",";
                    }
                    str = str.TrimEnd(',');
                    str = " (" + str + ") ";

                    // The three person-related deletes share one transaction, so a failure in any
                    // of them undoes all three.
                    SQLiteTransaction trans = addressBookConn.BeginTransaction();
                    try
                    {
                        // Entry rows are removed first because the subquery finds their parents in
                        // ABMultiValue, and those parent rows are deleted in the next step. Only
                        // parents with property 5 are matched.
                        string sql = "DELETE FROM ABMultiValueEntry WHERE parent_id IN (SELECT UID FROM ABMultiValue WHERE record_id in " + str + " AND property =5)";
                        SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, trans,ref msg);
                        // A non-empty msg after a call is turned into an exception, so the catch
                        // block rolls back everything done so far.
                        if (msg != string.Empty)
                        {
                            throw new Exception(msg);
                        }
                        sql = "DELETE FROM ABMultiValue WHERE record_id in " + str;
                        SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, trans,ref msg);
                        if (msg != string.Empty)
                        {
                            throw new Exception(msg);
                        }
                        // Person rows are deleted last, after every row that refers to them by
                        // record_id.
                        sql = "DELETE FROM ABPerson WHERE ROWID in " + str;
                        SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, trans,ref msg);
                        if (msg != string.Empty)
                        {
                            throw new Exception(msg);
                        }
                        trans.Commit();
                        result = true;

                    }
                    catch
                    {
                        trans.Rollback();
                    }
                }
            }
            return result;
        }

        #region 获取分组联系人
        /// <summary>
        /// 获取用户分组的联系人
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns>获取用户分组的联系人id列表</returns>
        public List<int> GetPersonFromGroup(int groupId)
        {
            // Returns an empty list rather than null when the group has no members or the query
            // fails.
            List<int> personIdList = new List<int>();
            string msg = string.Empty;
            // The inner joins drop membership rows whose group or person row no longer exists.
            string sql = "select p.ROWID from ABGroupMembers m ";
            sql += "inner join ABGroup g on g.ROWID = m.group_id ";
            sql += "inner join ABPerson p on p.ROWID = m.member_id WHERE m.group_id = " + groupId;

            IDataReader reader = SQLiteClass.ExecuteReader(sql, addressBookConn, ref msg);
            if (reader != null)
            {
                try
                {
                    while (reader.Read())
                    {
                        // Rows whose id GetValue cannot give fall back to -1 and are skipped.
                        int personId = GetValue<int>(reader["rowid"], -1);
                        if (personId != -1)
                            personIdList.Add(personId);
                    }
                }
                catch { }
                finally
                {
                    // The reader is closed in finally, so it is released even after a read error.
                    reader.Close();
                    reader.Dispose();
                }
            }

            return personIdList;
        }

        /// <summary>
        /// 获取用户分组的联系人
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns>获取用户分组的联系人列表</returns>
        public DataTable GetPersonsFromGroup(int groupId)
        {
            string msg = string.Empty;
            // Each row carries the group's id and name as groupID and groupName, followed by every
            // ABPerson column, one row per member.
            string sql = "select g.ROWID as groupID, g.name as groupName, p.* from ABGroupMembers m ";
            sql += "inner join ABGroup g on g.ROWID = m.group_id ";
            sql += "inner join ABPerson p on p.ROWID = m.member_id WHERE m.group_id = " + groupId;
            DataTable table = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);

            return table;
        }

        /// <summary>
        /// 获取联系人名称列表
        /// </summary>
        /// <param name="nameFlag"></param>
        /// <param name="orderbyFirstSort"></param>
        /// <returns>联系人名称列表</returns>
        public Dictionary<int, string> GetPersonName(int nameFlag, bool orderbyFirstSort)
        {
            // Returns a map from person ROWID to a display name. nameFlag 1 selects all persons, 2
            // those with no Last and 3 those with no First. Any other flag returns null rather
            // than an empty map.
            Dictionary<int, string> persons = new Dictionary<int, string>();
            
            string msg = string.Empty;
            string sql = string.Empty;
            // Rows are ordered by the lastsort column unless orderbyFirstSort picks firstsort.
            string sort = "lastsort";
            if (orderbyFirstSort)
            {
                sort = "firstsort";
            }
            if (nameFlag == 1)
            {
                sql = "SELECT ROWID,Last,First From ABPerson";
            }
            else if (nameFlag == 2)
            {
                sql = "SELECT ROWID,Last,First From ABPerson where Last is null or Last = ''";
            }
            else if (nameFlag == 3)
            {
                sql = "SELECT ROWID,Last,First From ABPerson where First is null or First = ''";
            }
            if (sql == string.Empty)
                return null;
            DataTable persontable = SQLiteClass.ExecuteSQL(sql + " ORDER BY " + sort, addressBookConn, ref msg);
            if (persontable != null && persontable.Rows.Count > 0)
            {
                foreach (DataRow row in persontable.Rows)
                {
                    int personId = GetValue<int>(row["ROWID"], -1);
                    // Only the first row seen for a given id is kept, so duplicate ids cannot make
                    // Add throw.
                    if (!persons.ContainsKey(personId))
                    {
                        string personLast = GetValue<string>(row["Last"], string.Empty);
                        string personFirst = GetValue<string>(row["First"], string.Empty);
                        // The name order follows the sort choice: First "Ann", Last "Lee" gives
                        // "Ann Lee" when sorting by first name and "Lee Ann" otherwise.
                        if (orderbyFirstSort)
                        {
                            persons.Add(personId, personFirst + " " + personLast);
                        }
                        else
                        {
                            persons.Add(personId, personLast + " " + personFirst);
                        }
                    }

                }
            }
            return persons;
        }

        /// <summary>
        /// The groupId value selects the rows: -1 gives every person, -2 gives persons listed in no
        /// group, and any other value gives that group's members. The sort column is chosen as in
        /// GetPersonName.
        /// </summary>
        public DataTable GetPersonNameByGroup(int groupId, bool orderbyFirstSort)
        {
            string sort = "lastsort";
            if (orderbyFirstSort)
            {
                sort = "firstsort";
            }
            string msg = string.Empty;
            string sql = string.Empty;
            if (groupId == -1)
            {
                sql = "SELECT ROWID,Last,Middle,First,FirstSort,LastSort From ABPerson";
            }
            else if (groupId == -2)
            {
                sql = "SELECT ROWID,Last,Middle,First,FirstSort,LastSort From ABPerson";
                // NOT IN over all member_id values leaves out anyone who belongs to at least one
                // group.
                sql += " WHERE ROWID NOT IN (SELECT member_id FROM ABGroupMembers)";
            }
            else
            {
                sql = "SELECT ROWID,Last,Middle,First,FirstSort,LastSort From ABPerson";
                sql = sql + " WHERE ROWID IN (SELECT member_id FROM ABGroupMembers WHERE group_Id = " +
                    groupId + ")";
            }
            sql += "  ORDER BY " + sort;
            DataTable table = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
            return table;
        }
        #endregion
        #endregion

        #region 联系人表操作

        #region 查询
        /// <summary>
        /// -1 is the value GetPerson treats as "no filter".
        /// </summary>
        public DataTable GetABPersons()
        {
            return GetPerson(-1);
        }

        /// <summary>
        /// 查询联系人
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public DataTable GetPerson(int personId)
        {
            // When personId is -1 every ABPerson row is returned; otherwise the table holds the
            // single matching row, or no rows.
            string msg = string.Empty;
            string sql;
            if (personId == -1)
                sql = "SELECT * FROM ABPerson";
            else
                sql = "SELECT * FROM ABPerson WHERE ROWID = " + personId;
            DataTable table = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
            return table;
        }

        /// <summary>
        /// 根据联系人ID查询联系人及其分组名
        /// </summary>
        /// <param name="personIds"></param>
        /// <returns></returns>
        public DataTable GetPersonsWithGroupName(int[] personIds)
        {
            // Returns persons joined with the names of the groups they belong to. With ids {4, 9},
            // the filter becomes "ROWID in (4,9)".
            string msg = string.Empty;
            string sql;
            if ((personIds != null) && (personIds.Length > 0))
            {
                string strIDs = string.Empty;
                for (int i = 0; i < personIds.Length; i++)
                {
                    strIDs += personIds[i].ToString() + ",";
                }
                // Substring drops the trailing comma left by the loop.
                strIDs = strIDs.Substring(0, strIDs.Length - 1).Trim();
                if (strIDs.Length == 0)
                    return null;
                // The join starts from abgroup, so each row is one group membership, and a person
                // in two groups appears twice. Persons in no group do not appear.
                sql = @"Select * from (
							(Select C.member_id as member_id, B.Name as groupName from [abgroup] as B left join 
							(select * from [abgroupmembers]) as C on 
							B.rowid = C.group_id) as D left join 
							[abperson] as A
							on A.ROWID = D.member_id) where ROWID in (" + strIDs + ");";
            }
            else
            {
                // Without a filter, groups that have no members still give a row whose person
                // columns are null.
                sql = @"Select * from (
							(Select C.member_id as member_id, B.Name as groupName from [abgroup] as B left join 
							(select * from [abgroupmembers]) as C on 
							B.rowid = C.group_id) as D left join 
							[abperson] as A
							on A.ROWID = D.member_id);";
            }
            DataTable table = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
            return table;
        }
        /// <summary>
        /// 查询多值属性ABMultiValue
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public DataTable GetABMultiValue(int personId)
        {
            // Returns null when the person has no labeled rows for properties 3, 4, 12, 16 or 22.
            // Otherwise it returns a copy of those rows with the label's text added.
            string msg = string.Empty;

            string sql = "SELECT * FROM ABMultiValue WHERE label is not null and record_id = " + personId + " and property in (3,4,12,16,22)";
            DataTable rowtable = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
            if (rowtable == null || rowtable.Rows.Count == 0)
                return null;
            // The columns are added without a type, so a DataTable stores them as strings.
            DataTable table = new DataTable();
            table.Columns.Add("UID");
            table.Columns.Add("PersonID");
            table.Columns.Add("Property");
            table.Columns.Add("identifier");
            table.Columns.Add("label");
            table.Columns.Add("LabelName");
            table.Columns.Add("Value");
            foreach(DataRow row in rowtable.Rows)
            {
                DataRow r = table.NewRow();
                r["UID"] = row["UID"];
                r["PersonID"] = personId;
                r["Property"] = row["property"];
                r["identifier"] = row["identifier"];
                r["label"] = row["label"];
                // An empty label leaves LabelName empty. Otherwise the label is converted to int
                // and mapped by LabelToTextMapping.
                if (row["label"].ToString() != string.Empty)
                    r["LabelName"] = LabelToTextMapping(Convert.ToInt32(row["label"]));
                else
                    r["LabelName"] = string.Empty;
                r["Value"] = row["value"];
                table.Rows.Add(r);
            }
            return table;
        }
        /// <summary>
        /// 查询地址属性：ABMyltiValueEntry
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public DataTable GetABMyltiValueEntry(int personId)
        {
            // Builds one row per property-5 value of the person, ordered by identifier, and
            // returns null when there are none.
            string msg = string.Empty;
            string sql = "SELECT UID,identifier,label FROM ABMultiValue WHERE record_id = " + personId + " AND property = 5 ORDER BY identifier ASC";
            DataTable rowtable = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
            if (rowtable == null || rowtable.Rows.Count == 0)
                return null;
            DataTable table = new DataTable();
            table.Columns.Add("UID");
            table.Columns.Add("PersonID");
            table.Columns.Add("Property");
            table.Columns.Add("identifier");
            table.Columns.Add("label");
            table.Columns.Add("LabelName");
            table.Columns.Add("Value");
            table.Columns.Add("Street");
            table.Columns.Add("State");
            table.Columns.Add("ZIP");
            table.Columns.Add("City");
            table.Columns.Add("CountryCode");
            foreach (DataRow row in rowtable.Rows)
            {
                int entryid = Convert.ToInt32(row["UID"]);
                int identifier = Convert.ToInt32(row["identifier"]);
                int label = Convert.ToInt32(row["label"]);
                string strlabel = LabelToTextMapping(label);

                DataRow r = table.NewRow();
                r["UID"] = entryid;
                r["PersonID"] = personId;
                r["Property"] = 5;
                r["identifier"] = identifier;
                r["label"] = label;
                r["LabelName"] = strlabel;
                // Value stays empty for these rows; the parts are spread across the Street, State,
                // ZIP, City and CountryCode columns.
                r["Value"] = string.Empty;
                // Each entry row's key picks the column: "1" Street, "2" State, "3" ZIP, "4" City
                // and "5" CountryCode. Other keys are ignored.
                DataTable entryTable = GetPropertyEntry(entryid);
                foreach (DataRow entryrow in entryTable.Rows)
                {
                    switch (entryrow["key"].ToString())
                    {
                        case "1":
                            r["Street"] = entryrow["value"];
                            break;
                        case "2":
                            r["State"] = entryrow["value"];
                            break;
                        case "3":
                            r["ZIP"] = entryrow["value"];
                            break;
                        case "4":
                            r["City"] = entryrow["value"];
                            break;
                        case "5":
                            r["CountryCode"] = entryrow["value"];
                            break;
                        default:
                            break;
                    }
                }
                table.Rows.Add(r);
            }
            return table;
        }
        #endregion

        #region 添加
        /// <summary>
        /// Inserts one ABPerson row and returns its id, or -1 when the insert fails. Empty or null
        /// strings are left out of both lists, so those columns get the table's defaults.
        /// </summary>
        public int AddABPerson(string first,string last,string middle,string firstPhonetic,
            string middlePhonetic,string lastPhonetic,string organization,string department,string note,
            string birthday,string jobTitle,string nickName,string prefix,string suffix,
            long creationDate,long modificationDate,string compositeNameFallback)
            {
                int result = -1;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                string msg = string.Empty;
                // {0} becomes the column list and {1} the matching placeholders, kept in the same
                // order.
                string sql = "INSERT INTO ABPerson({0}) VALUES({1})";
                string columns = string.Empty;
                string ids = string.Empty;
                if (!string.IsNullOrEmpty(first))
                {
                    columns = columns + "First,";
                    ids = ids + "@First,";
                    parameters.Add(new SQLiteParameter("@First", first));
                }
                if (!string.IsNullOrEmpty(last))
                {
                    columns = columns + "Last,";
                    ids = ids + "@Last,";
                    parameters.Add(new SQLiteParameter("@Last", last));
                }
                if (!string.IsNullOrEmpty(middle))
                {
                    columns = columns + "Middle,";
                    ids = ids + "@Middle,";
                    parameters.Add(new SQLiteParameter("@Middle", middle));
                }
                if (!string.IsNullOrEmpty(firstPhonetic))
                {
                    columns = columns + "FirstPhonetic,";
                    ids = ids + "@FirstPhonetic,";
                    parameters.Add(new SQLiteParameter("@FirstPhonetic", firstPhonetic));
                }
                if (!string.IsNullOrEmpty(middlePhonetic))
                {
                    columns = columns + "MiddlePhonetic,";
                    ids = ids + "@MiddlePhonetic,";
                    parameters.Add(new SQLiteParameter("@MiddlePhonetic", middlePhonetic));
                }	
                if (!string.IsNullOrEmpty(lastPhonetic))
                {
                    columns = columns + "LastPhonetic,";
                    ids = ids + "@LastPhonetic,";
                    parameters.Add(new SQLiteParameter("@LastPhonetic", lastPhonetic));
                }
                if (!string.IsNullOrEmpty(organization))
                {
                    columns = columns + "Organization,";
                    ids = ids + "@Organization,";
                    parameters.Add(new SQLiteParameter("@Organization", organization));
                }

                if (!string.IsNullOrEmpty(department))
                {
                    columns = columns + "Department,";
                    ids = ids + "@Department,";
                    parameters.Add(new SQLiteParameter("@Department", department));
                }

                if (!string.IsNullOrEmpty(note))
                {
                    columns = columns + "Note,";
                    ids = ids + "@Note,";
                    parameters.Add(new SQLiteParameter("@Note", note));
                }
                // Kind is always written, as the literal 0 rather than a parameter.
                columns = columns + "Kind,";
                ids = ids + "0,";
                if (!string.IsNullOrEmpty(birthday))
                {
                    columns = columns + "Birthday,";
                    ids = ids + "@Birthday,";
                    parameters.Add(new SQLiteParameter("@Birthday", birthday));
                }
                if (!string.IsNullOrEmpty(jobTitle))
                {
                    columns = columns + "JobTitle,";
                    ids = ids + "@JobTitle,";
                    parameters.Add(new SQLiteParameter("@JobTitle", jobTitle));
                }
                if (!string.IsNullOrEmpty(nickName))
                {
                    columns = columns + "NickName,";
                    ids = ids + "@NickName,";
                    parameters.Add(new SQLiteParameter("@NickName", nickName));
                }
                if (!string.IsNullOrEmpty(prefix))
                {
                    columns = columns + "Prefix,";
                    ids = ids + "@Prefix,";
                    parameters.Add(new SQLiteParameter("@Prefix", prefix));
                }
                if (!string.IsNullOrEmpty(suffix))
                {
                    columns = columns + "Suffix,";
                    ids = ids + "@Suffix,";
                    parameters.Add(new SQLiteParameter("@Suffix", suffix));
                }
                if (!string.IsNullOrEmpty(compositeNameFallback))
                {
                    columns = columns + "CompositeNameFallback,";
                    ids = ids + "@CompositeNameFallback,";
                    parameters.Add(new SQLiteParameter("@CompositeNameFallback", compositeNameFallback));
                }
                // The two dates are always included. With only first "Ann" and last "Lee" given,
                // the columns become "First,Last,Kind,CreationDate,ModificationDate".
                columns = columns + "CreationDate,";
                ids = ids + "@CreationDate,";
                parameters.Add(new SQLiteParameter("@CreationDate", creationDate));
                columns = columns + "ModificationDate";
                ids = ids + "@ModificationDate";
                parameters.Add(new SQLiteParameter("@ModificationDate", modificationDate));
                if (columns.EndsWith(","))
                {
                    columns = columns.TrimEnd(',');
                }
                if (ids.EndsWith(","))
                {
                    ids = ids.TrimEnd(',');
                }
                sql = string.Format(sql, columns, ids);
                int i = ExecuteNonQueryWithParameters(sql, parameters.ToArray());
                if (i > 0)
                {
                    // sqlite_sequence holds the largest id handed out for ABPerson, which right
                    // after this insert is the new row's id.
                    DataTable table = SQLiteClass.ExecuteSQL("SELECT seq FROM sqlite_sequence WHERE name = 'ABPerson'", addressBookConn, ref msg);
                    result = Convert.ToInt32(table.Rows[0][0]);
                }
                return result;
            }
        
            /// <summary>
            /// Adds a multi-value row for a person and returns its UID, or -1 on failure. A null
            /// value is stored as an empty string.
            /// </summary>
            public int AddABMultiValue(int recordid,int property,int identifier,int label, string value)
            {
                int result = -1;
                string msg = string.Empty;
                // The identifier argument is always replaced by the next free one for this record,
                // property and label, or 0 when there is none. With existing identifiers 0 and 1 it
                // becomes 2.
                identifier = GetIdentifier(recordid, property, label);
                if (value == null)
                    value = string.Empty;
                string sql = "INSERT INTO ABMultiValue(record_id,property,identifier,label,value) VALUES(";
                sql = sql + recordid + ",";
                sql = sql + property + ",";
                sql = sql + identifier + ",";
                sql = sql + label + ",";
                sql = sql + "@value)";
                int i = ExecuteNonQueryWithParameters(sql, new SQLiteParameter("@value", value));
                if (i > 0)
                {
                    // The new UID is taken as the largest in the table, which is only correct if
                    // nothing else inserted into ABMultiValue in between.
                    sql = "SELECT MAX(UID) as UID FROM ABMultiValue";
                    DataTable table = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
                    if (table != null && table.Rows.Count > 0)
                    {
                       result = Convert.ToInt32(table.Rows[0]["UID"]);
                    }
                }
                // For property 3, a short key is also written to ABPhoneLastFour against the new
                // UID.
                if (property == 3 && result != -1)
                {
                    // Values shorter than five characters are kept whole. Longer ones keep their
                    // last four, so "5551234" gives "1234" and "123" stays "123".
                    string key = value.Length < 5 ? value : value.Substring(value.Length - 4, 4);
                    string phoneSql = "INSERT INTO ABPhoneLastFour VALUES(" + result + ",@key)";
                    ExecuteNonQueryWithParameters(phoneSql, new SQLiteParameter("@key", key));
                }
                return result;
            }
        
            /// <summary>
            /// Identifiers are counted separately for each combination of record, property and
            /// label.
            /// </summary>
            public int GetIdentifier(int recordid,int property,int label)
            {
                int identifier = 0;
                string msg = string.Empty;
                string sql;
                DataTable table;
                sql = "SELECT MAX(identifier) as identifier FROM ABMultiValue where record_id = " + recordid + 
                    " and property = " + property + " and label = " + label;
                table= SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
                if (table != null && table.Rows.Count > 0)
                {
                    string stridentifier = table.Rows[0]["identifier"].ToString();
                    // MAX over no rows yields NULL, which reads as an empty string, so a first
                    // value gets identifier 0 and a later one the maximum plus one.
                    if (stridentifier != string.Empty)
                        identifier = int.Parse(stridentifier) + 1;
                }
                return identifier;
            }
        
            /// <summary>
            /// Adds one address-style value: a parent ABMultiValue row with no value, plus one
            /// ABMultiValueEntry row for each non-empty part. Returns the parent UID, or -1 on
            /// failure.
            /// </summary>
            public int AddABMultiValueEntry(int recordid,int property,int label, 
                string street,string city,string zip,string state,string countryCode,string country)
            {
                // Nulls are turned into empty strings so the string.Empty checks below skip them.
                if (street == null)
                    street = string.Empty;
                if (city == null)
                    city = string.Empty;
                if (zip == null)
                    zip = string.Empty;
                if (state == null)
                    state = string.Empty;
                if (countryCode == null)
                    countryCode = string.Empty;
                if (country == null)
                    country = string.Empty;


                int result = -1;
                string msg = string.Empty;

                string sql;
                
                int identifier = GetIdentifier(recordid, property, label);
                sql = "INSERT INTO ABMultiValue(record_id,property,identifier,label) VALUES(";
                sql = sql + recordid + ",";
                sql = sql + property + ",";
                sql = sql + identifier + ",";
                sql = sql + label + ")";
                // The parent row is written without a value column; the parts live only in the
                // entry rows.
                int i = SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, null, ref msg);
                if (i > 0)
                {
                    sql = "SELECT MAX(UID) as UID FROM ABMultiValue";
                    DataTable table = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref msg);
                    if (table != null && table.Rows.Count > 0)
                    {
                        result = Convert.ToInt32(table.Rows[0]["UID"]);
                    }
                }
                // Entry rows are written only once the parent UID is known. Their results are not
                // checked, and no transaction is used, so a failed part still leaves the parent
                // row in place.
                if (result != -1)
                {
                    int key;
                    string entrysql;
        
                    if (street != string.Empty)
                    {
                        key = AddABMultiValueEntryKey("Street");
                        // The positional VALUES rely on ABMultiValueEntry's column order: parent
                        // UID, key, value. The key comes from AddABMultiValueEntryKey for the
                        // part's name.
                        entrysql = "INSERT INTO ABMultiValueEntry VALUES(" + result + "," + key + ",@value)";
                        ExecuteNonQueryWithParameters(entrysql, new SQLiteParameter("@value", street));
                    }
                    if (city != string.Empty)
                    {
                        key = AddABMultiValueEntryKey("City");
                        entrysql = "INSERT INTO ABMultiValueEntry VALUES(" + result + "," + key + ",@value)";
                        ExecuteNonQueryWithParameters(entrysql, new SQLiteParameter("@value", city));
                    }
                    if (zip != string.Empty)
                    {
                        key = AddABMultiValueEntryKey("ZIP");
                        entrysql = "INSERT INTO ABMultiValueEntry VALUES(" + result + "," + key + ",@value)";
                        ExecuteNonQueryWithParameters(entrysql, new SQLiteParameter("@value", zip));
                    }
                    if (state != string.Empty)
                    {
                        key = AddABMultiValueEntryKey("State");
                        entrysql = "INSERT INTO ABMultiValueEntry VALUES(" + result + "," + key + ",@value)";
                        ExecuteNonQueryWithParameters(entrysql, new SQLiteParameter("@value", state));
                    }
                    if (countryCode != string.Empty)
                    {
                        key = AddABMultiValueEntryKey("CountryCode");
                        entrysql = "INSERT INTO ABMultiValueEntry VALUES(" + result + "," + key + ",@value)";
                        ExecuteNonQueryWithParameters(entrysql, new SQLiteParameter("@value", countryCode));
                    }
                    if (country != string.Empty)
                    {
                        key = AddABMultiValueEntryKey("Country");
                        entrysql = "INSERT INTO ABMultiValueEntry VALUES(" + result + "," + key + ",@value)";
                        ExecuteNonQueryWithParameters(entrysql, new SQLiteParameter("@value", country));
                    }
                }
                return result;
            }
            /// <summary>
            /// Reads a row shaped like the one GetABMyltiValueEntry builds. row["Zip"] finds the
            /// ZIP column because DataTable column lookup falls back to a case-insensitive match.
            /// Country is passed empty, so no Country entry is written.
            /// </summary>
            public int AddABMultiValueEntry(DataRow row)
            {
                return AddABMultiValueEntry(int.Parse(row["PersonID"].ToString()), int.Parse(row["Property"].ToString()),
                    int.Parse(row["label"].ToString()), row["Street"].ToString(),row["City"].ToString(),row["Zip"].ToString(),row["State"].ToString(),
                    row["CountryCode"].ToString(),string.Empty);
            }

            /// <summary>
            /// Runs one parameterized statement on addressBookConn, outside any transaction. Any
            /// exception becomes -1, which callers treat as failure through their i &gt; 0 checks.
            /// </summary>
            private int ExecuteNonQueryWithParameters(string sql, params SQLiteParameter[] parameters)
            {
                try
                {
                    // The using block disposes the command even when execution throws.
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, addressBookConn))
                    {
                        cmd.Parameters.AddRange(parameters);
                        return cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    return -1;
                }
            }
            #endregion
        #endregion
    }
}
