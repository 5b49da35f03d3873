/*
 * Gives the zoom ratio from one panel to another, treating a panel that isn't an IZoomAbleSurface,
 * or is null, as zoom 1.
 */
using System.Windows.Controls;

namespace DragDropManager.InternalHelpers
{
    static class ZoomAbleSurfaceExtensions
    {
        internal static double GetDiffZoomFactorBy2Panels(Panel parentPanel, Panel targetPanel)
        {
            return GetDiffZoomFactorBy2Panels(parentPanel as IZoomAbleSurface, targetPanel as IZoomAbleSurface);
        }
        internal static double GetDiffZoomFactorBy2Panels(IZoomAbleSurface parentPanel, IZoomAbleSurface targetPanel)
        {
            double parentZoom = 1;
            double targetZoom = 1;

            if (parentPanel != null)
                parentZoom = parentPanel.ZoomFactor;
            if (targetPanel != null)
                targetZoom = targetPanel.ZoomFactor;

            // Example: a parent at 2 and a target at 0.5 give 0.25; if neither is zoomable the
            // result is 1.
            return targetZoom / parentZoom;
        }
    }
}
