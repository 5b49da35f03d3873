using System;
using System.Windows;
using System.Windows.Controls;

namespace DragDropManager
{
    /// <summary>
    /// Carries the element a drag has started on. DragAndDropControl passes these args on
    /// unchanged, with itself as sender.
    /// </summary>
    public class DragStartedEventArgs : EventArgs
    {
        private FrameworkElement _dragObject;
        public FrameworkElement DragAndDropElement
        {
            get { return _dragObject; }
            set { _dragObject = value; }
        }

        public DragStartedEventArgs(FrameworkElement dragObj)
        {
            // Assign the DragAndDropControl instance to the args property, so that
            // the UI can perform some drags&drop-specific changes against this control
            DragAndDropElement = dragObj;
        }
    }
}
