namespace DragDropManager
{
    /// <summary>
    /// Exposes the surface's zoom so scroll offsets and drag positions can be scaled.
    /// </summary>
    public interface IZoomAbleSurface
    {
        /// <summary>
        /// Wird zum Berechnen des genauen X/Y-Offsets von Scrollviewern in Verbindung mit Zoom benötigt.
        /// </summary>
        double ZoomFactor { get; set; }
    }
}
