/*
 * Describes the caller location function to the suite through ndFunInterface overrides. The
 * overrides give CallerLocationForm as the window to open, localization keys for its text and
 * info, and the DLL it depends on. It supplies no icon, and sets Model false, SingleInstance true
 * and CheckiPhoneConnected false.
 */
using System;
using System.Drawing;
using PriviZo.Windows.Forms;

namespace PriviZo.Functions.CallerLocation
{
    /// <summary>
    /// The entry of the caller location function: the suite starts CallerLocationForm through it.
    /// </summary>
    internal class CallerLocation_Entry : ndFunInterface
    {
        /// <summary>
        /// Keeps the phone and resource objects in the inherited ndMobile and ndResource fields.
        /// </summary>
        public CallerLocation_Entry(PriviZo.Mobile.iPhone.iPhoneInterface iphone, ResourceInterface iResource)
        {
            ndMobile = iphone;
            ndResource = iResource;
        }

        protected override Type TargetForm
        {
            get { return typeof(CallerLocationForm); }
        }

        public override Image FunctionIcon
        {
            get { return null; }
        }

        public override string FunctionInfo
        {
            get { return "CallerLocation.Info"; }
        }

        public override string FunctionText
        {
            get { return "CallerLocation.Text"; }
        }

        public override string[] DependDlls
        {
            get { return new string[] { @"Dlls\CallerLocation.dll" }; }
        }

        public override bool Model
        {
            get { return false; }
        }

        public override bool SingleInstance
        {
            get { return true; }
        }

        public override bool CheckiPhoneConnected
        {
            get { return false; }
        }
    }
}
