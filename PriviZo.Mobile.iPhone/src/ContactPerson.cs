using System;
using System.Collections.Generic;
using System.Drawing;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>
    /// The kinds of a contact's multi-values; the numbers are those of ABMultiValue.property.
    /// </summary>
    public enum PropertyTypes
    {
        PhoneNumber = 3,
        Address = 5,
        Date = 12,
        IM = 13,
        RingTone = 16
    }

    /// <summary>
    /// One multi-value of a contact: a phone number, mail, address (AddressDTO), date (DateTime)
    /// or instant messenger (IMDTO), with its label.
    /// </summary>
    [Serializable]
    public class PropertyDTO
    {
        private int m_UID = -1;

        public int UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        public PropertyTypes Property { get; set; }
        public int Label { get; set; }
        /// <summary>The label's text, such as "_$!&lt;Mobile&gt;!$_".</summary>
        public string LabelKey { get; set; }
        public int Identifier { get; set; }
        public object Value { get; set; }
    }

    [Serializable]
    public class IMDTO
    {
        private string m_username = string.Empty;
        private string m_service = string.Empty;

        public string Username
        {
            get { return m_username; }
            set { m_username = value; }
        }

        public string Service
        {
            get { return m_service; }
            set { m_service = value; }
        }

        public override string ToString()
        {
            return m_service + " " + m_username;
        }
    }

    /// <summary>
    /// The sizes of a contact's picture; the numbers are those of ABImage.format.
    /// </summary>
    public enum PhotoFormats
    {
        THUMBNAIL = 0,
        MEDIUM = 1,
        ORIGINAL = 2
    }

    /// <summary>
    /// A contact's picture in one size, with the rectangle of it that is shown.
    /// </summary>
    [Serializable]
    public class Photo
    {
        public PhotoFormats Format { get; set; }
        public Image Data { get; set; }
        public int InnerX { get; set; }
        public int InnerY { get; set; }
        public int InnerWidth { get; set; }
        public int InnerHeight { get; set; }
    }

    /// <summary>
    /// A contact of the address book, as read, written, exported and imported.
    /// </summary>
    [Serializable]
    public class ContactPerson
    {
        private List<PropertyDTO> m_propertyList = new List<PropertyDTO>();

        public int ID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string FirstPhonetic { get; set; }
        public string MiddlePhonetic { get; set; }
        public string LastPhonetic { get; set; }
        public string Organization { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        public string NickName { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public string Note { get; set; }
        public int Kind { get; set; }
        public DateTime? Birthday { get; set; }
        public DateTime? CreationTime { get; set; }
        public DateTime? LastModificationTime { get; set; }
        /// <summary>The groups the contact is in, comma separated.</summary>
        public string GroupName { get; set; }
        /// <summary>The text the phone shows for a contact without a name.</summary>
        public string CompositeNameFallback { get; set; }
        public Photo Photo { get; set; }
        public Photo Phote_Src { get; set; }
        public Photo Photo_Thumbnail { get; set; }

        public List<PropertyDTO> PropertyList
        {
            get { return m_propertyList; }
        }

        /// <summary>Whether the contact has no first, middle or last name.</summary>
        public bool IsNoname()
        {
            return string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(MiddleName) && string.IsNullOrEmpty(LastName);
        }

        /// <summary>A contact without a name keeps its display text as CompositeNameFallback.</summary>
        public void MakeCompositeNameFallback()
        {
            CompositeNameFallback = IsNoname() ? ToString() : string.Empty;
        }

        /// <summary>
        /// The name, last name first; without a name the organization, else the nickname, else
        /// the first phone number.
        /// </summary>
        public override string ToString()
        {
            if (!IsNoname())
            {
                return string.Join(" ", new List<string>(new string[] { LastName, MiddleName, FirstName }).FindAll(s => !string.IsNullOrEmpty(s)).ToArray());
            }
            if (!string.IsNullOrEmpty(Organization))
            {
                return Organization;
            }
            if (!string.IsNullOrEmpty(NickName))
            {
                return NickName;
            }
            PropertyDTO phone = m_propertyList.Find(p => p.Property == PropertyTypes.PhoneNumber && p.Value != null);
            return phone == null ? string.Empty : phone.Value.ToString();
        }
    }

    /// <summary>
    /// Raised for an imported contact (SrcData) that matches one already there (TagData); the
    /// handler sets HandleType, and DoNotBother to apply it to the rest.
    /// </summary>
    public class DataConflictEventArgs : EventArgs
    {
        public ContactPerson SrcData { get; set; }
        public ContactPerson TagData { get; set; }
        public ConflictHandleType HandleType { get; set; }
        public bool DoNotBother { get; set; }
    }

    /// <summary>Progress of ImportContacts; false stops it.</summary>
    public delegate bool LoadContactProgressCallback(int current, int total, string text);

    /// <summary>Progress of a restore, an export or an import; setting cancel stops it.</summary>
    public delegate void RestoreDbCallback(int total, int current, string text, ref bool cancel);

    /// <summary>The state of a phone database.</summary>
    public enum DBStates
    {
        Unknown,
        Enable,
        Disable,
        Executing
    }
}
