using System.Windows;

namespace EPFD_Static
{
    /// <summary>
    /// The program's start: opens MainWindow, and stops the database bridge on exit.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            DB.Shutdown();
        }
    }
}
