/*
 * Defines serializable contact data classes for the iPhone1x namespace, with no behaviour beyond
 * getters and setters. ContactDTO bundles one PersonDTO with a list of PropertyDTO rows and a list
 * of AddressDTO rows. PersonDTO holds name parts, organisation details, a note and three nullable
 * dates. PropertyDTO and AddressDTO share the same header: a UID, an NdProperty number, a numeric
 * Label and a LabelText. AddressDTO then adds the address fields.
 */
using System;
using System.Data.SQLite;



namespace PriviZo.Mobile.iPhone1x
{
    /// <summary>
    /// Person stays null until it is assigned. The two lists are created with the object and have
    /// no setter, so callers fill them in place and they are never null.
    /// </summary>
    [Serializable]
    public class ContactDTO
    {
        private PersonDTO m_person;

        public PersonDTO Person
        {
            get { return m_person; }
            set { m_person = value; }
        }

        private System.Collections.Generic.List<PropertyDTO> m_propertyList = new System.Collections.Generic.List<PropertyDTO>();

        public System.Collections.Generic.List<PropertyDTO> PropertyList
        {
            get { return m_propertyList; }
        }

        private System.Collections.Generic.List<AddressDTO> m_addressList = new System.Collections.Generic.List<AddressDTO>();

        public System.Collections.Generic.List<AddressDTO> AddressList
        {
            get { return m_addressList; }
        }

    }

    [Serializable]
    public class PersonDTO
    {

        #region Private Fields

        /// <summary>
        /// ID starts at -1 rather than 0, so a person that has not been given an id can be told
        /// apart from one with id 0.
        /// </summary>
        private int m_ID = -1;
        private string m_groupName;
        private string m_firstName;
        private string m_lastName;
        private string m_middleName;
        private string m_nickName;
        private string m_suffix;
        private string m_prefix;
        private string m_organization;
        private string m_department;
        private string m_jobTitle;
        private string m_note;
        /// <summary>
        /// Birthday and the two timestamps default to null, which means no value is known. All
        /// string fields also default to null, not empty.
        /// </summary>
        private DateTime? m_birthday = null;
        private DateTime? m_creationTime = null;
        private DateTime? m_lastModificationTime = null;

        #endregion Private Fields

        #region Public Properties

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string GroupName
        {
            get { return m_groupName; }
            set { m_groupName = value; }
        }

        public string FirstName
        {
            get { return m_firstName; }
            set { m_firstName = value; }
        }

        public string LastName
        {
            get { return m_lastName; }
            set { m_lastName = value; }
        }

        public string MiddleName
        {
            get { return m_middleName; }
            set { m_middleName = value; }
        }

        public string NickName
        {
            get { return m_nickName; }
            set { m_nickName = value; }
        }

        public string Suffix
        {
            get { return m_suffix; }
            set { m_suffix = value; }
        }

        public string Prefix
        {
            get { return m_prefix; }
            set { m_prefix = value; }
        }

        public string Organization
        {
            get { return m_organization; }
            set { m_organization = value; }
        }

        public string Department
        {
            get { return m_department; }
            set { m_department = value; }
        }

        public string JobTitle
        {
            get { return m_jobTitle; }
            set { m_jobTitle = value; }
        }

        public string Note
        {
            get { return m_note; }
            set { m_note = value; }
        }

        public DateTime? Birthday
        {
            get { return m_birthday; }
            set { m_birthday = value; }
        }

        public DateTime? CreationTime
        {
            get { return m_creationTime; }
            set { m_creationTime = value; }
        }

        public DateTime? LastModificationTime
        {
            get { return m_lastModificationTime; }
            set { m_lastModificationTime = value; }
        }

        #endregion Public Properties
    }

    /// <summary>
    /// UID starts at -1, like PersonDTO.ID. Label and LabelText are separate fields, and nothing in
    /// this class keeps the number and the text in agreement.
    /// </summary>
    [Serializable]
    public class PropertyDTO
    {
        private int m_UID = -1;
        private int m_property;

        public int UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        /// <summary>
        /// NdProperty is backed by the field m_property. The same pairing appears in AddressDTO.
        /// </summary>
        public int NdProperty
        {
            get { return m_property; }
            set { m_property = value; }
        }

        private int m_label;

        public int Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        private string m_labelText;

        public string LabelText
        {
            get { return m_labelText; }
            set { m_labelText = value; }
        }

        private string m_value;

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }

    /// <summary>
    /// This AddressDTO lives in the iPhone1x namespace and is a separate type from the one in
    /// PriviZo.Mobile.iPhone. It adds UID and label fields, and its strings default to null, not
    /// empty.
    /// </summary>
    [Serializable]
    public class AddressDTO
    {

        /// <summary>
        /// UID here also starts at -1. This class does not override ToString, so unlike the other
        /// AddressDTO it returns the type name rather than the address text.
        /// </summary>
        private int m_UID = -1;
        private int m_property;


        public int UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        public int NdProperty
        {
            get { return m_property; }
            set { m_property = value; }
        }

        private int m_label;

        public int Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        private string m_labelText;

        public string LabelText
        {
            get { return m_labelText; }
            set { m_labelText = value; }
        }

        private string m_street;

        public string Street
        {
            get { return m_street; }
            set { m_street = value; }
        }

        private string m_state;

        public string State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        private string m_zip;

        public string Zip
        {
            get { return m_zip; }
            set { m_zip = value; }
        }

        private string m_city;

        public string City
        {
            get { return m_city; }
            set { m_city = value; }
        }

        private string m_countryCode;

        public string CountryCode
        {
            get { return m_countryCode; }
            set { m_countryCode = value; }
        }

        private string m_country;

        public string Country
        {
            get { return m_country; }
            set { m_country = value; }
        }

    }
}
