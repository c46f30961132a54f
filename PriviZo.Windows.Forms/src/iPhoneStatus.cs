namespace PriviZo.Windows.Forms
{
    /// <summary>
    /// Members start at 1, so a default or zeroed iPhoneStatus matches none of these names.
    /// </summary>
    public enum iPhoneStatus
    {
        /// <summary>
        /// States that the iPhone is connected.
        /// </summary>
        Connected = 1,

        /// <summary>
        /// States that the iPhone is disconnected.
        /// </summary>
        Disconnected = 2,

        /// <summary>
        /// States that the iPhone status is unknown.
        /// </summary>
        Unknown = 3
    }
}
