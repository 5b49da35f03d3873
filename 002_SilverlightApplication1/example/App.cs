using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SilverlightApplication1;

namespace Portal
{
    /// <summary>
    /// The portal's part for the sub-applications: a page with Control1 and Control2 side by side,
    /// given one command channel, one environment and their app names in their Resources before
    /// they are laid out.
    /// </summary>
    public class App : Application
    {
        private ObservableCollection<string> commands = new ObservableCollection<string>();
        private Dictionary<string, string> environment = new Dictionary<string, string>();

        public App()
        {
            environment.Add("testVal", "hodnota z portalu");
            this.Startup += this.Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Canvas page = new Canvas();
            page.Children.Add(Mount(new Control1(), "Aplikace kolecko", 0));
            page.Children.Add(Mount(new Control2(), "Aplikace obdelnicek", 400));
            this.RootVisual = page;
        }

        private UIElement Mount(XapExplorerApplicationBase control, string appName, double left)
        {
            control.Width = 400;
            control.Height = 300;
            Canvas.SetLeft(control, left);
            control.Resources.Add("torvalio_velneRo_Commands", commands);
            control.Resources.Add("torvalio_velneRo_Environment", environment);
            control.Resources.Add("torvalio_velneRo_AppName", appName);
            return control;
        }
    }
}
