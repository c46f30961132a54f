using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PriviZo.Windows.Forms
{
    /// <summary>
    /// The resources that the suite hands to every function: its language strings.
    /// </summary>
    public class ResourceInterface
    {
        private Language language;

        public ResourceInterface() : this(Language.Default) { }

        public ResourceInterface(Language language)
        {
            this.language = language;
        }

        public Language Language
        {
            get { return language; }
        }
    }

    /// <summary>
    /// Describes a language file: its name, such as "en-US".
    /// </summary>
    public class LanguageInfo
    {
        public LanguageInfo(string langName)
        {
            LangName = langName;
        }

        public string LangName { get; private set; }

        /// <summary>The language's name, as the site's addresses carry it.</summary>
        public override string ToString()
        {
            return LangName;
        }
    }

    /// <summary>
    /// The strings of one language, read from Languages\NAME.txt beside this library ("key=text" lines).
    /// </summary>
    public class Language
    {
        private static Language defaultLanguage;
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public Language(string langName)
        {
            CurrentLanguage = new LanguageInfo(langName);
            string file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages"), langName + ".txt");
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int split = line.IndexOf('=');
                if (split > 0 && !line.StartsWith("#"))
                {
                    strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
                }
            }
        }

        /// <summary>
        /// The suite's language, read once.
        /// </summary>
        public static Language Default
        {
            get
            {
                if (defaultLanguage == null)
                {
                    defaultLanguage = new Language("en-US");
                }
                return defaultLanguage;
            }
        }

        public LanguageInfo CurrentLanguage { get; private set; }

        /// <summary>
        /// The text of a key; a key the file lacks gives the key itself.
        /// </summary>
        public string GetString(string key)
        {
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
