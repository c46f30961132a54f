/*
 * Thin helpers over System.Data.SQLite that the ImageDB methods use to run their SQL. Each one
 * creates a command or data adapter on the given connection, runs one SQL text and disposes the
 * command or adapter before returning. GetImgByte encodes a drawing Image in a chosen format into
 * the byte array that is stored as photo data.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;

namespace PriviZo.Mobile.iPhone
{
    public sealed partial class ImageDB : IDisposable
    {
        /// <summary>
        /// Does not open the connection, so conn must already be open; returns the first column of
        /// the first row.
        /// </summary>
        private object ExecuteScalar(SQLiteConnection conn, string commandText)
        {
            SQLiteCommand cmd = conn.CreateCommand();
            cmd.CommandText = commandText;
            object val = cmd.ExecuteScalar();
            cmd.Dispose();
            return val;
        }

		/// <summary>
		/// Any error gives null, so callers can tell it from a table with no rows.
		/// </summary>
		private DataTable ExecuteDataTable(SQLiteConnection conn, string sql)
		{
			SQLiteDataAdapter da = null;
			DataTable dt = new DataTable();

			try
			{
				da = new SQLiteDataAdapter(sql, conn);
				da.Fill(dt);
			}
			catch
			{
				// Any error, including one from any statement in a multi-statement script,
				// discards the table and yields null.
				dt = null;
			}
			finally
			{
				if (da != null)
				{
					da.Dispose();
				}
			}

			return dt;
		}

        private int ExecuteNonQuery(SQLiteConnection conn, string commandText)
        {
            SQLiteCommand cmd = conn.CreateCommand();
            cmd.CommandText = commandText;
            // Only this overload opens a closed connection, and it leaves it open afterwards;
            // schema creation and deletes rely on that.
            if (conn.State == ConnectionState.Closed)
            {
                conn.Open();
            }
            int results = cmd.ExecuteNonQuery();
            cmd.Dispose();
            return results;
        }

        private int ExecuteNonQuery(SQLiteConnection conn, string commandText, List<SQLiteParameter> parms)
        {
            SQLiteCommand cmd = conn.CreateCommand();
            cmd.CommandText = commandText;
            // Each parameter name must match a placeholder in commandText, and the connection must
            // already be open here.
            foreach (SQLiteParameter parm in parms)
            {
                cmd.Parameters.Add(parm);
            }
            int results = cmd.ExecuteNonQuery();
            cmd.Dispose();
            return results;
        }
        /// <summary>
        /// 获取图像数据流
        /// </summary>
        /// <param name="srcImg"></param>
        /// <returns></returns>
        private byte[] GetImgByte(Image srcImg, ImageFormat imgType)
        {
            // The image is saved to a temporary file to get its encoded bytes in the requested
            // format. The temporary file is deleted when it is closed.
            string tempfile = System.IO.Path.GetTempFileName();
            srcImg.Save(tempfile, imgType);
            using (FileStream fs = new FileStream(tempfile, System.IO.FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose))
            {
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
                fs.Close();
                return data;
            }
        }
    }
}
