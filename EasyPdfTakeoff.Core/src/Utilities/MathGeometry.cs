using System;
using System.Windows;

namespace EasyPdfTakeoff.Core.Utilities
{
    public static class MathGeometry
    {
        /// <summary>
        /// Расстояние между двумя точками.
        /// </summary>
        public static double GetLength(this Point startPoint, Point endPoint)
        {
            return (endPoint - startPoint).Length;
        }

        /// <summary>
        /// Площадь многоугольника (формула площади Гаусса).
        /// </summary>
        public static double GetArea(this Point[] points)
        {
            // This sums twice the signed area. Abs makes the winding order irrelevant. Unit square
            // (0,0),(1,0),(1,1),(0,1): the sum is 2, so the area is 1. An empty array, or one of
            // one or two points, gives 0.
            double doubleArea = 0;
            for (int i = 0; i < points.Length; i++)
            {
                Point current = points[i];
                Point next = points[(i + 1) % points.Length];
                doubleArea += current.X * next.Y - next.X * current.Y;
            }
            return Math.Abs(doubleArea) / 2;
        }

        /// <summary>
        /// Угол наклона отрезка к оси X в градусах.
        /// </summary>
        public static double GetAngle(Point startPoint, Point endPoint)
        {
            // Result in degrees, in (-180, 180]. The WPF Y axis points down, so a positive angle
            // turns clockwise on screen.
            return Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X) * 180 / Math.PI;
        }
    }
}
