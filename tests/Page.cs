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

        /// <summary>
        /// Hands the lines to the page as the host does, running queued work and layout after
        /// each; gives what they printed (show).
        /// </summary>
        public string Input(string lines)
        {
            StringWriter output = new StringWriter();
            foreach (string line in lines.Split('\n'))
            {
                SilverlightHost.Program.Handle(line, output);
                Plugin.Run();
            }
            return output.ToString();
        }

        public void Dispose()
        {
            Plugin.Stop();
        }
    }
}
