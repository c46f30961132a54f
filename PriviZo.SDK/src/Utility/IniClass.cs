/*
 * Reads and writes ini-style text by scanning the file's lines on every call, with nothing cached
 * between calls. A section is the run of lines after a "[name]" heading up to the next heading,
 * and section and key names are compared case-insensitively after trimming. GetIniSectionKey
 * returns the first matching key it meets. SetIniSectionKey rewrites the whole file: it replaces
 * the first matching key in the first matching section, or appends the key at that section's end,
 * or adds the section at the end of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// Reads and writes "key=value" lines under "[section]" headings of an ini file.
    /// </summary>
    public static class IniClass
    {
        /// <summary>The value of a key, or "" when the file, section or key is missing.</summary>
        public static string GetIniSectionKey(string section, string key, string file)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }
            // Stays null until the first heading, so lines above any heading are not read as part
            // of a named section.
            string current = null;
            foreach (string raw in File.ReadAllLines(file, Encoding.Default))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int split = line.IndexOf('=');
                    // split > 0 skips lines without '=' and lines that start with '='. For
                    // example, "Port = 80" gives split 5, the key "Port" and the value "80".
                    if (split > 0 && string.Equals(line.Substring(0, split).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(split + 1).Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>Sets a key, adding the section and the file when they are missing.</summary>
        public static void SetIniSectionKey(string section, string key, string value, string file)
        {
            List<string> lines = new List<string>(File.Exists(file) ? File.ReadAllLines(file, Encoding.Default) : new string[0]);
            // Line breaks are stripped so the value cannot spill onto extra lines, and null is
            // stored as an empty value.
            value = (value ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            // end starts at lines.Count so that a key for the last section in the file is appended
            // at the end.
            int sectionLine = -1, end = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // The first heading after the found section closes it. For "[A]","x=1","[B]"
                    // and section A, end becomes 2, so a new key goes in just before "[B]".
                    if (sectionLine >= 0)
                    {
                        end = i;
                        break;
                    }
                    if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionLine = i;
                    }
                }
                else if (sectionLine >= 0)
                {
                    int split = line.IndexOf('=');
                    if (split > 0 && string.Equals(line.Substring(0, split).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // The line is rebuilt from the key as passed, so its original spacing and
                        // casing are lost.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(file, lines.ToArray(), Encoding.Default);
                        return;
                    }
                }
            }
            // When the section is missing, its heading is appended and the key follows it.
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                end = lines.Count;
            }
            lines.Insert(end, key + "=" + value);
            File.WriteAllLines(file, lines.ToArray(), Encoding.Default);
        }
    }
}
