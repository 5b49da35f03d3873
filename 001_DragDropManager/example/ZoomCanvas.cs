/*
 * Serves as a zoomable drop surface for the drag-and-drop managers. Setting ZoomFactor stores the
 * factor and replaces RenderTransform with a uniform ScaleTransform of that value. Each
 * IDropSurface callback hands its name and the element to Write, which appends one line to the
 * TextBlock given through Log. Log has to be set before the first callback, since Write reads
 * log.Text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DragDropManager;

namespace DragDropExample
{
    /// <summary>
    /// A drop surface shown at its zoom by a ScaleTransform; it writes each drop surface call to
    /// the log.
    /// </summary>
    public class ZoomCanvas : Canvas, IZoomAbleSurface, IDropSurface
    {
        private double zoomFactor = 1;
        private TextBlock log;

        public double ZoomFactor
        {
            get { return zoomFactor; }
            set
            {
                zoomFactor = value;
                // Any other RenderTransform on the canvas is replaced; a value of 2 draws it at
                // twice its size on both axes.
                RenderTransform = new ScaleTransform() { ScaleX = value, ScaleY = value };
            }
        }

        public TextBlock Log { get { return log; } set { log = value; } }

        public void OnDropping(FrameworkElement droppingObject)
        {
            Write("OnDropping", droppingObject);
        }

        public void OnDropped(FrameworkElement droppedObject)
        {
            Write("OnDropped", droppedObject);
        }

        public void OnDragStart(FrameworkElement draggedObject)
        {
            Write("OnDragStart", draggedObject);
        }

        public void OnDragMouseOver(FrameworkElement draggedObject)
        {
            Write("OnDragMouseOver", draggedObject);
        }

        public void OnElementSurfaceEnter(FrameworkElement enterObject)
        {
            Write("OnElementSurfaceEnter", enterObject);
        }

        public void OnElementSurfaceLeave(FrameworkElement leaveObject)
        {
            Write("OnElementSurfaceLeave", leaveObject);
        }

        private void Write(string call, FrameworkElement element)
        {
            // For a surface named zoom and an element named moving, OnDropped appends
            // "zoom.OnDropped moving".
            log.Text += Name + "." + call + " " + element.Name + "\n";
        }
    }
}
