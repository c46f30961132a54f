/*
 * Inserts one contact into an address-book SQLite database. It writes the person row, then each
 * multi-value property with its label, entry-key parts and last-four phone digits, then the group
 * memberships. Everything on conn runs inside one transaction. Photos are written after the
 * commit, on a separate image connection. New row IDs are read back with follow-up SELECTs through
 * ExecuteAndGetId, which the code treats as returning -1 when nothing is found. They are also
 * stored on the ContactPerson and PropertyDTO objects passed in.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data.SQLite;


namespace PriviZo.Mobile.iPhone
{
    public sealed partial class AddressBookDB : IDisposable
    {
        /// <summary>
        /// Returns true once the transaction commits and the photo writes finish, and false when
        /// conn is null or any step throws. The caller's person object is changed in place: ID, and
        /// each property's Label and UID, are filled from the new rows.
        /// </summary>
        public bool AddPerson(ContactPerson person, SQLiteConnection conn, SQLiteConnection imgConn)
        {
            // A null conn returns before anything is touched, so the person is left unchanged and
            // no transaction is opened.
            if (conn == null)
            {
                return false;
            }
            person.MakeCompositeNameFallback();
            // Every statement below that uses conn runs inside this transaction until the Commit
            // after the group loop. The photo writes use imgConn and are not part of it.
            SQLiteTransaction trans = conn.BeginTransaction();
            try
            {
                string strSql = string.Empty;
                string strValue = string.Empty;
                string strSql2 = string.Empty;
                int Id = -1;
                // The column list and the VALUES list are built side by side. Each optional column
                // appends its name with a trailing comma, and its quoted value with a trailing
                // comma, so the two lists stay in the same order.
                strSql = "INSERT INTO ABPerson(";
                strValue = " VALUES(";
                // Only non-empty text fields are written; null and "" both leave the column out of
                // the insert.
                if (!string.IsNullOrEmpty(person.FirstName))
                {
                    strSql += "First,";
                    // Each text value goes through SDK.Utility.SQLiteClass.ReplaceSQL and is then
                    // wrapped in single quotes.
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.FirstName) + "',";
                }
                if (!string.IsNullOrEmpty(person.LastName))
                {
                    strSql += "Last,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.LastName) + "',";
                }
                if (!string.IsNullOrEmpty(person.MiddleName))
                {
                    strSql += "Middle,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.MiddleName) + "',";
                }
                if (!string.IsNullOrEmpty(person.FirstPhonetic))
                {
                    strSql += "FirstPhonetic,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.FirstPhonetic) + "',";
                }
                if (!string.IsNullOrEmpty(person.MiddlePhonetic))
                {
                    strSql += "MiddlePhonetic,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.MiddlePhonetic) + "',";
                }
                if (!string.IsNullOrEmpty(person.LastPhonetic))
                {
                    strSql += "LastPhonetic,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.LastPhonetic) + "',";
                }
                if (!string.IsNullOrEmpty(person.Organization))
                {
                    strSql += "Organization,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.Organization) + "',";
                }
                if (!string.IsNullOrEmpty(person.Department))
                {
                    strSql += "Department,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.Department) + "',";
                }
                if (!string.IsNullOrEmpty(person.Note))
                {
                    strSql += "Note,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.Note) + "',";
                }
                if (!string.IsNullOrEmpty(person.JobTitle))
                {
                    strSql += "JobTitle,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.JobTitle) + "',";
                }
                if (!string.IsNullOrEmpty(person.NickName))
                {
                    strSql += "NickName,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.NickName) + "',";
                }
                if (!string.IsNullOrEmpty(person.Prefix))
                {
                    strSql += "Prefix,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.Prefix) + "',";
                }
                if (!string.IsNullOrEmpty(person.Suffix))
                {
                    strSql += "Suffix,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.Suffix) + "',";
                }
                // Birthday is only written when it has a value. A value whose "yyyy-MM-dd
                // HH:mm:ss" form is exactly "4501-01-01 00:00:00" is also left out.
                if (person.Birthday != null)
                {
                    if (((DateTime)person.Birthday).ToString("yyyy-MM-dd HH:mm:ss") != "4501-01-01 00:00:00")
                    {
                        strSql += "Birthday,";
                        // The birthday is converted with GetPhoneTime and quoted here, while the
                        // creation and modification times below go in the same way but unquoted.
                        strValue = strValue + "'" + SDK.Utility.Common.GetPhoneTime((DateTime)person.Birthday) + "',";
                    }
                }

                // For a person that IsNoname reports as nameless, the escaped ToString() text goes
                // into CompositeNameFallback.
                if (person.IsNoname())
                {
                    strSql += "CompositeNameFallback,";
                    strValue = strValue + "'" + SDK.Utility.SQLiteClass.ReplaceSQL(person.ToString()) + "',";
                }
                // StoreId is written as 0 only when this.iphone.VersionNumber is 200 or more; for
                // lower numbers the column is not named at all.
                if (this.iphone.VersionNumber >= 200)
                {
                    strSql += "StoreId,";
                    strValue = strValue + "0,";
                }
                // The fixed tail has no leading comma because every optional column already ended
                // with one. For example, a person with only FirstName "Ann" gives INSERT INTO
                // ABPerson(First,Kind,CreationDate,ModificationDate) VALUES('Ann',0,t,t), where
                // both t values come from GetPhoneTime(DateTime.Now).
                strSql = (strSql + "Kind,CreationDate,ModificationDate)");
                // Kind is always 0. DateTime.Now is read twice, so the two timestamps are
                // converted separately.
                strValue = (strValue + "0," + SDK.Utility.Common.GetPhoneTime(DateTime.Now) + "," + SDK.Utility.Common.GetPhoneTime(DateTime.Now) + ")");
                strSql2 = strSql + strValue;
                if (this.ExecuteNonQuery(strSql2, conn) > 0)
                {
                    // The new person's ID is read from sqlite_sequence, which SQLite keeps for
                    // AUTOINCREMENT tables as the largest rowid handed out for ABPerson. Within
                    // this transaction that is the row just inserted.
                    Id = this.ExecuteAndGetId("SELECT seq FROM sqlite_sequence WHERE name = 'ABPerson'", conn);
                    // Properties and groups are only written when an ID came back. Otherwise the
                    // code goes straight to the commit.
                    if (Id != -1)
                    {
                        person.ID = Id;
                        // Each PropertyDTO with a non-null Value becomes one ABMultiValue row.
                        // Entries with a null Value are skipped entirely and get no Label or UID.
                        if (person.PropertyList != null && person.PropertyList.Count > 0)
                        {
                            foreach (PropertyDTO propObj in person.PropertyList)
                            {
                                if (propObj.Value != null)
                                {
                                    //add multi-value-label
                                    string labelValue = propObj.LabelKey;
                                    // An empty or null LabelKey falls back to the label string
                                    // "_$!<Other>!$_".
                                    if (string.IsNullOrEmpty(labelValue))
                                    {
                                        labelValue = "_$!<Other>!$_";
                                    }
                                    // Single quotes are doubled so the label can sit inside the
                                    // quoted SQL literals below; the doubled form is also what
                                    // gets inserted.
                                    labelValue = labelValue.Replace("'", "''");
                                    // Get-or-create: look the label up, insert it if missing, then
                                    // look it up again for its ROWID. If the insert affects no
                                    // rows, labelId stays -1 and is still used below.
                                    int labelId = this.ExecuteAndGetId("select ROWID from ABMultiValueLabel where value = '" + labelValue + "'", conn);
                                    if (labelId == -1)
                                    {
                                        if (this.ExecuteNonQuery("Insert into ABMultiValueLabel Values('" + labelValue + "')", conn) > 0)
                                        {
                                            labelId = this.ExecuteAndGetId("select ROWID from ABMultiValueLabel where value = '" + labelValue + "'", conn);
                                        }
                                    }
                                    // The label ROWID is written back onto the caller's
                                    // PropertyDTO.
                                    propObj.Label = labelId;
                                    // Identifiers count up per person and per property type. A -1
                                    // result becomes 0; otherwise the next number is the current
                                    // maximum plus one. For example, if a person already has phone
                                    // rows with identifiers 0 and 1, the next phone gets 2.
                                    int Identifier = this.ExecuteAndGetId("SELECT MAX(identifier) FROM ABMultiValue where record_id = " + Id + " and property = " + ((int)propObj.Property), conn);
                                    if (Identifier == -1)
                                    {
                                        Identifier = 0;
                                    }
                                    else
                                    {
                                        Identifier += 1;
                                    }
                                    string strValue2 = "INSERT INTO ABMultiValue(record_id,property,identifier,label,value) VALUES(";
                                    strValue2 = strValue2 + Id + ",";
                                    strValue2 = strValue2 + ((int)propObj.Property) + ",";
                                    strValue2 = strValue2 + Identifier + ",";
                                    strValue2 = strValue2 + labelId + ",";
                                    // Date values are converted to DateTime and then formatted
                                    // with GetPhoneTime. If Convert.ToDateTime throws, the catch
                                    // stores the value's plain text instead, with quotes doubled.
                                    if (propObj.Property == PropertyTypes.Date)
                                    {
                                        try
                                        {
                                            strValue2 = strValue2 + "'" + SDK.Utility.Common.GetPhoneTime(Convert.ToDateTime(propObj.Value)) + "')";
                                        }
                                        catch
                                        {
                                            strValue2 = strValue2 + "'" + propObj.Value.ToString().Replace("'", "''") + "')";
                                        }
                                    }
                                    else if (propObj.Property == PropertyTypes.Address || propObj.Property == PropertyTypes.IM)
                                    {
                                        // Address and IM rows hold an empty value; their parts are
                                        // stored separately in ABMultiValueEntry, keyed to this
                                        // row's UID.
                                        strValue2 = strValue2 + "'')";
                                    }
                                    else
                                    {
                                        // Every other property type stores its Value's ToString()
                                        // text, with single quotes doubled.
                                        strValue2 = strValue2 + "'" + propObj.Value.ToString().Replace("'", "''") + "')";
                                    }
                                    if (this.ExecuteNonQuery(strValue2, conn) > 0)
                                    {
                                        // The new row's UID is taken as the largest UID in the
                                        // whole ABMultiValue table, read right after this insert
                                        // on the same connection.
                                        int UID = this.ExecuteAndGetId("SELECT MAX(UID) FROM ABMultiValue", conn);
                                        if (UID != -1)
                                        {
                                            // Nothing below runs when the UID lookup returns -1,
                                            // so no entry rows or last-four row are written for
                                            // that property.
                                            propObj.UID = UID;
                                            if (propObj.Property == PropertyTypes.IM)
                                            {
                                                IMDTO imDto = null;
                                                try
                                                {
                                                    // If Value is not an IMDTO, the cast throws. The
                                                    // loop then moves on to the next property, keeping
                                                    // the ABMultiValue row already inserted but writing
                                                    // no entries for it.
                                                    imDto = (IMDTO)propObj.Value;
                                                }
                                                catch
                                                {
                                                    continue;
                                                }
                                                if (!string.IsNullOrEmpty(imDto.Service))
                                                {
                                                    // The entry key "service" is found or created in
                                                    // ABMultiValueEntryKey in the same get-or-create way
                                                    // as labels.
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "service" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "service" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "service" + "'", conn);
                                                        }
                                                    }
                                                    // IM parts use INSERT OR REPLACE, unlike the address
                                                    // parts below, which use a plain INSERT.
                                                    this.ExecuteNonQuery("INSERT OR REPLACE INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + imDto.Service.Replace("'", "''") + "'" + ")", conn);
                                                }
                                                // The username part is handled the same way as the
                                                // service part, with the key "username".
                                                if (!string.IsNullOrEmpty(imDto.Username))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "username" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "username" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "username" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT OR REPLACE INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + imDto.Username.Replace("'", "''") + "'" + ")", conn);
                                                }
                                            }
                                            else if (propObj.Property == PropertyTypes.Address)
                                            {
                                                AddressDTO addressDto = null;
                                                try
                                                {
                                                    // A Value that is not an AddressDTO throws here. The
                                                    // property then keeps its empty ABMultiValue row and
                                                    // gets no address parts.
                                                    addressDto = (AddressDTO)propObj.Value;
                                                }
                                                catch
                                                {
                                                    continue;
                                                }
                                                // Each non-empty address field is written as its own
                                                // ABMultiValueEntry row under a fixed key name. The
                                                // keys are "Street", "City", "ZIP", "State",
                                                // "CountryCode" and "Country", each created in
                                                // ABMultiValueEntryKey on first use.
                                                if (!string.IsNullOrEmpty(addressDto.Street))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "Street" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "Street" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "Street" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + addressDto.Street.Replace("'", "''") + "'" + ")", conn);
                                                }
                                                if (!string.IsNullOrEmpty(addressDto.City))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "City" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "City" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "City" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + addressDto.City.Replace("'", "''") + "'" + ")", conn);
                                                }
                                                if (!string.IsNullOrEmpty(addressDto.Zip))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "ZIP" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "ZIP" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "ZIP" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + addressDto.Zip.Replace("'", "''") + "'" + ")", conn);
                                                }
                                                if (!string.IsNullOrEmpty(addressDto.State))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "State" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "State" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "State" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + addressDto.State.Replace("'", "''") + "'" + ")", conn);
                                                }
                                                if (!string.IsNullOrEmpty(addressDto.CountryCode))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "CountryCode" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "CountryCode" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "CountryCode" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + addressDto.CountryCode.Replace("'", "''") + "'" + ")", conn);
                                                }
                                                if (!string.IsNullOrEmpty(addressDto.Country))
                                                {
                                                    int key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "Country" + "'", conn);
                                                    if (key_id == -1)
                                                    {
                                                        if (this.ExecuteNonQuery("Insert into ABMultiValueEntryKey Values(" + "'" + "Country" + "'" + ")", conn) > 0)
                                                        {
                                                            key_id = this.ExecuteAndGetId("Select ROWID From ABMultiValueEntryKey Where value = " + "'" + "Country" + "'", conn);
                                                        }
                                                    }
                                                    this.ExecuteNonQuery("INSERT INTO ABMultiValueEntry VALUES(" + UID + "," + key_id + "," + "'" + addressDto.Country.Replace("'", "''") + "'" + ")", conn);
                                                }
                                            }
                                            else if (propObj.Property == PropertyTypes.PhoneNumber)
                                            {
                                                // A phone number also gets an ABPhoneLastFour row.
                                                // The digits are taken from the raw text as stored,
                                                // with no stripping of spaces or symbols.
                                                string num = propObj.Value.ToString();
                                                // Numbers shorter than five characters are kept
                                                // whole, and longer ones are cut to their last four.
                                                // So "1234" stays "1234", "12345" becomes "2345",
                                                // and "555-1234" becomes "1234".
                                                string lastFour = ((num.Length < 5) ? num : num.Substring(num.Length - 4, 4));
                                                string strValue4 = "INSERT INTO ABPhoneLastFour VALUES(" + UID + ",'" + lastFour.Replace("'", "''") + "')";
                                                this.ExecuteNonQuery(strValue4, conn);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Group memberships are only added once the person row has an ID, so this
                        // block shares the ID check above.
                        if (!string.IsNullOrEmpty(person.GroupName))
                        {
                            // GroupName is a comma-separated list, and empty pieces are dropped.
                            // "Work,,Family" gives two groups, but names are not trimmed, so
                            // "Work, Family" gives "Work" and " Family".
                            string[] groups = person.GroupName.Split(new char[1]
                            {
                                ','
                            }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string g in groups)
                            {
                                int grop_id = -1;
                                // A group is created when ChackHasData reports no row with that
                                // name. With VersionNumber 200 or more, StoreID is set to 0 as for
                                // persons.
                                if (!this.ChackHasData("select * from ABGroup where name = '" + SDK.Utility.SQLiteClass.ReplaceSQL(g) + "'", conn))
                                {
                                    string strIn = "insert into ABGroup(name) values( '" + SDK.Utility.SQLiteClass.ReplaceSQL(g) + "')";
                                    if (this.iphone.VersionNumber >= 200)
                                    {
                                        strIn = "insert into ABGroup(name,StoreID) values( '" + SDK.Utility.SQLiteClass.ReplaceSQL(g) + "',0)";
                                    }
                                    // The ROWID is only looked up when the insert reports a
                                    // change. Otherwise grop_id stays -1 and no membership row is
                                    // added.
                                    if (this.ExecuteNonQuery(strIn, conn) > 0)
                                    {
                                        grop_id = this.ExecuteAndGetId("select ROWID from ABGroup where name = '" + SDK.Utility.SQLiteClass.ReplaceSQL(g) + "'", conn);
                                    }
                                }
                                else
                                {
                                    grop_id = this.ExecuteAndGetId("select ROWID from ABGroup where name = '" + SDK.Utility.SQLiteClass.ReplaceSQL(g) + "'", conn);
                                }
                                if (grop_id != -1)
                                {
                                    // The person is added as a member with member_type 0 and
                                    // member_id set to the new person ID.
                                    this.ExecuteNonQuery("INSERT INTO ABGroupMembers(group_id,member_type,member_id) Values(" + grop_id + ",0," + Id + ")", conn);
                                }
                            }
                        }
                    }
                }
                // The commit happens before any photo is written, so a failure in the photo writes
                // cannot undo the contact rows.
                trans.Commit();
                // Up to three images are stored under the person ID on imgConn. Each image's
                // Format is set on the caller's photo object before the call.
                if (person.Photo != null)
                {
                    // The medium photo and the thumbnail are passed ImageFormat.Png.
                    person.Photo.Format = PhotoFormats.MEDIUM;
                    Image.UpdatePhoto(Id, person.Photo, imgConn, ImageFormat.Png);
                }
                if (person.Phote_Src != null)
                {
                    person.Phote_Src.Format = PhotoFormats.ORIGINAL;
                    // The source photo is marked ORIGINAL and passed without a format argument.
                    Image.UpdatePhoto(Id, person.Phote_Src, imgConn);
                }
                if (person.Photo_Thumbnail != null)
                {
                    person.Photo_Thumbnail.Format = PhotoFormats.THUMBNAIL;
                    Image.UpdatePhoto(Id, person.Photo_Thumbnail, imgConn, ImageFormat.Png);
                }
                return true;
            }
            catch
            {
                // Any exception makes the method return false. person.ID and the UIDs on the
                // properties may already have been set by then. A committed transaction has no
                // connection left and is not rolled back.
                if (trans.Connection != null)
                {
                    trans.Rollback();
                }
                return false;
            }
        }

        /// <summary>
        /// Forwards to the three-argument EditPerson, using this instance's addressBookConn for
        /// contact data and null for the image connection.
        /// </summary>
        public bool EditPerson(ContactPerson person)
        {
            return this.EditPerson(person, this.addressBookConn, null);
        }
    }
}
