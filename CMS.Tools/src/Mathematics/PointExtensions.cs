using System.Windows;

namespace CMS.Tools.Mathematics
{
    public static class PointExtensions
    {
        /// <summary>
        /// True when the point lies inside the circle or on its edge.
        /// </summary>
        public static bool PointInCircle(this Point point, Point center, double radius) => (point - center).Length <= radius;
    }
}
