/*
 * Carries the outcome of a drop: the dragged element, whether the drop succeeded, and the panel
 * involved. DragAndDropControl passes it on from the manager unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DragDropManager
{
    public class DroppedEventArgs : EventArgs
    {
        private FrameworkElement _dragObject;
        private bool _dropSuccessful;
        private Panel _surface;

        public FrameworkElement DragAndDropElement
        {
            get { return _dragObject; }
            set { _dragObject = value; }
        }

        /// <summary>
        /// Read by subscribers only; DragAndDropControl's own Dropped handling ignores it and
        /// applies its one-time cloning rule either way.
        /// </summary>
        public bool DropSuccessful
        {
            get { return _dropSuccessful; }
            set { _dropSuccessful = value; }
        }

        public Panel Surface
        {
            get { return _surface; }
            set { _surface = value; }
        }

        public DroppedEventArgs(FrameworkElement dragElement, bool dropSuccessful, Panel surface)
        {
            DragAndDropElement = dragElement;
            DropSuccessful = dropSuccessful;
            Surface = surface;
        }
    }
}
