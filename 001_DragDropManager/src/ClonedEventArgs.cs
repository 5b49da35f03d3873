/*
 * Pairs an element with the copy made from it; T lets the manager report FrameworkElement pairs
 * and DragAndDropControl re-report them as DragAndDropControl pairs.
 */
using System;

namespace DragDropManager
{
    public class ClonedEventArgs<T> : EventArgs
    {
        private T _sourceElement;
        private T _clonedElement;

        public T SourceElement
        {
            get { return _sourceElement; }
            set { _sourceElement = value; }
        }

        public T ClonedElement
        {
            get { return _clonedElement; }
            set { _clonedElement = value; }
        }

        public ClonedEventArgs(T sourceElement, T clonedElement)
        {
            SourceElement = sourceElement;
            ClonedElement = clonedElement;
        }
    }
}
