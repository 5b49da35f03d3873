/*
 * A user control that loads its XAML and then starts Storyboard1 as soon as it is built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.ServiceModel;


namespace SilverlightApplication1     
{
    public partial class SilverlightControl1 : UserControl
    {
        public SilverlightControl1()
        {
            InitializeComponent();

            Storyboard1.Begin();
        }
    }
}
