/*
 * Downloads a XAP package asynchronously, relative to the running application's source URI. The
 * completion handler then takes SilverlightApplication1.dll out of the package, loads that
 * assembly and creates SilverlightApplication1.MainPage by name. Each call uses its own WebClient,
 * and the class keeps no state between calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Windows.Resources;

namespace SilverlightApplication1     
{
    public class XapLoader
    {
        public static void loadXap(string Address,UriKind uriKind)
        {
            WebClient mClient = new WebClient();
            // A relative Address is resolved against this base, so it points next to the running
            // package.
            mClient.BaseAddress = Application.Current.Host.Source.AbsoluteUri;
            mClient.OpenReadCompleted+=new OpenReadCompletedEventHandler(xapLoad_OpenReadCompleted);
            mClient.OpenReadAsync(new System.Uri(Address, uriKind));

        }

        
        private static void xapLoad_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // A download error is thrown again inside the callback and does not reach the code
            // that called loadXap.
            if (e.Error != null) throw e.Error;
                
            StreamResourceInfo xapSri = new StreamResourceInfo(e.Result, null);
            StreamResourceInfo dll = Application.GetResourceStream(xapSri, new Uri("SilverlightApplication1.dll", UriKind.Relative));
            AssemblyPart ap=new AssemblyPart();
            Assembly ass=ap.Load(dll.Stream);
            // Both streams are closed only after Load has read the whole assembly.
            dll.Stream.Close();
            e.Result.Close();
            // CreateInstance gives null when the type is missing, and the as cast gives null when
            // the object is not a UserControl.
            UserControl obj = ass.CreateInstance("SilverlightApplication1.MainPage")as UserControl;

        }
    }
}
