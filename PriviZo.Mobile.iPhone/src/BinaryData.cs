using System;
using System.IO;
using System.Text;

namespace PriviZo.Mobile
{
    /// <summary>
    /// Reads a file of text lines and raw bytes, such as a PPM picture.
    /// </summary>
    public class BinaryDataReader
    {
        private readonly BinaryReader reader;

        public BinaryDataReader(Stream stream)
        {
            reader = new BinaryReader(stream, Encoding.ASCII);
        }

        /// <summary>The bytes up to the next '\n' (a '\r' before it dropped) as text.</summary>
        public string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = reader.BaseStream.ReadByte()) >= 0 && b != '\n')
            {
                line.Append((char)b);
            }
            return line.ToString().TrimEnd('\r');
        }

        public byte ReadByte()
        {
            return reader.ReadByte();
        }

        public void Close()
        {
            reader.Close();
        }
    }

    /// <summary>
    /// Writes a file of text lines and raw bytes, such as a PPM picture.
    /// </summary>
    public class BinaryDataWriter
    {
        private readonly BinaryWriter writer;

        public BinaryDataWriter(Stream stream)
        {
            writer = new BinaryWriter(stream, Encoding.ASCII);
        }

        /// <summary>Writes the text and a '\n'.</summary>
        public void WriteLine(string line)
        {
            writer.Write(Encoding.ASCII.GetBytes(line + "\n"));
        }

        public void WriteByte(byte value)
        {
            writer.Write(value);
        }

        public void Flush()
        {
            writer.Flush();
        }

        public void Close()
        {
            writer.Close();
        }
    }
}
