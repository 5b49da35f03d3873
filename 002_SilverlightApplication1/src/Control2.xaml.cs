/*
 * A control hosted through XapExplorerApplicationBase that starts Storyboard1 when it is built and
 * shows test text in tblk: an environment value on focus, a resource check on resize, and a
 * received command as JSON.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace SilverlightApplication1
{
    public partial class Control2 : XapExplorerApplicationBase
    {
        public Control2()
        {
            InitializeComponent();
            Storyboard1.Begin();
        }



        private void control2_GotFocus(object sender, RoutedEventArgs e)
        {
            // environment is read only once the base class flag says that communication is set up.
            if (isCommInitialized) tblk.Text = environment["testVal"];
        }

        private void control2_sizeChanged(object sender, SizeChangedEventArgs e)
        {
            tblk.Text = "control2_sizeChanged" + this.Resources.Contains("torvalio_velneRo_Commands").ToString();
        }



        protected override void onCommand(Command c)
        {
            tblk.Text = c.ToJson();
        }

    }
}
