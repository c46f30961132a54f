using System;
using System.Collections.Generic;

#if ANDROID_STYLE
#else
using System.Windows.Forms;
using System.Drawing;
#endif
using System.Data.SQLite;


namespace PriviZo.Mobile.iPhone {
    /// <summary>
    /// 苹果地址簿数据库AddressBook.sqlitedb帮助类
    /// iphone通讯录保存在/var/mobile/Library/AddressBook目录下的AddressBook.sqlitedb数据库里
    /// </summary>
    public sealed partial class AddressBookDB : IDisposable {
        #region Operation

            /// <summary>
            /// 1.2.3
            /// </summary>
            /// <param name="conn"></param>
            /// <returns></returns>
            private bool CreateDB_For_3X(SQLiteConnection conn) {
                if(conn == null) {
                    return false;
                }

                String createSql;

                createSql = @"
					Drop Table IF EXISTS [ABGroup];
					CREATE TABLE ABGroup (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ExternalIdentifier TEXT, StoreID INTEGER);

					Drop Table IF EXISTS [ABGroupChanges];
					CREATE TABLE ABGroupChanges (record INTEGER, type INTEGER, ExternalIdentifier TEXT, StoreID INTEGER);

					Drop Table IF EXISTS [ABGroupMembers];
					CREATE TABLE ABGroupMembers (UID INTEGER PRIMARY KEY, group_id INTEGER, member_type INTEGER, member_id INTEGER, UNIQUE(group_id, member_type, member_id));

					Drop Table IF EXISTS [ABMultiValue];
					CREATE TABLE ABMultiValue (UID INTEGER PRIMARY KEY, record_id INTEGER, property INTEGER, identifier INTEGER, label INTEGER, value TEXT);

					Drop Table IF EXISTS [ABMultiValueEntry];
					CREATE TABLE ABMultiValueEntry (parent_id INTEGER, key INTEGER, value TEXT, UNIQUE(parent_id, key));

					Drop Table IF EXISTS [ABMultiValueEntryKey];
					CREATE TABLE ABMultiValueEntryKey (value TEXT, UNIQUE(value));

					Drop Table IF EXISTS [ABMultiValueLabel];
					CREATE TABLE ABMultiValueLabel (value TEXT, UNIQUE(value));

					Drop Table IF EXISTS [ABPerson];
					CREATE TABLE ABPerson (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, First TEXT, Last TEXT, Middle TEXT, FirstPhonetic TEXT, MiddlePhonetic TEXT, LastPhonetic TEXT, Organization TEXT, Department TEXT, Note TEXT, Kind INTEGER, Birthday TEXT, JobTitle TEXT, Nickname TEXT, Prefix TEXT, Suffix TEXT, FirstSort TEXT, LastSort TEXT, CreationDate INTEGER, ModificationDate INTEGER, CompositeNameFallback TEXT, ExternalIdentifier TEXT, StoreID INTEGER, DisplayName TEXT,ExternalRepresentation BLOB, FirstSortSection TEXT, LastSortSection TEXT, FirstSortLanguageIndex INTEGER DEFAULT 2147483647, LastSortLanguageIndex INTEGER DEFAULT 2147483647);

					Drop Table IF EXISTS [ABPersonChanges];
					CREATE TABLE ABPersonChanges (record INTEGER, type INTEGER, Image INTEGER, ExternalIdentifier TEXT, StoreID INTEGER);

					Drop Table IF EXISTS [ABPersonMultiValueDeletes];
					CREATE TABLE ABPersonMultiValueDeletes (record_id INTEGER, property_id INTEGER, identifier INTEGER);

					Drop Table IF EXISTS [ABPersonSearchKey];
					CREATE TABLE ABPersonSearchKey (person_id INTEGER, value BLOB, UNIQUE(person_id));

					Drop Table IF EXISTS [ABPhoneLastFour];
					CREATE TABLE ABPhoneLastFour (multivalue_id INTEGER PRIMARY KEY, value TEXT);

					Drop Table IF EXISTS [ABRecent];
					CREATE TABLE ABRecent(date INTEGER, name, property INTEGER, value);

					Drop Table IF EXISTS [ABStore];
					CREATE TABLE ABStore (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ExternalIdentifier TEXT, Type INTEGER, ConstraintsPath TEXT, ExternalModificationTag TEXT, StoreInternalIdentifier TEXT, AccountIdentifier TEXT,Enabled INTEGER DEFAULT 1, UNIQUE(StoreInternalIdentifier));

					Drop Table IF EXISTS [FirstSortSectionCount];
					CREATE TABLE FirstSortSectionCount(LanguageIndex, Section TEXT, StoreID, number, UNIQUE(LanguageIndex, Section, StoreID));

					Drop Table IF EXISTS [LastSortSectionCount];
					CREATE TABLE LastSortSectionCount(LanguageIndex, Section TEXT, StoreID, number, UNIQUE(LanguageIndex, Section, StoreID));

					Drop Table IF EXISTS [_SqliteDatabaseProperties];
					Create TABLE [_SqliteDatabaseProperties](
					[key] TEXT
					,[value] TEXT
					, UNIQUE(key)
					);";

                String createTrigger = @"
                    Drop Trigger If Exists [DeleteSearchKey];
					CREATE TRIGGER DeleteSearchKey AFTER DELETE ON ABPerson BEGIN DELETE FROM ABPersonSearchKey WHERE person_id = OLD.ROWID; END;

					Drop Trigger If Exists [delete_phone_last_four];
					CREATE TRIGGER delete_phone_last_four AFTER DELETE ON ABMultiValue
					BEGIN
					DELETE FROM ABPhoneLastFour WHERE multivalue_id = OLD.UID;
					END;

					Drop Trigger If Exists [FirstSortSectionDelete];
					CREATE TRIGGER FirstSortSectionDelete AFTER DELETE ON ABPerson BEGIN INSERT OR REPLACE INTO FirstSortSectionCount VALUES(OLD.FirstSortLanguageIndex, IFNULL(OLD.FirstSortSection, ''), OLD.StoreID, (SELECT number from FirstSortSectionCount WHERE LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID) - 1); DELETE FROM FirstSortSectionCount WHERE LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID AND number = 0; END;

					Drop Trigger If Exists [FirstSortSectionInsert];
					CREATE TRIGGER [FirstSortSectionInsert] AFTER INSERT On [ABPerson] BEGIN INSERT OR REPLACE INTO FirstSortSectionCount VALUES(NEW.FirstSortLanguageIndex, IFNULL(NEW.FirstSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from FirstSortSectionCount WHERE LanguageIndex = NEW.FirstSortLanguageIndex AND Section = IFNULL(NEW.FirstSortSection, '') AND StoreID = NEW.StoreID), 0));END;

					Drop Trigger If Exists [FirstSortSectionUpdate];
					CREATE TRIGGER [FirstSortSectionUpdate] AFTER UPDATE On [ABPerson] BEGIN INSERT OR REPLACE INTO FirstSortSectionCount VALUES(OLD.FirstSortLanguageIndex, IFNULL(OLD.FirstSortSection, ''), OLD.StoreID, (SELECT number from FirstSortSectionCount WHERE LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID) - 1);DELETE FROM FirstSortSectionCount WHERE (LanguageIndex = OLD.FirstSortLanguageIndex AND Section = IFNULL(OLD.FirstSortSection, '') AND StoreID = OLD.StoreID AND number = 0) OR number is null;INSERT OR REPLACE INTO FirstSortSectionCount VALUES(NEW.FirstSortLanguageIndex, IFNULL(NEW.FirstSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from FirstSortSectionCount WHERE LanguageIndex = NEW.FirstSortLanguageIndex AND Section = IFNULL(NEW.FirstSortSection, '') AND StoreID = NEW.StoreID), 0));END;

					Drop Trigger If Exists [LastSortSectionDelete];
					CREATE TRIGGER LastSortSectionDelete AFTER DELETE ON ABPerson BEGIN INSERT OR REPLACE INTO LastSortSectionCount VALUES(OLD.LastSortLanguageIndex, IFNULL(OLD.LastSortSection, ''), OLD.StoreID, (SELECT number from LastSortSectionCount WHERE LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID) - 1); DELETE FROM LastSortSectionCount WHERE LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID AND number = 0; END;

					Drop Trigger If Exists [LastSortSectionInsert];
					CREATE TRIGGER [LastSortSectionInsert] AFTER INSERT On [ABPerson] BEGIN INSERT OR REPLACE INTO LastSortSectionCount VALUES(NEW.LastSortLanguageIndex, IFNULL(NEW.LastSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from LastSortSectionCount WHERE LanguageIndex = NEW.LastSortLanguageIndex AND Section = IFNULL(NEW.LastSortSection, '') AND StoreID = NEW.StoreID), 0));END;

					Drop Trigger If Exists [LastSortSectionUpdate];
					CREATE TRIGGER [LastSortSectionUpdate] AFTER UPDATE On [ABPerson]BEGIN INSERT OR REPLACE INTO LastSortSectionCount VALUES(OLD.LastSortLanguageIndex, IFNULL(OLD.LastSortSection, ''), OLD.StoreID, (SELECT number from LastSortSectionCount WHERE LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID) - 1);DELETE FROM LastSortSectionCount WHERE (LanguageIndex = OLD.LastSortLanguageIndex AND Section = IFNULL(OLD.LastSortSection, '') AND StoreID = OLD.StoreID AND number = 0) OR number is null;INSERT OR REPLACE INTO LastSortSectionCount VALUES(NEW.LastSortLanguageIndex, IFNULL(NEW.LastSortSection, ''), NEW.StoreID, 1 + IFNULL((SELECT number from LastSortSectionCount WHERE LanguageIndex = NEW.LastSortLanguageIndex AND Section = IFNULL(NEW.LastSortSection, '') AND StoreID = NEW.StoreID), 0));END;
					";

                String createIndex = @"
                    Drop Index If Exists [ABFirstSortIndex];
					CREATE INDEX ABFirstSortIndex on ABPerson(FirstSortLanguageIndex, FirstSortSection, FirstSort) ;

					Drop Index If Exists [ABFirstSortStoreIndex];
					CREATE INDEX ABFirstSortStoreIndex on ABPerson(StoreID, FirstSortLanguageIndex, FirstSortSection, FirstSort);

					Drop Index If Exists [ABLastSortIndex];
					CREATE INDEX ABLastSortIndex on ABPerson(LastSortLanguageIndex, LastSortSection, LastSort);

					Drop Index If Exists [ABLastSortStoreIndex];
					CREATE INDEX ABLastSortStoreIndex on ABPerson(StoreID, LastSortLanguageIndex, LastSortSection, LastSort);

					Drop Index If Exists [ABMultiValueEntryKeyIndex];
					CREATE INDEX ABMultiValueEntryKeyIndex ON ABMultiValueEntry(key);

					Drop Index If Exists [ABMultiValueLabelIndex];
					CREATE  INDEX [ABMultiValueLabelIndex] On [ABMultiValue] ([label] ) ;

                    Drop Index If Exists [ABMultiValuePropertyValueIndex];
                    CREATE  INDEX [ABMultiValuePropertyValueIndex] On [ABMultiValue] ([property] ,[value] Collate NOCASE ) ;

					Drop Index If Exists [ABMultiValueRecordIDIndex];
					CREATE  INDEX [ABMultiValueRecordIDIndex] On [ABMultiValue] ([record_id] ) ;

					Drop Index If Exists [ABPhoneLastFourIndex];
					CREATE  INDEX [ABPhoneLastFourIndex] On [ABPhoneLastFour] ([value] ) ;

					Drop Index If Exists [ABRecent_date_index];
					CREATE  INDEX [ABRecent_date_index] On [ABRecent] (	[property] ,[date] ) ;

					Drop Index If Exists [ABRecent_value_index];
					CREATE  INDEX [ABRecent_value_index] On [ABRecent] ([property] ,
					[value] ) ;";

                try {
                    ExecuteNonQuery(createSql, conn);
                    ExecuteNonQuery(createTrigger, conn);
                    ExecuteNonQuery(createIndex, conn);

                    return true;
                } catch { return false; }
            }

            /// <summary>
            /// 根据联系人id取得联系人信息
            /// </summary>
            /// <param name="id">联系人id</param>
            /// <param name="withImage">是否联系人头像</param>
            /// <returns></returns>
            public ContactPerson GetPersonDTO(int id, Boolean withImage, Boolean numfilter) {
                return GetPersonDTO(id, withImage, numfilter, addressBookConn);
            }

            /// <summary>
            /// 脱离AddressBookDB类中创建的连接实例conn独立查询时通过此方法
            /// </summary>
            /// <param name="id"></param>
            /// <param name="withImage"></param>
            /// <param name="conn"></param>
            /// <returns></returns>
            public ContactPerson GetPersonDTO(int id, Boolean withImage, Boolean numfilter, SQLiteConnection conn) {
                List<int> idList = new List<int>();
                idList.Add(id);
                List<ContactPerson> cpList = GetPersonDTOList(idList, withImage, numfilter, conn);
                if(cpList != null && cpList.Count > 0) {
                    return cpList[0];
                }
                return null;
            }

            /// <summary>
            /// 通过id批量查询联系人信息
            /// 内部没有作缓存。
            /// </summary>
            /// <param name="idList"></param>
            /// <param name="withImage"></param>
            /// <returns></returns>
            public List<ContactPerson> GetPersonDTOList(List<int> idList, Boolean withImage, Boolean numfilter) {
                return GetPersonDTOList(idList, withImage, numfilter, addressBookConn);
            }
            /// <summary>
            /// 通过id批量查询联系人信息
            /// 内部没有作缓存。
            /// </summary>
            /// <param name="idList"></param>
            /// <param name="withImage"></param>
            /// <returns></returns>
            public List<ContactPerson> GetPersonDTOList(List<int> idList, Boolean withImage, Boolean numfilter, Boolean fireEvent) {
                return GetPersonDTOList(idList, withImage, numfilter, addressBookConn, null, fireEvent);
            }
            /// <summary>
            /// 脱离AddressBookDB类中创建的连接实例conn独立查询时通过此方法
            /// </summary>
            /// <param name="idList"></param>
            /// <param name="withImage"></param>
            /// <param name="conn"></param>
            /// <returns></returns>
            public List<ContactPerson> GetPersonDTOList(List<int> idList, Boolean withImage, Boolean numfilter, SQLiteConnection conn) {
                return GetPersonDTOList(idList, withImage, numfilter, conn, null);
            }

            /// <summary>
            /// 脱离AddressBookDB类中创建的连接实例conn独立查询时通过此方法
            /// </summary>
            /// <param name="idList">联系人ID</param>
            /// <param name="withImage">是否显示头像</param>
            /// <param name="conn">addressBookDB连接</param>
            /// <param name="imgConn">wallpaperDB连接</param>
            /// <returns></returns>
            public List<ContactPerson> GetPersonDTOList(List<int> idList, Boolean withImage, Boolean numfilter, SQLiteConnection conn, SQLiteConnection imgConn) {
                return GetPersonDTOList(idList, withImage, numfilter, conn, imgConn, false);
            }
        #endregion
    }
}
