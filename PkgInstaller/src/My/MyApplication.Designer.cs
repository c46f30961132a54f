namespace PkgInstaller.My {
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase {

        #region Construction

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MyApplication() : 
                base() {
        }

        #endregion
    }
}
