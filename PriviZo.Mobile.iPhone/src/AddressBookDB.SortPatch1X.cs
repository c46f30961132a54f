/*
 * Installs and removes a pinyin-based sort order for the ABPerson table of an SQLite address book.
 * Installing clears the stored sort keys and section counts, recreates triggers that derive
 * FirstSort and LastSort from a Pinyin lookup table, refills that table from a custom data file
 * and then the main one, records a version, and touches every person row so the triggers rebuild
 * keys and per-letter counts. Uninstalling drops those triggers and tables and puts back simpler
 * section-count triggers. Each operation runs in its own transaction on addressBookConn, and
 * progress goes out through OnPatchInstalling.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.Common;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    public sealed partial class AddressBookDB : IDisposable
    {
        #region SortNames
        /// <summary>
        /// Returns false without touching the database when the main pinyin file is missing. If the
        /// patch is already present, SortPatchUnInstall_For_1_X removes it first and commits its
        /// own transaction, so that removal is kept even if the install below rolls back; its
        /// result is not checked.
        /// </summary>
        private bool SortPatchInstall_For_1_X(string pyVersion)
        {
            if (!File.Exists(pyDatPath))
            {
                return false;
            }

            // The counter starts at 0 and is bumped once per stage: seven times on a fresh install
            // and eight when an uninstall ran first.
            ExecutingEventArgs ex = new ExecutingEventArgs(8, 0);
            string err = string.Empty;
            string sql = string.Empty;
            if (this.IsPatched())
            {
                ex.Current += 1;
                this.OnPatchInstalling(ex);
                this.SortPatchUnInstall_For_1_X();
            }

            SQLiteTransaction transaction = addressBookConn.BeginTransaction();
            try
            {
                ex.Current += 1;
                this.OnPatchInstalling(ex);
                // Wiping keys and counts gives the final rebuild a known start: every row's old
                // sort key is null, which the section triggers count under '~'.
                sql = @"update ABPerson set FirstSort = null, LastSort = null;
							delete from sorting_first_section_list;
							delete from sorting_last_section_list;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                ex.Current += 1;
                this.OnPatchInstalling(ex);
                // After any update of a person, FirstSort is rebuilt from up to three characters
                // of First (Last when First is null), each replaced by its phoneticize value from
                // Pinyin; LastSort does the same with Last first. A missing first character or
                // lookup gives '~' and a missing second or third gives a space, so a name with no
                // Pinyin rows for its characters sorts as '~' plus two spaces.
                sql = @"DROP TRIGGER IF EXISTS update_ABPersonNameSort_trigger;
                   CREATE TRIGGER update_ABPersonNameSort_trigger AFTER UPDATE ON ABPerson
                   BEGIN
                   UPDATE ABPerson SET FirstSort=(
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '~') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,' ')), 2, 1)), ' ') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,' ')), 3, 1)), ' ')),
                   LastSort=(
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '~') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,' ')), 2, 1)), ' ') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,' ')), 3, 1)), ' '))
                   WHERE ROWID=OLD.ROWID;
                   END;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                // Same computation on insert, keyed on NEW.ROWID because an inserted row has no
                // OLD image.
                sql = @"DROP TRIGGER IF EXISTS insert_ABPersonNameSort_trigger;
                   CREATE TRIGGER insert_ABPersonNameSort_trigger AFTER INSERT ON ABPerson
                   BEGIN
                   UPDATE ABPerson SET FirstSort=(
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '~') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,' ')), 2, 1)), ' ') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,' ')), 3, 1)), ' ')),
                   LastSort=(
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '~') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,' ')), 2, 1)), ' ') ||
                          IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,' ')), 3, 1)), ' '))
                   WHERE ROWID=NEW.ROWID;
                   END;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                // Keeps sorting_first_section_list as a per-letter person count for FirstSort: the
                // old letter is decremented (an absent row counts as 0 and becomes -1) and the new
                // one incremented, with a null key counted under '~'. It fires only when a sort
                // column changes, so the name-sort triggers drive it.
                sql = @"DROP TRIGGER IF EXISTS update_first_prefix_trigger;
                   CREATE TRIGGER update_first_prefix_trigger AFTER UPDATE OF FirstSort,LastSort ON ABPerson
                   BEGIN
                   INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(OLD.FirstSort, '~'), 1, 1), IFNULL((SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(OLD.FirstSort, '~'), 1, 1)), 0) - 1);
                   INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(NEW.FirstSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(NEW.FirstSort, '~'), 1, 1)), 0));
                   END;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                // Mirror of the previous trigger for LastSort; both fire once per row because the
                // name-sort trigger sets both columns in one statement.
                sql = @"DROP TRIGGER IF EXISTS update_last_prefix_trigger;
                   CREATE TRIGGER update_last_prefix_trigger AFTER UPDATE OF FirstSort,LastSort ON ABPerson
                   BEGIN
                   INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(OLD.LastSort, '~'), 1, 1), IFNULL((SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(OLD.LastSort, '~'), 1, 1)), 0) - 1);
                   INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(NEW.LastSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(NEW.LastSort, '~'), 1, 1)), 0));
                   END;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                // The lookup table is recreated empty after the triggers that read it; SQLite
                // resolves trigger bodies when they run, and no ABPerson update happens before the
                // table is refilled.
                sql = @"DROP TABLE IF EXISTS Pinyin;
                   CREATE TABLE Pinyin(ROWID INTEGER PRIMARY KEY, character TEXT, phoneticize TEXT);
                   CREATE INDEX PinyinRowIDX on Pinyin(ROWID);
                   CREATE INDEX PinyinCharIDX on Pinyin(character);";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                ex.Current += 1;
                this.OnPatchInstalling(ex);
                // indexDic is shared by both data files, so whatever PaddingPinyin tracks in it
                // carries over from the custom file to the main one.
                Dictionary<string, int> indexDic = new Dictionary<string, int>();

                ex.Current += 1;
                this.OnPatchInstalling(ex);
                // Custom rows are inserted first and so get lower ROWIDs than rows from the main
                // file; a missing custom file is skipped.
                if (File.Exists(pyCustomDatPath))
                {
                    using (StreamReader r = new StreamReader(pyCustomDatPath, Common.CheckEncoding(pyCustomDatPath)))
                    {
                        int colNum = 0;
                        string line = "";
                        do
                        {
                            line = r.ReadLine();
                            // Lines starting with a single quote are skipped. A kept line must
                            // begin and end with a double quote and hold exactly five quote and
                            // comma characters together, e.g. "X","xi" has four quotes and one
                            // comma.
                            if (line != null && !line.StartsWith("'"))
                            {
                                line = line.Trim();
                                if ((line.Length - line.Replace("\"", "").Replace(",", "").Length == 5) && line.StartsWith("\"") && line.EndsWith("\""))
                                {
                                    err = "";
                                    line = this.PaddingPinyin(line, indexDic);
                                    this.InsertPinyin(line, transaction);
                                    colNum++;

                                    // Re-raises the same progress value every 500 rows so
                                    // listeners can refresh during long files.
                                    if (colNum % 500 == 0)
                                    {
                                        this.OnPatchInstalling(ex);
                                    }
                                } 
                            }
                        } while (line != null);
                    }
                }

                ex.Current += 1;
                this.OnPatchInstalling(ex);
                if (File.Exists(pyDatPath))
                {
                    using (StreamReader r = new StreamReader(pyDatPath, Common.CheckEncoding(pyDatPath)))
                    {
                        int colNum = 0;
                        string line = "";
                        do
                        {
                            line = r.ReadLine();
                            if (line != null && !line.StartsWith("'"))
                            {
                                line = line.Trim();
                                if ((line.Length - line.Replace("\"", "").Replace(",", "").Length == 5) && line.StartsWith("\"") && line.EndsWith("\""))
                                {
                                    err = "";
                                    line = this.PaddingPinyin(line, indexDic);
                                    this.InsertPinyin(line, transaction);

                                    colNum++;
                                    if (colNum % 500 == 0)
                                    {
                                        this.OnPatchInstalling(ex);
                                    }
                                }
                            }
                        } while (line != null);
                    }
                }

                ex.Current += 1;
                this.OnPatchInstalling(ex);
                // Single quotes in the version are doubled so it stays one SQL string literal; a
                // null version is stored as an empty string.
                sql = "DROP TABLE IF EXISTS PinyinVersion;\r\n\t\t\t\t   " +
				   "CREATE TABLE PinyinVersion(value TEXT);\r\n\t\t\t\t   " +
				   "Insert into PinyinVersion values('" + (pyVersion ?? string.Empty).Replace("'", "''") + "')";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);
                ex.Current += 1;
                this.OnPatchInstalling(ex);

                //更新联系人的拼音字段
                sql = "SELECT count(*) as personNums from abperson";
                DataTable count = SQLiteClass.ExecuteSQL(sql, addressBookConn, ref err);

                // The rebuild runs only when the count reads as an int other than -1; otherwise
                // keys stay null and the transaction still commits.
                if (count != null && count.Rows.Count > 0)
                {
                    int resultNumber = GetValue<int>(count.Rows[0]["personNums"], -1);
                    if (resultNumber!=-1)
                    {
                        // Both '~' sections are seeded with the person count because every key is
                        // null now; kind is then lowered and raised to touch each row without
                        // changing it. On the first pass a row moves from '~' to its real letter;
                        // on the second, old and new letters match and cancel. With three persons
                        // sorting under W, W and '~', '~' goes from 3 to 1 and W ends at 2.
                        sql = @"INSERT OR REPLACE INTO sorting_first_section_list VALUES('~',{0});
						   INSERT OR REPLACE INTO sorting_last_section_list VALUES('~',{0});
						   update [abperson] set kind = kind - 1;update [abperson] set kind = kind + 1;";
                        SQLiteClass.ExecuteNoneQuery(string.Format(sql, resultNumber), addressBookConn, null, transaction, ref err);
                    }
                }
                transaction.Commit();
            }
            catch 
            {
                // Any exception undoes every stage, including the cleared keys, and reports false.
                transaction.Rollback();
                return false;
            }
            finally
            {
                // Raised on success and failure alike, but not on the early return above, which
                // happens before try.
                this.OnPatchInstallCompleted();
            }
            return true;
        }

        /// <summary>
        /// Drops the name-sort triggers, both section triggers and the Pinyin and PinyinVersion
        /// tables in one transaction, then recreates the two section triggers. FirstSort, LastSort
        /// and the section tables keep their values, and any exception rolls back and returns
        /// false.
        /// </summary>
        public bool SortPatchUnInstall_For_1_X()
        {
            SQLiteTransaction transaction = addressBookConn.BeginTransaction();
            try
            {
                string err = "";
                string sql = @"DROP TRIGGER IF EXISTS update_ABPersonNameSort_trigger;
					DROP TRIGGER IF EXISTS insert_ABPersonNameSort_trigger;
					DROP TRIGGER IF EXISTS [update_first_prefix_trigger];
					DROP TRIGGER IF EXISTS [update_last_prefix_trigger]; 
					DROP TABLE IF EXISTS Pinyin;
					DROP TABLE IF EXISTS PinyinVersion;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);
                // This form fires on any update of ABPerson, not only sort-column changes, and
                // reads the old count without IFNULL, so when the old letter has no row the stored
                // number becomes null rather than -1.
                sql = @" Drop Trigger IF EXISTS [update_first_prefix_trigger];
					Create Trigger [update_first_prefix_trigger] AFTER UPDATE On [ABPerson] 
					BEGIN
					INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(OLD.FirstSort, '~'), 1, 1), (SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(OLD.FirstSort, '~'), 1, 1)) - 1);
					INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(NEW.FirstSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(NEW.FirstSort, '~'), 1, 1)), 0));
					END;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                sql = @" Drop Trigger IF EXISTS [update_last_prefix_trigger];
					Create Trigger [update_last_prefix_trigger] AFTER UPDATE On [ABPerson] 
					BEGIN
					INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(OLD.LastSort, '~'), 1, 1), (SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(OLD.LastSort, '~'), 1, 1)) - 1);
					INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(NEW.LastSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(NEW.LastSort, '~'), 1, 1)), 0));
					END;";
                SQLiteClass.ExecuteNoneQuery(sql, addressBookConn, null, transaction, ref err);

                transaction.Commit();
            }
            catch 
            {
                transaction.Rollback();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects two quoted fields separated by one comma; any other shape, or a field that
        /// UnquotePinyinValue rejects, is dropped without error. Values are bound as parameters and
        /// written inside the caller's transaction.
        /// </summary>
        private void InsertPinyin(string line, SQLiteTransaction transaction)
        {
            string[] parts = line.Split(',');
            if (parts.Length != 2)
            {
                return;
            }

            string character = UnquotePinyinValue(parts[0]);
            string phoneticize = UnquotePinyinValue(parts[1]);
            if (character == null || phoneticize == null)
            {
                return;
            }

            using (SQLiteCommand cmd = new SQLiteCommand("insert into Pinyin(character, phoneticize) values (@character, @phoneticize)", addressBookConn, transaction))
            {
                cmd.Parameters.AddWithValue("@character", character);
                cmd.Parameters.AddWithValue("@phoneticize", phoneticize);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Accepts a trimmed field wrapped in matching double or single quotes with no further copy
        /// of that quote inside, and returns the text between them; anything else gives null. For
        /// example "ab" gives ab, "" gives an empty string, and 'ab" gives null.
        /// </summary>
        private static string UnquotePinyinValue(string value)
        {
            value = value.Trim();
            if (value.Length < 2)
            {
                return null;
            }

            char quote = value[0];
            if ((quote != '"' && quote != '\'') || value[value.Length - 1] != quote)
            {
                return null;
            }

            string inner = value.Substring(1, value.Length - 2);
            return inner.IndexOf(quote) < 0 ? inner : null;
        }

        /// <summary>
        /// Maps each character of pystr through iPhone20SortDic, dropping characters it lacks, pads
        /// to six with spaces and upper-cases, then appends an occurrence number from indexDic so
        /// equal keys stay distinct: the first "AB    " becomes "AB    0", the next "AB    1".
        /// Longer keys are not cut. languageIndex is 0 for any non-empty result and int.MaxValue
        /// otherwise.
        /// </summary>
        private string MakeSortSection(string pystr, Dictionary<char, int> iPhone20SortDic, Dictionary<string, int> indexDic, out int languageIndex)
        {
            languageIndex = int.MaxValue;
            if (!string.IsNullOrEmpty(pystr))
            {
                string back = string.Empty;
                try
                {
                    // A lone digit yields an empty key, leaving languageIndex at int.MaxValue.
                    if (pystr.Length == 1 && pystr[0] >= '0' && pystr[0] <= '9')
                    {
                        return back;
                    }

                    foreach (char i in pystr)
                    {
                        if (iPhone20SortDic.ContainsKey(i))
                        {
                            back += ((char)iPhone20SortDic[i]).ToString();
                        }
                    }

                    // Padding makes back non-empty even when no character mapped, so such input
                    // still gets six spaces, a counter and languageIndex 0.
                    back = back.PadRight(6, ' ').ToUpper();
                    if (indexDic.ContainsKey(back))
                    {
                        indexDic[back] = indexDic[back] + 1;
                    }
                    else
                    {
                        indexDic.Add(back, 0);
                    }
                    back += indexDic[back].ToString();
                }
                catch { }
                if(back!=string.Empty)
                {
                    languageIndex = 0;
                }
                return back;
            }
            return string.Empty;
        }
        #endregion
    }
}
