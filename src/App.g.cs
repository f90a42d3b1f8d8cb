#pragma warning disable 1591

namespace StudyDeletion {
    
    
    /// <summary>
    /// App
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class App : System.Windows.Application {
        private string role = string.Empty;
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [global::System.STAThreadAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static void Main() {
            StudyDeletion.App app = new StudyDeletion.App();
            app.Run();
        }


        //Added to simulate SingleInstance functionality.
        public void Activate()
        {
            if (this.MainWindow.WindowState == System.Windows.WindowState.Minimized)
            {
                this.MainWindow.WindowState = System.Windows.WindowState.Normal;
            }
            this.MainWindow.Activate();
        }

        //Added to set the user role.
        public void SetRole(string password)
        {
            if (!string.IsNullOrEmpty(password) )
            {
                if (password == "UserTool")
                {
                    role = "User";
                }
                else if (password == "ServiceTool")
                {
                    role = "Maintenance";
                }
            }
        }

        //Added to create the StudyDeleteModel.
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);
            new StudyDeletion.Model.StudyDeleteModel(role);
        }

        //Added to Close the Application
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            base.OnExit(e);
        }
    }
}


#pragma warning restore 1591
