/*
 * Runs the host's Program.Run on built .xap files with scripted input lines, then checks the
 * printed transcript against exact text or patterns. Run captures everything printed in a
 * StringWriter. FolderWithApplicationAs builds a temp folder holding copies of the application, so
 * a test decides whether test.xap exists beside it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the host stand-in on the built .xap files, as a user does with input lines.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// The xap path is the only argument, and the input string plays the user's typed lines.
        /// </summary>
        private static string Run(string folder, string xap, string input)
        {
            StringWriter output = new StringWriter();
            SilverlightHost.Program.Run(new string[] { Path.Combine(folder, xap) }, new StringReader(input), output);
            return output.ToString();
        }

        /// <summary>
        /// Each name gets a copy of the same SilverlightApplication1.xap, and every call makes a
        /// new temp folder.
        /// </summary>
        private static string FolderWithApplicationAs(params string[] names)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            foreach (string name in names)
                File.Copy(Path.Combine(AppContext.BaseDirectory, "SilverlightApplication1.xap"), Path.Combine(folder, name));
            return folder;
        }

        [Fact]
        public void HostServesTheXapAndShowsMainPage()
        {
            // The expected tree indents each child two spaces deeper than its parent.
            string output = Run(AppContext.BaseDirectory, "SilverlightApplication1.xap", "show\n");
            Assert.Matches(@"^serving http://127\.0\.0\.1:\d+/\nGET /SilverlightApplication1\.xap 200\nMainPage 0,0 800x600\n  Grid #WhiteBackground 0,0 800x600\n    Button 0,0 800x600\n$", output);
        }

        [Fact]
        public void GoLoadsTestXapBesideTheApplication()
        {
            // The test expects the press and release at 400,300, inside the full-page button, to
            // request test.xap and to print no script line.
            string output = Run(FolderWithApplicationAs("SilverlightApplication1.xap", "test.xap"), "SilverlightApplication1.xap", "down 400 300\nup 400 300\n");
            Assert.Contains("\nGET /test.xap 200\n", output);
            Assert.DoesNotContain("script:", output);
        }

        [Fact]
        public void MissingTestXapEndsInOneEscapedScriptAndTheApplicationRunsOn()
        {
            string output = Run(FolderWithApplicationAs("SilverlightApplication1.xap"), "SilverlightApplication1.xap", "down 400 300\nup 400 300\n");
            Assert.Contains("\nGET /test.xap 404\n", output);
            // Assert.Single fails if no line, or more than one line, starts with "script:".
            string script = Assert.Single(output.Split('\n'), line => line.StartsWith("script:"));
            // The pattern wants the message and at least one further stack frame inside one quoted
            // string, with the newlines written as backslash-n.
            Assert.Matches(@"^script: throw new Error\(""Unhandled Error in Silverlight Application The remote server returned an error: \(404\) Not Found\.   at SilverlightApplication1\.XapLoader\.xapLoad_OpenReadCompleted[^""]*(\\n   at [^""]+)+""\);$", script);
        }

        [Fact]
        public void PortalExampleShowsTheCommandInControl2AndTestValOnPress()
        {
            string output = Run(AppContext.BaseDirectory, "Portal.xap", "down 200 150\nup 200 150\nshow\ndown 600 150\nshow\n");
            // Each show starts with the root Canvas line, so views[1] and views[2] hold the first
            // and second shown trees.
            string[] views = output.Split(new string[] { "Canvas 0,0 800x600\n" }, StringSplitOptions.None);
            Assert.Contains("TextBlock #tblk 0,0 400x300 \"hodnota z portalu\"\n", views[1]);
            // CommandParameter is itself a JSON string, so its inner quotes appear
            // backslash-escaped.
            Assert.Matches("TextBlock #tblk 400,0 400x300 \"{\"CommandParameter\":\"{.*\\\\\"LhcKod\\\\\":111000.*}\",\"CommandType\":500,\"TargetApplicationName\":\"Aplikace obdelnicek\"}\"\n", views[1]);
            Assert.Contains("TextBlock #tblk 400,0 400x300 \"hodnota z portalu\"\n", views[2]);
        }
    }
}
