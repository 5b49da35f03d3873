/*
 * Wraps its content in a templated control that drags itself through a DragAndDropManager created
 * when the template is applied. The manager's events are re-raised from the control with the
 * control as sender, and the cloned and surface arguments are re-typed to DragAndDropControl.
 * These handlers also move the control between visual states in three groups. Mouse enter and
 * leave set a hover flag that ChangeVisualState combines with IsEnabled. The surfaces and cloning
 * flags the manager receives are those set when OnApplyTemplate runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Browser;
using DragDropManager;
using System.Collections.Generic;

namespace DragDropManager
{
    /// <summary>
    /// These state names must match the ones passed to VisualStateManager.GoToState below and the
    /// ones the control template defines.
    /// </summary>
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Dropped", GroupName = "DraggingStates")]
    [TemplateVisualState(Name = "DragStarted", GroupName = "DraggingStates")]
    [TemplateVisualState(Name = "SurfaceEnter", GroupName = "SurfaceStates")]
    [TemplateVisualState(Name = "SurfaceLeave", GroupName = "SurfaceStates")]
    public class DragAndDropControl : ContentControl
    {
        #region VisualStates

        #region VisualStateGroups

        private const string StatesGroup_CommonStates = "CommonStates";
        private const string StatesGroup_DraggingStates = "DraggingStates";
        private const string StatesGroup_SurfaceStates = "SurfaceStates";

        #endregion

        #region CommonStates

        private const string States_Normal = "Normal";
        private const string States_MouseOver = "MouseOver";
        private const string States_Disabled = "Disabled";

        #endregion

        #region DraggingStates

        private const string States_DragStarted = "DragStarted";
        private const string States_Dropped = "Dropped";

        #endregion

        #region DropSurfaceStates

        private const string States_SurfaceEnter = "SurfaceEnter";
        private const string States_SurfaceLeave = "SurfaceLeave";

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Each of these is raised from the matching manager handler below, with this control as
        /// sender.
        /// </summary>
        public event EventHandler<ClonedEventArgs<DragAndDropControl>> ClonedDragDropElement;
        public event EventHandler<DroppedEventArgs> Dropped;
        public event EventHandler<DragStartedEventArgs> DragStarted;
        public event EventHandler<DraggingEventArgs> Dragging;
        public event EventHandler<SurfaceEnterLeaveEventArgs<DragAndDropControl>> SurfaceEnter;
        public event EventHandler<SurfaceEnterLeaveEventArgs<DragAndDropControl>> SurfaceLeave;

        #endregion

        #region Properties

        public bool CloningEnabled
        {
            get { return (bool)GetValue(CloningEnabledProperty); }
            set { SetValue(CloningEnabledProperty, value); }
        }
        public bool CloningOnlyOnce
        {
            get { return (bool)GetValue(CloningOnlyOnceProperty); }
            set { SetValue(CloningOnlyOnceProperty, value); }
        }
        /// <summary>
        /// Shared callback for both cloning properties: any change just refreshes the common visual
        /// state.
        /// </summary>
        private static void OnChangeVisualStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DragAndDropControl ctrl = d as DragAndDropControl;
            Debug.Assert(ctrl != null, "The source needs to be an instance of DragAndDropControl!");
            ctrl.ChangeVisualState();
        }
        /// <summary>
        /// Null until OnApplyTemplate runs with HtmlPage.IsEnabled true.
        /// </summary>
        private DragAndDropManager dragDropManager;
        public DragAndDropManager DragDropManager { get { return dragDropManager; } }
        /// <summary>
        /// Set by MouseEnter, cleared by MouseLeave; lets ChangeVisualState restore MouseOver after
        /// an IsEnabled change.
        /// </summary>
        private bool mouseOver = false;
        public IEnumerable<Panel> AllowedDropSurfaces { get; set; }

        public static readonly DependencyProperty CloningEnabledProperty = DependencyProperty.Register(
            "CloningEnabled",
            typeof(bool),
            typeof(DragAndDropControl),
            new PropertyMetadata(
                new PropertyChangedCallback(OnChangeVisualStatePropertyChanged)));

        public static readonly DependencyProperty CloningOnlyOnceProperty = DependencyProperty.Register(
            "CloningOnlyOnce",
            typeof(bool),
            typeof(DragAndDropControl),
            new PropertyMetadata(
                new PropertyChangedCallback(OnChangeVisualStatePropertyChanged)));

        #endregion

        #region Constructors & Initializing

        public DragAndDropControl()
        {
            // Ties the control to its default style, keyed by this type.
            DefaultStyleKey = typeof(DragAndDropControl);
        }
        public override void OnApplyTemplate()
        {
            // Without the HTML bridge, neither the base template step nor the manager setup
            // happens, so DragDropManager stays null and no drag handlers are attached.
            if (HtmlPage.IsEnabled)
            {
                base.OnApplyTemplate();
                // The manager gets the surfaces and cloning flags as they are at this moment.
                dragDropManager = new DragAndDropManager(this, AllowedDropSurfaces, CloningEnabled, CloningOnlyOnce);
                SubscribeToDragAndDropEvents(this);
            }
        }
        /// <summary>
        /// Takes the control as a parameter but reaches the manager through it, so it must run
        /// after dragDropManager is assigned.
        /// </summary>
        private void SubscribeToDragAndDropEvents(DragAndDropControl control)
        {
            // local event subscriptions:
            control.MouseEnter += control_MouseEnter;
            control.MouseLeave += control_MouseLeave;
            control.IsEnabledChanged += control_IsEnabledChanged;

            // dragdrop manager event subscriptions:
            control.DragDropManager.ClonedDragDropElement += dragDropManager_ClonedDragDropElement;
            control.DragDropManager.Dropped += dragDropManager_Dropped;
            control.DragDropManager.DragStarted += dragDropManager_DragStarted;
            control.DragDropManager.Dragging += dragDropManager_Dragging;
            control.DragDropManager.SurfaceEnter += dragDropManager_SurfaceEnter;
            control.DragDropManager.SurfaceLeave += dragDropManager_SurfaceLeave;

            // A left-button press on the control calls the manager's StartDragging directly.
            control.MouseLeftButtonDown += new MouseButtonEventHandler(control.dragDropManager.StartDragging);
        }

        #endregion

        #region Methods

        public virtual void ChangeVisualState()
        {
            // MouseOver is in the same CommonStates group, so going to it replaces Normal. For
            // example, an enabled control with the pointer over it ends in MouseOver, and a
            // disabled one with the pointer over it ends in Disabled.
            if (!IsEnabled)
                VisualStateManager.GoToState(this, States_Disabled, true);
            else
                VisualStateManager.GoToState(this, States_Normal, true);
            if (IsEnabled && mouseOver)
                VisualStateManager.GoToState(this, States_MouseOver, true);
        }

        #endregion

        #region Event Handling
        private void control_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseOver = true;
            ChangeVisualState();
        }
        private void control_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseOver = false;
            ChangeVisualState();
        }
        private void control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChangeVisualState();
        }
        /// <summary>
        /// Re-raises the manager's clone notice with both elements cast to DragAndDropControl,
        /// which throws an InvalidCastException if either is another kind of element.
        /// </summary>
        private void dragDropManager_ClonedDragDropElement(object sender, ClonedEventArgs<FrameworkElement> e)
        {
            if (ClonedDragDropElement != null)
                ClonedDragDropElement(this, new ClonedEventArgs<DragAndDropControl>((DragAndDropControl)e.SourceElement,
                                                                                    (DragAndDropControl)e.ClonedElement));
        }
        /// <summary>
        /// The flags are read from and written to e.DragAndDropElement, not this. With
        /// CloningOnlyOnce set, its CloningEnabled goes false, which also triggers the property
        /// callback and a state refresh.
        /// </summary>
        private void dragDropManager_Dropped(object sender, DroppedEventArgs e)
        {
            DragAndDropControl dragControl = (DragAndDropControl)e.DragAndDropElement;
            if (dragControl.CloningOnlyOnce)
                dragControl.CloningEnabled = false;
            // The visual state change comes before the Dropped event, so subscribers see the
            // control already in Dropped.
            VisualStateManager.GoToState(this, States_Dropped, true);

            if (Dropped != null)
                Dropped(this, e);
        }
        private void dragDropManager_DragStarted(object sender, DragStartedEventArgs e)
        {
            VisualStateManager.GoToState(this, States_DragStarted, true);

            if (DragStarted != null)
                DragStarted(this, e);
        }
        /// <summary>
        /// Forwards every move without a state change, unlike the other forwarding handlers.
        /// </summary>
        private void dragDropManager_Dragging(object sender, DraggingEventArgs e)
        {
            if (Dragging != null)
                Dragging(this, e);
        }
        /// <summary>
        /// Surface states go to the SurfaceStates group, independent of CommonStates and
        /// DraggingStates.
        /// </summary>
        private void dragDropManager_SurfaceEnter(object sender, SurfaceEnterLeaveEventArgs<FrameworkElement> e)
        {
            VisualStateManager.GoToState(this, States_SurfaceEnter, true);

            // Re-wraps the args because this control's events use DragAndDropControl as the
            // element type; the surface is passed through unchanged.
            if (SurfaceEnter != null)
                SurfaceEnter(this, new SurfaceEnterLeaveEventArgs<DragAndDropControl>((DragAndDropControl)e.DragAndDropElement, e.Surface));
        }
        private void dragDropManager_SurfaceLeave(object sender, SurfaceEnterLeaveEventArgs<FrameworkElement> e)
        {
            VisualStateManager.GoToState(this, States_SurfaceLeave, true);
            if (SurfaceLeave != null)
                SurfaceLeave(this, new SurfaceEnterLeaveEventArgs<DragAndDropControl>((DragAndDropControl)e.DragAndDropElement, e.Surface));
        }

        #endregion
    }
}
