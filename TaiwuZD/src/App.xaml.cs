/*
 * The application's code: the log is saved when the program exits.
 */
namespace TaiwuZD
{
    using System.Windows;
    using Taiwu;

    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Logger.Save();
        }
    }
}
