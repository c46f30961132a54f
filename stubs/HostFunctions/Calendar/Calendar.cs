// Stand-in for the suite's calendar function: records what NetCommunity asks of it.
namespace PriviZo.Functions.Calendar
{
    internal class CalendarListForm : System.Windows.Forms.Form
    {
        private readonly bool export;
        public CalendarListForm(object iphone, object resource, object service, bool export) { this.export = export; FunctionLog.Write("CalendarListForm", export ? "export" : "import"); }
        public bool IsForWeb { get { return true; } }
        public bool IsImport { get { return !export; } }
        /// <summary>The window, shown by Show, stays open, and NetCommunity looks it up among the open forms.</summary>
        protected override void OnLoad(System.EventArgs e) { FunctionLog.Write("CalendarListForm.Show", export ? "export" : "import"); base.OnLoad(e); }
        public void LoginService(string session) { FunctionLog.Write("CalendarListForm.LoginService", session); }

        /// <summary>The calendar's web export (true) or import (false) dialog, which the user completes.</summary>
        public static System.Windows.Forms.DialogResult ShowDialogForWeb(object owner, object iphone, object resource, object service, bool export)
        {
            FunctionLog.Write("CalendarListForm.ShowDialogForWeb", export ? "export" : "import");
            return System.Windows.Forms.DialogResult.OK;
        }
    }
}
