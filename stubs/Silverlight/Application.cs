// Stand-in for the Silverlight runtime: the application, its package and the browser page.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml.Linq;
using Silverlight.Hosting;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        private Exception exceptionObject;
        private bool handled;

        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            exceptionObject = ex;
            this.handled = handled;
        }

        public Exception ExceptionObject { get { return exceptionObject; } }
        public bool Handled { get { return handled; } set { handled = value; } }
    }

    public class Application
    {
        private static Application current;
        private UIElement rootVisual;
        private ResourceDictionary resources = new ResourceDictionary();
        private SilverlightHost host = new SilverlightHost();

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            current = this;
        }

        public static Application Current { get { return current; } }
        public UIElement RootVisual { get { return rootVisual; } set { rootVisual = value; } }
        public ResourceDictionary Resources { get { return resources; } }
        public SilverlightHost Host { get { return host; } }

        /// <summary>
        /// Loads the XAML that the build embedded under "/Assembly;component/path" onto the
        /// component, wiring its events to the component's methods.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new string[] { ";component/" }, StringSplitOptions.None);
            Assembly assembly = component.GetType().Assembly.GetName().Name == parts[0] ? component.GetType().Assembly : Assembly.Load(parts[0]);
            using (Stream stream = assembly.GetManifestResourceStream(parts[1]))
                XamlLoader.Load(XElement.Load(stream), component, assembly, null);
        }

        /// <summary>
        /// An entry of a package (a zip such as a .xap), or null where it has none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
        {
            using (ZipArchive archive = new ZipArchive(zipPackageStreamResourceInfo.Stream, ZipArchiveMode.Read, true))
            {
                ZipArchiveEntry entry = archive.GetEntry(uriResource.OriginalString);
                if (entry == null)
                    return null;
                MemoryStream copy = new MemoryStream();
                using (Stream stream = entry.Open())
                    stream.CopyTo(copy);
                copy.Position = 0;
                return new StreamResourceInfo(copy, null);
            }
        }

        internal void OnStartup()
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }

        /// <summary>
        /// What a handler or queued work throws goes to UnhandledException; unless a handler
        /// marks it handled, it ends the application.
        /// </summary>
        internal static void OnUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (current != null && current.UnhandledException != null)
                current.UnhandledException(current, e);
            if (!e.Handled)
                ExceptionDispatchInfo.Capture(ex).Throw();
        }
    }

    public sealed class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();
        private Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get { return dispatcher; } }
    }

    /// <summary>
    /// Loads an assembly of a package into the application; other parts find it by name.
    /// </summary>
    public sealed class AssemblyPart : DependencyObject
    {
        private static List<Assembly> loaded = new List<Assembly>();

        static AssemblyPart()
        {
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        public Assembly Load(Stream assemblyStream)
        {
            MemoryStream bytes = new MemoryStream();
            assemblyStream.CopyTo(bytes);
            Assembly assembly = Assembly.Load(bytes.ToArray());
            lock (loaded)
                loaded.Add(assembly);
            return assembly;
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            lock (loaded)
                return loaded.LastOrDefault(assembly => assembly.GetName().Name == name);
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        private Uri source;

        public Uri Source { get { return source; } internal set { source = value; } }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        private Stream stream;

        public StreamResourceInfo(Stream stream, string contentType)
        {
            this.stream = stream;
        }

        public Stream Stream { get { return stream; } }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Queues work for the UI thread, which runs it between input.
    /// </summary>
    public class Dispatcher
    {
        private static BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
        }

        public void BeginInvoke(Action a)
        {
            queue.Add(a);
        }

        /// <summary>
        /// Runs the next queued work, waiting for it as long as the timeout; false where none came.
        /// </summary>
        internal static bool RunNext(int millisecondsTimeout)
        {
            Action work;
            if (!queue.TryTake(out work, millisecondsTimeout))
                return false;
            Plugin.Guard(work);
            return true;
        }
    }

    /// <summary>
    /// The UI thread's context: what is posted to it (a WebClient's completion) runs as queued work.
    /// </summary>
    internal sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate { d(state); });
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static bool isEnabled;
        private static HtmlWindow window = new HtmlWindow();

        /// <summary>
        /// True while the plug-in runs in the host's page.
        /// </summary>
        public static bool IsEnabled { get { return isEnabled; } internal set { isEnabled = value; } }
        public static HtmlWindow Window { get { return window; } }
    }

    public sealed class HtmlWindow
    {
        internal HtmlWindow()
        {
        }

        /// <summary>
        /// The page runs the script; the host prints it.
        /// </summary>
        public object Eval(string code)
        {
            if (Plugin.Output != null)
                Plugin.Output.WriteLine("script: " + code);
            return null;
        }
    }
}
