/*
 * Moves a FrameworkElement with the mouse from its panel onto one of a set of allowed drop panels,
 * optionally leaving a clone behind. A drag begins when the caller invokes StartDragging,
 * typically wired to a mouse-button event. That call saves the element's layout, optionally clones
 * it, moves it into the panel from GetFirstParentPanel, captures the mouse and raises DragStarted.
 * Each mouse move rebuilds the element's RenderTransform from the pointer position and the zoom of
 * the panel under it, and raises surface enter and leave notifications. Releasing the left button
 * drops the element onto the topmost allowed panel or sends it back, and Escape cancels. .NET
 * events and IDropSurface callbacks found on the panels are both raised, and all handlers share
 * the saved layout fields and the mouseCaptured flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using MyGlobal.Helpers;
using DragDropManager.InternalHelpers;
using System.Diagnostics;
using System.Collections.ObjectModel;

namespace DragDropManager
{
    /// <summary>
    /// One instance serves one element: the constructor hooks that element's events, and the fields
    /// below hold the state of a single drag at a time.
    /// </summary>
    public class DragAndDropManager
    {
        /// <summary>
        /// Raised during drag start when cloning is enabled, after the clone is made and before it
        /// is added to the element's parent.
        /// </summary>
        public event EventHandler<ClonedEventArgs<FrameworkElement>> ClonedDragDropElement;
        /// <summary>
        /// Raised at the end of every drop and every cancel; a cancel reports an unsuccessful drop
        /// with no target.
        /// </summary>
        public event EventHandler<DroppedEventArgs> Dropped;
        public event EventHandler<DragStartedEventArgs> DragStarted;
        /// <summary>
        /// Raised on each mouse move while dragging, after the IDropSurface mouse-over callback for
        /// the same move.
        /// </summary>
        public event EventHandler<DraggingEventArgs> Dragging;
        /// <summary>
        /// Enter and leave are found by comparing the panels under the pointer on this move with
        /// those of the previous move.
        /// </summary>
        public event EventHandler<SurfaceEnterLeaveEventArgs<FrameworkElement>> SurfaceEnter;
        public event EventHandler<SurfaceEnterLeaveEventArgs<FrameworkElement>> SurfaceLeave;

        #region private fields

        /// <summary>
        /// Upper bound that the saved z-index is asserted to stay below, both when dragging starts
        /// and when it is restored.
        /// </summary>
        private const int MagicNumberUsedByTelerikForItsZoomAndPanElements = 32766;
        /// <summary>
        /// Compared with KeyEventArgs.PlatformKeyCode, so Escape is recognised by the platform's
        /// raw key code.
        /// </summary>
        private const int EscapePlatformKeyCode = 27;

        FrameworkElement DragAndDropElement { get; set; }

        bool mouseCaptured = false; // currently in dragdrop mode

        /// <summary>
        /// Panel the element sat in when the drag began; a normal cancel puts the element back
        /// here.
        /// </summary>
        Panel dragStartPanel;
        /// <summary>
        /// Z-index returned when the drag starts and written back by CleanAfterDragDropEnded.
        /// </summary>
        int initialZIndex;

        /// <summary>
        /// Set only when a clone-once drag begins; a cancel then removes the dragged element
        /// instead of putting it back, and a successful drop clears it.
        /// </summary>
        bool removeWhenDropCancelled = false;

        /// <summary>
        /// Layout values saved by SetDragDropElementLayoutToDefaultAndStore and restored by
        /// CancelDragOperation.
        /// </summary>
        Point dragInitPos;
        Thickness dragInitMargin;
        HorizontalAlignment dragInitHorizontalAlignment;
        VerticalAlignment dragInitVerticalAlignment;
        Transform dragInitRenderTransform;
        /// <summary>
        /// Saved RenderTransform without its TranslateTransform part; every transform built during
        /// the drag starts with it, so rotation or scaling set before the drag is kept while the
        /// position is replaced.
        /// </summary>
        Transform dragInitTransformExcludeTranslate;
        Point dragInitRenderTransformOrigin;

        /// <summary>
        /// Panels under the pointer on the previous mouse move, the baseline for enter and leave
        /// notifications.
        /// </summary>
        Collection<Panel> lastMouseMoveTargets = new Collection<Panel>();

        #endregion

        #region public implementation

        /// <summary>
        /// Indicates whether objects can be dragged resp. are in drag mode currently
        /// </summary>
        public bool IsInDragAndDropMode 
        { 
            get 
            {
                return mouseCaptured;
            }
        }

        /// <summary>
        /// Indicates panels, in which the "DragAndDropElement" can be dropped in
        /// </summary>
        public IEnumerable<Panel> AllowedDropSurfaces { get; set; }

        /// <summary>
        /// Defines, whether, when clicking at the item, the item shall be cloned and the clone shall be drag dropped.
        /// </summary>
        public bool CloningEnabled { get; set; }

        /// <summary>
        /// Combined with CloningEnabled, only the first drag clones; cloning is then switched off
        /// for later drags.
        /// </summary>
        public bool CloningOnlyOnce { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// Hooks the element's events at once; the handlers stay inert until StartDragging sets the
        /// drag flag, and a null element fails in InitEvents.
        /// </summary>
        public DragAndDropManager(FrameworkElement dragAndDropElement,
                            IEnumerable<Panel> allowedDropSurfaces,
                            bool cloningEnabled,
                            bool cloningOnlyOnce)
        {
            DragAndDropElement = dragAndDropElement;
            AllowedDropSurfaces = allowedDropSurfaces;
            CloningEnabled = cloningEnabled;
            CloningOnlyOnce = cloningOnlyOnce;

            InitEvents();
        }

        /// <summary>
        /// Only mouse-up, key-up and mouse-move are hooked here; the input that starts a drag is
        /// left to the caller, which wires StartDragging.
        /// </summary>
        private void InitEvents()
        {
            DragAndDropElement.MouseLeftButtonUp += new MouseButtonEventHandler(DragAndDropElement_MouseLeftButtonUp);
            DragAndDropElement.KeyUp += new KeyEventHandler(DragAndDropElement_KeyUp);
            DragAndDropElement.MouseMove += new MouseEventHandler(DragAndDropElement_MouseMove_Drag);
        }

        #endregion

        #region DragStart

        public void StartDragging(object sender, MouseButtonEventArgs e)  // for event attaching to the framework element that shall be drag and dropped
        {
            // Turns the false result for a drag already in progress into an exception.
            if (!StartDragging(e))
                throw new InvalidOperationException("Unfortunately the dragging could not be initialized successfully.");
        }

        /// <summary>
        /// Returns false without changing anything while a drag is running; otherwise it returns
        /// true, although InitMouseForDragging can still throw.
        /// </summary>
        public bool StartDragging(MouseButtonEventArgs e) // also providing a boolean result (null => Exception)
        {
            if (mouseCaptured)
                return false;
            else
            {
                InitDraggingMode(e);
                return true;
            }
        }

        #region Init countless stuffs

        /// <summary>
        /// Order matters: the layout is saved and dragStartPanel set before the IDropSurface start
        /// callback reads it, the element is moved before the mouse is captured, and the z-index is
        /// read and raised after the move, in the panel that now holds it.
        /// </summary>
        private void InitDraggingMode(MouseButtonEventArgs e)
        {
            CloneDragDropItem();
            SetDragDropElementLayoutToDefaultAndStore();
            CallIDropSurfaceEvent_OnDragStart();
            InitDragAndDropElementLayout(e);
            InitMouseForDragging();
            initialZIndex = SilverlightExtensions.GetZIndexAndSetMaxZIndex(DragAndDropElement);
            Debug.Assert(initialZIndex < MagicNumberUsedByTelerikForItsZoomAndPanElements, "draggingInitialZIndex is supposed to have a smaller z value");
            FocusDragAndDropElement();
            CallEvent_DragStarted();
        }

        private void CloneDragDropItem()
        {
            if (CloningEnabled)
            {
                // The clone is what stays in the original parent; the original element itself is
                // the one dragged away.
                FrameworkElement clone = DependencyPropertyCloner.Clone(DragAndDropElement);
                CallEvent_Cloned(clone);
                ((Panel)DragAndDropElement.Parent).Children.Add(clone);

                if (CloningOnlyOnce)
                {
                    CloningEnabled = false; // p.ex. only one ruler can be dragged out of the palette 
                    removeWhenDropCancelled = true; // but the clone, that is only temporary, must be removed when drop cancelled.
                }
            }
        }

        /// <summary>
        /// Resets position, margin and alignment so the element's placement comes only from the
        /// RenderTransform built during dragging; the centred origin makes transforms act about the
        /// element's middle.
        /// </summary>
        private void SetDragDropElementLayoutToDefaultAndStore()
        {
            dragInitPos = new Point(Canvas.GetLeft(DragAndDropElement), Canvas.GetTop(DragAndDropElement));
            dragInitMargin = DragAndDropElement.Margin;
            dragInitHorizontalAlignment = DragAndDropElement.HorizontalAlignment;
            dragInitVerticalAlignment = DragAndDropElement.VerticalAlignment;
            dragInitRenderTransform = DragAndDropElement.RenderTransform;
            dragInitRenderTransformOrigin = DragAndDropElement.RenderTransformOrigin;

            Canvas.SetLeft(DragAndDropElement, 0);
            Canvas.SetTop(DragAndDropElement, 0);
            DragAndDropElement.Margin = new Thickness(0);
            DragAndDropElement.HorizontalAlignment = HorizontalAlignment.Left;
            DragAndDropElement.VerticalAlignment = VerticalAlignment.Top;
            DragAndDropElement.RenderTransformOrigin = new Point(0.5, 0.5);

            // Read after any clone was added, so it is still the element's original parent.
            dragStartPanel = (Panel)DragAndDropElement.Parent;

            dragInitTransformExcludeTranslate = SilverlightExtensions.ExcludeTransform(DragAndDropElement.RenderTransform, typeof (TranslateTransform));
        }

        private void InitDragAndDropElementLayout(MouseButtonEventArgs e)
        {
            // With no panel found the element is only detached; otherwise it is re-parented before
            // the starting transform is built.
            Panel highestPanel = DragAndDropElement.GetFirstParentPanel();
            MoveDragDropElementToPanel(highestPanel);
            // Centres the element on the pointer at factor 1 with no extra scale: a 100 by 40
            // element with the pointer at (300, 200) gets translation (250, 180).
            DragAndDropElement.RenderTransform = CombineTransformations(e.GetPosition(highestPanel), null, 1, 1);
        }

        private void MoveDragDropElementToPanel(Panel highestPanel)
        {
            DragAndDropElement.RemoveElementFromParentPanel();
            if (highestPanel != null)
                highestPanel.Children.Add(DragAndDropElement);
        }

        private void InitMouseForDragging()
        {
            // A failed capture puts the element back as a cancel does and throws with the drag
            // flag still clear.
            if (!DragAndDropElement.CaptureMouse())
            {
                CancelDragOperation();
                throw new InvalidOperationException("Mouse could not be captured");
            }
            // Set only after capture succeeds; from here the mouse-move, key-up and mouse-up
            // handlers act.
            mouseCaptured = true;
            DragAndDropElement.Cursor = Cursors.Hand;
        }

        private void FocusDragAndDropElement()
        {
            // Only a Control can take focus here, and focus lets the element's KeyUp handler see
            // Escape.
            if (DragAndDropElement.GetType().GetAllBaseTypes().Contains(typeof(Control)))
                ((Control)DragAndDropElement).Focus();
        }

        #endregion

        #endregion


        #region OnDragging

        private void DragAndDropElement_MouseMove_Drag(object sender, MouseEventArgs e)
        {
            if (!mouseCaptured)
                return;

            FeedbackInDraggingMode(e);
        }

        private void DragAndDropElement_KeyUp(object sender, KeyEventArgs e)
        {
            if (!mouseCaptured)
                return;

            // Escape cancels the drag and raises Dropped as unsuccessful.
            if (e.PlatformKeyCode == EscapePlatformKeyCode)
                CancelAndCleanDragDropOperation();
        }

        #region feedback in Dragging mode

        /// <summary>
        /// feeds back the mouse position to the DragAndDropElement in form of a Translation
        /// </summary>
        private void FeedbackInDraggingMode(MouseEventArgs e)
        {
            // Dims the content to 0.8 on each move; CleanAfterDragDropEnded sets it back to 1.0.
            this.ChangeOpacityWhenContentControl(0.8);

            // prevent loosing the focus out of the DragAndDropElement when cancel dragging by ESC key
            if (!DragAndDropElement.CaptureMouse())
            {
                // Losing capture ends the drag as a cancel.
                CancelAndCleanDragDropOperation();
                return;
            }

            FocusStaysDuringDragging();

            // Ranks the allowed panels under the root-relative pointer position; the top one
            // becomes the target for callbacks, the Dragging event and scaling.
            Collection<Panel> sortedDropTargets = e.GetPosition(null)
                                                .GetSortedSurfacesByAbsoluteMousePos(AllowedDropSurfaces);

            Panel dropTarget = sortedDropTargets.GetHighestSurfaceTarget();
            CallIDropSurface_OnDragMouseOver(dropTarget);
            CallEvent_Dragging(dropTarget);

            DragAndDropElement.RenderTransform = CombineTranslateAndScalingTransformsDuringDragging(e, dropTarget);

            // Runs last, so enter and leave follow the mouse-over callback and Dragging event of
            // the same move.
            CallTargetLeaveAndEnterEvents(sortedDropTargets);
        }   

        private void FocusStaysDuringDragging()
        {
            // Refocuses the element on moves when it is a Control, so Escape keeps reaching its
            // KeyUp handler.
            if (FocusManager.GetFocusedElement() != this)
            {
                if (DragAndDropElement.GetType().GetAllBaseTypes().Contains(typeof(Control)))
                    ((Control)DragAndDropElement).Focus();
            }
        }

        private void ChangeOpacityWhenContentControl(double opacity)
        {
            // Only types whose direct base type is ContentControl qualify, and the opacity goes on
            // their Content when it is a FrameworkElement, not on the element itself.
            if (DragAndDropElement.GetType().BaseType == typeof(ContentControl))
            {
                FrameworkElement content = ((ContentControl)DragAndDropElement).Content as FrameworkElement;
                if (content != null)
                    content.Opacity = opacity;
            }
        }
        #endregion


        private void CallTargetLeaveAndEnterEvents(IEnumerable<Panel> dropTargets)
        {
            if (dropTargets == null) return; // do here the drop target calculation: When GetSortedSurfacesByAbsoluteMousePos is called within GetPosition then exception is thrown "There was an error in the WriteableBitmap encoder"
            // Both queries are lazy and run in the loops below, so they must be enumerated before
            // lastMouseMoveTargets is replaced; enter notifications go out before leave ones.
            var enters = dropTargets.Where(t => !lastMouseMoveTargets.Contains(t));
            var leaves = lastMouseMoveTargets.Where(t => !dropTargets.Contains(t));

            foreach (var t in enters)
            {
                CallEvent_SurfaceEnter(t);
                CallIDropSurface_OnElementSurfaceEnter(t);
            }
            foreach (var t in leaves)
            {
                CallEvent_SurfaceLeave(t);
                CallIDropSurface_OnElementSurfaceLeave(t);
            }

            // A fresh copy of the current targets becomes the baseline for the next move.
            lastMouseMoveTargets = new Collection<Panel>();
            foreach (var t in dropTargets)
                lastMouseMoveTargets.Add(t);
        }

        private Transform CombineTranslateAndScalingTransformsDuringDragging(MouseEventArgs e, Panel dropTarget)
        {
            // Position is relative to the panel holding the element during the drag, not to the
            // drop target.
            Point newPositionRelativeToTarget = e.GetPosition((UIElement)DragAndDropElement.Parent);
            // Factors start at 1, so with no scale found the translation centres the element
            // unscaled.
            double diffZoomFactorX = 1d, diffZoomFactorY = 1d; 
            ScaleTransform scaleTransform = null;
            CalcScalingTransformsDuringDragging(dropTarget, ref diffZoomFactorX, ref diffZoomFactorY, ref scaleTransform);
            return CombineTransformations(newPositionRelativeToTarget, scaleTransform, diffZoomFactorX, diffZoomFactorY);
        }

        /// <summary>
        /// Fills the ref values: a zoomable target or ancestor yields one zoom difference against
        /// the element's current allowed panel for both axes; otherwise the target's own
        /// RenderTransform scales are used per axis, starting from the passed-in values.
        /// </summary>
        private void CalcScalingTransformsDuringDragging(Panel dropTarget, ref double dropTargetScaleX, ref double dropTargetScaleY, ref ScaleTransform scaleTransform)
        {
            IZoomAbleSurface zoomAbleSurface = null;
            bool implementsIZoomable = dropTarget.SelfOrParentVisualsImplementInterface<IZoomAbleSurface>(typeof(IZoomAbleSurface), out zoomAbleSurface);
            if (implementsIZoomable)
            {
                // CurrentSurfaceParent is null when the element's panel is not among
                // AllowedDropSurfaces, and the cast gives null when that panel is not an
                // IZoomAbleSurface.
                double diffZoomFactorBy2Panels = ZoomAbleSurfaceExtensions
                    .GetDiffZoomFactorBy2Panels(CurrentSurfaceParent as IZoomAbleSurface, zoomAbleSurface);
                scaleTransform = ZoomableScalingTransform(diffZoomFactorBy2Panels, diffZoomFactorBy2Panels);
                dropTargetScaleX = diffZoomFactorBy2Panels;
                dropTargetScaleY = diffZoomFactorBy2Panels;
            }
            else
            {
                if (dropTarget != null)
                {
                    Vector2D totalScales = dropTarget.RenderTransform.GetTotalScales(new Vector2D(dropTargetScaleX, dropTargetScaleY));
                    scaleTransform = ZoomableScalingTransform(totalScales.X, totalScales.Y);
                    dropTargetScaleX = totalScales.X;
                    dropTargetScaleY = totalScales.Y;
                }
            }
        }


        /// <summary>
        /// Returns the first non-null allowed surface that directly contains the element, in
        /// AllowedDropSurfaces order, or null.
        /// </summary>
        private Panel CurrentSurfaceParent
        {
            get
            {
                foreach (Panel surface in AllowedDropSurfaces)
                {
                    if (surface != null && surface.Children.Contains(DragAndDropElement))
                        return surface;
                }

                return null;
            }
        }

        /// <summary>
        /// Centre is half the size divided by the factor: a 100-wide element at factor 2 scales
        /// about x = 25.
        /// </summary>
        private ScaleTransform ZoomableScalingTransform(double diffZoomFactorX, double diffZoomFactorY)
        {
            return new ScaleTransform
            {
                ScaleX = diffZoomFactorX,
                ScaleY = diffZoomFactorY,
                CenterX = DragAndDropElement.Width / 2 / diffZoomFactorX,
                CenterY = DragAndDropElement.Height / 2 / diffZoomFactorY, 
            };
        }

        /// <summary>
        /// Builds the group as saved non-translate transform, optional scale, then translation,
        /// with the half size divided by the factor: a 100 by 40 element at (300, 200) with factor
        /// 2 gets translation (275, 190).
        /// </summary>
        private Transform CombineTransformations(Point newPositionRelativeToTarget, ScaleTransform additionalScaleTransform, double diffZoomFactorX, double diffZoomFactorY)
        {
            TransformGroup transforms = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform
            {
                X = newPositionRelativeToTarget.X - DragAndDropElement.Width / 2 / diffZoomFactorX,
                Y = newPositionRelativeToTarget.Y - DragAndDropElement.Height / 2 / diffZoomFactorY,
            };

            transforms.Children.Add(dragInitTransformExcludeTranslate);
            if (additionalScaleTransform != null)
                transforms.Children.Add(additionalScaleTransform);
            transforms.Children.Add(translateTransform);
            return transforms;
        }

        #endregion

        #region Dropping

        /// <summary>
        /// Used for Escape and lost capture: restores or removes the element, ends drag mode, then
        /// raises Dropped as unsuccessful.
        /// </summary>
        private void CancelAndCleanDragDropOperation()
        {
            CancelDragOperation();
            CleanAfterDragDropEnded();

            CallEvent_Dropped();
        }

        private void DragAndDropElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Drop(e);
        }

        private void Drop(MouseButtonEventArgs e)
        {
            if (!mouseCaptured) // prevents fally drops like after double click
                return;

            bool dropSuccessful = false;
            Panel dropTarget = null;
            // The finally block guarantees drag mode ends and Dropped fires even if a callback or
            // layout step throws.
            try
            {
                // Same ranking as during moves, taken at the release position.
                Collection<Panel>  sortedDropTargets = e.GetPosition(null).GetSortedSurfacesByAbsoluteMousePos(AllowedDropSurfaces);
                dropTarget = sortedDropTargets.GetHighestSurfaceTarget();

                if (dropTarget != null)
                {
                    CallIDropSurface_OnDropping(dropTarget);

                    DragAndDropElement.RemoveElementFromParentPanel();
                    // A StackPanel arranges its children itself, so the element gets no transform
                    // there; other panels get one computed after the element has joined the
                    // target.
                    bool inheritsFromStackPanel = dropTarget is StackPanel;
                    if (inheritsFromStackPanel)
                        DragAndDropElement.RenderTransform = null;
                    dropTarget.Children.Add(DragAndDropElement);
                    if (!inheritsFromStackPanel)
                    {
                        DragAndDropElement.RenderTransform = CombineTransformationsForDrop(e, dropTarget);
                    }

                    removeWhenDropCancelled = false; //  item cloned but droped to an allowed target, what's the matter to remove it if drop cancelled, when dragging it somewhere else.
                    dropSuccessful = true;
                }
                else
                {
                    // No allowed panel under the pointer is handled like a cancel.
                    CancelDragOperation();
                    dropSuccessful = false;
                }
            }
            finally
            {
                CleanAfterDragDropEnded();

                // Both notifications run whether or not the drop succeeded, with a null target on
                // failure.
                CallIDropSurface_OnDropped(dropTarget);
                CallEvent_Dropped(dropSuccessful, dropTarget);
            }
        }

        /// <summary>
        /// Runs after the element was added to dropTarget, so CurrentSurfaceParent is looked up
        /// with the element already inside the target; the position is target-relative and no extra
        /// scale is added.
        /// </summary>
        private Transform CombineTransformationsForDrop(MouseButtonEventArgs e, Panel dropTarget)
        {
            double diffZoomFactor = ZoomAbleSurfaceExtensions.GetDiffZoomFactorBy2Panels(CurrentSurfaceParent, dropTarget);
            Point newPositionRelativeToTarget = e.GetPosition(dropTarget);
            return CombineTransformations(newPositionRelativeToTarget, null, diffZoomFactor, diffZoomFactor);
        }

        /// <summary>
        /// Shared end of every drag: a successful drop keeps its RenderTransform, while origin,
        /// capture, flag, cursor, opacity and z-index are restored.
        /// </summary>
        private void CleanAfterDragDropEnded()
        {
            DragAndDropElement.RenderTransformOrigin = dragInitRenderTransformOrigin;
            DragAndDropElement.ReleaseMouseCapture();
            mouseCaptured = false;
            DragAndDropElement.Cursor = Cursors.Arrow;
            this.ChangeOpacityWhenContentControl(1.0);
            Debug.Assert(initialZIndex < MagicNumberUsedByTelerikForItsZoomAndPanElements, "draggingInitialZIndex is supposed to have a smaller z value");
            DragAndDropElement.SetValue(Canvas.ZIndexProperty, initialZIndex);
        }


        /// <summary>
        /// Two outcomes: normally the element returns to dragStartPanel with every saved layout
        /// value; after a clone-once start it is only removed from its parent.
        /// </summary>
        private void CancelDragOperation()  // cancel, or drop in outside an allowed drop surface mean the same behavioiurally.
        {
            if (!removeWhenDropCancelled)
            {
                ((Panel)DragAndDropElement.Parent).Children.Remove(DragAndDropElement);

                dragStartPanel.Children.Add(DragAndDropElement); // "remove" from allowed drop surface

                //reset DragAndDropElement to values before drag and drop
                Canvas.SetLeft(DragAndDropElement, dragInitPos.X);
                Canvas.SetTop(DragAndDropElement, dragInitPos.Y);
                DragAndDropElement.Margin = dragInitMargin;
                DragAndDropElement.HorizontalAlignment = dragInitHorizontalAlignment;
                DragAndDropElement.VerticalAlignment = dragInitVerticalAlignment;
                DragAndDropElement.RenderTransform = dragInitRenderTransform;
                DragAndDropElement.RenderTransformOrigin = dragInitRenderTransformOrigin;
            }
            else
            {
                DragAndDropElement.RemoveElementFromParentPanel();
            }
        }
        #endregion

        #region call interface implementational events

        /// <summary>
        /// Each IDropSurface helper asks SelfOrParentVisualsImplementInterface for an
        /// implementation on the given panel and passes the dragged element to the matching
        /// callback only when one is found.
        /// </summary>
        private void CallIDropSurface_OnElementSurfaceLeave(Panel dropTarget)
        {
            IDropSurface interfaceDropSurface;
            if (dropTarget.SelfOrParentVisualsImplementInterface<IDropSurface>(typeof (IDropSurface), out interfaceDropSurface))
            {
                interfaceDropSurface.OnElementSurfaceLeave(DragAndDropElement);
            }
        }

        private void CallIDropSurface_OnElementSurfaceEnter(Panel dropTarget)
        {
            IDropSurface interfaceDropSurface;
            if (dropTarget.SelfOrParentVisualsImplementInterface<IDropSurface>(typeof (IDropSurface), out interfaceDropSurface))
            {
                interfaceDropSurface.OnElementSurfaceEnter(DragAndDropElement);
            }
        }

        private void CallIDropSurface_OnDragMouseOver(Panel dropTarget)
        {
            IDropSurface interfaceDropSurface;
            if (dropTarget.SelfOrParentVisualsImplementInterface<IDropSurface>(typeof(IDropSurface), out interfaceDropSurface))
            {
                interfaceDropSurface.OnDragMouseOver(DragAndDropElement);
            }
        }

        /// <summary>
        /// Reads dragStartPanel, so it must run after SetDragDropElementLayoutToDefaultAndStore has
        /// set it.
        /// </summary>
        private void CallIDropSurfaceEvent_OnDragStart()
        {
            IDropSurface interfaceDropSurface;
            if (dragStartPanel.SelfOrParentVisualsImplementInterface<IDropSurface>(typeof (IDropSurface), out interfaceDropSurface))
            {
                interfaceDropSurface.OnDragStart(DragAndDropElement);
            }
        }
        
        private void CallIDropSurface_OnDropping(Panel dropTarget)
        {
            IDropSurface interfaceDropSurface;
            if (dropTarget.SelfOrParentVisualsImplementInterface<IDropSurface>(typeof (IDropSurface), out interfaceDropSurface))
            {
                interfaceDropSurface.OnDropping(DragAndDropElement);
            }
        }

        private void CallIDropSurface_OnDropped(Panel dropTarget)
        {
            IDropSurface interfaceDropSurface;
            if (dropTarget.SelfOrParentVisualsImplementInterface<IDropSurface>(typeof (IDropSurface), out interfaceDropSurface))
            {
                interfaceDropSurface.OnDropped(DragAndDropElement);
            }
        }

        #endregion

        #region call events

        /// <summary>
        /// Each raiser checks for subscribers first, so events without handlers are skipped.
        /// </summary>
        private void CallEvent_DragStarted()
        {
            if (DragStarted != null)
                DragStarted(this, new DragStartedEventArgs(DragAndDropElement));
        }

        private void CallEvent_Dropped(bool dropSuccessful, Panel dropTarget)
        {
            if (Dropped != null) 
                Dropped(this, new DroppedEventArgs(DragAndDropElement, dropSuccessful, dropTarget));
        }

        /// <summary>
        /// The flag tells handlers whether any allowed panel is under the pointer.
        /// </summary>
        private void CallEvent_Dragging(Panel dropTarget)
        {
            if (Dragging != null)
                Dragging(this, new DraggingEventArgs(DragAndDropElement, dropTarget != null, dropTarget));
        }

        /// <summary>
        /// Arguments carry the dragged element first and the clone second.
        /// </summary>
        private void CallEvent_Cloned(FrameworkElement dragClone)
        {
            if (ClonedDragDropElement != null)
                ClonedDragDropElement(this, new ClonedEventArgs<FrameworkElement>(DragAndDropElement, dragClone));
        }

        /// <summary>
        /// Overload for cancels: always unsuccessful with no target.
        /// </summary>
        private void CallEvent_Dropped()
        {
            if (Dropped != null) 
                Dropped(this, new DroppedEventArgs(DragAndDropElement, false, null));
        }

        private void CallEvent_SurfaceEnter(Panel t)
        {
            if (SurfaceEnter != null)
                SurfaceEnter(this, new SurfaceEnterLeaveEventArgs<FrameworkElement>(DragAndDropElement, t));
        }

        private void CallEvent_SurfaceLeave(Panel t)
        {
            if (SurfaceLeave != null)
                SurfaceLeave(this, new SurfaceEnterLeaveEventArgs<FrameworkElement>(DragAndDropElement, t));
        }
        #endregion
    }
 
}
