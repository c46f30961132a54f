namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// The suite's language strings for code that has no ResourceInterface at hand.
    /// </summary>
    public static class Language
    {
        public static string GetString(string key)
        {
            return PriviZo.Windows.Forms.Language.Default.GetString(key);
        }
    }
}
