using System;
using System.Windows;
using System.Windows.Controls;

namespace DragDropManager
{
    /// <summary>
    /// Carries the dragged element, whether its current target is valid, and the Panel involved.
    /// DragAndDropControl passes these args on unchanged.
    /// </summary>
    public class DraggingEventArgs : EventArgs
    {
        private FrameworkElement _dragObject;
        private bool _isValid;
        private Panel _surface;

        public FrameworkElement DragAndDropElement
        {
            get { return _dragObject; }
            set { _dragObject = value; }
        }

        public bool TargetIsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public Panel Surface
        {
            get { return _surface; }
            set { _surface = value; }
        }

        /// <summary>
        /// None of the arguments is checked, so handlers get exactly what the manager passed in.
        /// </summary>
        public DraggingEventArgs(FrameworkElement dragElement, bool targetIsValid, Panel surface)
        {
            // Assign the DragAndDropControl instance to the args property, so that
            // the UI can perform some drags&drop-specific changes against this control
            DragAndDropElement = dragElement;

            TargetIsValid = targetIsValid;
            Surface = surface;
        }
    }
}
