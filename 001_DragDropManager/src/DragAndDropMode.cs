namespace DragDropManager
{
    /// <summary>
    /// Chooses whether a drag moves the source element itself or a copy; CloningOnce removes its
    /// clone from the surface right after the drag.
    /// </summary>
    public enum DragAndDropMode
    {
        /// <summary>
        /// Draggt das Element auf dem das Event ausgelöst wurde
        /// </summary>
        Moving,

        /// <summary>
        /// Erstellt eine Kopie des Elementes auf dem das Event ausgelöst wurde
        /// </summary>
        Cloning,

        /// <summary>
        /// Erstellt einen Klon des Elementes zur Drag Operation, löscht diesen aber gleich wieder aus dem "Surface"
        /// </summary>
        CloningOnce
    }
}
