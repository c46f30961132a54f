/*
 * Holds one postal address as six string fields that all start out empty rather than null, and
 * ToString joins them into a single line for display.
 */
using System;

namespace PriviZo.Mobile.iPhone
{
    [Serializable]
    public class AddressDTO
    {
        private string m_street = string.Empty;

        public string Street
        {
            get { return m_street; }
            set { m_street = value; }
        }
        private string m_state = string.Empty;

        public string State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        private string m_zip = string.Empty;

        public string Zip
        {
            get { return m_zip; }
            set { m_zip = value; }
        }

        private string m_city = string.Empty;

        public string City
        {
            get { return m_city; }
            set { m_city = value; }
        }

        private string m_countryCode = string.Empty;

        public string CountryCode
        {
            get { return m_countryCode; }
            set { m_countryCode = value; }
        }

        private string m_country = string.Empty;

        public string Country
        {
            get { return m_country; }
            set { m_country = value; }
        }


        /// <summary>
        /// Fields go in the order country, state, city, street, then one space, then zip, with no
        /// separator among the first four, so Country "X", State "Y", City "Z", Street "W", Zip "9"
        /// gives "XYZW 9". The space is added even when zip is empty, and any null field becomes an
        /// empty piece.
        /// </summary>
        public override string ToString()
        {
            return (string.IsNullOrEmpty(m_country) ? string.Empty : m_country) +
                (string.IsNullOrEmpty(m_state) ? string.Empty : m_state) +
                (string.IsNullOrEmpty(m_city) ? string.Empty : m_city) +
                (string.IsNullOrEmpty(m_street) ? string.Empty : m_street) + " " +
                (string.IsNullOrEmpty(m_zip) ? string.Empty : m_zip);
        }
    }

}
