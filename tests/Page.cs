using System;
using System.IO;
using System.Windows;
using Silverlight.Hosting;
using Xunit;

// The plug-in stand-in has one page, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs an application, or a root element in one, in the plug-in stand-in's 800x600 page.
    /// </summary>
    public sealed class Page : IDisposable
    {
        public Page(Application application)
        {
            Plugin.SetSize(800, 600);
            Plugin.Start(application, new Uri("http://localhost/Tests.xap"));
        }

        public Page(UIElement root)
            : this(Root(new Application(), root))
        {
        }

        private static Application Root(Application application, UIElement root)
        {
            application.Startup += delegate { application.RootVisual = root; };
            return application;
        }

        public string View
        {
            get
            {
                StringWriter view = new StringWriter();
                Plugin.Show(view);
                return view.ToString();
            }
        }

        public static void Click(double x, double y)
        {
            Plugin.MouseDown(x, y);
            Plugin.MouseUp(x, y);
            Plugin.Run();
        }

        public void Dispose()
        {
            Plugin.Stop();
        }
    }
}
