/*
 * Builds an empty SQLite address-book schema on a given connection, choosing one of several
 * layouts by the first character of a version string. Each layout builder runs three batches in a
 * fixed order: tables, then triggers, then indexes. Every object is dropped if it exists and then
 * recreated, so running a builder against a populated database discards its data. The triggers
 * keep per-section person counts up to date as ABPerson rows are inserted, updated or deleted. A
 * builder returns false for a null connection or when any batch throws, and true otherwise.
 */
using System;
using System.Data.SQLite;

namespace PriviZo.Mobile.iPhone
{
	public sealed partial class  AddressBookDB :IDisposable
	{
		/// <summary>
		/// Picks the schema only from the first character of the version string, so "2.2.1" and
		/// "21" both go to CreateDB_For_2X. A null, empty or unmatched string such as "4.0" returns
		/// false without touching the connection.
		/// </summary>
		public bool CreateDB(SQLiteConnection conn, string iphoneVersion)
		{
			// Stays false unless one of the version branches runs and its builder succeeds.
			bool result = false;
			if(!String.IsNullOrEmpty(iphoneVersion))
			{
				if(iphoneVersion.StartsWith("1"))
				{
					result = CreateDB_For_1X(conn);
				}
				else if(iphoneVersion.StartsWith("2"))
				{
					result = CreateDB_For_2X(conn);
				}
				else if(iphoneVersion.StartsWith("3"))
				{
					result = CreateDB_For_3X(conn);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates the oldest layout, whose section counts are keyed only by the first character of
		/// each person's sort key. A null connection returns false before any SQL runs.
		/// </summary>
		private bool CreateDB_For_1X(SQLiteConnection conn)
		{
			if(conn == null)return false;
			string addressBookSql = string.Empty;
			string addressBookTriggersSql = string.Empty;
			string addressBookIndexSql = string.Empty;
			// Each CREATE is preceded by a DROP IF EXISTS, so the batch can be rerun and always
			// leaves fresh, empty tables. Columns declared without a type, as in ABRecent and the
			// sorting lists, are allowed by SQLite and store any value. The UNIQUE(character)
			// constraints on the sorting lists are what make the triggers' INSERT OR REPLACE act
			// as an update of a single counter row per character.
			addressBookSql=
				@"
					Drop Table IF EXISTS [ABGroup];
					Create  TABLE [ABGroup](
					[ROWID] INTEGER PRIMARY KEY AUTOINCREMENT
					,[Name] TEXT  
					);

					Drop Table IF EXISTS [ABGroupChanges];
					Create  TABLE [ABGroupChanges](
					[record] INTEGER
					,[type] INTEGER
					);

					Drop Table IF EXISTS [ABGroupMembers];
					Create  TABLE [ABGroupMembers](
					[UID] INTEGER PRIMARY KEY
					,[group_id] INTEGER
					,[member_type] INTEGER
					,[member_id] INTEGER
					,UNIQUE(group_id,member_type,member_id) 
					);

					Drop Table IF EXISTS [ABMultiValue];
					Create  TABLE [ABMultiValue](
					[UID] INTEGER PRIMARY KEY
					,[record_id] INTEGER
					,[property] INTEGER
					,[identifier] INTEGER
					,[label] INTEGER
					,[value] TEXT  
					);

					Drop Table IF EXISTS [ABMultiValueEntry];
					Create  TABLE [ABMultiValueEntry](
					[parent_id] INTEGER
					,[key] INTEGER
					,[value] TEXT
					,UNIQUE(parent_id,key)
					);

					Drop Table IF EXISTS [ABMultiValueEntryKey];
					Create  TABLE [ABMultiValueEntryKey](
					[value] TEXT
					, UNIQUE(value) 
					);

					Drop Table IF EXISTS [ABMultiValueLabel];
					Create  TABLE [ABMultiValueLabel](
					[value] TEXT
					, UNIQUE(value)
					);

					Drop Table IF EXISTS [ABPerson];
					Create  TABLE [ABPerson](
					[ROWID] INTEGER PRIMARY KEY AUTOINCREMENT
					,[First] TEXT
					,[Last] TEXT
					,[Middle] TEXT
					,[FirstPhonetic] TEXT
					,[MiddlePhonetic] TEXT
					,[LastPhonetic] TEXT
					,[Organization] TEXT
					,[Department] TEXT
					,[Note] TEXT
					,[Kind] INTEGER
					,[Birthday] TEXT
					,[JobTitle] TEXT
					,[Nickname] TEXT
					,[Prefix] TEXT
					,[Suffix] TEXT
					,[FirstSort] TEXT
					,[LastSort] TEXT
					,[CreationDate] INTEGER
					,[ModificationDate] INTEGER
					,[CompositeNameFallback] TEXT
					);

					Drop Table IF EXISTS [ABPersonChanges];
					Create  TABLE [ABPersonChanges](
					[record] INTEGER
					,[type] INTEGER
					);

					Drop Table IF EXISTS [ABPersonMultiValueDeletes];
					Create  TABLE [ABPersonMultiValueDeletes](
					[record_id] INTEGER
					,[property_id] INTEGER
					,[identifier] INTEGER
					);

					Drop Table IF EXISTS [ABPhoneLastFour];
					Create  TABLE [ABPhoneLastFour](
					[multivalue_id] INTEGER PRIMARY KEY
					,[value] TEXT
					);

					Drop Table IF EXISTS [ABRecent];
					Create  TABLE [ABRecent](
					[date] INTEGER
					,[name] 
					,[property] INTEGER
					,[value] 
					);

					Drop Table IF EXISTS [sorting_first_section_list];
					Create  TABLE [sorting_first_section_list](
					[character] 
					,[number] 
					, UNIQUE(character)
					);

					Drop Table IF EXISTS [sorting_last_section_list];
					Create  TABLE [sorting_last_section_list](
					[character] 
					,[number] 
					, UNIQUE(character)
					);

					Drop Table IF EXISTS [_SqliteDatabaseProperties];
					Create  TABLE [_SqliteDatabaseProperties](
					[key] TEXT
					,[value] TEXT
					, UNIQUE(key)
					);";
	
			// Keeps one row per leading character of FirstSort or LastSort in the sorting lists,
			// using '~' when the sort key is NULL. An insert of FirstSort 'Anna' writes ('A', 1 +
			// existing count or 0), so a count of 3 becomes 4. A delete writes the old character's
			// count minus one. An update first decrements the old character and then increments
			// the new one, so an update that keeps the same first character leaves the count
			// unchanged. Rows whose count falls to zero are kept in this layout.
			addressBookTriggersSql=
				@"Drop Trigger If Exists [delete_first_prefix_trigger];
					Create  Trigger [delete_first_prefix_trigger] AFTER DELETE On [ABPerson] 
					BEGIN
					INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(OLD.FirstSort, '~'), 1, 1), (SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(OLD.FirstSort, '~'), 1, 1)) - 1);
					END;

					Drop Trigger If Exists [delete_last_prefix_trigger];
					Create  Trigger [delete_last_prefix_trigger] AFTER DELETE On [ABPerson] 
					BEGIN
					INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(Old.LastSort, '~'), 1, 1), (SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(Old.LastSort, '~'), 1, 1)) - 1);
					END;

					Drop Trigger If Exists [delete_phone_last_four];
					Create  Trigger [delete_phone_last_four] AFTER DELETE On [ABMultiValue] 
					BEGIN
					DELETE FROM ABPhoneLastFour WHERE multivalue_id = OLD.UID;
					END;

					Drop Trigger If Exists [sorting_first_prefix_trigger];
					Create  Trigger [sorting_first_prefix_trigger] AFTER INSERT On [ABPerson] 
					BEGIN
					INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(NEW.FirstSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(NEW.FirstSort, '~'), 1, 1)), 0));
					END;

					Drop Trigger If Exists [sorting_last_prefix_trigger];
					Create  Trigger [sorting_last_prefix_trigger] AFTER INSERT On [ABPerson] 
					BEGIN
					INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(NEW.LastSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(NEW.LastSort, '~'), 1, 1)), 0));
					END;

					Drop Trigger If Exists [update_first_prefix_trigger];
					Create  Trigger [update_first_prefix_trigger] AFTER UPDATE On [ABPerson] 
					BEGIN 
					INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(OLD.FirstSort, '~'), 1, 1), (SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(OLD.FirstSort, '~'), 1, 1)) - 1); INSERT OR REPLACE INTO sorting_first_section_list VALUES(substr(IFNULL(NEW.FirstSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_first_section_list WHERE character = substr(IFNULL(NEW.FirstSort, '~'), 1, 1)), 0)); 
					END;

					Drop Trigger If Exists [update_last_prefix_trigger];
					Create  Trigger [update_last_prefix_trigger] AFTER UPDATE On [ABPerson] 
					BEGIN 
					INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(OLD.LastSort, '~'), 1, 1), (SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(OLD.LastSort, '~'), 1, 1)) - 1); INSERT OR REPLACE INTO sorting_last_section_list VALUES(substr(IFNULL(NEW.LastSort, '~'), 1, 1), 1 + IFNULL((SELECT number from sorting_last_section_list WHERE character = substr(IFNULL(NEW.LastSort, '~'), 1, 1)), 0)); 
					END;";
			// Indexes the sort keys used for name ordering, the multi-value key, label and record
			// lookups, the phone last-four value, and ABRecent by property with date or value.
			addressBookIndexSql=
				@"Drop Index If Exists [ABFirstSortIndex];
					CREATE  INDEX [ABFirstSortIndex] On [ABPerson] (
					[FirstSort] ) ;

					Drop Index If Exists [ABLastSortIndex];
					CREATE  INDEX [ABLastSortIndex] On [ABPerson] (
					[LastSort] ) ;

					Drop Index If Exists [ABMultiValueEntryKeyIndex];
					CREATE  INDEX [ABMultiValueEntryKeyIndex] On [ABMultiValueEntry] (
					[key] ) ;

					Drop Index If Exists [ABMultiValueLabelIndex];
					CREATE  INDEX [ABMultiValueLabelIndex] On [ABMultiValue] (
					[label] ) ;

					Drop Index If Exists [ABMultiValueRecordIDIndex];
					CREATE  INDEX [ABMultiValueRecordIDIndex] On [ABMultiValue] (
					[record_id] ) ;

					Drop Index If Exists [ABPhoneLastFourIndex];
					CREATE  INDEX [ABPhoneLastFourIndex] On [ABPhoneLastFour] (
					[value] ) ;

					Drop Index If Exists [ABRecent_date_index];
					CREATE  INDEX [ABRecent_date_index] On [ABRecent] (
					[property] ,
					[date] ) ;

					Drop Index If Exists [ABRecent_value_index];
					CREATE  INDEX [ABRecent_value_index] On [ABRecent] (
					[property] ,
					[value] ) ;";
			// The batches run in this order because the triggers and indexes refer to tables that
			// the first batch creates. If a later batch throws, the statements already run are not
			// undone here, so the database can be left with tables but no triggers or indexes.
			try 
			{
					ExecuteNonQuery(addressBookSql, conn);
				 
					ExecuteNonQuery(addressBookTriggersSql, conn);
				
					ExecuteNonQuery(addressBookIndexSql, conn);
				 
				return true;
				
			}
			catch
			{
				// Any exception from the three batches is swallowed and reported only as false.
				return false;
			}
			
		}

		/// <summary>
		/// Creates the later layout, which adds stores (ABStore, StoreID columns), external
		/// identifiers, a person search key table, and section counts keyed by language index,
		/// section text and store. As in the other builder, a null connection returns false before
		/// any SQL runs.
		/// </summary>
		private bool CreateDB_For_2X(SQLiteConnection conn)
		{
			if(conn == null)return false;
			string addressBookSql = string.Empty;
			string addressBookTriggersSql = string.Empty;
			string addressBookIndexSql = string.Empty;
			// FirstSortLanguageIndex and LastSortLanguageIndex default to 2147483647, which is
			// Int32.MaxValue, so persons without an explicit index sort after all others on the
			// indexes that lead with those columns. The UNIQUE(LanguageIndex, Section, StoreID)
			// constraint on each SectionCount table lets the triggers' INSERT OR REPLACE keep a
			// single counter row per key. UNIQUE(person_id) in ABPersonSearchKey and
			// UNIQUE(StoreInternalIdentifier) in ABStore each allow one row per value.
			addressBookSql=
				@"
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
					CREATE TABLE ABPerson (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, First TEXT, Last TEXT, Middle TEXT, FirstPhonetic TEXT, MiddlePhonetic TEXT, LastPhonetic TEXT, Organization TEXT, Department TEXT, Note TEXT, Kind INTEGER, Birthday TEXT, JobTitle TEXT, Nickname TEXT, Prefix TEXT, Suffix TEXT, FirstSort TEXT, LastSort TEXT, CreationDate INTEGER, ModificationDate INTEGER, CompositeNameFallback TEXT, ExternalIdentifier TEXT, StoreID INTEGER, DisplayName TEXT, FirstSortSection TEXT, LastSortSection TEXT, FirstSortLanguageIndex INTEGER DEFAULT 2147483647, LastSortLanguageIndex INTEGER DEFAULT 2147483647);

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
					CREATE TABLE ABStore (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ExternalIdentifier TEXT, Type INTEGER, ConstraintsPath TEXT, ExternalModificationTag TEXT, StoreInternalIdentifier TEXT, AccountIdentifier TEXT, UNIQUE(StoreInternalIdentifier));

					Drop Table IF EXISTS [ABStoreChanges];
					CREATE TABLE ABStoreChanges (ROWID INTEGER PRIMARY KEY AUTOINCREMENT, record INTEGER, type INTEGER);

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
	
			// DeleteSearchKey removes a person's search key when the person is deleted, and
			// delete_phone_last_four removes the last-four row of a deleted multi-value. The
			// section triggers count persons per (language index, section, store), using '' for a
			// NULL section. On insert the matching count goes up by one, starting from 0. On
			// delete it goes down by one, and the row is removed when the count reaches 0. On
			// update the old key is decremented, rows at 0 or with a NULL count are removed, and
			// then the new key is incremented. For example, moving the only person in section 'A'
			// to 'B', which already has 2, removes the 'A' row and leaves 'B' at 3.
			addressBookTriggersSql=
				@"Drop Trigger If Exists [DeleteSearchKey];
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
			// The sort indexes lead with language index and section, the same columns the
			// section-count triggers group by. ABFirstSortStore puts StoreID first so that
			// ordering can also be narrowed to one store.
			addressBookIndexSql=
				@"Drop Index If Exists [ABFirstSortIndex];
					CREATE INDEX ABFirstSortIndex on ABPerson(FirstSortLanguageIndex, FirstSortSection, FirstSort) ;

					Drop Index If Exists [ABFirstSortStore];
					CREATE INDEX ABFirstSortStore on ABPerson(StoreID, FirstSortLanguageIndex, FirstSortSection, FirstSort);

					Drop Index If Exists [ABLastSortIndex];
					CREATE INDEX ABLastSortIndex on ABPerson(LastSortLanguageIndex, LastSortSection, LastSort);

					Drop Index If Exists [ABMultiValueEntryKeyIndex];
					CREATE INDEX ABMultiValueEntryKeyIndex ON ABMultiValueEntry(key);

					Drop Index If Exists [ABMultiValueLabelIndex];
					CREATE  INDEX [ABMultiValueLabelIndex] On [ABMultiValue] ([label] ) ;

					Drop Index If Exists [ABMultiValueRecordIDIndex];
					CREATE  INDEX [ABMultiValueRecordIDIndex] On [ABMultiValue] ([record_id] ) ;

					Drop Index If Exists [ABPhoneLastFourIndex];
					CREATE  INDEX [ABPhoneLastFourIndex] On [ABPhoneLastFour] ([value] ) ;

					Drop Index If Exists [ABRecent_date_index];
					CREATE  INDEX [ABRecent_date_index] On [ABRecent] (	[property] ,[date] ) ;

					Drop Index If Exists [ABRecent_value_index];
					CREATE  INDEX [ABRecent_value_index] On [ABRecent] ([property] ,
					[value] ) ;";
			// As in the first builder, tables must exist before the trigger and index batches that
			// reference them, and a failure in a later batch leaves the earlier batches applied.
			try 
			{
					ExecuteNonQuery(addressBookSql, conn);
				 
					ExecuteNonQuery(addressBookTriggersSql, conn);
				
					ExecuteNonQuery(addressBookIndexSql, conn);
				 
				return true;
				
			}
			catch
			{
				// Swallows the exception and reports failure only as false, just as the first
				// builder does.
				return false;
			}
			
		}
	}
}
