using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SilverlightApplication1
{
    /// <summary>
    /// Base for embedded sub-applications. It joins the command channel that the host places in
    /// Resources, and it passes channel commands on to onCommand or shuts down on StopApplication.
    /// </summary>
    public class XapExplorerApplicationBase : UserControl
    {
        /// <summary>
        /// Commands with a type above this value are passed to the application
        /// </summary>
        private const int systemCommandBoundary = 255;

        /// <summary>
        /// Indicator, whether the communication was initialized
        /// </summary>
        protected bool isCommInitialized;
        /// <summary>
        /// Collection of the commands (incoming and outcomming), that are processed by the CC
        /// </summary>
        protected ObservableCollection<string> commands;
        /// <summary>
        /// Collection of the resources (global variables) of the PSCP environment
        /// </summary>
        protected Dictionary<string, string> environment;
        /// <summary>
        /// Dictionary of the URLs of the web-service methods of the associated PSCP application,
        /// the dictionary is indexed by the web-service method names
        /// </summary>
        protected Dictionary<string, string> webserviceEntryPoints;
        /// <summary>
        /// Name of the current application
        /// </summary>
        protected string currentAppName;

        /// <summary>
        /// Constructor
        /// </summary>
        protected XapExplorerApplicationBase()
            : base()
        {
            isCommInitialized = false;
            this.SizeChanged += new SizeChangedEventHandler(XapExplorerApplicationBase_SizeChanged);
        }

        /// <summary>
        /// The resources are read on the first size change, not in the constructor. The check on
        /// commands being null keeps a stopped instance from joining the channel again.
        /// </summary>
        void XapExplorerApplicationBase_SizeChanged(object sender, RoutedEventArgs e)
        {
            if ((!isCommInitialized) && (commands == null))
            {
                // Without both the command and environment resources the control stays unjoined,
                // and it tries again on the next size change.
                if (this.Resources.Contains("torvalio_velneRo_Commands") && this.Resources.Contains("torvalio_velneRo_Environment"))
                {
                    commands = (ObservableCollection<string>)this.Resources["torvalio_velneRo_Commands"];
                    environment = (Dictionary<string, string>)this.Resources["torvalio_velneRo_Environment"];
                    // The app name and the entry-point resources are not checked, so either value
                    // can be null here.
                    currentAppName = (string)this.Resources["torvalio_velneRo_AppName"];                  
                    webserviceEntryPoints = (Dictionary<string, string>)this.Resources["ApplicationWebserviceEntryPoints"];
                    // The flag is set before onStart so that overrides can already use the
                    // channel.
                    isCommInitialized = true;
                    this.onStart();
                    // The handler is attached before the announcement is added, so the control
                    // also receives its own ActivateCommunication. That command type is not passed
                    // on unless its value is above the boundary.
                    commands.CollectionChanged += new NotifyCollectionChangedEventHandler(processCommand);
                    Command activateCommand = new Command() { CommandType = CommandTypeEnum.ActivateCommunication, CommandParameter = currentAppName };
                    commands.Add(activateCommand.ToJson());
                }
            }
        }
    
        /// <summary>
        /// Named PSCP command processor
        /// </summary>
        /// <param name="sender">Standard parameter</param>
        /// <param name="e">Standard parameter</param>
        void processCommand(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals and resets carry no new items and are ignored.
            if (e.NewItems == null)
            {
                return;
            }
            for (int i = 0; i < e.NewItems.Count; i++)
            {
                Command command = JsonSerializable<Command>.Parse((string)e.NewItems[i]);
                // Commands are accepted when the target is this app or when no target is set (a
                // broadcast).
                if (command.TargetApplicationName != currentAppName &&
                    !string.IsNullOrEmpty(command.TargetApplicationName))
                {
                    continue;
                }
                if (command.CommandType == CommandTypeEnum.StopApplication)
                {
                    // A new delegate over the same method compares equal, so this unsubscribes the
                    // handler attached at join time.
                    commands.CollectionChanged -= new NotifyCollectionChangedEventHandler(processCommand);
                    commands = null;
                    onEnd();
                    // Any items that came later in the same batch are dropped after shutdown.
                    break;
                }
                // Types at or below 255 are system commands and never reach onCommand.
                if ((int)command.CommandType > systemCommandBoundary)
                {
                    onCommand(command);
                }
            }
        }

        /// <summary>
        /// Handler of the incoming commands
        /// </summary>
        /// <param name="c">Actual command</param>
        protected virtual void onCommand(Command c) { }

        /// <summary>
        /// Handler called at the application start time
        /// </summary>
        protected virtual void onStart() { }

        /// <summary>
        /// Handler, called at the application unload time
        /// </summary>
        protected virtual void onEnd() { }
    }
}
