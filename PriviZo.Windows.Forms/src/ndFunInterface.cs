using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Forms
{
    /// <summary>
    /// The entry of a function plug-in: the suite creates it with the phone and the resources and
    /// calls Start to open its window.
    /// </summary>
    public abstract class ndFunInterface
    {
        private static readonly Dictionary<Type, Form> openForms = new Dictionary<Type, Form>();

        protected object ndMobile;
        protected ResourceInterface ndResource;

        /// <summary>The window of the function, created with (phone, resources).</summary>
        protected abstract Type TargetForm { get; }
        public abstract Image FunctionIcon { get; }
        public abstract string FunctionInfo { get; }
        public abstract string FunctionText { get; }
        public abstract string[] DependDlls { get; }
        /// <summary>The window opens modal.</summary>
        public abstract bool Model { get; }
        /// <summary>One window at a time: a second start brings the open one forward.</summary>
        public abstract bool SingleInstance { get; }
        /// <summary>The suite starts the function only while a phone is connected.</summary>
        public abstract bool CheckiPhoneConnected { get; }

        /// <summary>
        /// Opens the function's window with the phone and the resources and gives it back; a modal
        /// window has closed when this returns.
        /// </summary>
        public Form Start(IWin32Window owner)
        {
            Form form;
            if (SingleInstance && openForms.TryGetValue(TargetForm, out form) && !form.IsDisposed)
            {
                form.Activate();
                return form;
            }

            form = (Form)Activator.CreateInstance(TargetForm, ndMobile, ndResource);
            if (SingleInstance)
            {
                openForms[TargetForm] = form;
            }

            if (Model)
            {
                form.ShowDialog(owner);
            }
            else
            {
                form.Show(owner);
            }
            return form;
        }
    }
}
