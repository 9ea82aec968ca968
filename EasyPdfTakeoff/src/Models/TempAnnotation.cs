using System;
using System.Windows.Media;

namespace EasyPdfTakeoff.Models
{
    /// <summary>
    /// Строка таблицы аннотаций при загрузке проекта.
    /// </summary>
    public class TempAnnotation
    {
        public Guid GuidDrawItem { get; set; }

        public string NameDrawItem { get; set; }

        public SolidColorBrush ColorDrawItem { get; set; }

        public string TypeObject { get; set; }

        public double FontSize { get; set; }

        public double Opacity { get; set; }

        public double Thickness { get; set; }

        public string Text { get; set; }

        public bool IsDefault { get; set; }

        public Guid GuidPlan { get; set; }

        public Guid GuidGroup { get; set; }

        public string ItemData { get; set; }

        public PointCollection Points { get; set; }
    }
}
