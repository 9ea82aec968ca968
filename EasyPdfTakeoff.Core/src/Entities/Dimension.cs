using System.Windows.Media;

namespace EasyPdfTakeoff.Core.Entities
{
    /// <summary>
    /// Строка легенды: группа объектов, её цвет и итоговый размер.
    /// </summary>
    public class Dimension
    {
        public string Name { get; set; }

        public Brush Color { get; set; }

        /// <summary>
        /// Total is shown with Unit as given. No conversion is done here.
        /// </summary>
        public double Total { get; set; }

        public string Unit { get; set; }
    }
}
