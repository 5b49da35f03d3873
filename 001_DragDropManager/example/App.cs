/*
 * Starts the drag-and-drop example: when the application starts, its root visual becomes a new
 * MainPage.
 */
using System.Windows;

namespace DragDropExample
{
    public class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }
    }
}
