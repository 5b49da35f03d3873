using System.Windows;
using System.Windows.Controls;
using DragDropManager;

namespace DragDropExample
{
    /// <summary>
    /// The library's example: elements of a palette, which is no drop surface, dragged onto a
    /// Canvas, a zoomed ZoomCanvas and a StackPanel; the log lists the managers' events.
    /// </summary>
    public partial class MainPage : UserControl
    {
        private Panel[] surfaces;

        public MainPage()
        {
            InitializeComponent();
            surfaces = new Panel[] { canvas, zoom, stack };
            zoom.Log = log;
            Watch(DragAndDropBuilder.Create(moving, surfaces, DragAndDropMode.Moving, true));
            Watch(DragAndDropBuilder.Create(cloning, surfaces, DragAndDropMode.Cloning, true));
            DragCloningOnce(cloningOnce);
            Watch(control);
        }

        /// <summary>
        /// CloningOnce needs the caller to attach StartDragging, and each clone a manager of its own.
        /// </summary>
        private void DragCloningOnce(FrameworkElement element)
        {
            DragAndDropManager manager = DragAndDropBuilder.Create(element, surfaces, DragAndDropMode.CloningOnce, false);
            element.MouseLeftButtonDown += manager.StartDragging;
            manager.ClonedDragDropElement += delegate(object sender, ClonedEventArgs<FrameworkElement> e) { DragCloningOnce(e.ClonedElement); };
            Watch(manager);
        }

        private void Watch(DragAndDropManager manager)
        {
            manager.DragStarted += delegate(object sender, DragStartedEventArgs e) { Log("DragStarted " + e.DragAndDropElement.Name); };
            manager.Dragging += delegate(object sender, DraggingEventArgs e) { Log("Dragging " + e.TargetIsValid + " " + (e.Surface == null ? "" : e.Surface.Name)); };
            manager.SurfaceEnter += delegate(object sender, SurfaceEnterLeaveEventArgs<FrameworkElement> e) { Log("SurfaceEnter " + e.Surface.Name); };
            manager.SurfaceLeave += delegate(object sender, SurfaceEnterLeaveEventArgs<FrameworkElement> e) { Log("SurfaceLeave " + e.Surface.Name); };
            manager.Dropped += delegate(object sender, DroppedEventArgs e) { Log("Dropped " + e.DropSuccessful + " " + (e.Surface == null ? "" : e.Surface.Name)); };
            manager.ClonedDragDropElement += delegate(object sender, ClonedEventArgs<FrameworkElement> e) { Log("Cloned " + e.SourceElement.Name); };
        }

        /// <summary>
        /// A DragAndDropControl makes its own manager once laid out, so its surfaces are set
        /// before that, a clone's when it is cloned.
        /// </summary>
        private void Watch(DragAndDropControl control)
        {
            control.AllowedDropSurfaces = surfaces;
            control.DragStarted += delegate(object sender, DragStartedEventArgs e) { Log("control DragStarted"); };
            control.Dragging += delegate(object sender, DraggingEventArgs e) { Log("control Dragging " + e.TargetIsValid); };
            control.SurfaceEnter += delegate(object sender, SurfaceEnterLeaveEventArgs<DragAndDropControl> e) { Log("control SurfaceEnter " + e.Surface.Name); };
            control.SurfaceLeave += delegate(object sender, SurfaceEnterLeaveEventArgs<DragAndDropControl> e) { Log("control SurfaceLeave " + e.Surface.Name); };
            control.Dropped += delegate(object sender, DroppedEventArgs e) { Log("control Dropped " + e.DropSuccessful); };
            control.ClonedDragDropElement += delegate(object sender, ClonedEventArgs<DragAndDropControl> e) { Watch(e.ClonedElement); };
        }

        private void Log(string line)
        {
            log.Text += line + "\n";
        }
    }
}
