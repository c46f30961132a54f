// Stand-in for the community site's web service, which this project does not rebuild. It keeps the
// site's data in community.xml in the folder named by PRIVIZO_COMMUNITY (else Community\ beside
// the program): web albums and their pictures, the books the site offers (table Book: bookid,
// Address, bookname, CName), the download history and the invitations sent, so that what is added
// is given back.
using System;
using System.Data;
using System.IO;
using PriviZo.SDK.Utility;

namespace PriviZo.SDK.NetServices
{
    public class ServiceHelper
    {
        private static readonly object Locker = new object();

        /// <summary>Whether a session (a login or the site's cookie) has been given.</summary>
        public bool IsLogin { get; private set; }

        /// <summary>The user's session, from Login or the site's cookie.</summary>
        public string Session { get; private set; }

        public static string DataFile
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PRIVIZO_COMMUNITY");
                return Path.Combine(string.IsNullOrEmpty(folder) ? Folder.AppFolder + "Community" : folder, "community.xml");
            }
        }

        public void Login(string session)
        {
            Session = session;
            IsLogin = !string.IsNullOrEmpty(session);
        }

        /// <summary>Takes the session from the site's login cookie ("LoginInfo=VALUE") for its domain; an empty value is no login.</summary>
        public void AttachCookie(string cookie, string domain)
        {
            Login(cookie.Substring(cookie.IndexOf('=') + 1));
        }

        /// <summary>The web albums: AlbumId, Name, Rating, AddTime.</summary>
        public DataTable GetPicAlbum()
        {
            return Load().Tables["Album"].Copy();
        }

        /// <summary>Adds a web album; gives its id.</summary>
        public int AddPicAlbum(string name, int rating)
        {
            int id = 0;
            Change(data =>
            {
                DataTable albums = data.Tables["Album"];
                id = albums.Rows.Count + 1;
                albums.Rows.Add(id.ToString(), name, rating, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            });
            return id;
        }

        /// <summary>Records uploaded pictures (albumid, name, position, address, taglist); gives how many.</summary>
        public int AddPic(DataTable pictures)
        {
            Change(data =>
            {
                foreach (DataRow row in pictures.Rows)
                {
                    data.Tables["Pic"].Rows.Add(row["albumid"], row["name"], row["position"], row["address"], row["taglist"]);
                }
            });
            return pictures.Rows.Count;
        }

        public void AddDownNovelHistory(long bookId)
        {
            Change(data => data.Tables["DownNovel"].Rows.Add(bookId, Session));
        }

        public void AddDownMusicHistory(string title, string singer, string album)
        {
            Change(data => data.Tables["DownMusic"].Rows.Add(title, singer, album, Session));
        }

        public void InviteStatic(int invitationId, string code)
        {
            Change(data => data.Tables["Invite"].Rows.Add(invitationId, code, Session));
        }

        /// <summary>The site's books among the comma-separated ids: bookid, Address, bookname, CName.</summary>
        public DataSet GetBookDownloadAddress(string bookIds)
        {
            DataSet result = new DataSet();
            DataTable books = Load().Tables["Book"];
            DataTable found = books.Clone();
            foreach (string id in (bookIds ?? string.Empty).Split(','))
            {
                foreach (DataRow row in books.Select("bookid = '" + id.Trim().Replace("'", "''") + "'"))
                {
                    found.ImportRow(row);
                }
            }
            result.Tables.Add(found);
            return result;
        }

        private static DataSet Load()
        {
            DataSet data = new DataSet("Community");
            data.Tables.Add(Table("Album", "AlbumId", "Name", "Rating", "AddTime"));
            data.Tables.Add(Table("Pic", "albumid", "name", "position", "address", "taglist"));
            data.Tables.Add(Table("Book", "bookid", "Address", "bookname", "CName"));
            data.Tables.Add(Table("DownNovel", "bookid", "session"));
            data.Tables.Add(Table("DownMusic", "title", "singer", "album", "session"));
            data.Tables.Add(Table("Invite", "id", "code", "session"));
            if (File.Exists(DataFile))
            {
                data.ReadXml(DataFile);
            }
            return data;
        }

        private static void Change(Action<DataSet> change)
        {
            lock (Locker)
            {
                DataSet data = Load();
                change(data);
                Directory.CreateDirectory(Path.GetDirectoryName(DataFile));
                data.WriteXml(DataFile);
            }
        }

        private static DataTable Table(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }
    }
}
