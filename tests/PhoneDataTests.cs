/*
 * Exercises the phone's databases through their access classes: text and multimedia messages,
 * notes, call history and contact photos. Each test sets up a SQLite file in the shared phone
 * folder, often by hand in the layout a firmware 3.x phone uses. It then loads the file through
 * the class, changes it, syncs it back and reads the phone copy directly with OnPhone and
 * CountOnPhone. Several tests also check that a load whose transfer is cancelled returns false,
 * and that restoring a backup copy brings the old rows back. Sms3x must run before a message test
 * loads, since it deletes and rebuilds the messages database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using PriviZo.Mobile.iPhone;
using PriviZo.SDK.Utility;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Same collection as the other phone tests, so it shares one Phone fixture and runs one test
    /// at a time.
    /// </summary>
    [Collection("phone")]
    public class PhoneDataTests
    {
        private readonly Phone phone;

        public PhoneDataTests(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Builds a message table from triples of number, text and flags. Dates step from a fixed
        /// day by i minutes, so three triples fall 0, 3 and 6 minutes apart. The number of
        /// arguments must be a multiple of three, or rows[i + 1] runs past the end.
        /// </summary>
        private static DataTable Messages(params object[] rows)
        {
            DataTable table = new DataTable("SMS");
            table.Columns.Add("phone", typeof(string));
            table.Columns.Add("date", typeof(DateTime));
            table.Columns.Add("text", typeof(string));
            table.Columns.Add("flags", typeof(int));
            for (int i = 0; i < rows.Length; i += 3)
            {
                table.Rows.Add(rows[i], new DateTime(2010, 1, 1).AddMinutes(i), rows[i + 1], rows[i + 2]);
            }
            return table;
        }

        [Fact]
        public void APhoneWithoutMessagesGetsThe2xLayout()
        {
            // GetTempFileName creates an empty file, which CreateDB then fills.
            string file = Path.GetTempFileName();
            Assert.True(SmsDB.GetInstance(phone.Device).CreateDB(file));
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + file + ";Version=3"))
            {
                conn.Open();
                string err = string.Empty;
                // The created layout must have the msg_group table but no msg_pieces table.
                Assert.True(SQLiteClass.CheckHasData("select * from sqlite_master where name = 'msg_group'", conn, ref err));
                Assert.False(SQLiteClass.CheckHasData("select * from sqlite_master where name = 'msg_pieces'", conn, ref err));
            }
        }

        [Fact]
        public void MessagesAreReadUpdatedDeletedAndSynced()
        {
            // Starts from a freshly rebuilt 3.x messages database.
            Sms3x();
            // A first load whose download stops opens nothing, so no empty copy can go over the phone's.
            SmsDB fresh = (SmsDB)Activator.CreateInstance(typeof(SmsDB), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { phone.Device }, null);
            fresh.DataTransfer += delegate (object sender, DataTransferEventArgs e) { e.Cancel = true; };
            Assert.False(fresh.Reload());
            SmsDB sms = SmsDB.GetInstance(phone.Device);
            Assert.True(sms.Reload());
            // Imports three messages: two for the first number with flags 0 and 3, and one for the
            // second number with flags 2.
            sms.ImportFromTable(Messages("13900000001", "hello", 0, "13900000001", "reply", 3, "13900000002", "hi", 2), null);

            // Two messages belong to the first number. Across all three, one is outgoing and two
            // are incoming.
            Assert.Equal(2, sms.GetMessages("13900000001").Rows.Count);
            Assert.Equal(1, sms.GetOutcomingBox().Rows.Count);
            Assert.Equal(2, sms.GetIncomingBox().Rows.Count);

            // The single message for the second number is edited and then deleted by its ROWID,
            // leaving two for export.
            int rowid = Convert.ToInt32(sms.GetMessages("13900000002").Rows[0]["ROWID"]);
            Assert.True(sms.UpdateMessages(rowid, "hi there"));
            Assert.Equal("hi there", sms.GetMessages(rowid).Rows[0]["text"]);
            Assert.True(sms.DeleteMessage(rowid));
            Assert.Equal(0, sms.GetMessages("13900000002").Rows.Count);
            Assert.Equal(2, sms.ExportToTable(null).Rows.Count);

            // RecountSms runs before Sync. Afterwards the phone file must hold two messages and
            // one unread across all its groups.
            sms.RecountSms();
            Assert.True(sms.Sync());
            Assert.Equal(2, CountOnPhone(phone.Device.CommonPath.SMS_DB, "message"));
            Assert.Equal(1, Convert.ToInt32(OnPhone(phone.Device.CommonPath.SMS_DB, "select sum(unread_count) from msg_group")));

            // The caller display lookup leaves edits that are not synced yet.
            sms.ImportFromTable(Messages("13900000021", "not synced", 2), null);
            // The import is not synced, yet both the caller display lookup and GetMessages must
            // find it.
            Assert.Equal(1, sms.GetCallShowCheckMessage("13900000021").Rows.Count);
            Assert.Equal(1, sms.GetMessages("13900000021").Rows.Count);

            // Every message of a group sent to one address joins that address's conversation.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + phone.Local(phone.Device.CommonPath.SMS_DB) + ";Version=3"))
            {
                conn.Open();
                // Two messages to one address are written straight into the phone file, both with
                // group_id and association_id 9.
                Exec(conn, "insert into message (address, date, text, flags, group_id, association_id) values ('13900000077', 200, 'one', 3, 9, 9)");
                Exec(conn, "insert into message (address, date, text, flags, group_id, association_id) values ('13900000077', 300, 'two', 3, 9, 9)");
            }
            // After a reload, recount and sync, every message of that address in the phone copy
            // must share one group_id, and that group's type must be 0.
            Assert.True(sms.Reload());
            sms.RecountSms();
            Assert.True(sms.Sync());
            Assert.Equal(1, Convert.ToInt32(OnPhone(phone.Device.CommonPath.SMS_DB, "select count(distinct group_id) from message where address = '13900000077'")));
            Assert.Equal(0, Convert.ToInt32(OnPhone(phone.Device.CommonPath.SMS_DB, "select type from msg_group where ROWID = (select group_id from message where address = '13900000077' limit 1)")));
        }

        [Fact]
        public void AnMmsKeepsItsPartsAndLosesThemWithIt()
        {
            Sms3x();
            SmsDB sms = SmsDB.GetInstance(phone.Device);
            Assert.True(sms.Reload());
            string db = phone.Local(phone.Device.CommonPath.SMS_DB);
            long id;
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db + ";Version=3"))
            {
                conn.Open();
                // In the rebuilt database this first group gets ROWID 1, which the member and
                // message rows below refer to.
                Exec(conn, "insert into msg_group (type, newest_message, unread_count, hash) values (0, 0, 0, 0)");
                Exec(conn, "insert into group_member (group_id, address) values (1, '13900000009')");
                // A message with flags 2, empty text and a one-byte recipients blob; its pieces
                // follow.
                Exec(conn, "insert into message (address, date, text, flags, replace, group_id, association_id, height, UIFlags, version, recipients) values ('13900000009', 100, '', 2, 0, 1, 0, 0, 0, 0, x'00')");
                // The new message's ROWID keys its pieces and names its part files.
                id = (long)new SQLiteCommand("select max(ROWID) from message", conn).ExecuteScalar();
                SQLiteCommand part = new SQLiteCommand("insert into msg_pieces (message_id, data, part_id, preview_part, content_type, content_loc) values (@m, @d, @p, -1, @t, @l)", conn);
                // Three pieces by part_id: 0 is the SMIL layout, 1 is text and 2 is a JPEG, each
                // with content_loc "part" plus its id.
                foreach (object[] piece in new object[][] { new object[] { 0, "application/smil", "<smil/>" }, new object[] { 1, "text/plain", "look" }, new object[] { 2, "image/jpeg", "jpg" } })
                {
                    // Parameters are cleared and added again so one command serves each piece.
                    part.Parameters.Clear();
                    part.Parameters.AddWithValue("@m", id);
                    part.Parameters.AddWithValue("@p", piece[0]);
                    part.Parameters.AddWithValue("@t", piece[1]);
                    part.Parameters.AddWithValue("@d", Encoding.UTF8.GetBytes((string)piece[2]));
                    part.Parameters.AddWithValue("@l", "part" + piece[0]);
                    part.ExecuteNonQuery();
                }
            }
            // Part files live in Parts/00 under the messages folder.
            string parts = phone.Local(phone.Device.CommonPath.SMS_Folder + "/Parts/00");
            Directory.CreateDirectory(parts);
            File.WriteAllText(Path.Combine(parts, id + "-2.jpg"), "jpg");
            // This name only starts with the same digits. With id 1 the two names are 1-2.jpg and
            // 10-2.jpg, so deleting this MMS must leave the second file alone.
            File.WriteAllText(Path.Combine(parts, id + "0-2.jpg"), "another message's part");
            // Reload picks up the rows written outside the class.
            Assert.True(sms.Reload());

            // The SMIL piece is kept apart as the SMIL property, so only the text and image pieces
            // are items, keyed by part_id.
            MMS mms = sms.GetListMMS(id)[id];
            Assert.Equal("<smil/>", mms.SMIL);
            Assert.Equal(2, mms.DicMMSItems.Count);
            Assert.Equal(MMSItemType.SMSImage, mms.DicMMSItems[2].ItemType);
            // Deleting and syncing must remove this message's part file and every msg_pieces row.
            Assert.True(sms.DeleteMMS(id));
            Assert.True(sms.Sync());
            Assert.False(File.Exists(Path.Combine(parts, id + "-2.jpg")));
            Assert.True(File.Exists(Path.Combine(parts, id + "0-2.jpg")));
            Assert.Equal(0, CountOnPhone(phone.Device.CommonPath.SMS_DB, "msg_pieces"));
        }

        [Fact]
        public void AllMessagesAreExportedAndImportedBack()
        {
            Sms3x();
            SmsDB sms = SmsDB.GetInstance(phone.Device);
            Assert.True(sms.Reload());
            // The second number has a country code and spaces; the reimport below must match it to
            // its stored form.
            sms.ImportFromTable(Messages("13900000003", "export me", 2, "+86 139 0000 0013", "from abroad", 2), null);
            string file = Path.GetTempFileName();
            // The same list is passed to the export and to both imports.
            List<string> texts = new List<string> { "a", "b", "c", "d" };
            Assert.True(sms.ExportAllSMSAndMMS(file, null, texts));
            // Deleting by number removes that address's message before the file is read back.
            Assert.True(sms.DeleteMessage("13900000003"));
            Assert.Equal(0, sms.GetMessages("13900000003").Rows.Count);
            Assert.True(sms.ImportAllSMSAndMMS(file, null, texts));
            Assert.Equal(1, sms.GetMessages("13900000003").Rows.Count);
            // Importing it again adds nothing: the written numbers match their stored forms.
            int all = sms.ExportToTable(null).Rows.Count;
            // A second import of the same file must leave the total count unchanged.
            Assert.True(sms.ImportAllSMSAndMMS(file, null, texts));
            Assert.Equal(all, sms.ExportToTable(null).Rows.Count);
        }

        [Fact]
        public void NotesAreWrittenFoundAndRestored()
        {
            NotesDB notes = NotesDB.GetInstance(phone.Device);
            Assert.True(notes.Reload());
            // After Reload the notes file must exist in the phone folder.
            Assert.True(File.Exists(phone.Local(phone.Device.CommonPath.Notes_DB)));
            Assert.True(notes.AddNote("Shopping", "milk", "milk and bread"));
            // The first row's ROWID is then used for the edit, the rename and the lookups.
            int rowid = Convert.ToInt32(notes.GetNotes().Rows[0]["ROWID"]);
            Assert.True(notes.EditNote(rowid, "Shopping", "milk", "milk, bread and tea"));
            Assert.True(notes.RenameNote(rowid, "Groceries"));
            Assert.Equal("milk, bread and tea", notes.GetNotes(rowid).Rows[0]["data"]);
            Assert.Equal(1, notes.SearchNotes("tea").Rows.Count);
            Assert.Equal(1, notes.GetNotesSummary().Rows.Count);
            Assert.True(notes.Sync());
            // The backup is the synced phone file, holding the renamed and edited note.
            string backup = Path.GetTempFileName();
            File.Copy(phone.Local(phone.Device.CommonPath.Notes_DB), backup, true);

            Assert.True(notes.AddNote("Later", "tea", "tea"));
            Assert.True(notes.DeleteNote(rowid));
            Assert.Equal(1, notes.GetNotes().Rows.Count);
            // This callback asks to stop at once. RestoreDb must still return true but leave the
            // single current note as it is.
            RestoreDbCallback cancel = delegate (int total, int current, string text, ref bool stop) { stop = true; };
            Assert.True(notes.RestoreDb(backup, cancel));
            Assert.Equal(1, notes.GetNotes().Rows.Count);
            // Without a callback, the backup's note comes back beside the later one, under its old
            // ROWID with its renamed title and edited text.
            Assert.True(notes.RestoreDb(backup, null));
            Assert.Equal(2, notes.GetNotes().Rows.Count);
            Assert.Equal("Groceries", notes.GetNotes(rowid).Rows[0]["title"]);
            Assert.Equal("milk, bread and tea", notes.GetNotes(rowid).Rows[0]["data"]);
        }

        [Fact]
        public void CallsAreListedByPersonExportedAndRestored()
        {
            string db = phone.Local(phone.Device.CommonPath.CallHistory_DB);
            CallHistoryDB calls = CallHistoryDB.GetInstance(phone.Device);
            Assert.True(calls.Reload());
            Assert.True(File.Exists(db));
            // A first load whose download stops opens nothing, so no empty copy can go over the phone's.
            CallHistoryDB fresh = (CallHistoryDB)Activator.CreateInstance(typeof(CallHistoryDB), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { phone.Device }, null);
            fresh.DataTransfer += delegate (object sender, DataTransferEventArgs e) { e.Cancel = true; };
            Assert.False(fresh.Reload());
            // The first two calls carry this contact's ID; the third call has id -1 and no
            // contact.
            ContactPerson person = new ContactPerson { FirstName = "Gu", LastName = "Li" };
            person.PropertyList.Add(new PropertyDTO { Property = PropertyTypes.PhoneNumber, Label = 1, Value = "13900000007" });
            AddressBookDB.GetInstance(phone.Device).AddPerson(person);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db + ";Version=3"))
            {
                conn.Open();
                // Two calls with flags 4 and 5 for the contact, then one with flags 4 for another
                // number.
                Exec(conn, "insert into call (address, date, duration, flags, id) values ('13900000007', 1000, 60, 4, " + person.ID + ")");
                Exec(conn, "insert into call (address, date, duration, flags, id) values ('13900000007', 2000, 0, 5, " + person.ID + ")");
                Exec(conn, "insert into call (address, date, duration, flags, id) values ('13900000008', 3000, 0, 4, -1)");
            }
            // The backup is taken while all three calls are in place.
            string backup = Path.GetTempFileName();
            File.Copy(db, backup, true);
            Assert.True(calls.Reload());
            Assert.Equal(3, calls.GetCalls().Rows.Count);
            // One incoming call for each value of GetCallIn's argument, and one outgoing call.
            Assert.Equal(1, calls.GetCallIn(true).Rows.Count);
            Assert.Equal(1, calls.GetCallIn(false).Rows.Count);
            Assert.Equal(1, calls.GetCallOut().Rows.Count);

            // Only the contact's two calls are listed, with the name shown last name first.
            DataTable byPerson = calls.GetCallsByPerson(person.ID);
            Assert.Equal(2, byPerson.Rows.Count);
            Assert.Equal("Li Gu", byPerson.Rows[0]["ContactPersonName"]);
            List<CallHistoryDTO> exported = calls.ExportCallHistoryData();
            Assert.Equal(3, exported.Count);
            Assert.Contains(exported, c => c.Calltype == CallType.Call_Out);

            // Deleting the outgoing call and syncing leaves two calls on the phone; restoring the
            // backup brings back three.
            Assert.True(calls.Delete(Convert.ToInt32(calls.GetCallOut().Rows[0]["ROWID"])));
            Assert.Equal(2, calls.GetCalls().Rows.Count);
            Assert.True(calls.Sync());
            Assert.Equal(2, CountOnPhone(phone.Device.CommonPath.CallHistory_DB, "call"));
            Assert.True(calls.RestoreDb(backup, null));
            Assert.Equal(3, calls.GetCalls().Rows.Count);
            AddressBookDB.GetInstance(phone.Device).DeletePerson(person);

            // A log of another layout (two more columns) does not take the backup's rows.
            File.Delete(db);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db + ";Version=3"))
            {
                conn.Open();
                // The same call table with two extra columns, name and country_code, plus the
                // properties table.
                Exec(conn, "CREATE TABLE call (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, address TEXT, date INTEGER, duration INTEGER, flags INTEGER, id INTEGER, name TEXT, country_code TEXT)");
                Exec(conn, "CREATE TABLE _SqliteDatabaseProperties (key TEXT, value TEXT, UNIQUE(key))");
            }
            Assert.True(calls.Reload());
            // The backup's rows do not fit this layout, so RestoreDb must return false.
            Assert.False(calls.RestoreDb(backup, null));
            // With the file gone, Reload must still succeed, which leaves a working database for
            // later tests.
            File.Delete(db);
            Assert.True(calls.Reload());
        }

        [Fact]
        public void ContactPhotosAreStoredListedAndDeleted()
        {
            string file = Path.GetTempFileName();
            // An empty SQLite file, which CreateImageDB fills with the 3.1 layout.
            SQLiteConnection.CreateFile(file);
            using (ImageDB images = new ImageDB("Data Source=" + file + ";Version=3"))
            {
                Assert.True(images.CreateImageDB("3.1"));
                // One red pixel on an 8 by 6 bitmap lets the round trip be checked pixel for
                // pixel, since PNG is lossless.
                Bitmap picture = new Bitmap(8, 6);
                picture.SetPixel(1, 1, Color.Red);
                Assert.True(images.UpdatePhoto(5, new Photo { Format = PhotoFormats.THUMBNAIL, Data = picture, InnerWidth = 8, InnerHeight = 6 }, null, ImageFormat.Png));
                Photo back = images.GetPhoto(5, PhotoFormats.THUMBNAIL);
                Assert.Equal(8, back.Data.Width);
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)back.Data).GetPixel(1, 1).ToArgb());
                // The single stored thumbnail must be the only one listed.
                Assert.Single(images.GetAllImg(PhotoFormats.THUMBNAIL));
                Assert.True(images.DeletePhoto(5));
                Assert.Null(images.GetPhoto(5, PhotoFormats.THUMBNAIL));
                // Writing a picture leaves no file in the temp folder.
                int temps = Directory.GetFiles(Path.GetTempPath(), "*.tmp").Length;
                // A second write, this time without inner size, must not leave an extra .tmp file
                // in the temp folder.
                Assert.True(images.UpdatePhoto(5, new Photo { Format = PhotoFormats.THUMBNAIL, Data = picture }, null, ImageFormat.Png));
                Assert.Equal(temps, Directory.GetFiles(Path.GetTempPath(), "*.tmp").Length);
            }
            // A row without a picture reads as no photo, and the database is ready again.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + file + ";Version=3"))
            {
                conn.Open();
                // Adds a row for record 6 with NULL picture data.
                Exec(conn, "insert into ABImage (record_id, format, crop_x, crop_y, crop_width, crop_height, data) values (6, 0, 0, 0, 0, 0, NULL)");
            }
            using (ImageDB images = new ImageDB("Data Source=" + file + ";Version=3"))
            {
                // The NULL picture must read as null while the database stays Enable.
                Assert.Null(images.GetPhoto(6, PhotoFormats.THUMBNAIL));
                Assert.Equal(DBStates.Enable, images.State);
            }
            // A database that cannot be read gives no list, not an empty one.
            string empty = Path.GetTempFileName();
            // CreateFile makes an empty database with no tables, and GetAllImg must return null
            // there rather than an empty list.
            SQLiteConnection.CreateFile(empty);
            using (ImageDB images = new ImageDB("Data Source=" + empty + ";Version=3"))
            {
                Assert.Null(images.GetAllImg(PhotoFormats.THUMBNAIL));
            }
        }

        /// <summary>Puts a firmware 3.x messages database on the phone, as such a phone has it (with its read() triggers).</summary>
        private void Sms3x()
        {
            // The messages folder may not exist yet, and any old file is deleted so each test
            // starts from the same empty layout.
            string db = phone.Local(phone.Device.CommonPath.SMS_DB);
            Directory.CreateDirectory(Path.GetDirectoryName(db));
            File.Delete(db);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db + ";Version=3"))
            {
                conn.Open();
                Exec(conn, "CREATE TABLE message (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, address TEXT, date INTEGER, text TEXT, flags INTEGER, replace INTEGER, svc_center TEXT, group_id INTEGER, association_id INTEGER, height INTEGER, UIFlags INTEGER, version INTEGER, subject TEXT, country TEXT, headers BLOB, recipients BLOB, read INTEGER)");
                Exec(conn, "CREATE TABLE msg_group (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, type INTEGER, newest_message INTEGER, unread_count INTEGER, hash INTEGER)");
                Exec(conn, "CREATE TABLE group_member (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, group_id INTEGER, address TEXT, country TEXT)");
                Exec(conn, "CREATE TABLE msg_pieces (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, message_id INTEGER, data BLOB, part_id INTEGER, preview_part INTEGER, content_type TEXT, height INTEGER, version INTEGER, flags INTEGER, content_id TEXT, content_loc TEXT, headers BLOB)");
                // The triggers keep msg_group.unread_count in step. An insert adds one to its
                // group when read(flags) is false, and a delete of such a message takes one away.
                Exec(conn, "CREATE TRIGGER insert_unread_message AFTER INSERT ON message WHEN NOT read(new.flags) BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group WHERE ROWID = new.group_id) + 1 WHERE ROWID = new.group_id; END");
                Exec(conn, "CREATE TRIGGER delete_message AFTER DELETE ON message WHEN NOT read(old.flags) BEGIN UPDATE msg_group SET unread_count = (SELECT unread_count FROM msg_group WHERE ROWID = old.group_id) - 1 WHERE ROWID = old.group_id; END");
            }
        }

        private static void Exec(SQLiteConnection conn, string sql)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private int CountOnPhone(string phonePath, string table)
        {
            // The table name is pasted into the SQL, so callers pass only fixed names.
            return Convert.ToInt32(OnPhone(phonePath, "select count(*) from " + table));
        }

        /// <summary>
        /// Opens its own connection on the local copy of a phone path and returns the first column
        /// of the first row, so results show what was written to the file.
        /// </summary>
        private object OnPhone(string phonePath, string sql)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + phone.Local(phonePath) + ";Version=3"))
            {
                conn.Open();
                return new SQLiteCommand(sql, conn).ExecuteScalar();
            }
        }
    }
}
