/*
 * The page is set as the root visual by App at startup, and its go handler loads test.xap by a
 * relative URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SilverlightApplication1
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
            // The constructor builds a sample record with fixed field values and serializes it to
            // JSON.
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
            string s = currentJprl.ToJson();
        }

        private void go(object sender, RoutedEventArgs e)
        {
            XapLoader.loadXap("test.xap", UriKind.Relative);
        }
    }
}
