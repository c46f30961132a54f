using System.Text;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>How much of a text MakeSpellCode spells.</summary>
    public enum SpellOptions
    {
        /// <summary>The letter of the first character.</summary>
        First,
        /// <summary>The letter of every character.</summary>
        Normal
    }

    /// <summary>
    /// Spells Chinese text by the first letters of its characters' pinyin, through Spell.
    /// </summary>
    public static class SpellClass
    {
        public static string MakeSpellCode(string text, SpellOptions options)
        {
            if (options == SpellOptions.First)
            {
                return Spell.GetFirstLetter(text);
            }
            StringBuilder code = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                code.Append(Spell.GetFirstLetter(c.ToString()));
            }
            return code.ToString();
        }
    }
}
