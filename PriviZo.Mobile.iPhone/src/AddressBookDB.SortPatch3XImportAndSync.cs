/*
 * Installs and removes a pinyin sort patch on the iPhone address book SQLite database, imports
 * contacts with duplicate handling, and moves database files between the local temp copies and the
 * phone. Installing rebuilds a Pinyin lookup table from a custom file and a system file, then
 * replaces the ABPerson triggers that fill sort keys, sections and per-section counts from that
 * table. Most members share addressBookConn, m_image and iphone, and report progress or conflicts
 * through the partial class's On* events. Copy and sync methods close the connection before
 * touching the file and reopen it afterwards. Errors are mostly swallowed and surface as false,
 * null or a failure count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.IO;
using PriviZo.SDK.Utility;
using static PriviZo.SDK.Utility.FunctionClass;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Mobile.iPhone
{
	/// <summary>
	/// ios 联系人数据库操作
	/// </summary>
	public sealed partial class AddressBookDB : IDisposable
	{
		#region 联系人排序表路径

		/// <summary>
		/// Returns false unless pyDatPath exists and addressBookConn is open. An existing patch is
		/// removed first. Everything else runs in one transaction: recreate Pinyin, load the custom
		/// file then the system file, reset every contact's sort columns, recreate five triggers,
		/// rebuild the section counts and store pyVersion. Any exception that reaches the outer
		/// catch rolls all of it back. OnPatchInstallCompleted fires on both success and failure.
		/// </summary>
		private bool SortPatchInstall_For_3_X(string pyVersion)
		{
			if (!File.Exists(pyDatPath))
			{
				return false;
			}

			if (addressBookConn == null || addressBookConn.State != ConnectionState.Open)
			{
				return false;
			}

			// Current is stepped eight times below when a patch was already present and seven
			// times otherwise, since the uninstall step is skipped.
			ExecutingEventArgs eventArgs = new ExecutingEventArgs(8, 0);
			string errDesc = String.Empty;
			string strSQL = String.Empty;

			//判断 Trigger 是否存在
			if (IsPatched())
			{
				// Runs and commits its own transaction before the install transaction begins, and
				// its result is ignored.
				SortPatchUnInstall_For_3_X();
				eventArgs.Current++;
				OnPatchInstalling(eventArgs);
			}

			SQLiteTransaction trans = addressBookConn.BeginTransaction();

			try
			{
				// The index on character serves the triggers, which look up each of a name's first
				// three characters by exact match.
				strSQL = "Drop TABLE IF EXISTS [Pinyin];"
					+ "CREATE TABLE [Pinyin]([character] text,[phoneticize] text,[LanguageIndex] integer);"
					+ "CREATE INDEX PinyinCharIDX on Pinyin(character);";

				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				// Maps 'A' (65) to 44, 'B' to 46, and so on up to 'Z' (90) to 94. The same map and
				// gpSecMap are passed to every MakeSortSection_3X call in both file loops.
				Dictionary<char, int> letterIndex = new Dictionary<char, int>();
				int offset = 44;
				for ( int i = 65; i <= 90; i++)
				{
					letterIndex.Add((char)i, offset);
					offset += 2;
				}

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				Dictionary<string, int> gpSecMap = new Dictionary<string, int>();

				// The triggers use '~' as the character when both First and Last are null. This
				// row gives such contacts an empty sort string and LanguageIndex 2147483647
				// (int.MaxValue).
				strSQL = "INSERT INTO [Pinyin] VALUES('~',NULL,2147483647);";

				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				#region 加载自定义

				// Character has no uniqueness constraint, so a character listed in both files gets
				// two Pinyin rows.
				if (File.Exists(pyCustomDatPath))
				{
					// This catch swallows any read or insert error. Loading stops at the failing
					// line, rows already inserted stay, and the install goes on with the system
					// file.
					try
					{
						strSQL = "INSERT INTO [Pinyin] VALUES('{0}','{1}',{2});";
						using (StreamReader sr = new StreamReader(pyCustomDatPath, Common.CheckEncoding(pyCustomDatPath)))
						{
							string strLine = String.Empty;
							int cnt = 0;

							while (!sr.EndOfStream)
							{
								strLine = sr.ReadLine();
								// Lines that are empty or have no comma are skipped. Only the
								// first two comma fields are used, with double quotes removed and
								// whitespace trimmed. For example, the line "X", "abc" gives
								// character X and phon abc. Any later fields are ignored.
								if (!String.IsNullOrEmpty(strLine) && strLine.IndexOf(",") != -1)
								{
									string[] strArr = strLine.Split(',');

									string character = strArr[0].Replace("\"", String.Empty).Trim();
									string phon = strArr[1].Replace("\"", String.Empty).Trim();
									int languageIndex = 0;

									SQLiteClass.ExecuteNoneQuery(String.Format(strSQL, EscapeSqlLiteral(character), MakeSortSection_3X(phon, letterIndex, gpSecMap, out languageIndex), languageIndex), addressBookConn, null, trans, ref errDesc);

								}
								// Cnt counts every line read, skipped ones included. Every 100
								// lines the progress event is raised again without changing
								// Current.
								cnt++;
								if (cnt % 100 == 0)
								{
									OnPatchInstalling(eventArgs);
								}
							}
						}
					}
					catch
					{
					}
				}

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				#endregion

				#region 加载系统自带

				// pyDatPath is checked again here and parsed the same way as the custom file.
				if (File.Exists(pyDatPath))
				{
					try
					{
						strSQL = "INSERT INTO [Pinyin] VALUES('{0}','{1}',{2});";
						using (StreamReader sr = new StreamReader(pyDatPath, Common.CheckEncoding(pyDatPath)))
						{
							string strLine = String.Empty;
							int cnt = 0;

							while (!sr.EndOfStream)
							{
								strLine = sr.ReadLine();
								if (!String.IsNullOrEmpty(strLine) && strLine.IndexOf(",") != -1)
								{
									string[] strArr = strLine.Split(',');

									string character = strArr[0].Replace("\"", String.Empty).Trim();
									string phon = strArr[1].Replace("\"", String.Empty).Trim();
									int languageIndex = 0;

									SQLiteClass.ExecuteNoneQuery(String.Format(strSQL, EscapeSqlLiteral(character), MakeSortSection_3X(phon, letterIndex, gpSecMap, out languageIndex), languageIndex), addressBookConn, null, trans, ref errDesc);

								}
								cnt++;
								if (cnt % 100 == 0)
								{
									OnPatchInstalling(eventArgs);
								}
							}
						}
					}
					catch
					{
					}
				}

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				#endregion

				//更新联系人
				strSQL = "update [ABPerson] set FirstSort = null,LastSort = null, FirstSortSection = null,LastSortSection = null,FirstSortLanguageIndex = 2147483647, LastSortLanguageIndex = 2147483647;";
				// Clears the sort strings and sections of all contacts and sets both language
				// indices to int.MaxValue. Nothing is recomputed until a later UPDATE fires the
				// new triggers.
				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				//更新 Update Trigger
				strSQL = "Drop Trigger IF EXISTS [UpdateABPerson];"
					+
					"CREATE TRIGGER [UpdateABPerson] " +
						"AFTER UPDATE On [ABPerson] " +
						"BEGIN " +
						"UPDATE [abperson] SET " +
						"FirstSort = (IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 2, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 3, 1)), '') ), " +
						"LastSort = (IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 2, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 3, 1)), '') ), " +
						"FirstSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)),1,1), '' )), " +
						"LastSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)),1,1), '')), " +
						"FirstSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), 2147483647)), " +
						"LastSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), 2147483647)) " +
							"WHERE ROWID=NEW.ROWID;"
						+ "INSERT OR REPLACE INTO [ABPersonSearchKey]"
						+ "VALUES(new.rowid, "
						+ "(IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 2, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 3, 1)), '') " +
						" || " +
						"IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 2, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 3, 1)), ''))); "
						+ "END";

				// After any ABPerson update, FirstSort becomes the concatenated phoneticize of the
				// first three characters of First, falling back to Last and then '~'. LastSort is
				// the same with Last first. Each section is the first letter of the first
				// character's phoneticize, and each language index comes from that first
				// character, or int.MaxValue when it has no row. For example, with First null and
				// Last "AB", both sorts become ph(A)||ph(B). The third substr is empty and matches
				// no row, so it adds ''. ABPersonSearchKey gets rowid plus FirstSort||LastSort.
				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);


				// Moves one unit of LastSortSectionCount from the OLD (LanguageIndex, Section,
				// StoreID) bucket to the NEW one. If the OLD bucket has no row, the subquery gives
				// null and null - 1 stays null. That null-number row is then removed by the
				// DELETE, which also drops any bucket that reached 0.
				strSQL = "Drop Trigger IF EXISTS [LastSortSectionUpdate];"
					+
					"CREATE TRIGGER [LastSortSectionUpdate] " +
						"AFTER UPDATE On [ABPerson]" +
						"BEGIN " +
						"INSERT OR REPLACE INTO LastSortSectionCount VALUES(OLD.LastSortLanguageIndex, IFNULL(OLD.LastSortSection, ''), OLD.StoreID, " +
						"(SELECT number from LastSortSectionCount WHERE LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID) - 1);" +
						"DELETE FROM LastSortSectionCount WHERE (LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID AND number = 0) OR number is null;" +
						"INSERT OR REPLACE INTO LastSortSectionCount " +
						"VALUES(NEW.LastSortLanguageIndex, IFNULL(NEW.LastSortSection, ''), NEW.StoreID, " +
						"1 + IFNULL((SELECT number from LastSortSectionCount WHERE LanguageIndex = NEW.LastSortLanguageIndex AND Section = IFNULL(NEW.LastSortSection, '') AND StoreID = NEW.StoreID), 0));" +
						"END";

				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				// Keeps FirstSortSectionCount the same way as the LastSortSectionUpdate trigger
				// does for the Last columns.
				strSQL = "Drop Trigger IF EXISTS [FirstSortSectionUpdate];"
					+
					"CREATE TRIGGER [FirstSortSectionUpdate] " +
						"AFTER UPDATE On [ABPerson] " +
						"BEGIN " +
						"INSERT OR REPLACE INTO FirstSortSectionCount VALUES(OLD.FirstSortLanguageIndex, IFNULL(OLD.FirstSortSection, ''), OLD.StoreID, " +
						"(SELECT number from FirstSortSectionCount WHERE LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID) - 1);" +
						"DELETE FROM FirstSortSectionCount WHERE (LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID AND number = 0) OR number is null;" +
						"INSERT OR REPLACE INTO FirstSortSectionCount " +
						"VALUES(NEW.FirstSortLanguageIndex, IFNULL(NEW.FirstSortSection, ''), NEW.StoreID, " +
						"1 + IFNULL((SELECT number from FirstSortSectionCount WHERE LanguageIndex = NEW.FirstSortLanguageIndex AND Section = IFNULL(NEW.FirstSortSection, '') AND StoreID = NEW.StoreID), 0));" +
						"END";

				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				//插入数据的操作
				strSQL = "Drop Trigger IF EXISTS [InsertABPerson];" +
						"CREATE TRIGGER [InsertABPerson] " +
						"AFTER INSERT On [ABPerson] " +
						"BEGIN " +
						"UPDATE [abperson] SET " +
						"FirstSort = (IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 2, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 3, 1)), '') ), " +
						"LastSort = (IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 2, 1)), '') " +
						"||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 3, 1)), '') ), " +
						"FirstSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)),1,1), '' )), " +
						"LastSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)),1,1), '')), " +
						"FirstSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), 2147483647)), " +
						"LastSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), 2147483647)) " +
							"WHERE ROWID=NEW.ROWID; " +
						"END";

				// Computes the same sort, section and language-index values as UpdateABPerson for
				// a newly inserted row, but writes no ABPersonSearchKey row.
				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);
				


				// Adds one to the FirstSortSectionCount bucket of the inserted row, starting a new
				// bucket at 1 through the IFNULL default.
				strSQL = "Drop Trigger IF EXISTS [FirstSortSectionInsert];"
					+
					"CREATE TRIGGER [FirstSortSectionInsert] " +
						"AFTER INSERT On [ABPerson] " +
						"BEGIN " +
						"INSERT OR REPLACE INTO FirstSortSectionCount " +
						"VALUES(NEW.FirstSortLanguageIndex, IFNULL(NEW.FirstSortSection, ''), NEW.StoreID, " +
						"1 + IFNULL((SELECT number from FirstSortSectionCount WHERE LanguageIndex = NEW.FirstSortLanguageIndex AND Section = IFNULL(NEW.FirstSortSection, '') AND StoreID = NEW.StoreID), 0));" +
						"END";

				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				// Adds one to the LastSortSectionCount bucket of the inserted row in the same way.
				strSQL = "Drop Trigger IF EXISTS [LastSortSectionInsert];" +
					"CREATE TRIGGER [LastSortSectionInsert] " +
						"AFTER INSERT On [ABPerson] " +
						"BEGIN " +
						"INSERT OR REPLACE INTO LastSortSectionCount " +
						"VALUES(NEW.LastSortLanguageIndex, IFNULL(NEW.LastSortSection, ''), NEW.StoreID, " +
						"1 + IFNULL((SELECT number from LastSortSectionCount WHERE LanguageIndex = NEW.LastSortLanguageIndex AND Section = IFNULL(NEW.LastSortSection, '') AND StoreID = NEW.StoreID), 0));" +
						"END";

				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				// The GUID suffix makes this temporary contact's names unique, so the final DELETE
				// removes only that row.
				string strGuid = "~" + Guid.NewGuid().ToString();
				// Empties both count tables and inserts the temporary contact so the insert
				// triggers create its int.MaxValue buckets. Those buckets are set to the total
				// contact count. Setting kind on every row fires the update triggers once per
				// contact, which moves each contact from the preset int.MaxValue count to its
				// recomputed bucket. The temporary contact is deleted at the end.
				strSQL = "delete from [FirstSortSectionCount];delete from [LastSortSectionCount];insert into [abperson](First,Last,StoreId) values('{0}','{0}',0); update [FirstSortSectionCount] set number = (select count(*) from [ABPerson]) where LanguageIndex = 2147483647;update [LastSortSectionCount] set number = (select count(*) from [ABPerson]) where LanguageIndex = 2147483647;update [ABPerson] set kind = 0;delete from [abperson] where First='{0}' and Last='{0}';";

				SQLiteClass.ExecuteNoneQuery(string.Format(strSQL, strGuid), addressBookConn, null, trans, ref errDesc);

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				// PinyinVersion holds a single row with the escaped pyVersion.
				strSQL = "Drop TABLE IF EXISTS [PinyinVersion];"
					+ "CREATE TABLE PinyinVersion(value TEXT);"
					+ "INSERT INTO [PinyinVersion] values('{0}');";

				SQLiteClass.ExecuteNoneQuery(string.Format(strSQL, EscapeSqlLiteral(pyVersion)), addressBookConn, null, trans, ref errDesc);

				eventArgs.Current++;
				OnPatchInstalling(eventArgs);

				trans.Commit();
			}
			catch
			{
				// The catch also covers a failed Commit. Either way the method returns false, and
				// the finally block still raises the completed event.
				trans.Rollback();
				return false;
			}
			finally
			{
				OnPatchInstallCompleted();
			}

			return true;
		}

		/// <summary>
		/// Drops InsertABPerson, UpdateABPerson, Pinyin and PinyinVersion in one transaction.
		/// addressBookConn must already be open, because BeginTransaction runs before the try.
		/// </summary>
		public bool SortPatchUnInstall_For_3_X()
		{
			SQLiteTransaction trans = addressBookConn.BeginTransaction();

			try
			{
				string errDesc = "";
				string strSQL = "Drop Trigger IF EXISTS [InsertABPerson];" +
					 "Drop Trigger IF EXISTS [UpdateABPerson];" +
					"DROP TABLE IF EXISTS Pinyin;" +
					"DROP TABLE IF EXISTS PinyinVersion;";
				SQLiteClass.ExecuteNoneQuery(strSQL, addressBookConn, null, trans, ref errDesc);
				trans.Commit();
			}
			catch
			{
				trans.Rollback();
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Doubles single quotes so text can sit inside a '...' SQL literal, so O'Neil becomes
		/// O''Neil. Null is returned as null, which String.Format writes as empty.
		/// </summary>
		private static string EscapeSqlLiteral(string text)
		{
			return text == null ? null : text.Replace("'", "''");
		}

		/// <summary>
		/// 同步并且检查排序是否是按 First Name 排序
		/// </summary>
		public bool IsOrderbyFirstSort()
		{
			// The result is also stored in isSortByFirst. It becomes true only when the plist
			// exists, PlistChange reports "SUCCEED", the download succeeds and the parsed
			// contactsSortOrder is 0. Every other path leaves last-name ordering.
			isSortByFirst = false;

			const int ORDERING_LAST_NAME = 1;

			int contactsSortOrder = ORDERING_LAST_NAME;
			try
			{
				string errDesc = string.Empty;
				if (iphone.Exists(iphone.CommonPath.PeoplePicker_Plist))
				{
					// IndexOf > 0 needs "SUCCEED" to appear after the first character of errDesc.
					if (iphone.ExecuteCmd("PlistChange", iphone.CommonPath.PeoplePicker_Plist, ref errDesc)
						&& errDesc.IndexOf("SUCCEED") > 0
						&& iphone.DownFromPhone(iphone.CommonPath.PeoplePicker_Plist, mstrSortSetting)
						&& File.Exists(mstrSortSetting))
					{
						bool found = false;
						//解析
						using (StreamReader sr = new StreamReader(mstrSortSetting, Encoding.ASCII))
						{
							// Scans line by line until the contactsSortOrder key is found. The
							// line after the key is read as the value with its integer tags
							// stripped, so "<integer>0</integer>" gives 0.
							string strLine = sr.ReadLine();
							while (strLine != null)
							{
								// A bad value or a missing next line throws here. The exception is
								// swallowed, found stays false and scanning continues, ending when
								// ReadLine returns null.
								try
								{
									strLine = strLine.Replace("\r\n", "").Trim();
									if (strLine.StartsWith("<key>"))
									{
										switch (strLine)
										{
											case "<key>contactsSortOrder</key>":
												strLine = sr.ReadLine();
												strLine = strLine.Replace("\r\n", "").Replace("<integer>", "").Replace("</integer>", "").Trim();
												contactsSortOrder = int.Parse(strLine);
												found = true;
												break;
											default:
												break;
										}
									}

									if (found)
									{
										break;
									}
								}
								catch
								{
								}
								strLine = sr.ReadLine();
							}
						}

						if ( !found )
						{
							contactsSortOrder = ORDERING_LAST_NAME;
						}

						if (contactsSortOrder == 0)
						{
							isSortByFirst = true;
						}
					}

					// Reached whenever the plist exists, even if the command, the download or the
					// parsing failed. In those cases the result is false.
					return isSortByFirst;
				}
			}
			catch
			{
			}

			// Reached when the plist is absent or an exception escaped, and returns false in both
			// cases.
			return isSortByFirst;
		}

		/// <summary>
		/// 加载联系人列表
		/// </summary>
		public DataTable LoadContactNameList()
		{
			// Uses the shared addressBookConn and returns null if it is null.
			return LoadContactNameList(addressBookConn);
		}

		/// <summary>
		/// 加载联系人列表
		/// </summary>
		public DataTable LoadContactNameList(SQLiteConnection conn)
		{
			if (conn == null)
			{
				return null;
			}

			DataTable retVave = null;
			try
			{
				string errDesc = string.Empty;
				// The left join to group membership gives one row per group a contact belongs to,
				// and one row with null GroupName for a contact in no group. Newest ROWIDs come
				// first.
				string strSQL2 = @"select A.*, B.Name as GroupName from
								(select ROWID, First, Last, Middle, CompositeNameFallback from [ABPerson]) as A 
								left join 
								(select * from [ABGroup] left join [abgroupmembers] on rowid = group_id) AS B
								on A.ROWID = B.member_id
								order by A.ROWID DESC;";

				// Any exception leaves retVave null, so a caller cannot tell a failure from a null
				// result.
				retVave = SQLiteClass.ExecuteSQL(strSQL2, conn, ref errDesc);
			}
			catch
			{
			}
			return retVave;
		}

		/// <summary>
		/// 导入联系人列表
		/// </summary>
		/// <param name="contactList">联系人列表</param>
		public void ImportContacts(List<ContactPerson> contactList, bool withImage, out int successCount, out int fieldCount)
		{
			// Passes null as the image connection to the full overload.
			ImportContacts(contactList, withImage, addressBookConn, null, out successCount, out fieldCount);
		}

		/// <summary>
		/// 向手机同时导入联系人与图片，必须是批量操作,未开启事务
		/// </summary>
		/// <param name="conn">联系人的连接</param>
		/// <param name="imgConn">联系人关联的图片连接</param>
		public void ImportContacts(List<ContactPerson> contactList, bool withImage, SQLiteConnection conn, SQLiteConnection imgConn, out int successCount, out int fieldCount)
		{
			// Each person is checked against conn through GetSimilar. With no match it is added.
			// With matches it is resolved against each duplicate in turn. Both counters restart at
			// zero, and fieldCount counts failures and skips.
			fieldCount = 0;
			successCount = 0;
			if (contactList != null && contactList.Count > 0)
			{
				ImOrExportEventArgs eventArgs = new ImOrExportEventArgs(0, contactList.Count, string.Empty, false);
				//从联系人列表中一次添加
				DataConflictEventArgs conflictArgs = new DataConflictEventArgs();
				foreach (ContactPerson person in contactList)
				{
					try
					{
						//进度条通知
						eventArgs.Current++;
						// Current is raised before the event, so the first person is reported as
						// 1. A Cancel set by the handler stops the loop before this person is
						// imported.
						eventArgs.StateText = person.ToString();
						OnImportContact(eventArgs);
						if (eventArgs.Cancel)
						{
							break;
						}

						//判断Ios手机纪录是否存在重复
						List<ContactPerson> duplicatelist = null;
						//移动数据库存在相同联系人
						if ((duplicatelist = GetSimilar(person, withImage, false, conn)) != null)
						{
							// CoverOne and CreateNew stop after the first duplicate. SkipOne goes
							// on to the next duplicate and counts again, so a person with 3
							// duplicates and SkipOne adds 3 to fieldCount.
							foreach (ContactPerson dpls in duplicatelist)
							{
								if (conflictArgs.DoNotBother)
								{
									switch (conflictArgs.HandleType)
									{
										case ConflictHandleType.CoverOne:
											// CoverOne writes the imported person over the duplicate.
											person.ID = dpls.ID;
											if (!EditPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.CreateNew:
											if (!AddPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.SkipOne:
											fieldCount++;
											break;
									}
								}
								else
								{
									conflictArgs.SrcData = person;
									conflictArgs.TagData = dpls;
									OnDataConflict(conflictArgs);
									switch (conflictArgs.HandleType)
									{
										case ConflictHandleType.CoverOne:
											person.ID = dpls.ID;
											if (!EditPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.CreateNew:
											if (!AddPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.SkipOne:
											fieldCount++;
											break;
									}
								}

								if (conflictArgs.HandleType == ConflictHandleType.CoverOne || conflictArgs.HandleType == ConflictHandleType.CreateNew)
								{
									break;
								}
							}
							duplicatelist = null;
						}
						else if (!AddPerson(person, conn, imgConn))
						{
							fieldCount++;
						}
						else
						{
							successCount++;
						}
					}
					catch
					{
						fieldCount++;
					}
				}
			}
		}

		/// <summary>
		/// Uses addressBookConn and, when m_image is set, its ImgConn. GetSimilar always gets true
		/// for images here. The callback is called with (0, total, "") before the loop and with
		/// (Current, total, "") for each person; a false return ends the import and returns false.
		/// Cancel from the event, an empty list and a null list all return true.
		/// </summary>
		public bool ImportContacts(List<ContactPerson> contactList, out int successCount, out int fieldCount, LoadContactProgressCallback callback)
		{
			fieldCount = 0;
			successCount = 0;
			SQLiteConnection conn = this.addressBookConn;
			SQLiteConnection imgConn = this.m_image == null ? null : this.m_image.ImgConn;

			if (contactList != null && contactList.Count > 0)
			{
				if (callback != null && !callback(0, contactList.Count, ""))
				{
					return false;
				}

				ImOrExportEventArgs eventArgs = new ImOrExportEventArgs(0, contactList.Count, string.Empty, false);
				//从联系人列表中一次添加
				DataConflictEventArgs conflictArgs = new DataConflictEventArgs();
				foreach (ContactPerson person in contactList)
				{
					try
					{
						//进度条通知
						eventArgs.Current++;
						eventArgs.StateText = person.ToString();
						OnImportContact(eventArgs);
						if (eventArgs.Cancel)
						{
							break;
						}
						//手机是否要求停止操作
						if (callback != null && !callback(eventArgs.Current, contactList.Count, ""))
						{
							return false;
						}

						//判断Ios手机纪录是否存在重复
						List<ContactPerson> duplicatelist = null;
						//移动数据库存在相同联系人
						if ((duplicatelist = GetSimilar(person, true, false, conn)) != null)
						{
							foreach (ContactPerson dpls in duplicatelist)
							{
								if (conflictArgs.DoNotBother)
								{
									switch (conflictArgs.HandleType)
									{
										case ConflictHandleType.CoverOne:
											person.ID = dpls.ID;
											if (!EditPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.CreateNew:
											if (!AddPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.SkipOne:
											fieldCount++;
											break;
									}
								}
								else
								{
									conflictArgs.SrcData = person;
									conflictArgs.TagData = dpls;
									OnDataConflict(conflictArgs);
									switch (conflictArgs.HandleType)
									{
										case ConflictHandleType.CoverOne:
											person.ID = dpls.ID;
											if (!EditPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.CreateNew:
											if (!AddPerson(person, conn, imgConn))
												fieldCount++;
											else
												successCount++;
											break;
										case ConflictHandleType.SkipOne:
											fieldCount++;
											break;
									}
								}

								if (conflictArgs.HandleType == ConflictHandleType.CoverOne || conflictArgs.HandleType == ConflictHandleType.CreateNew)
								{
									break;
								}
							}
							duplicatelist = null;
						}
						else if (!AddPerson(person, conn, imgConn))
						{
							fieldCount++;
						}
						else
						{
							successCount++;
						}
					}
					catch
					{
						fieldCount++;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 导出通讯录列表到文件
		/// </summary>
		/// <param name="withImage">是否导出图片</param>
		/// <param name="contactList">通讯录列表</param>
		public bool ExportContacts(string file, bool withImage, List<ContactPerson> contactList)
		{
			try
			{
				// Only file and contactList reach SerializeContact, and any exception becomes
				// false.
				return SerializeContact(file, contactList);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Closes the connection so the temp database file can be copied, overwriting path. The
		/// finally block reopens the connection whenever it is closed, even if it was closed before
		/// the call, and swallows errors from reopening.
		/// </summary>
		public bool CopyDbTo(string path)
		{
			try
			{
				if (addressBookConn.State == ConnectionState.Open)
				{
					addressBookConn.Close();
				}
				File.Copy(GetAddressBookTempFile(iphone), path, true);
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				try
				{
					if (addressBookConn.State == ConnectionState.Closed)
					{
						addressBookConn.Open();
					}
				}
				catch
				{
				}
			}
		}

		public bool CopyImageDbTo(string path)
		{
			try
			{
				// Closes the image database through Image before copying its temp file, and
				// reopens it in finally with errors swallowed.
				Image.Close();
				File.Copy(GetAddressBookImageTempFile(iphone), path, true);
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				try
				{
					Image.Open();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// 同步电话本纪录
		/// </summary>
		public bool Sync()
		{
			// && short-circuits, so the image database is not pushed when pushing the contacts
			// database fails.
			return SyncContact() && SyncImage();
		}

		/// <summary>
		/// 同步联系人记录
		/// </summary>
		public bool SyncContact()
		{
			// Pushes the local temp address book file to the phone, reporting through
			// OnDataTransfer and OnDataTransferCompleted. If the copy throws, Open is skipped and
			// the method returns false with the connection left closed.
			try
			{
				if (addressBookConn.State != ConnectionState.Closed)
				{
					addressBookConn.Close();
				}

				iphone.CopyToPhone(GetAddressBookTempFile(iphone), iphone.CommonPath.AddressBook_DB, new DataTransferDelegate(OnDataTransfer), new DataTransferCompletedDelegate(OnDataTransferCompleted));

				addressBookConn.Open();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 同步图片记录
		/// </summary>
		public bool SyncImage()
		{
			// The copy runs even when m_image is null, and only the close and reopen depend on it.
			try
			{
				if (m_image != null)
				{
					m_image.Close();
				}

				iphone.CopyToPhone(GetAddressBookImageTempFile(iphone), iphone.CommonPath.AddressImages_DB, new DataTransferDelegate(OnDataTransfer), new DataTransferCompletedDelegate(OnDataTransferCompleted));

				if (m_image != null)
				{
					m_image.Open();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 判断 联系人电子邮件是否需要更新到最爱
		/// </summary>
		public bool IsNeedUpdateFavorite(int recordid, int identifier, string value, string labelKey, string name)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" SELECT  ");
			strSql.Append("   identifier  ");
			strSql.Append(" FROM  ");
			strSql.Append("   (  ");
			strSql.Append("     SELECT  ");
			strSql.Append("       ROWID  ");
			strSql.Append("     FROM  ");
			strSql.Append("       abperson  ");
			strSql.Append("     WHERE  ");
			strSql.Append("       (  ");
			strSql.Append("         ifnull( trim( abperson.last ) ,  ");
			strSql.Append("         '' ) || ifnull( trim( abperson.first ) ,  ");
			strSql.Append("         '' )  ");
			strSql.Append("       ) = '{0}'  ");
			strSql.Append("   ) AS p LEFT JOIN  ");
			strSql.Append("   abmultivalue AS v ON p.rowid = v.record_id  ");
			strSql.Append(" WHERE  ");
			// If no abmultivaluelabel row has the given labelKey, the subquery gives NULL, no row
			// matches and the method returns true.
			strSql.Append("   v.record_id = {1} AND v.property = {2} AND v.identifier = {3} AND v.value = '{4}' AND v.label = (  ");
			strSql.Append("     SELECT  ");
			strSql.Append("       rowid  ");
			strSql.Append("     FROM  ");
			strSql.Append("       abmultivaluelabel AS L  ");
			strSql.Append("     WHERE  ");
			strSql.Append("       L.value = '{5}'  ");
			strSql.Append("   ) ; ");

			string sqlCmd = string.Format(strSql.ToString(), EscapeSqlLiteral(name.Trim()), recordid, 3, identifier, EscapeSqlLiteral(value), EscapeSqlLiteral(labelKey));

			DataTable dt = ExecuteQuery(sqlCmd, addressBookConn);
			if (dt != null && dt.Rows.Count > 0)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Same query as the overload above without the identifier filter. On a match the first
		/// row's identifier is returned through the out parameter, with -1 if it cannot be read,
		/// and the method returns false. Otherwise identifier is -1 and the method returns true.
		/// </summary>
		public bool IsNeedUpdateFavorite(int recordid, string value, string labelKey, string name, out int identifier)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append(" SELECT  ");
			strSql.Append("   identifier  ");
			strSql.Append(" FROM  ");
			strSql.Append("   (  ");
			strSql.Append("     SELECT  ");
			strSql.Append("       ROWID  ");
			strSql.Append("     FROM  ");
			strSql.Append("       abperson  ");
			strSql.Append("     WHERE  ");
			strSql.Append("       (  ");
			strSql.Append("         ifnull( trim( abperson.last ) ,  ");
			strSql.Append("         '' ) || ifnull( trim( abperson.first ) ,  ");
			strSql.Append("         '' )  ");
			strSql.Append("       ) = '{0}'  ");
			strSql.Append("   ) AS p LEFT JOIN  ");
			strSql.Append("   abmultivalue AS v ON p.rowid = v.record_id  ");
			strSql.Append(" WHERE  ");
			strSql.Append("   v.record_id = {1} AND v.property = {2}  AND v.value = '{3}' AND v.label = (  ");
			strSql.Append("     SELECT  ");
			strSql.Append("       rowid  ");
			strSql.Append("     FROM  ");
			strSql.Append("       abmultivaluelabel AS L  ");
			strSql.Append("     WHERE  ");
			strSql.Append("       L.value = '{4}'  ");
			strSql.Append("   ) ; ");

			string sqlCmd = string.Format(strSql.ToString(), EscapeSqlLiteral(name.Trim()), recordid, 3, EscapeSqlLiteral(value), EscapeSqlLiteral(labelKey));

			DataTable dt = ExecuteQuery(sqlCmd, addressBookConn);
			if (dt != null && dt.Rows.Count > 0)
			{
				identifier = GetValue<int>(dt.Rows[0]["identifier"], -1);
				return false;
			}
			identifier = -1;
			return true;
		}


	}
}
