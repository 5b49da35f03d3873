/*
 * Builds a DragAndDropManager from a DragAndDropMode and can wire mouse-down dragging. The mode
 * becomes two flags for the manager. When click dragging is requested, the element's left-button
 * press calls StartDragging, and in cloning modes each clone gets the same wiring as it appears.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;

namespace DragDropManager
{
    public static class DragAndDropBuilder
    {
        public static DragAndDropManager Create(FrameworkElement dragAndDropElement, IEnumerable<Panel> allowedDropSurfaces, DragAndDropMode mode, bool startDraggingOnMouseClick)
        {
            bool isCloningMode = false;
            bool cloningOnlyOnce = false;
            // Moving leaves both flags false; Cloning sets only isCloningMode; CloningOnlyOnce
            // sets both.
            switch (mode)
            {
                case DragAndDropMode.Moving:
                    break;
                case DragAndDropMode.CloningOnce:
                    isCloningMode = true;
                    cloningOnlyOnce = true;
                    break;
                case DragAndDropMode.Cloning:
                    isCloningMode = true;
                    break;
            }

            DragAndDropManager dadm = new DragAndDropManager(dragAndDropElement, allowedDropSurfaces, isCloningMode, cloningOnlyOnce);
            // Only checked in debug builds: CloningOnce together with click dragging trips the
            // assertion, but the manager is still built and wired as below.
            Debug.Assert(mode != DragAndDropMode.CloningOnce || !startDraggingOnMouseClick, "Unfortunately there is no support of the " +
                "CloningOnce mode in combination with an automatical dragging handler. Set startDraggingOnMouseClick to false.");

            if (startDraggingOnMouseClick)
            {
                dragAndDropElement.MouseLeftButtonDown += dadm.StartDragging;

                if (mode == DragAndDropMode.Cloning || mode == DragAndDropMode.CloningOnce)
                    dadm.ClonedDragDropElement += dadm_ClonedDragDropElement;
            }

            return dadm;
        }

        /// <summary>
        /// Relies on the sender being the manager, so each new clone starts dragging on its own
        /// left-button press.
        /// </summary>
        static void dadm_ClonedDragDropElement(object sender, ClonedEventArgs<FrameworkElement> e)
        {
            e.ClonedElement.MouseLeftButtonDown += ((DragAndDropManager)sender).StartDragging;
        }

        public static DragAndDropManager Create(Control dragAndDropElement, IEnumerable<Panel> allowedDropSurfaces, DragAndDropMode mode, bool startDraggingOnMouseClick)
        {
            return Create((FrameworkElement)dragAndDropElement, allowedDropSurfaces, mode, startDraggingOnMouseClick);
        }
    }
}
