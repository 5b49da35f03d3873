using System.Windows.Media;

namespace DragDropManager.InternalHelpers
{
    static class TransformExtensions
    {
        /// <summary>
        /// Multiplies the scales of the ScaleTransforms in the transform, groups included, into
        /// the given scales. A null transform leaves them as they are.
        /// </summary>
        internal static Vector2D GetTotalScales(this Transform transform, Vector2D scales)
        {
            ScaleTransform scale = transform as ScaleTransform;
            if (scale != null)
                return new Vector2D(scales.X * scale.ScaleX, scales.Y * scale.ScaleY);
            TransformGroup group = transform as TransformGroup;
            if (group != null)
            {
                foreach (Transform child in group.Children)
                    scales = child.GetTotalScales(scales);
            }
            return scales;
        }
    }
}
