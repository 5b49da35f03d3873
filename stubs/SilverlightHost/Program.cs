// Stand-in for the browser page with the Silverlight plug-in: serves the .xap's folder over HTTP
// on 127.0.0.1, runs the application of the .xap and hands it the input lines.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Linq;
using Silverlight.Hosting;

namespace SilverlightHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Run(args, Console.In, Console.Out);
        }

        /// <summary>
        /// args: PATH/Name.xap [WIDTHxHEIGHT]. Input lines: down X Y, move X Y, up X Y, key CODE,
        /// size W H, show.
        /// </summary>
        public static void Run(string[] args, TextReader input, TextWriter output)
        {
            output = TextWriter.Synchronized(output);
            string xap = Path.GetFullPath(args[0]);
            string[] size = (args.Length > 1 ? args[1] : "800x600").Split('x');
            string address;
            HttpListener listener = Serve(Path.GetDirectoryName(xap), output, out address);
            try
            {
                Uri source = new Uri(new Uri(address), Path.GetFileName(xap));
                Application application = Load(source);
                Plugin.Output = output;
                Plugin.SetSize(double.Parse(size[0], CultureInfo.InvariantCulture), double.Parse(size[1], CultureInfo.InvariantCulture));
                Plugin.Start(application, source);
                // The UI thread runs each input line as queued work, and between lines what else
                // comes (a download's completion), as the browser's does.
                Thread reader = new Thread(delegate ()
                {
                    string line;
                    while ((line = input.ReadLine()) != null)
                    {
                        string next = line;
                        Deployment.Current.Dispatcher.BeginInvoke(delegate { Handle(next, output); });
                    }
                });
                reader.IsBackground = true;
                reader.Start();
                do
                {
                    Plugin.WaitIdle(1000);
                }
                while (reader.IsAlive);
                Plugin.Stop();
            }
            finally
            {
                listener.Stop();
            }
        }

        public static void Handle(string line, TextWriter output)
        {
            string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            double first = words.Length > 1 ? double.Parse(words[1], CultureInfo.InvariantCulture) : 0;
            double second = words.Length > 2 ? double.Parse(words[2], CultureInfo.InvariantCulture) : 0;
            switch (words[0])
            {
                case "down":
                    Plugin.MouseDown(first, second);
                    break;
                case "move":
                    Plugin.MouseMove(first, second);
                    break;
                case "up":
                    Plugin.MouseUp(first, second);
                    break;
                case "key":
                    Plugin.KeyUp((int)first);
                    break;
                case "size":
                    Plugin.SetSize(first, second);
                    break;
                case "show":
                    Plugin.Show(output);
                    break;
                default:
                    output.WriteLine("unknown input: " + line);
                    break;
            }
        }

        /// <summary>
        /// Fetches the .xap, loads the parts that its AppManifest.xaml names and creates the entry
        /// type, which loads its own XAML.
        /// </summary>
        private static Application Load(Uri source)
        {
            StreamResourceInfo package;
            using (HttpClient client = new HttpClient())
                package = new StreamResourceInfo(new MemoryStream(client.GetByteArrayAsync(source).Result), null);
            XElement manifest = XElement.Load(Application.GetResourceStream(package, new Uri("AppManifest.xaml", UriKind.Relative)).Stream);
            Assembly entry = null;
            foreach (XElement part in manifest.Descendants(manifest.Name.Namespace + "AssemblyPart"))
            {
                StreamResourceInfo dll = Application.GetResourceStream(package, new Uri((string)part.Attribute("Source"), UriKind.Relative));
                Assembly assembly = new AssemblyPart().Load(dll.Stream);
                if (assembly.GetName().Name == (string)manifest.Attribute("EntryPointAssembly"))
                    entry = assembly;
            }
            return (Application)entry.CreateInstance((string)manifest.Attribute("EntryPointType"));
        }

        /// <summary>
        /// Serves the folder's files at a free port, printing each request and its status.
        /// </summary>
        private static HttpListener Serve(string folder, TextWriter output, out string address)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            output.WriteLine("serving " + address);
            Thread server = new Thread(delegate ()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    string file = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                    context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    if (File.Exists(file))
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    output.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Response.StatusCode);
                    context.Response.Close();
                }
            });
            server.IsBackground = true;
            server.Start();
            return listener;
        }
    }
}
