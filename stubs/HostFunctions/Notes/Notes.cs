// Stand-in for the suite's notes function: records what NetCommunity asks of it.
namespace PriviZo.Functions.Notes
{
    internal class NoteListForm
    {
        private readonly bool export;
        public NoteListForm(object iphone, object resource, object service, bool export) { this.export = export; FunctionLog.Write("NoteListForm", export ? "export" : "import"); }
        public void Show() { FunctionLog.Write("NoteListForm.Show", export ? "export" : "import"); }
        public void LoginService(string session) { FunctionLog.Write("NoteListForm.LoginService", session); }

        /// <summary>The notes' web export (true) or import (false) dialog, which the user completes.</summary>
        public static System.Windows.Forms.DialogResult ShowDialog(object owner, object iphone, object resource, object service, bool export)
        {
            FunctionLog.Write("NoteListForm.ShowDialog", export ? "export" : "import");
            return System.Windows.Forms.DialogResult.OK;
        }
    }
}
