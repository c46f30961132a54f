/*
 * Reads contacts from the address book SQLite tables into ContactPerson objects, finds stored
 * contacts that resemble a given one, and forwards a contact add to a fuller overload.
 * GetPersonDTOList runs one joined query over persons, their groups and their multivalue rows. It
 * folds the consecutive rows of each person into one object, with its group names and a property
 * list. Address and IM parts are read by extra queries against the entry tables. GetSimilar
 * narrows candidates by name through SreachPerson and reloads them with GetPersonDTOList. It then
 * keeps those that share at least one property value with the given person. The overloads without
 * a connection argument use the addressBookConn field.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone {
    public sealed partial class AddressBookDB : IDisposable {

        /// <summary>
        /// 获取联系人列表
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="withImage"></param>
        /// <returns></returns>
        public List<ContactPerson> GetPersonDTOList(List<int> idList, bool withImage, bool numfilter, SQLiteConnection conn, SQLiteConnection imgConn, bool fireEvent) {
            // Without a connection nothing is read and null returns, which differs from the empty
            // list returned when the query finds no rows.
            if (conn == null) return null;
            string errmsg = string.Empty;
            // The {0} slot takes the optional rowid filter. Each person row is multiplied by its
            // group memberships; the left join keeps ungrouped persons as one row with null group
            // columns. It is then multiplied by its ABMultiValue rows, so one person usually spans
            // several result rows that the loop below folds together.
            string _sql = @"select * from 
						(select B.Name as GroupName,B.ROWID as GroupID,A.* from
						(select * from [ABPerson] {0}) as A 
						left join 
						(select * from [ABGroup] left join [abgroupmembers] on rowid = group_id) AS B
						on A.ROWID = B.member_id) as C
						left join [ABMultiValue] as D on C.ROWID = record_id
						order by ROWID DESC;";
            string strIds = string.Empty;
            // For example, idList [5, 9] gives " where rowid in (5,9) ", while a null or empty
            // list leaves the slot blank so every person is read; the ids are ints, so they go
            // into the text without quoting.
            if (idList != null && idList.Count > 0) {
                foreach (int r in idList) {
                    strIds += r.ToString() + ",";
                }
                strIds = " where rowid in (" + strIds.TrimEnd(',') + ") ";
            }
            _sql = string.Format(_sql, strIds);

            List<ContactPerson> lst = new List<ContactPerson>();
            // errmsg receives any error text from the query helper; a null table and a table
            // without rows both end with the empty list.
            DataTable oTable = SQLiteClass.ExecuteSQL(_sql, conn, ref errmsg);
            if (oTable != null && oTable.Rows.Count > 0) {
                // INDEX holds the ID of the person currently in temp; rows whose ROWID reads as -1
                // are skipped before the comparison, so the starting -1 never matches a real row.
                int INDEX = -1;
                ContactPerson temp = null;
                // groupid keeps the GroupID of the current person's first row, and only rows with
                // that GroupID are read as properties further down.
                string groupid = string.Empty;
                // One args object is reused for every progress event, so a handler sees Current
                // grow across calls and can set Cancel to stop the read.
                ImOrExportEventArgs eventargs = new ImOrExportEventArgs(0, 0, string.Empty, false);

                foreach (DataRow r in oTable.Rows) {
                    // A failure in a row is swallowed and only that row is lost; because INDEX is
                    // set before the fields are read, a failure while building a new person leaves
                    // that person's later rows attached to an object that never reaches the list.
                    try {
                        int ID = GetValue<int>(r["ROWID"], -1);
                        if (ID != -1) {
                            // An ID equal to the previous row's means another group or multivalue
                            // row of the person already in temp; this relies on the rows of one
                            // person arriving next to each other.
                            if (ID == INDEX) {
                                //GroupName
                                string groupName = GetValue<string>(r["GroupName"], string.Empty);
                                // Whole names are compared, so a group whose name is contained in
                                // an already listed name is still appended.
                                if (groupName.Length > 0 && Array.IndexOf(temp.GroupName.Split(','), groupName) < 0) {
                                    temp.GroupName += (temp.GroupName.Length > 0 ? "," : "") + groupName;
                                }
                            } else {
                                INDEX = ID;
                                temp = new ContactPerson();
                                temp.ID = ID;
                                temp.GroupName = GetValue<string>(r["GroupName"], string.Empty);
                                groupid = GetValue<string>(r["GroupID"], string.Empty);
                                temp.LastName = GetValue<string>(r["Last"], string.Empty);
                                temp.FirstName = GetValue<string>(r["First"], string.Empty);
                                temp.MiddleName = GetValue<string>(r["Middle"], string.Empty);
                                temp.FirstPhonetic = GetValue<string>(r["FirstPhonetic"], string.Empty);
                                temp.MiddlePhonetic = GetValue<string>(r["MiddlePhonetic"], string.Empty);
                                temp.LastPhonetic = GetValue<string>(r["LastPhonetic"], string.Empty);
                                temp.Organization = GetValue<string>(r["Organization"], string.Empty);
                                temp.Department = GetValue<string>(r["Department"], string.Empty);
                                temp.Note = GetValue<string>(r["Note"], string.Empty);
                                temp.Kind = GetValue<int>(r["Kind"], 0);
                                temp.JobTitle = GetValue<string>(r["JobTitle"], string.Empty);
                                temp.NickName = GetValue<string>(r["NickName"], string.Empty);
                                temp.Prefix = GetValue<string>(r["Prefix"], string.Empty);
                                temp.Suffix = GetValue<string>(r["Suffix"], string.Empty);
                                temp.CompositeNameFallback = GetValue<string>(r["CompositeNameFallback"], string.Empty);

                                //birthday
                                if (r["Birthday"] != null) {
                                    // Birthday is read as text, and a fraction part is cut off
                                    // first, so "123456789.5" parses as 123456789; a value that is
                                    // not text, or not a whole number, leaves Birthday unset.
                                    string ssr = r["Birthday"] as string;
                                    if (!string.IsNullOrEmpty(ssr)) {
                                        int idsf = ssr.IndexOf('.');
                                        if (idsf > -1) {
                                            ssr = ssr.Substring(0, idsf);
                                        }
                                        long _birthday;
                                        if (long.TryParse(ssr, out _birthday)) {
                                            temp.Birthday = PriviZo.SDK.Utility.Common.GetPcTime(_birthday);
                                        }
                                    }
                                }

                                //CreationDate
                                long _cd;
                                // These dates go through ToString, so numeric columns parse as
                                // well, but text with a fraction part is not cut here and fails
                                // TryParse, leaving the time unset.
                                if (r["CreationDate"] != null && long.TryParse(r["CreationDate"].ToString(), out _cd)) {
                                    temp.CreationTime = PriviZo.SDK.Utility.Common.GetPcTime(_cd);
                                }
                                //ModificationDate
                                long _md;
                                if (r["ModificationDate"] != null && long.TryParse(r["ModificationDate"].ToString(), out _md)) {
                                    temp.LastModificationTime = PriviZo.SDK.Utility.Common.GetPcTime(_md);
                                }

                                if (fireEvent) {
                                    eventargs.Current += 1;
                                    // Total counts joined rows, not persons, while Current steps
                                    // once per person; for example, 3 persons spread over 10 rows
                                    // end at Current 3 of Total 10.
                                    eventargs.Total = oTable.Rows.Count;
                                    eventargs.StateText = temp.ToString();
                                    OnExportContact(eventargs);
                                    // Cancel leaves the whole loop before this person is added, so
                                    // the returned list holds only persons announced before the
                                    // cancelling event.
                                    if (eventargs.Cancel) break;
                                }

                                // A person's first row goes on to the property reading below as
                                // well, so its multivalue is not lost.
                                lst.Add(temp);
                            }
                            // Every multivalue row repeats once per group, so only rows carrying
                            // the first row's group are kept: 2 groups × 3 values give 6 rows, of
                            // which 3 become properties. Ungrouped persons compare empty with
                            // empty and keep all their rows.
                            if (GetValue<string>(r["GroupID"], string.Empty) != groupid) continue;
                            //Properties
                            PropertyDTO pdto = new PropertyDTO();
                            pdto.UID = GetValue<int>(r["UID"], -1);
                            pdto.Label = GetValue<int>(r["label"], 0);
                            pdto.Property = (PropertyTypes)GetValue<int>(r["Property"], PropertyTypes.PhoneNumber);
                            // The label key is looked up on the same connection once for each
                            // property row.
                            pdto.LabelKey = GetLabelValue(pdto.Label, conn);
                            pdto.Identifier = GetValue<int>(r["identifier"], 0);
                            if (!(r["value"] is DBNull)) {
                                switch (pdto.Property) {
                                    case PropertyTypes.Date:
                                        string ss = r["value"] as string;
                                        if (string.IsNullOrEmpty(ss)) break;
                                        // The text is cut at the fraction part as for Birthday;
                                        // text that still fails to parse leaves Value as it was on
                                        // the new PropertyDTO.
                                        int idx = ss.IndexOf('.');
                                        if (idx > -1) {
                                            ss = ss.Substring(0, idx);
                                        }
                                        long _date;
                                        if (!long.TryParse(ss, out _date)) break;
                                        pdto.Value = PriviZo.SDK.Utility.Common.GetPcTime(_date);
                                        break;
                                    case PropertyTypes.PhoneNumber:
                                        string phoneTMP = GetValue<string>(r["value"], string.Empty);
                                        // With numfilter every non-digit is removed, so "+1 (555)
                                        // 123-4567" becomes "15551234567", and numbers that differ
                                        // only in punctuation compare equal as text.
                                        if (numfilter) phoneTMP = System.Text.RegularExpressions.Regex.Replace(phoneTMP, "[^\\d]*", "");
                                        pdto.Value = phoneTMP;
                                        break;
                                    case PropertyTypes.Address:
                                        try {
                                            string errmsg0 = string.Empty;
                                            // Address parts are not in value but in
                                            // ABMultiValueEntry rows whose parent_id is this
                                            // property's UID, each named through
                                            // ABMultiValueEntryKey. Keys are lowercased before
                                            // matching, and unknown keys are ignored.
                                            string sql0 = "SELECT A.*,B.value as keyvalue FROM ABMultiValueEntry as A LEFT join [ABMultiValueEntryKey] as B On A.[key] = B.rowid where A.parent_id = " + pdto.UID;
                                            DataTable dt0 = SQLiteClass.ExecuteSQL(sql0, conn, ref errmsg0);
                                            if (dt0 != null && dt0.Rows.Count > 0) {
                                                AddressDTO adto = new PriviZo.Mobile.iPhone.AddressDTO();
                                                foreach (DataRow row in dt0.Rows) {
                                                    switch (row["keyvalue"].ToString().ToLower()) {
                                                        case "street": adto.Street = GetValue<string>(row["value"], string.Empty); break;
                                                        case "state": adto.State = GetValue<string>(row["value"], string.Empty); break;
                                                        case "zip": adto.Zip = GetValue<string>(row["value"], string.Empty); break;
                                                        case "city": adto.City = GetValue<string>(row["value"], string.Empty); break;
                                                        case "countrycode": adto.CountryCode = GetValue<string>(row["value"], string.Empty); break;
                                                        case "country": adto.Country = GetValue<string>(row["value"], string.Empty); break;
                                                    }
                                                }
                                                // When no entry rows exist, this branch does not set
                                                // Value; an exception during the lookup sets it to
                                                // the empty string instead.
                                                pdto.Value = adto; break;
                                            }
                                        } catch {
                                            pdto.Value = string.Empty;
                                        }
                                        break;
                                    case PropertyTypes.IM:
                                        try {
                                            string errmsg00 = string.Empty;
                                            // IM uses the same entry lookup and keeps only the
                                            // username and service keys.
                                            string sql00 = "SELECT A.*,B.value as keyvalue FROM ABMultiValueEntry as A LEFT join [ABMultiValueEntryKey] as B On A.[key] = B.rowid where A.parent_id = " + pdto.UID;
                                            DataTable dt00 = SQLiteClass.ExecuteSQL(sql00, conn, ref errmsg00);
                                            if (dt00 != null && dt00.Rows.Count > 0) {
                                                IMDTO imdto = new PriviZo.Mobile.iPhone.IMDTO();
                                                foreach (DataRow row in dt00.Rows) {
                                                    switch (row["keyvalue"].ToString().ToLower()) {
                                                        case "username": imdto.Username = GetValue<string>(row["value"], string.Empty); break;
                                                        case "service": imdto.Service = GetValue<string>(row["value"], string.Empty); break;
                                                    }
                                                }
                                                pdto.Value = imdto; break;
                                            }
                                        } catch {
                                            pdto.Value = string.Empty;
                                        }
                                        break;
                                    default: pdto.Value = GetValue<string>(r["value"], string.Empty); break;
                                }
                            } else if (pdto.Property == PropertyTypes.Address) {
                                try {
                                    string errmsg0 = string.Empty;
                                    string sql0 = "SELECT A.*,B.value as keyvalue FROM ABMultiValueEntry as A LEFT join [ABMultiValueEntryKey] as B On A.[key] = B.rowid where A.parent_id = " + pdto.UID;
                                    DataTable dt0 = SQLiteClass.ExecuteSQL(sql0, conn, ref errmsg0);
                                    if (dt0 != null && dt0.Rows.Count > 0) {
                                        AddressDTO adto = new AddressDTO();
                                        foreach (DataRow row in dt0.Rows) {
                                            switch (row["keyvalue"].ToString().ToLower()) {
                                                case "street": adto.Street = GetValue<string>(row["value"], string.Empty); break;
                                                case "state": adto.State = GetValue<string>(row["value"], string.Empty); break;
                                                case "zip": adto.Zip = GetValue<string>(row["value"], string.Empty); break;
                                                case "city": adto.City = GetValue<string>(row["value"], string.Empty); break;
                                                case "countrycode": adto.CountryCode = GetValue<string>(row["value"], string.Empty); break;
                                                case "country": adto.Country = GetValue<string>(row["value"], string.Empty); break;
                                            }
                                        }
                                        pdto.Value = adto;

                                    }
                                } catch {
                                    pdto.Value = string.Empty;
                                }
                            } else if (pdto.Property == PropertyTypes.IM) {
                                try {
                                    string errmsg0 = string.Empty;
                                    string sql0 = "SELECT A.*,B.value as keyvalue FROM ABMultiValueEntry as A LEFT join [ABMultiValueEntryKey] as B On A.[key] = B.rowid where A.parent_id = " + pdto.UID;
                                    DataTable dt0 = SQLiteClass.ExecuteSQL(sql0, conn, ref errmsg0);
                                    if (dt0 != null && dt0.Rows.Count > 0) {
                                        IMDTO adto = new IMDTO();
                                        foreach (DataRow row in dt0.Rows) {
                                            switch (row["keyvalue"].ToString().ToLower()) {
                                                case "username": adto.Username = GetValue<string>(row["value"], string.Empty); break;
                                                case "service": adto.Service = GetValue<string>(row["value"], string.Empty); break;
                                            }
                                        }
                                        pdto.Value = adto;
                                    }
                                } catch {
                                    pdto.Value = string.Empty;
                                }
                            }
                            // The three photo formats are read from imgConn and not from conn;
                            // this runs for every kept row, so a person with several properties
                            // repeats the same lookups.
                            if (withImage) {
                                temp.Photo = m_image.GetPhoto(temp.ID, PhotoFormats.MEDIUM, imgConn);
                                temp.Phote_Src = m_image.GetPhoto(temp.ID, PhotoFormats.ORIGINAL, imgConn);
                                temp.Photo_Thumbnail = m_image.GetPhoto(temp.ID, PhotoFormats.THUMBNAIL, imgConn);
                            }
                            // Through the left join, a person without ABMultiValue rows still
                            // reaches this point and gets one entry built from the null columns.
                            temp.PropertyList.Add(pdto);
                        }
                    } catch {
                    }
                }
            }
            return lst;
        }

        public List<ContactPerson> GetSimilar(ContactPerson person, bool withImage, bool numfilter) {
            return GetSimilar(person, withImage, numfilter, addressBookConn);
        }

        /// <summary>
        /// 获取相似联系人
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        public List<ContactPerson> GetSimilar(ContactPerson person, bool withImage, bool numfilter, SQLiteConnection conn) {
            List<ContactPerson> lstID = new List<ContactPerson>();
            // Only contacts that SreachPerson finds by first, middle and last name are considered,
            // and its result is used without a null check.
            List<int> ids = SreachPerson(person.FirstName, person.MiddleName, person.LastName, conn);
            if (ids.Count > 0) {
                // The candidates are reloaded from the same conn they were found in.
                List<ContactPerson> lst = GetPersonDTOList(ids, withImage, numfilter, conn);
                bool isDone;
                // A candidate is kept when any value of the given person equals any of its values
                // as text, whatever the property types; for example, one shared phone number is
                // enough. isDone stops both inner loops, so each candidate is added at most once.
                foreach (ContactPerson per in lst) {
                    isDone = false;
                    foreach (PropertyDTO pdto in person.PropertyList) {
                        foreach (PropertyDTO pdto2 in per.PropertyList) {
                            if (pdto.Value != null && pdto2.Value != null && pdto.Value.ToString() == pdto2.Value.ToString()) {
                                isDone = true;
                                lstID.Add(per);
                                break;
                            }
                        }
                        if (isDone) break;
                    }
                }
            }
            // No match gives null rather than an empty list, so callers must test for null.
            if (lstID.Count == 0) lstID = null;
            return lstID;
        }

        /// <summary>
        ///新增一个联系人
        /// </summary>
        ///<param name="person">联系人</param>
        /// <returns></returns>
        public bool AddPerson(ContactPerson person) {
            // Delegates to the three-argument overload with the addressBookConn field and null as
            // its third argument.
            return AddPerson(person, addressBookConn, null);
        }
    }
}
