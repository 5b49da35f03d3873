/*
 * The control starts its storyboard when constructed, shows the environment's testVal entry on
 * focus, and posts a JSON command to the shared command collection when the button is clicked.
 * Both handlers do nothing until the base class finds its resources and sets up communication on
 * the first resize.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SilverlightApplication1
{
    public partial class Control1 : XapExplorerApplicationBase
    {
        public Control1()
        {
            InitializeComponent();
            Storyboard1.Begin();
        }

        private void control1_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (isCommInitialized)
            {
                // The dictionary indexer throws KeyNotFoundException when testVal is missing.
                tblk.Text = environment["testVal"];
            }
        }

        private void button1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (isCommInitialized)
            {
                Jprl currentJprl = new Jprl()
                {
                    TypJprl = TypJprlEnum.psk,
                    LhcKod = 111000,
                    Odd = 800,
                    OddId = 0,
                    Dil = "A",
                    Por = "a",
                    Maj = 3,
                    Katuze = -999999,
                    PskBzlJpOp = "1a"
                };
                Command changeLhc = new Command()
                {
                    CommandType = CommandTypeEnum.ZmenaLhc,
                    TargetApplicationName = "Aplikace obdelnicek", 
                    CommandParameter = currentJprl.ToJson()
                };
                // The base class's processCommand also sees this addition through
                // CollectionChanged, but it skips the command unless its target name equals
                // currentAppName.
                commands.Add(changeLhc.ToJson());
            }
        }
    }
}
