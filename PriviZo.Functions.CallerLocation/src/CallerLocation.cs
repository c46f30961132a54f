using System;
using System.Data.SQLite;
using PriviZo.SDK.Utility;

namespace PriviZo.Functions.CallerLocation
{
    /// <summary>
    /// Looks up where a phone number is from in the caller location database (CallerLocation.db
    /// beside the plug-in): table Location holds a number prefix with its location, carrier, area
    /// code and zip code; table Info holds the date of the data.
    /// </summary>
    public class CallerLocation : IDisposable
    {
        private readonly SQLiteConnection conn;

        public CallerLocation()
        {
            conn = SQLiteClass.GetSQLiteConnection("Data Source=" + Folder.DllsFolder + "CallerLocation.db;Version=3;Read Only=True");
        }

        /// <summary>"count|date": how many prefixes the database holds and when it was made.</summary>
        public string GetDataBaseInfo()
        {
            string err = string.Empty;
            System.Data.DataTable info = SQLiteClass.ExecuteSQL("select (select count(*) from Location), (select UpdateDate from Info)", conn, ref err);
            return info == null ? string.Empty : info.Rows[0][0] + "|" + info.Rows[0][1];
        }

        /// <summary>"location|carrier|area code|zip code" of the longest prefix that starts the number, or "".</summary>
        public string GetLocationInfo(string number)
        {
            string digits = Common2.PhoneNumberFormat(number ?? string.Empty, true);
            if (digits.Length == 0)
            {
                return string.Empty;
            }
            using (SQLiteCommand cmd = new SQLiteCommand("select Location, Carrier, AreaCode, ZipCode from Location where @number like Prefix || '%' order by length(Prefix) desc limit 1", conn))
            {
                cmd.Parameters.AddWithValue("@number", digits);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    return reader.Read() ? reader[0] + "|" + reader[1] + "|" + reader[2] + "|" + reader[3] : string.Empty;
                }
            }
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }
}
