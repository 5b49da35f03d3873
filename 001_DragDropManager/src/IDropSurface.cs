/*
 * Declares the callbacks an implementing surface receives for drag events: drag start, hover,
 * entering, leaving, dropping and dropped, each passed the affected element.
 */
using System.Windows;

namespace DragDropManager
{
    public interface IDropSurface
    {
        void OnDropping(FrameworkElement droppingObject);
        void OnDropped(FrameworkElement droppedObject);
        void OnDragStart(FrameworkElement draggedObject);
        void OnDragMouseOver(FrameworkElement draggedObject);
        void OnElementSurfaceEnter(FrameworkElement enterObject);
        void OnElementSurfaceLeave(FrameworkElement leaveObject);
    }
}
