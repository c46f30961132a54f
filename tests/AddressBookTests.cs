using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using PriviZo.Mobile.iPhone;
using PriviZo.SDK.Utility;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Puts this class in the xUnit collection named "phone", which shares one Phone instance among
    /// its classes; tests of one collection do not run in parallel with each other.
    /// </summary>
    [Collection("phone")]
    public class AddressBookTests
    {
        private readonly Phone phone;
        private readonly AddressBookDB book;

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so the book is fetched from the
        /// shared device before every test.
        /// </summary>
        public AddressBookTests(Phone phone)
        {
            this.phone = phone;
            book = AddressBookDB.GetInstance(phone.Device);
        }

        /// <summary>
        /// Builds an unsaved contact with a first and last name, the organization "Acme" and one
        /// phone number under label 1; its ID is set only once the book adds it.
        /// </summary>
        private static ContactPerson Person(string first, string last, string number)
        {
            ContactPerson person = new ContactPerson { FirstName = first, LastName = last, Organization = "Acme" };
            person.PropertyList.Add(new PropertyDTO { Property = PropertyTypes.PhoneNumber, Label = 1, Value = number });
            return person;
        }

        [Fact]
        public void APhoneWithoutAnAddressBookGetsOne()
        {
            Assert.Equal(DBStates.Enable, book.CurrentState);
            Assert.True(File.Exists(phone.Local(phone.Device.CommonPath.AddressBook_DB)));
            Assert.True(File.Exists(phone.Local(phone.Device.CommonPath.AddressImages_DB)));
            Assert.Contains("chown 501 " + phone.Device.CommonPath.AddressBook_DB, phone.Log);
        }

        [Fact]
        public void AContactIsAddedReadEditedAndDeleted()
        {
            // One contact carrying each kind of value the test covers: a plain number, property 4
            // with a string, an address and an IM account as structured values, a photo, and two
            // groups in one comma-separated GroupName.
            ContactPerson person = Person("Ann", "Lee", "139-1234-0001");
            person.PropertyList.Add(new PropertyDTO { Property = (PropertyTypes)4, Label = 2, Value = "ann@example.com" });
            person.PropertyList.Add(new PropertyDTO { Property = PropertyTypes.Address, Label = 2, Value = new AddressDTO { City = "Austin", Street = "Main St", Zip = "78701" } });
            person.PropertyList.Add(new PropertyDTO { Property = PropertyTypes.IM, Label = 2, Value = new IMDTO { Service = "Jabber", Username = "ann" } });
            person.Photo = new Photo { Format = PhotoFormats.MEDIUM, Data = new Bitmap(32, 32) };
            person.GroupName = "Work,Family";
            Assert.True(book.AddPerson(person));
            // AddPerson writes the new row's id back into person.ID, which the rest of the test
            // uses for every lookup.
            Assert.True(person.ID > 0);

            ContactPerson read = book.GetPersonDTO(person.ID, true, false);
            Assert.Equal("Ann", read.FirstName);
            Assert.Contains(read.PropertyList, p => p.Property == PropertyTypes.PhoneNumber && (string)p.Value == "139-1234-0001");
            Assert.Contains(read.PropertyList, p => p.Value is AddressDTO && ((AddressDTO)p.Value).City == "Austin");
            // The display name is last name, a space, then first name: "Lee" and "Ann" give "Lee
            // Ann".
            Assert.Equal("Lee Ann", book.GetPersonName(person.ID));
            // The number is stored as "139-1234-0001", but the lookup by "13912340001" is expected
            // to find the same contact without the dashes.
            Assert.Equal("Lee Ann", book.GetPersonName("13912340001"));
            Assert.Contains("139-1234-0001", book.GetPhoneNumber(person.ID));
            Dictionary<int, string> names;
            Assert.NotEmpty(book.GetPropertyByPersonID(person.ID, out names));
            // GetPropertyByPersonID also fills names, keyed by contact id, with last and first
            // name joined without a space: "LeeAnn".
            Assert.Equal("LeeAnn", names[person.ID]);
            // A second number under the same label gets the next identifier.
            int label = Convert.ToInt32(book.ExecuteQuery("select label from ABMultiValue where property = 3 and record_id = " + person.ID).Rows[0][0]);
            // The second number reuses the label just read from the first number's row, which is
            // the case where only the identifier can tell the two apart.
            Assert.True(book.AddABMultiValue(person.ID, 3, 0, label, "139-1234-0009") > 0);
            Assert.Equal(2, book.ExecuteQuery("select distinct identifier from ABMultiValue where property = 3 and record_id = " + person.ID).Rows.Count);
            // An address part under a key the book does not have yet.
            int address = Convert.ToInt32(book.ExecuteQuery("select UID from ABMultiValue where property = 5 and record_id = " + person.ID).Rows[0][0]);
            // address is the UID of the contact's address row (property 5). The follow-up query
            // finds the value by the key's name through the key table, so it passes only if the
            // key row is created along with the entry.
            Assert.True(book.EditABMultiValueEntry(address, "SubLocality", "Downtown"));
            Assert.Equal("Downtown", book.ExecuteQuery("select e.value from ABMultiValueEntry e join ABMultiValueEntryKey k on e.key = k.ROWID where k.value = 'SubLocality' and e.parent_id = " + address).Rows[0][0]);

            read.FirstName = "Anna";
            // Only the first name changes, so the display name becomes "Lee Anna" while the other
            // values stay in place.
            Assert.True(book.EditPerson(read));
            Assert.Equal("Lee Anna", book.GetPersonName(person.ID));
            read = book.GetPersonDTO(person.ID, false, false);
            Assert.Contains(read.PropertyList, p => p.Value is IMDTO && ((IMDTO)p.Value).Username == "ann" && ((IMDTO)p.Value).Service == "Jabber");
            // "Work,Family" becomes two groups rather than one group whose name holds the comma.
            // The read-back order is not fixed, so the names are sorted before being compared with
            // { "Family", "Work" }.
            Assert.DoesNotContain("Work,Family", book.GetAllGroups().Values);
            Assert.Equal(new[] { "Family", "Work" }, read.GroupName.Split(',').OrderBy(g => g));

            Assert.True(book.DeletePerson(read));
            // A deleted contact reads back as null rather than as an empty contact.
            Assert.Null(book.GetPersonDTO(person.ID, false, false));
        }

        [Fact]
        public void AContactWithoutANameShowsItsFallback()
        {
            // A contact with no name at all. The book is expected to store its organization as
            // ABPerson.CompositeNameFallback.
            ContactPerson person = new ContactPerson { Organization = "Corner Shop" };
            Assert.True(book.AddPerson(person));
            string err = string.Empty;
            DataTable row = book.ExecuteQuery("select CompositeNameFallback from ABPerson where ROWID = " + person.ID);
            Assert.Equal("Corner Shop", row.Rows[0][0]);
            Assert.True(book.DeletePerson(person));
        }

        [Fact]
        public void GroupsHoldPeople()
        {
            ContactPerson person = Person("Bo", "Wu", "13900000002");
            Assert.True(book.AddPerson(person));
            // AddGroup returns the new group's id, above 0. Renaming, adding, counting, listing
            // and removing all go through that id.
            int group = book.AddGroup("Friends");
            Assert.True(group > 0);
            Assert.True(book.EditGroup(group, "Old friends"));
            Assert.Equal("Old friends", book.GetGroupName(group));
            Assert.True(book.AddPersonToGroup(group, 0, person.ID));
            Assert.Equal(1, book.GetContactCountByGroupId(group));
            Assert.Contains(person.ID, book.GetPersonFromGroup(group));
            Assert.True(book.RemovePersonFromGroup(group, person.ID));
            Assert.Empty(book.GetPersonFromGroup(group));
            // After RemovePersonFromGroup the group still exists though empty; only DeleteGroup
            // takes it out of GetAllGroups.
            Assert.True(book.DeleteGroup(group));
            Assert.False(book.GetAllGroups().ContainsKey(group));
            book.DeletePerson(person);
        }

        [Fact]
        public void ContactsAreFound()
        {
            ContactPerson person = Person("Cai", "Zhou", "13900000003");
            Assert.True(book.AddPerson(person));
            Assert.Contains(person.ID, book.SearchPerson("Zhou"));
            // SreachPerson takes the first name, an empty second term and the last name, and
            // returns matching ids.
            Assert.Contains(person.ID, book.SreachPerson("Cai", string.Empty, "Zhou"));
            // A fresh unsaved contact with the same name and number is expected to be reported as
            // similar to the stored one.
            Assert.Contains(book.GetSimilar(Person("Cai", "Zhou", "13900000003"), false, false), p => p.ID == person.ID);
            // A pattern in braces such as "{Cai}" is expected to match no rows.
            Assert.Equal(0, book.GetPersonWithPhoneNum(-1, 1, "{Cai}", string.Empty, false, false).Rows.Count);
            book.DeletePerson(person);

            // Another address book is searched and read through its own connection.
            string other = Path.GetTempFileName();
            // CreateAddressBoodDBFile writes an empty book of the given phone version to any path.
            // The overloads taking a connection then add and match contacts in that file instead
            // of the phone's book.
            Assert.True(book.CreateAddressBoodDBFile(other, "3.1"));
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + other + ";Version=3"))
            {
                conn.Open();
                ContactPerson elsewhere = Person("Cai", "Zhou", "13900000033");
                Assert.True(book.AddPerson(elsewhere, conn, null));
                Assert.Contains(book.GetSimilar(Person("Cai", "Zhou", "13900000033"), false, false, conn), p => p.ID == elsewhere.ID);
            }
        }

        [Fact]
        public void ExportedContactsComeBackAndDuplicatesAskWhatToDo()
        {
            ContactPerson other = Person("Fay", "Hu", "13900000014");
            Assert.True(book.AddPerson(other));
            ContactPerson person = Person("Dan", "Ma", "139-0000-0004");
            Assert.True(book.AddPerson(person));
            string file = Path.GetTempFileName();
            // The export holds only Dan Ma, reread from the book so that it carries his stored id
            // and values.
            Assert.True(book.ExportContacts(file, false, new List<ContactPerson> { book.GetPersonDTO(person.ID, false, false) }));
            List<ContactPerson> back = book.DeserializeContact(file);
            // As from another phone, where the file's id names another contact here.
            Assert.Single(back).ID = other.ID;
            back[0].Organization = "Imported";

            int conflicts = 0;
            // The handler counts conflicts and answers each with CoverOne. One conflict is
            // expected: the import overwrites Dan Ma, whose name and number match (his
            // organization becomes "Imported"), and Fay Hu keeps her name although the file
            // carried her id.
            EventHandler<DataConflictEventArgs> cover = delegate (object sender, DataConflictEventArgs e) { conflicts++; e.HandleType = ConflictHandleType.CoverOne; };
            book.DataConflict += cover;
            int ok, failed;
            Assert.True(book.ImportContacts(back, out ok, out failed, null));
            book.DataConflict -= cover;
            Assert.Equal(1, conflicts);
            Assert.Equal(person.ID, Assert.Single(book.SreachPerson("Dan", string.Empty, "Ma")));
            Assert.Equal("Imported", book.GetPersonDTO(person.ID, false, false).Organization);
            Assert.Equal("Hu Fay", book.GetPersonName(other.ID));
            book.DeletePerson(other);

            book.DeletePerson(person);
            // With Dan Ma deleted, the same list is imported again with no conflict handler
            // attached and gives exactly one Dan Ma.
            Assert.True(book.ImportContacts(back, out ok, out failed, null));
            Assert.Single(book.SreachPerson("Dan", string.Empty, "Ma"));
            File.Delete(file);
        }

        [Fact]
        public void CustomLabelsAreAddedListedAndDeleted()
        {
            // InsertLabel returns the new label's id, above 0. The label is listed by
            // GetCustomLabel until DeleteLabel removes it by name.
            Assert.True(book.InsertLabel("Cottage") > 0);
            Assert.Contains("Cottage", book.GetCustomLabel());
            Assert.True(book.DeleteLabel("Cottage"));
            Assert.DoesNotContain("Cottage", book.GetCustomLabel());
        }

        [Fact]
        public void CustomRingtonesFollowTheSystemOnes()
        {
            string plist = phone.Local(phone.Device.CommonPath.Ringtones_Plist);
            Directory.CreateDirectory(Path.GetDirectoryName(plist));
            // A Ringtones.plist with one custom tone, whose GUID is ABC and whose name is Song.
            File.WriteAllText(plist, "<plist>\n<dict>\n<key>Ringtones</key>\n<dict>\n<key>Song.m4r</key>\n<dict>\n<key>GUID</key>\n<string>ABC</string>\n<key>Name</key>\n<string>Song</string>\n</dict>\n</dict>\n</dict>\n</plist>\n");
            DataTable tones = book.GetRingtones();
            // GetRingtones is expected to list 26 rows before the custom tone (rows 0 to 25, row
            // 25 with ID "25"). The custom tone therefore lands at row 26 with ID "26" and key
            // "itunes:" followed by its GUID.
            Assert.Equal("itunes:ABC", tones.Rows[26]["Key"]);
            Assert.Equal("26", tones.Rows[26]["ID"]);
            Assert.Equal("25", tones.Rows[25]["ID"]);
        }

        [Fact]
        public void ThePinyinPatchInstallsAndUninstalls()
        {
            Assert.False(book.IsPatched());
            // Installing with the phone's version and the patch version "1.0" adds a Pinyin table.
            // Its row for '白' must give a phoneticize value other than empty, and
            // CheckPinyinVersion must report the same "1.0".
            Assert.True(book.Patch_Install(phone.Device.Version, "1.0"));
            Assert.True(book.IsPatched());
            Assert.NotEqual(string.Empty, book.ExecuteQuery("select phoneticize from Pinyin where character = '白'").Rows[0][0]);
            string version;
            Assert.True(book.CheckPinyinVersion(out version));
            Assert.Equal("1.0", version);
            Assert.True(book.Patch_UnInstall(phone.Device.Version));
            Assert.False(book.IsPatched());
        }

        [Fact]
        public void SyncPutsBothDatabasesOnThePhone()
        {
            ContactPerson person = Person("Eve", "Sun", "13900000005");
            Assert.True(book.AddPerson(person));
            // Sync puts the book on the phone. Opening the phone-side file directly and finding
            // Eve shows that the new contact reached it.
            Assert.True(book.Sync());
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + phone.Local(phone.Device.CommonPath.AddressBook_DB) + ";Version=3"))
            {
                conn.Open();
                string err = string.Empty;
                Assert.True(SQLiteClass.CheckHasData("select * from ABPerson where First = 'Eve'", conn, ref err));
            }
            book.DeletePerson(person);
        }

        [Fact]
        public void A1xDatabaseHasTheOldLayout()
        {
            string old = Path.GetTempFileName(), current = Path.GetTempFileName();
            // A book made for "1.1.3" has an ABPerson table without the StoreID column, while one
            // made for "3.1" has it.
            Assert.True(book.CreateAddressBoodDBFile(old, "1.1.3"));
            Assert.True(book.CreateAddressBoodDBFile(current, "3.1"));
            Assert.NotEqual(Columns(old, "ABPerson"), Columns(current, "ABPerson"));
            Assert.DoesNotContain("StoreID", Columns(old, "ABPerson"));
            Assert.Contains("StoreID", Columns(current, "ABPerson"));
        }

        private static string Columns(string file, string table)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + file + ";Version=3"))
            {
                conn.Open();
                string err = string.Empty;
                List<string> names = new List<string>();
                foreach (DataRow row in SQLiteClass.ExecuteSQL("pragma table_info(" + table + ")", conn, ref err).Rows)
                {
                    names.Add(row["name"].ToString());
                }
                return string.Join(",", names.ToArray());
            }
        }
    }
}
