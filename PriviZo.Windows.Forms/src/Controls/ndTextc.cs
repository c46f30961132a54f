using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// The text box of the suite.
    /// </summary>
    public class ndTextBase : TextBox
    {
        public enum ndBorderStyle
        {
            None,
            FixedSingle,
            Fixed3D
        }

        public new ndBorderStyle BorderStyle
        {
            get { return (ndBorderStyle)base.BorderStyle; }
            set { base.BorderStyle = (System.Windows.Forms.BorderStyle)value; }
        }
    }

    /// <summary>
    /// A text box with a read-only mode, a length limit and the tab behaviour of the suite.
    /// </summary>
    public class ndTextc : ndTextBase
    {
        public enum AutoTabType
        {
            None,
            Floating,
            All
        }

        public enum ReadOnlyType
        {
            None,
            ReadOnly
        }

        private ReadOnlyType readOnly;

        public ReadOnlyType ndReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; ReadOnly = value == ReadOnlyType.ReadOnly; }
        }

        public int ndMaxLength { get { return MaxLength; } set { MaxLength = value; } }
        public AutoTabType ndAutoTab { get; set; }
        public Image ndButtonImg1 { get; set; }
        public Image ndButtonImg2 { get; set; }
        public Image ndButtonImg3 { get; set; }
        public bool ndReadOnlyHideButton { get; set; }
        /// <summary>The whole text is selected when the box gets the focus.</summary>
        public bool ndSelMark { get; set; }
        public string ndTextBind { get; set; }

        protected override void OnEnter(EventArgs e)
        {
            if (ndSelMark)
            {
                SelectAll();
            }
            base.OnEnter(e);
        }
    }
}
