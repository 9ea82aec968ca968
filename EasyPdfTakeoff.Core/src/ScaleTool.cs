using System;
using EasyPdfTakeoff.Core.Enums;

namespace EasyPdfTakeoff.Core
{
    /// <summary>
    /// Масштаб страницы: сколько пикселей изображения страницы (150 DPI) приходится на единицу измерения.
    /// </summary>
    public class ScaleTool
    {
        /// <summary>
        /// Текущая единица измерения для всех страниц.
        /// </summary>
        public static ScaleToolMetrics CurrentScaleToolMetric { get; set; } = ScaleToolMetrics.Imperial_architectural;

        /// <summary>
        /// Пикселей на единицу измерения.
        /// </summary>
        public double ScaleValue { get; set; } = 1;

        public double GetScaleSide(double pixels)
        {
            return pixels / ScaleValue;
        }

        public double GetScaleSquare(double squarePixels)
        {
            return squarePixels / (ScaleValue * ScaleValue);
        }

        public static string GetCurrentScaleSymbol(bool square = false)
        {
            string symbol = CurrentScaleToolMetric switch
            {
                ScaleToolMetrics.Meters => "m",
                ScaleToolMetrics.inch => "in",
                _ => "ft"
            };
            return square ? symbol + "²" : symbol;
        }

        /// <summary>
        /// Переводит длину из одной единицы измерения в другую.
        /// </summary>
        public static double ConvertMetrics(ScaleToolMetrics from, ScaleToolMetrics to, double value)
        {
            return value * MetersPerUnit(from) / MetersPerUnit(to);
        }

        private static double MetersPerUnit(ScaleToolMetrics metric)
        {
            return metric switch
            {
                ScaleToolMetrics.Meters => 1,
                ScaleToolMetrics.inch => 0.0254,
                ScaleToolMetrics.Imperial_architectural => 0.3048,
                _ => throw new ArgumentOutOfRangeException(nameof(metric))
            };
        }
    }
}
