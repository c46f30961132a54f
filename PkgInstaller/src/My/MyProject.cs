/*
 * Creates the application and computer objects on first read and keeps them in static fields, so
 * each later read of Application or Computer returns that same instance.
 */
namespace PkgInstaller.My {
    
    /// <summary>
    /// The program's My.Application and My.Computer, as the Visual Basic compiler makes them.
    /// </summary>
    internal static class MyProject {
        
        private static MyApplication application;
        
        private static MyComputer computer;
        
        internal static MyApplication Application {
            get {
                if (application == null) {
                    application = new MyApplication();
                }
                return application;
            }
        }
        
        internal static MyComputer Computer {
            get {
                // Computer is created on its own first read, independently of Application.
                if (computer == null) {
                    computer = new MyComputer();
                }
                return computer;
            }
        }
    }
}
