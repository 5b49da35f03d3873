/*
 * Runs the application's controls inside a Page that takes input lines and returns what "show"
 * prints. One test covers the portal, whose two controls share a command channel: an
 * ObservableCollection<string> of command JSON kept in their Resources under fixed keys. Another
 * uses a recording subclass of XapExplorerApplicationBase to check which channel entries reach
 * onCommand, and that StopApplication ends delivery. The rest check that Command, Jprl and Lhc
 * survive a JSON round trip with enums written as numbers, that App starts with MainPage, and that
 * SilverlightControl1 finds its named parts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SilverlightApplication1;
using Xunit;

namespace Tests
{
    public class ApplicationTests
    {
        /// <summary>
        /// These are the Resources keys the tests read and fill: the channel of command JSON, a
        /// string dictionary and the application name, which targeted commands are matched against.
        /// </summary>
        private const string Channel = "torvalio_velneRo_Commands";
        private const string Environment = "torvalio_velneRo_Environment";
        private const string AppName = "torvalio_velneRo_AppName";

        /// <summary>
        /// Records the type of each command that onCommand receives and whether onEnd ran, so a
        /// test can see which channel entries reach the application and in what order.
        /// </summary>
        private sealed class Recorder : XapExplorerApplicationBase
        {
            public List<CommandTypeEnum> Received = new List<CommandTypeEnum>();
            public bool Ended;

            protected override void onCommand(Command c)
            {
                Received.Add(c.CommandType);
            }

            protected override void onEnd()
            {
                Ended = true;
            }
        }

        private static void Send(ObservableCollection<string> channel, CommandTypeEnum type, string target)
        {
            channel.Add(new Command() { CommandType = type, TargetApplicationName = target }.ToJson());
        }

        [Fact]
        public void PortalsControlsJoinTheChannelAndControl1sClickReachesControl2()
        {
            Portal.App portal = new Portal.App();
            using (Page page = new Page(portal))
            {
                // The portal's canvas holds control1 first; control2 sits at 400,0. The test
                // expects two ActivateCommunication entries on the shared channel right after
                // start, one for each control.
                Control1 control1 = (Control1)((Canvas)portal.RootVisual).Children[0];
                ObservableCollection<string> channel = (ObservableCollection<string>)control1.Resources[Channel];
                Assert.Equal(2, channel.Count(json => Command.Parse(json).CommandType == CommandTypeEnum.ActivateCommunication));
                Assert.Contains("TextBlock #tblk 400,0 400x300 \"control2_sizeChangedTrue\"", page.Input("show"));

                // A press and release at 200,150 falls in control1 (x 0..400). It is expected to
                // post ZmenaLhc carrying a Jprl with LhcKod 111000. Control2's text block should
                // then show that JSON and control1's the fixed text; a later press at 600,150,
                // inside control2, makes control2 show it too.
                string view = page.Input("down 200 150\nup 200 150\nshow");
                Command sent = Command.Parse(channel.Last());
                Assert.Equal(CommandTypeEnum.ZmenaLhc, sent.CommandType);
                Assert.Equal(111000, Jprl.Parse(sent.CommandParameter).LhcKod);
                Assert.Contains("TextBlock #tblk 400,0 400x300 \"" + channel.Last() + "\"", view);
                Assert.Contains("TextBlock #tblk 0,0 400x300 \"hodnota z portalu\"", view);
                Assert.Contains("TextBlock #tblk 400,0 400x300 \"hodnota z portalu\"", page.Input("down 600 150\nshow"));
            }
        }

        [Fact]
        public void ChannelPassesBroadcastsAndOwnCommandsAboveTheBoundaryUntilStopped()
        {
            Recorder recorder = new Recorder() { Width = 100, Height = 100 };
            recorder.Resources.Add(AppName, "A");
            Canvas portal = new Canvas();
            portal.Children.Add(recorder);
            using (Page page = new Page(portal))
            {
                ObservableCollection<string> channel = new ObservableCollection<string>();
                recorder.Resources.Add(Channel, channel);
                recorder.Resources.Add(Environment, new Dictionary<string, string>());
                // An empty input only lets queued work run. With the resources added but the size
                // unchanged the channel stays empty; only after Width goes from 100 to 200 is one
                // ActivateCommunication posted.
                page.Input("");
                Assert.Empty(channel);
                recorder.Width = 200;
                page.Input("");
                Assert.Equal(CommandTypeEnum.ActivateCommunication, Command.Parse(channel.Single()).CommandType);

                // Of these four commands, the broadcast and the one targeted at "A" are expected
                // to reach onCommand, in that order. The one for "B" and the BeginWait broadcast
                // are expected not to.
                Send(channel, CommandTypeEnum.ZmenaJprl, null);
                Send(channel, CommandTypeEnum.MapMove, "A");
                Send(channel, CommandTypeEnum.ZmenaJprl, "B");
                Send(channel, CommandTypeEnum.BeginWait, null);
                Assert.Equal(new[] { CommandTypeEnum.ZmenaJprl, CommandTypeEnum.MapMove }, recorder.Received);

                // After StopApplication for "A", onEnd runs. Neither the stop itself nor the
                // broadcast sent after it reaches onCommand, so the count stays 2.
                Send(channel, CommandTypeEnum.StopApplication, "A");
                Send(channel, CommandTypeEnum.ZmenaJprl, null);
                Assert.True(recorder.Ended);
                Assert.Equal(2, recorder.Received.Count);
            }
        }

        [Fact]
        public void CommandJprlAndLhcRoundTripWithEnumsAsNumbers()
        {
            Jprl jprl = new Jprl() { TypJprl = TypJprlEnum.op, LhcKod = 111000, Odd = 800, Dil = "A", Por = "a", Maj = 3, Katuze = -999999, PskBzlJpOp = "1a", BzlJpOpId = "7" };
            Command command = new Command() { CommandType = CommandTypeEnum.ZmenaLhc, TargetApplicationName = "Aplikace obdelnicek", CommandParameter = jprl.ToJson() };
            Lhc lhc = new Lhc() { LhcKod = 111000, Maj = 3 };

            // Enums are expected as numbers: TypJprlEnum.op as 3 and ZmenaLhc as 500. Each round
            // trip checks that Parse of ToJson writes the same JSON again, so every field set
            // above, the negative Katuze among them, survives.
            Assert.Contains("\"TypJprl\":3", jprl.ToJson());
            Assert.Contains("\"CommandType\":500", command.ToJson());
            Assert.Equal(jprl.ToJson(), Jprl.Parse(jprl.ToJson()).ToJson());
            Assert.Equal(command.ToJson(), Command.Parse(command.ToJson()).ToJson());
            Assert.Equal(lhc.ToJson(), Lhc.Parse(lhc.ToJson()).ToJson());
        }

        [Fact]
        public void AppStartsWithMainPage()
        {
            App app = new App();
            using (Page page = new Page(app))
            {
                Assert.IsType<MainPage>(app.RootVisual);
                // Show indents two spaces per level of the tree, so MainPage's Grid appears one
                // level below the root, filling the 800x600 view.
                Assert.Contains("  Grid #WhiteBackground 0,0 800x600", page.Input("show"));
            }
        }

        [Fact]
        public void SilverlightControl1LoadsItsNamedParts()
        {
            // The constructor alone loads the control's XAML, so FindName finds these parts by
            // their x:Name without the control being hosted in a Page.
            SilverlightControl1 control = new SilverlightControl1();
            Assert.IsType<Storyboard>(control.FindName("Storyboard1"));
            Assert.IsType<Viewbox>(control.FindName("viewbox"));
            Assert.IsType<Path>(control.FindName("RamecekBrandys"));
            Assert.IsType<TextBlock>(control.FindName("TextTorvalio"));
        }
    }
}
