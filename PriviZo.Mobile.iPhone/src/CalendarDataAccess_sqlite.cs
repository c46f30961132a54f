/*
 * Defines three serializable calendar data classes with no behaviour beyond getters and setters.
 * CalendarDTO is a flat event record whose start and end dates are nullable. CalendarEntity
 * describes one calendar, including its display colour, and owns a list of CalendarEventEntity
 * objects. CalendarEventEntity is a richer event with non-nullable dates, an owning calendar id,
 * repeat rules, alert offsets and fields that point back to an original event. Both event classes
 * give the time zone the same "_float" default, so the two can be converted without a null check
 * on that field.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using System.Drawing;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// Because StartDate and EndDate are nullable here, null means no date was set.
    /// CalendarEventEntity instead uses plain DateTime, so code copying between the two must choose
    /// a value for the null case.
    /// </summary>
    [Serializable()]
    public class CalendarDTO
    {
        #region Private Fields

        private int rowid;
        private string summary;
        private string location;
        private string description;
        private DateTime? start_date;
        private DateTime? end_date;
        private bool all_day;
        /// <summary>
        /// The default is the literal "_float" rather than null or empty, and any non-null value
        /// set later replaces it.
        /// </summary>
        private string start_tz = "_float";

        #endregion Private Fields

        #region Public Properties

        public int Rowid
        {
            get { return rowid; }
            set { rowid = value; }
        }

        public string Summary
        {
            get { return summary; }
            set { summary = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public DateTime? StartDate
        {
            get { return start_date; }
            set { start_date = value; }
        }

        public string StartTimeZone
        {
            get { return start_tz; }
            set { start_tz = value; }
        }

        public DateTime? EndDate
        {
            get { return end_date; }
            set { end_date = value; }
        }

        public bool IsAllDay
        {
            get { return all_day; }
            set { all_day = value; }
        }

        #endregion Public Properties
    }

    /// <summary>
    /// Both ID and StoreID start at 1, the title starts as an empty string and the colour starts as
    /// white, so a newly built calendar already has non-null, non-zero values.
    /// </summary>
    [Serializable()]
    public class CalendarEntity
    {
        #region Private Fields

        private int rowid = 1;
        private int store_id = 1;
        private string title = "";
        private bool readOnly;
        private bool hidden;
        private bool colorDisplay;
        private Color color = Color.White;

        /// <summary>
        /// The list is created with the object and EventList has only an internal setter. Outside
        /// code can add or remove events but cannot replace the list, so EventList is not null
        /// unless code in this assembly sets it to null.
        /// </summary>
        private List<CalendarEventEntity> eventList = new List<CalendarEventEntity>();
        #endregion Private Fields

        #region Public Properties

        public int ID
        {
            get { return rowid; }
            set { rowid = value; }
        }

        public int StoreID
        {
            get { return store_id; }
            set { store_id = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        public bool ColorDisplay
        {
            get { return colorDisplay; }
            set { colorDisplay = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public List<CalendarEventEntity> EventList
        {
            get { return eventList; }
            internal set { eventList = value; }
        }
        #endregion Public Properties
    }

    /// <summary>
    /// Holds one calendar event. Its dates are not nullable, so fields that are not set keep
    /// default(DateTime), which is DateTime.MinValue.
    /// </summary>
    [Serializable()]
    public class CalendarEventEntity
    {
        #region Private Fields

        /// <summary>
        /// The ID starts at 1, matching the default in CalendarEntity, so a new event does not
        /// report an id of 0.
        /// </summary>
        private int rowid = 1;
        private string summary;
        private string location;
        private string description;
        private DateTime start;
        private DateTime end;
        private string timeZone = "_float";
        private bool all_day;

        /// <summary>
        /// OccurrenceDay stays DateTime.MinValue until it is set, and that value is the only way to
        /// tell that no day was assigned.
        /// </summary>
        private DateTime occurrenceDay = default(DateTime);

        private int calendarID;
        private RepeatTypes repeat;
        private bool repeatForever;
        /// <summary>
        /// EndRepeatDate also defaults to DateTime.MinValue. It sits beside the RepeatForever flag,
        /// and nothing in this class keeps the two consistent.
        /// </summary>
        private DateTime endRepeatDate = default(DateTime);
        private int weekStart = 1;
        private int repeatCount;
        private string specifier;
        private int by_month_months;
        private bool alert;
        /// <summary>
        /// Both alert offsets start at -1 rather than 0, so a later value of 0 can be told apart
        /// from one that was never set.
        /// </summary>
        private int alertBefore = -1;
        private int reAlertBefore = -1;
        /// <summary>
        /// OrigEventID and OrigStartDate default to 0. The start date is kept as a long, not a
        /// DateTime, so any conversion happens outside this class.
        /// </summary>
        private int orig_event_id = 0;
        private long orig_start_date = 0;

        #endregion Private Fields

        #region Public Properties

        public int ID
        {
            get { return rowid; }
            set { rowid = value; }
        }

        /// <summary>
        /// Name reads and writes the summary field, which is the same data CalendarDTO exposes as
        /// Summary.
        /// </summary>
        public string Name
        {
            get { return summary; }
            set { summary = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public DateTime Start
        {
            get { return start; }
            set { start = value; }
        }

        public DateTime End
        {
            get { return end; }
            set { end = value; }
        }

        public string TimeZone
        {
            get { return timeZone; }
            set { timeZone = value; }
        }

        public bool IsAllDay
        {
            get { return all_day; }
            set { all_day = value; }
        }

        public DateTime OccurrenceDay
        {
            get { return occurrenceDay; }
            set { occurrenceDay = value; }
        }

        public int CalendarID
        {
            get { return calendarID; }
            set { calendarID = value; }
        }

        public RepeatTypes Repeat
        {
            get { return repeat; }
            set { repeat = value; }
        }

        public bool RepeatForever
        {
            get { return repeatForever; }
            set { repeatForever = value; }
        }

        public DateTime EndRepeatDate
        {
            get { return endRepeatDate; }
            set { endRepeatDate = value; }
        }

        public int WeekStart
        {
            get { return weekStart; }
            set { weekStart = value; }
        }

        public int RepeatCount
        {
            get { return repeatCount; }
            set { repeatCount = value; }
        }

        public string Specifier
        {
            get { return specifier; }
            set { specifier = value; }
        }

        public int By_month_months
        {
            get { return by_month_months; }
            set { by_month_months = value; }
        }

        public bool Alert
        {
            get { return alert; }
            set { alert = value; }
        }

        public int AlertBefore
        {
            get { return alertBefore; }
            set { alertBefore = value; }
        }

        public int ReAlertBefore
        {
            get { return reAlertBefore; }
            set { reAlertBefore = value; }
        }

        public int OrigEventID
        {
            get { return orig_event_id; }
            set { orig_event_id = value; }
        }

        public long OrigStartDate
        {
            get { return orig_start_date; }
            set { orig_start_date = value; }
        }

        #endregion Public Properties
    }
}
