/*
 * Tells subscribers which element entered or left which drop panel; T is FrameworkElement from the
 * manager and DragAndDropControl when the control re-raises it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DragDropManager
{
    public class SurfaceEnterLeaveEventArgs<T> : EventArgs
    {
        private T _dragObject;
        private Panel _surface;

        public T DragAndDropElement
        {
            get { return _dragObject; }
            set { _dragObject = value; }
        }

        public Panel Surface
        {
            get { return _surface; }
            set { _surface = value; }
        }

        /// <summary>
        /// Both values are stored as given, without checks.
        /// </summary>
        public SurfaceEnterLeaveEventArgs(T dragElement, Panel surface)
        {
            DragAndDropElement = dragElement;
            Surface = surface;
        }
    }
}
