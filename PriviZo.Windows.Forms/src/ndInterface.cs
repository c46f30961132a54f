using System;
using System.Windows.Forms;

namespace PriviZo.Windows.Forms
{
    /// <summary>
    /// Contract for plug-in windows. Mobile arrives as Object, so implementers must cast it
    /// themselves. iPhone_Connect can carry any iPhoneStatus, so it must handle Disconnected and
    /// Unknown too, not only connections.
    /// </summary>
    public interface ndInterface
    {
        /// <summary>
        /// This event is executed when the form is loading.
        /// </summary>
        /// <param name="Mobile">The mobile object that will be used to interact with the Mobile device.</param>
        /// <param name="iResource">The ResourceInterface where resources for the application can be obtained.</param>
        void OnFormLoading(Object Mobile, ResourceInterface iResource);

        /// <summary>
        /// This event is executed when the main form is closing.
        /// </summary>
        void OnFormClosing(Object sender, FormClosingEventArgs e);

        /// <summary>
        /// This is executed when a mobile event occurs. 
        /// </summary>
        /// <param name="sender">The object that called the event.</param>
        /// <param name="args">The iPhone status state.</param>
        void iPhone_Connect(object sender, iPhoneStatus args);
    }
}
