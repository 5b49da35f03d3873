/*
 * Drives the library's example app through Page input lines: pointer actions at page coordinates,
 * key 27 for Escape. Results are checked two ways. "Show" prints each element's page position,
 * size, z while lifted, and its content or visual states. The example's log text block lists the
 * drag events in order. The tests cover moving, dropping outside or cancelling, cloning and
 * cloning once, zoom scaling, stack layout and a refused second drag. They also cover
 * DragAndDropControl's events, states and cloning, and the control outside any page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DragDropManager;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drags the library's example page: a palette at 0,0 200x600 (moving, cloning and
    /// cloningOnce 100x40 at 50,20, 50,80 and 50,140, the DragAndDropControl control at 50,200),
    /// the surfaces canvas at 200,0, zoom at
    /// 400,0 (zoomed by 2) and stack at 600,0, each 200x300 on the page, and the log below them.
    /// </summary>
    public class DragDropTests
    {
        /// <summary>
        /// Looks the name up from the root visual, so an element is found wherever a drag has put
        /// it, for instance "moving" after it is lifted into "page".
        /// </summary>
        private static FrameworkElement Part(string name)
        {
            return (FrameworkElement)((FrameworkElement)Application.Current.RootVisual).FindName(name);
        }

        private static string[] Log()
        {
            // TrimEnd drops the final newline, so the array holds one entry per logged event with
            // no empty last entry.
            return ((TextBlock)Part("log")).Text.TrimEnd('\n').Split('\n');
        }

        [Fact]
        public void MovingDropsTheElementCentredUnderThePointerWithItsEvents()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                // The press at 100,40 is inside moving (x 50..150, y 20..60). It lifts moving into
                // "page" with z=1 but leaves it at 50,20.
                Assert.Contains("\n    ContentControl #moving 50,20 100x40 z=1 \"Moving\"\n", page.Input("down 100 40\nshow"));
                Assert.Same(Part("page"), Part("moving").Parent);

                // The pointer passes canvas (300), zoom (500) and canvas again. Releasing at
                // 300,150 centres the element under the pointer: left 300−50=250, top 150−20=130.
                // The log shows each SurfaceEnter before the SurfaceLeave of the surface just
                // left.
                string view = page.Input("move 300 100\nmove 500 100\nmove 300 150\nup 300 150\nshow");
                Assert.Contains("    Canvas #canvas 200,0 200x300\n      ContentControl #moving 250,130 100x40 z=0 \"Moving\"\n", view);
                Assert.Equal(new string[] { "DragStarted moving", "Dragging True canvas", "SurfaceEnter canvas",
                    "zoom.OnDragMouseOver moving", "Dragging True zoom", "SurfaceEnter zoom", "zoom.OnElementSurfaceEnter moving", "SurfaceLeave canvas",
                    "Dragging True canvas", "SurfaceEnter canvas", "SurfaceLeave zoom", "zoom.OnElementSurfaceLeave moving", "Dropped True canvas" }, Log());
            }
        }

        [Fact]
        public void ReleaseOutsideTheSurfacesOrEscapePutsTheElementBackAsItWas()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                // These values are set before dragging, so the asserts can check that a failed or
                // cancelled drag restores them rather than resetting them.
                FrameworkElement moving = Part("moving");
                Transform transform = new ScaleTransform();
                moving.RenderTransform = transform;
                moving.Margin = new Thickness(5);
                moving.HorizontalAlignment = HorizontalAlignment.Right;

                // The first drag is released at 500,450, below the 300-high surfaces. The second
                // is cancelled by key 27 before its release. Each logs "Dropped False " with an
                // empty surface name.
                page.Input("down 100 40\nmove 300 100\nmove 500 450\nup 500 450\ndown 100 40\nmove 300 100\nkey 27\nup 300 100");
                Assert.Same(Part("palette"), moving.Parent);
                Assert.Equal(50, Canvas.GetLeft(moving));
                Assert.Equal(20, Canvas.GetTop(moving));
                Assert.Equal(5, moving.Margin.Top);
                Assert.Equal(HorizontalAlignment.Right, moving.HorizontalAlignment);
                Assert.Same(transform, moving.RenderTransform);
                Assert.Equal(new string[] { "Dropped False ", "Dropped False " }, Log().Where(line => line.StartsWith("Dropped")));
            }
        }

        [Fact]
        public void CloningLeavesACloneEachDragAndCloningOnceOnlyOnTheFirst()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                // Dropping at 300,100 moves cloning itself into canvas at 250,80 (300−50, 100−20).
                // An unnamed clone stays in the palette at cloning's old 50,80.
                string view = page.Input("down 100 100\nmove 300 100\nup 300 100\nshow");
                Assert.Contains("      ContentControl 50,80 100x40 \"Cloning\"\n", view);
                Assert.Contains("      ContentControl #cloning 250,80 100x40 z=0 \"Cloning\"\n", view);
                // Pressing that clone starts another drag, which clones again, so Cloned and
                // DragStarted each appear twice; key 27 then cancels that drag.
                page.Input("down 100 100\nkey 27");
                Assert.Equal(2, Log().Count(line => line == "Cloned cloning"));
                Assert.Equal(2, Log().Count(line => line == "DragStarted cloning"));

                // cloningOnce is dropped at 250,230 in canvas, then dragged again and released at
                // 300,500, outside every surface. Only the first drag clones, and the element goes
                // back to canvas.
                page.Input("down 100 160\nmove 300 250\nup 300 250\ndown 300 250\nmove 300 500\nup 300 500");
                Assert.Equal(1, Log().Count(line => line == "Cloned cloningOnce"));
                Assert.Same(Part("canvas"), Part("cloningOnce").Parent);

                // Pressing the clone left at 50,140 and releasing at once must leave exactly one
                // such element there: no further copy is made.
                view = page.Input("down 100 160\nup 500 500\nshow");
                Assert.Single(view.Split('\n'), line => line.Contains("\"CloningOnce\"") && line.StartsWith("      ContentControl 50,140"));
            }
        }

        [Fact]
        public void SurfacesGetTheirCallsZoomScalesAndTheStackPanelTakesNoTransform()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                // Over zoom, which scales by 2, the 100x40 element shows as 200x80, centred on
                // 500,100: 500−100=400, 100−40=60. After the drop it keeps that place and size
                // with z=0.
                Assert.Contains("ContentControl #moving 400,60 200x80 z=1", page.Input("down 100 40\nmove 500 100\nshow"));
                Assert.Contains("    ZoomCanvas #zoom 400,0 200x300\n      ContentControl #moving 400,60 200x80 z=0", page.Input("up 500 100\nshow"));
                // The press at 500,100 falls inside the scaled element (x 400..600, y 60..140).
                // The stack places it at its own top left, 600,0, at its natural 100x40, and the
                // element ends with no RenderTransform.
                Assert.Contains("    StackPanel #stack 600,0 200x300\n      ContentControl #moving 600,0 100x40 z=0", page.Input("down 500 100\nmove 700 50\nup 700 50\nshow"));
                Assert.Null(Part("moving").RenderTransform);
                Assert.Equal(new string[] { "zoom.OnDragMouseOver moving", "zoom.OnElementSurfaceEnter moving", "zoom.OnDropping moving",
                    "zoom.OnDropped moving", "zoom.OnDragStart moving", "zoom.OnElementSurfaceLeave moving" }, Log().Where(line => line.StartsWith("zoom.")));
            }
        }

        [Fact]
        public void StartDraggingWhileADragRunsIsRefused()
        {
            ContentControl element = new ContentControl() { Width = 100, Height = 40 };
            Canvas root = new Canvas();
            root.Children.Add(element);
            DragAndDropManager manager = DragAndDropBuilder.Create(element, null, DragAndDropMode.Moving, true);
            MouseButtonEventArgs press = null;
            // Keeps the press arguments so the same press can be handed to StartDragging again
            // while the first drag runs.
            element.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs e) { press = e; };
            using (Page page = new Page(root))
            {
                page.Input("down 50 20");
                // Read after the first press, so the asserts show that the refused calls change
                // neither the transform nor the parent.
                Transform transform = element.RenderTransform;
                Assert.True(manager.IsInDragAndDropMode);
                Assert.False(manager.StartDragging(press));
                Assert.Throws<InvalidOperationException>(() => manager.StartDragging(element, press));
                Assert.Same(transform, element.RenderTransform);
                Assert.Same(root, element.Parent);
            }
        }

        [Fact]
        public void DragAndDropControlDragsWithItsEventsAndStates()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                DragAndDropControl control = (DragAndDropControl)Part("control");
                List<object> senders = new List<object>();
                control.DragStarted += delegate(object sender, DragStartedEventArgs e) { senders.Add(sender); };
                control.SurfaceEnter += delegate(object sender, SurfaceEnterLeaveEventArgs<DragAndDropControl> e) { senders.Add(e.DragAndDropElement); };
                control.Dropped += delegate(object sender, DroppedEventArgs e) { senders.Add(sender); };
                Assert.NotNull(control.DragDropManager);

                // The bracketed list is the control's visual states. Unlike the log, the state
                // already reads SurfaceLeave at 500,100, before the drop.
                Assert.Contains("DragAndDropControl #control 50,200 100x40 z=1 [DragStarted]", page.Input("down 100 220\nshow"));
                Assert.Contains("#control 250,80 100x40 z=1 [MouseOver, DragStarted, SurfaceEnter]", page.Input("move 300 100\nshow"));
                Assert.Contains("#control 400,60 200x80 z=1 [MouseOver, DragStarted, SurfaceLeave]", page.Input("move 500 100\nshow"));
                Assert.Contains("    ZoomCanvas #zoom 400,0 200x300\n      DragAndDropControl #control 400,60 200x80 z=0 [MouseOver, Dropped, SurfaceLeave]", page.Input("up 500 100\nshow"));
                Assert.Equal(new string[] { "control DragStarted", "control Dragging True", "control SurfaceEnter canvas", "zoom.OnDragMouseOver control",
                    "control Dragging True", "control SurfaceEnter zoom", "zoom.OnElementSurfaceEnter control", "control SurfaceLeave canvas",
                    "zoom.OnDropping control", "zoom.OnDropped control", "control Dropped True" }, Log());
                // Four events were handled: DragStarted, SurfaceEnter for canvas and for zoom, and
                // Dropped. Each reports the control itself.
                Assert.Equal(new object[] { control, control, control, control }, senders);
            }
        }

        [Fact]
        public void DragAndDropControlCommonStatesFollowThePointerAndIsEnabled()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                // The common state follows the pointer: MouseOver at 100,220 inside the control,
                // Normal at 100,500 outside. With IsEnabled false it reads Disabled even with the
                // pointer over the control.
                Assert.Contains("#control 50,200 100x40 [MouseOver]", page.Input("move 100 220\nshow"));
                Assert.Contains("#control 50,200 100x40 [Normal]", page.Input("move 100 500\nshow"));
                ((Control)Part("control")).IsEnabled = false;
                Assert.Contains("#control 50,200 100x40 [Disabled]", page.Input("move 100 220\nshow"));
            }
        }

        [Fact]
        public void DragAndDropControlClonesItselfAndCloningOnlyOnceEndsCloningOnTheDrop()
        {
            using (Page page = new Page(new DragDropExample.App()))
            {
                DragAndDropControl control = (DragAndDropControl)Part("control");
                // Set before the drag, so the drop at 300,100 is expected to turn CloningEnabled
                // off. The clone is expected in the palette with its own text and its own manager.
                control.CloningOnlyOnce = true;
                ClonedEventArgs<DragAndDropControl> cloned = null;
                control.ClonedDragDropElement += delegate(object sender, ClonedEventArgs<DragAndDropControl> e) { cloned = e; };
                page.Input("down 100 220\nmove 300 100\nup 300 100");
                Assert.Same(control, cloned.SourceElement);
                Assert.Same(Part("palette"), cloned.ClonedElement.Parent);
                Assert.Equal("Control", ((TextBlock)cloned.ClonedElement.Content).Text);
                Assert.NotNull(cloned.ClonedElement.DragDropManager);
                Assert.False(control.CloningEnabled);
            }
        }

        [Fact]
        public void DragAndDropControlOutsideAPageWiresNothing()
        {
            // The control is in no tree and has no template applied by a page, so OnApplyTemplate
            // is expected to leave DragDropManager null.
            DragAndDropControl control = new DragAndDropControl();
            control.OnApplyTemplate();
            Assert.Null(control.DragDropManager);
        }
    }
}
