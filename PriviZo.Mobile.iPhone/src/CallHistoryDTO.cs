/*
 * Holds one call-history record as a serializable object whose properties each read or write a
 * backing field directly, with no validation or conversion.
 */
using System;

namespace PriviZo.Mobile.iPhone
{
    [Serializable]
    public class CallHistoryDTO
    {
        private int m_ROWID;

        public int ROWID
        {
            get { return m_ROWID; }
            set { m_ROWID = value; }
        }

        private string address;

        public string PhoneNumber
        {
            get { return address; }
            set { address = value; }
        }

        private string date;

        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        private int duration;

        public int Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Starts as CallType.Unknow, so a record whose type is never set reports that value.
        /// </summary>
        private CallType calltype = CallType.Unknow;

        public CallType Calltype
        {
            get { return calltype; }
            set { calltype = value; }
        }

        /// <summary>
        /// Starts at -1 rather than 0 until a caller assigns an id.
        /// </summary>
        private int id = -1;

        public int ContactPersonId
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Starts empty, so reading the name before it is set returns an empty string rather than
        /// null.
        /// </summary>
        private string contactPersonName = string.Empty;

        public string ContactPersonName
        {
            get { return contactPersonName; }
            set { contactPersonName = value; }
        }
    }
}
