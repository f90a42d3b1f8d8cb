using System;
using System.Windows;

namespace SingleInstanceExample
{
    public sealed class SingleInstanceManager : Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
    {
        private string Password = string.Empty;
        [STAThread]
        public static void Main(string[] args)
        {
            // Don't want to use ApplicationDeployment.CurrentDeployment.ActivationUri because all strings passed into args will
            // end up getting %20 added. Just use the args array.
            SingleInstanceManager manager = new SingleInstanceManager("ServiceTool");
            // Because IsSingleInstance is set, a second launch does not reach OnStartup here.
            manager.Run(args);
        }

        public SingleInstanceManager(string arg)
        {
            // Set whether to use the single instance functionality.
            this.IsSingleInstance = true;
            // The argument is passed to App.SetRole, which maps only two known values to a role;
            // any other value leaves the role empty.
            Password = arg;
        }

        public StudyDeletion.App Application { get; private set; }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            // First time _app is launched
            Application = new StudyDeletion.App();
            Application.SetRole(Password);
            Application.Run();
            // Returning false stops the base class from starting its own Windows Forms message
            // loop once the WPF app exits.
            return false;
        }

        protected override void OnStartupNextInstance(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs eventArgs)
        {
            // A second launch brings the running window forward.
            base.OnStartupNextInstance(eventArgs);
            Application.Activate();
        }
    }
}
