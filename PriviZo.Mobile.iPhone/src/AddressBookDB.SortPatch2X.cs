/*
 * Installs a pinyin-based sort patch into an SQLite contacts database and removes it again, inside
 * transactions on the shared addressBookConn. Install first removes any existing patch. It then
 * rebuilds a Pinyin lookup table from a custom file and then a system file, and adds ABPerson
 * triggers that derive sort keys, section letters and language indexes from the first characters
 * of each name. It also adds triggers that keep per-section contact counts. It then rebuilds the
 * count tables using a temporary contact, and records the patch version. Progress is reported
 * through OnPatchInstalling, and OnPatchInstallCompleted fires once the transaction has committed
 * or rolled back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using System.IO;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
	/// <summary>
	/// AddressBookDB <br/>
	/// 联系人数据处理类
	/// </summary>
	public sealed partial class AddressBookDB : IDisposable
	{
		/// <summary>
		/// 为2.x版本安装拼音补丁 
		/// </summary>
		/// <returns></returns>
		private bool SortPatchInstall_For_2_X(string pyVersion)
		{
			//检查后再连接
			if (File.Exists(pyDatPath) == false)
			{
				// Returns before anything is changed and before the try block, so no completion
				// event is raised on this path.
				return false;
			}

			//在连接对象被关闭的情况下是无法开启事务的
			if (addressBookConn == null || addressBookConn.State != System.Data.ConnectionState.Open)
			{
				// BeginTransaction needs an open connection, so a null or closed connection ends
				// the install here with false.
				return false;
			}

			//初始化进度
			ExecutingEventArgs exeArgs = new ExecutingEventArgs(8, 0);
			// strResult is passed by ref to every ExecuteNoneQuery call, but this method never
			// reads it.
			string strResult = string.Empty;
			string strSql = string.Empty;

			//如果已经安装了，则先卸载
			if (this.IsPatched())
			{
				//卸载拼音补丁
				this.SortPatchUnInstall_For_2_X();

				// Current goes up seven more times below, so it ends at 8 when an old patch was
				// removed and at 7 otherwise.
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);
			}

			//开启事务
			SQLiteTransaction trans = addressBookConn.BeginTransaction();
			// Every step below shares one transaction, but the uninstall above committed its own,
			// so a failure here leaves the old patch removed.
			try
			{
				//创建拼音表
				strSql = @"
DROP TABLE IF EXISTS [Pinyin];
CREATE TABLE [Pinyin](
[character] text,
[phoneticize] text,
[LanguageIndex] integer
);

CREATE INDEX PinyinCharIDX on Pinyin(character);
";

				// Dropping first means each install starts with an empty table; the index on
				// character serves the per-character lookups the triggers make.
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				Dictionary<char, int> iPhone20SortDic = new Dictionary<char, int>();

				//2.x版本 A-Z的排序值从41开始，步长为2
				int i = 41;
				// Maps 'A'..'Z' to 41, 43, ... 91; for example 'C' is 65+2, so its value is 41+2*2
				// = 45.
				for (int asc = 65; asc <= 90; asc++)
				{
					iPhone20SortDic.Add((char)asc, i);

					i += 2;
				}

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				//存储分组标题计数字典
				Dictionary<string, int> indexDic = new Dictionary<string, int>();

				//构造空白拼音数据 默认#字符
				strSql = "INSERT INTO [Pinyin] VALUES('~',NULL,2147483647);";

				// Contacts with no First and no Last are looked up as '~', and this row gives them
				// a NULL phoneticize, hence an empty sort and section, and index 2147483647.
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				//读取自定义拼音
				if (File.Exists(pyCustomDatPath))
				{
					// An exception while reading ends this file only; rows already inserted stay
					// in the transaction and the install goes on.
					try
					{
						strSql = "INSERT INTO [Pinyin] VALUES(@character,@phoneticize,@languageIndex);";

						// The custom file is loaded before the system file; Pinyin has no unique
						// constraint, so a character present in both is stored twice.
						using (StreamReader sr = new StreamReader(pyCustomDatPath, Common.CheckEncoding(pyCustomDatPath)))
						{
							int l = 0;
							string line = string.Empty;
							while (!sr.EndOfStream)
							{
								line = sr.ReadLine();

								// The comma check ensures Split returns at least two parts, so
								// arrLine[1] exists; extra fields after the second comma are
								// ignored, and lines without a comma are skipped but still counted
								// in l.
								if (!string.IsNullOrEmpty(line) && line.IndexOf(',') != -1)
								{
									//'单字','拼音',语种标记
									string[] arrLine = line.Split(',');

									//clear '"'
									string character = arrLine[0].Replace("\"", string.Empty).Trim();

									string phoneticize = arrLine[1].Replace("\"", string.Empty).Trim();

									int languageIndex;

									// The phoneticize column receives the section string returned
									// here, not the raw text from the file.
									string sortSection = MakeSortSection(phoneticize, iPhone20SortDic, indexDic, out languageIndex);

									SQLiteParameter[] parameters = new SQLiteParameter[]
									{
										new SQLiteParameter("@character", character),
										new SQLiteParameter("@phoneticize", sortSection),
										new SQLiteParameter("@languageIndex", languageIndex)
									};

									SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, parameters, trans, ref strResult);
								}

								// Progress is re-sent every 100 lines without changing Current, so
								// these reports repeat the same value.
								l++;

								//每处理100行报告一次进度
								if (l % 100 == 0)
								{
									this.OnPatchInstalling(exeArgs);
								}
							}
						}
					}
					catch
					{
					}
				}

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				//读取系统拼音
				if (File.Exists(pyDatPath))
				{
					// A failure while reading this file is handled the same way as for the custom
					// file.
					try
					{
						strSql = "INSERT INTO [Pinyin] VALUES(@character,@phoneticize,@languageIndex);";

						using (StreamReader sr = new StreamReader(pyDatPath, Common.CheckEncoding(pyDatPath)))
						{
							int l = 0;
							string line = string.Empty;
							while (!sr.EndOfStream)
							{
								line = sr.ReadLine();

								if (!string.IsNullOrEmpty(line) && line.IndexOf(',') != -1)
								{
									//'单字','拼音',语种标记
									string[] arrLine = line.Split(',');

									//clear '"'
									string character = arrLine[0].Replace("\"", string.Empty).Trim();

									string phoneticize = arrLine[1].Replace("\"", string.Empty).Trim();

									int languageIndex;

									string sortSection = MakeSortSection(phoneticize, iPhone20SortDic, indexDic, out languageIndex);

									SQLiteParameter[] parameters = new SQLiteParameter[]
									{
										new SQLiteParameter("@character", character),
										new SQLiteParameter("@phoneticize", sortSection),
										new SQLiteParameter("@languageIndex", languageIndex)
									};

									SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, parameters, trans, ref strResult);
								}

								l++;

								//每处理100行报告一次进度
								if (l % 100 == 0)
								{
									this.OnPatchInstalling(exeArgs);
								}
							}
						}
					}
					catch
					{
					}
				}

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				//为联系人表增加或修改插入FirstSort,LastSort,FirstSortSection,LastSortSection,FirstSortLanguageIndex,LastSortLanguageIndex触发器
				#region 构造联系人数据库更新触发器

				strSql = "update [ABPerson] set FirstSort = null,LastSort = null, FirstSortSection = null,LastSortSection = null,FirstSortLanguageIndex = 2147483647, LastSortLanguageIndex = 2147483647;";

				//更新根据First值，Last值构造的拼音等联系人表数据,SortLanguageIndex默认为2147483647
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				//更新的时候自动更新拼音，默认值""
				strSql = @"
Drop Trigger IF EXISTS [UpdateABPerson];
CREATE TRIGGER [UpdateABPerson]
AFTER UPDATE
On [ABPerson]
BEGIN
		UPDATE [abperson] SET 
		FirstSort = (
                IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 2, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 3, 1)), '')
                ),
		LastSort = (
                IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 2, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 3, 1)), '')
                ),
		FirstSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)),1,1)
                , '' )),
		LastSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)),1,1)
                , '')),
                FirstSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1))
                , 2147483647)),
		LastSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1))
                , 2147483647))
		WHERE ROWID=NEW.ROWID;

INSERT OR REPLACE INTO [ABPersonSearchKey]
VALUES(new.rowid, (IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 2, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 3, 1)), '')
            ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 2, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 3, 1)), '')));
END
";
				// Only the first three characters of each name feed the sort key, and each key
				// uses First then Last then '~' (or Last first for LastSort); e.g. First NULL,
				// Last "AB" gives FirstSort = LastSort = phoneticize('A')||phoneticize('B');
				// characters missing from Pinyin add ''. The search key stores both keys joined.
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				// Moves a contact between section counts: OLD's count drops by one and is deleted
				// at 0, and NEW's count rises from 0 if absent. E.g. OLD count 1, NEW none gives
				// OLD deleted, NEW 1; a missing OLD row yields NULL, which the DELETE removes.
				strSql = @"
Drop Trigger IF EXISTS [LastSortSectionUpdate];
CREATE TRIGGER [LastSortSectionUpdate]
AFTER UPDATE
On [ABPerson]
BEGIN
	INSERT OR REPLACE INTO LastSortSectionCount 
	VALUES(OLD.LastSortLanguageIndex, IFNULL(OLD.LastSortSection, ''), OLD.StoreID, (SELECT number from LastSortSectionCount WHERE LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID) - 1);

	DELETE FROM LastSortSectionCount WHERE (LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID AND number = 0) OR number is null;

	INSERT OR REPLACE INTO LastSortSectionCount 
	VALUES(NEW.LastSortLanguageIndex, IFNULL(NEW.LastSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from LastSortSectionCount WHERE LanguageIndex = NEW.LastSortLanguageIndex AND Section = IFNULL(NEW.LastSortSection, '') AND StoreID = NEW.StoreID), 0));
END
";
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				// Keeps FirstSortSectionCount in step with the first-name sort columns, in the
				// same way as the LastSort trigger above.
				strSql = @"
Drop Trigger IF EXISTS [FirstSortSectionUpdate];
CREATE TRIGGER [FirstSortSectionUpdate]
AFTER UPDATE
On [ABPerson]
BEGIN
	INSERT OR REPLACE INTO FirstSortSectionCount 
	VALUES(OLD.FirstSortLanguageIndex, IFNULL(OLD.FirstSortSection, ''), OLD.StoreID, (SELECT number from FirstSortSectionCount WHERE LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID) - 1);

	DELETE FROM FirstSortSectionCount WHERE (LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID AND number = 0) OR number is null;

	INSERT OR REPLACE INTO FirstSortSectionCount 
	VALUES(NEW.FirstSortLanguageIndex, IFNULL(NEW.FirstSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from FirstSortSectionCount WHERE LanguageIndex = NEW.FirstSortLanguageIndex AND Section = IFNULL(NEW.FirstSortSection, '') AND StoreID = NEW.StoreID), 0));
END
";
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				//为联系人表增加插入FirstSort,LastSort,FirstSortSection,LastSortSection触发器
				//插入的时候自动更新拼音，默认值"",完成原始联系人数据同步到拼音联系人数据集中
				strSql = @"
Drop Trigger IF EXISTS [InsertABPerson];
CREATE TRIGGER [InsertABPerson]
AFTER INSERT
On [ABPerson]
BEGIN
		UPDATE [abperson] SET 
		FirstSort = (
                IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 2, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 3, 1)), '')
                ),
		LastSort = (
                IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 2, 1)), '')
                ||IFNULL((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 3, 1)), '')
                ),
		FirstSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1)),1,1)
                , '' )),
		LastSortSection = (IFNULL(substr((select phoneticize from Pinyin where character=substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1)),1,1)
                , '')),
                FirstSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.First, IFNULL(NEW.Last,'~')), 1, 1))
                , 2147483647)),
		LastSortLanguageIndex = (IFNULL((select LanguageIndex from Pinyin where character = substr(IFNULL(NEW.Last, IFNULL(NEW.First,'~')), 1, 1))
                , 2147483647))
		WHERE ROWID=NEW.ROWID;
END
";
				// Same computation as UpdateABPerson, applied to new rows; it does not touch
				// ABPersonSearchKey.
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				// On insert only the NEW section is incremented, since there is no previous
				// section to decrement.
				strSql = @"
Drop Trigger IF EXISTS [FirstSortSectionInsert];
CREATE TRIGGER [FirstSortSectionInsert]
AFTER INSERT
On [ABPerson]
BEGIN
	INSERT OR REPLACE INTO FirstSortSectionCount 
	VALUES(NEW.FirstSortLanguageIndex, IFNULL(NEW.FirstSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from FirstSortSectionCount WHERE LanguageIndex = NEW.FirstSortLanguageIndex AND Section = IFNULL(NEW.FirstSortSection, '') AND StoreID = NEW.StoreID), 0));
END
";
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				strSql = @"
Drop Trigger IF EXISTS [LastSortSectionInsert];
CREATE TRIGGER [LastSortSectionInsert]
AFTER INSERT
On [ABPerson]
BEGIN
	INSERT OR REPLACE INTO LastSortSectionCount 
	VALUES(NEW.LastSortLanguageIndex, IFNULL(NEW.LastSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from LastSortSectionCount WHERE LanguageIndex = NEW.LastSortLanguageIndex AND Section = IFNULL(NEW.LastSortSection, '') AND StoreID = NEW.StoreID), 0));
END
";
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				#endregion

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				//2.x机型没有Unicode联系人,但需要加入一个虚条目(也要加入拼音计数,否则直接进入自己构造的A-Z联系人排序无匹配项)
				string ascKey = "~" + System.Guid.NewGuid().ToString();
				// Clears both count tables and inserts a temporary contact, whose '~' name hits
				// the sentinel row. Every stored contact was reset to index 2147483647, so that
				// bucket's count is set to the full row count. Setting kind on every row then
				// fires the update triggers, which recompute each contact's sort columns from the
				// new Pinyin table; the temporary contact is deleted last.
				strSql = "delete from [FirstSortSectionCount];delete from [LastSortSectionCount];insert into [abperson](First,Last,StoreId) values('{0}','{0}',0); update [FirstSortSectionCount] set number = (select count(*) from [ABPerson]) where LanguageIndex = 2147483647;update [LastSortSectionCount] set number = (select count(*) from [ABPerson]) where LanguageIndex = 2147483647;update [ABPerson] set kind = 0;delete from [abperson] where First='{0}' and Last='{0}';";
				// The GUID suffix makes the temporary name unique, so the final delete cannot
				// match a real contact.
				SQLiteClass.ExecuteNoneQuery(string.Format(strSql, ascKey), addressBookConn, null, trans, ref strResult);

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				//构造拼音版本表
				strSql = @"
Drop TABLE IF EXISTS [PinyinVersion];
CREATE TABLE PinyinVersion(value TEXT);

INSERT INTO [PinyinVersion] values('{0}');
";
				// pyVersion is placed into the SQL text by string.Format rather than passed as a
				// parameter.
				SQLiteClass.ExecuteNoneQuery(string.Format(strSql, pyVersion), addressBookConn, null, trans, ref strResult);

				//拼音进度增加
				exeArgs.Current += 1;

				//iPhone输入法脚本安装
				this.OnPatchInstalling(exeArgs);

				//提交事务
				trans.Commit();
			}
			catch (Exception ex)
			{
				// Undoes everything done inside the transaction; the finally block still raises
				// the completion event.
				trans.Rollback();

				return false;
			}
			finally
			{
				//通知补丁安装结束
				OnPatchInstallCompleted();
			}

			// Reached only after a successful Commit.
			return true;
		}

		/// <summary>
		/// 为2.x版本卸载拼音补丁 
		/// </summary>
		/// <returns></returns>
		public bool SortPatchUnInstall_For_2_X()
		{
			//开启事务
			SQLiteTransaction trans = addressBookConn.BeginTransaction();
			// A failure rolls back the transaction and returns false.
			try
			{
				string strResult = "";
				// Only the two sort-computing triggers and the two Pinyin tables are dropped; the
				// section-count triggers stay in place until an install recreates them.
				string strSql = @"
Drop Trigger IF EXISTS [InsertABPerson];
Drop Trigger IF EXISTS [UpdateABPerson];

DROP TABLE IF EXISTS Pinyin;
DROP TABLE IF EXISTS PinyinVersion;
";
				SQLiteClass.ExecuteNoneQuery(strSql, addressBookConn, null, trans, ref strResult);

				//提交事务
				trans.Commit();
			}
			catch (Exception ex)
			{
				// Any failure leaves the patch objects as they were and returns false.
				trans.Rollback();

				return false;
			}

			return true;
		}

		/// <summary>
		/// 创建单个汉字的首字母分组名称 <br/>
		/// 3.x版本的拼音规则与1.x,2.x不同
		/// </summary>
		/// <param name="pystr">拼音字符串</param>
		/// <param name="iPhone30SortDic">3.x版本的拼音规则</param>
		/// <param name="indexDic">联系人分组下标字典</param>
		private string MakeSortSection_3X(string pystr, Dictionary<char, int> iPhone30SortDic, Dictionary<string, int> indexDic, out int languageIndex)
		{
			// Assigned first so the out value is set on every return path; int.MaxValue marks no
			// usable section.
			languageIndex = int.MaxValue;

			if (!string.IsNullOrEmpty(pystr))
			{
				string result = string.Empty;
				try
				{
					//如果是0-9,则忽略
					if (pystr.Length == 1 && pystr[0] >= '0' && pystr[0] <= '9')
					{
						// A single digit gives an empty section and leaves the index at
						// int.MaxValue.
						return result;
					}

					char c;
					foreach (char ch in pystr)
					{
						c = ch;

						// Characters not in the dictionary are skipped, and each known one becomes
						// the char with its sort value; with 'A'→41 and 'B'→43, "BA" yields chars
						// 43 then 41.
						if (iPhone30SortDic.ContainsKey(c))
						{
							result += ((char)iPhone30SortDic[c]).ToString();

							continue;
						}
					}
				}
				catch
				{
				}

				//不支持或者是英文,则不是unicode
				if (result != string.Empty)
				{
					// Index 0 is used only when at least one character was mapped; e.g. "9x" with
					// no known keys returns "" and int.MaxValue.
					languageIndex = 0;
				}
				
				return result;
			}

			// Null or empty input returns an empty string with index int.MaxValue.
			return string.Empty;
		}
	}
}
