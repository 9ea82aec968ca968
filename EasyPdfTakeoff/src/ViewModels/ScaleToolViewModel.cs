using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EasyPdfTakeoff.ViewModels
{
    /// <summary>
    /// Масштаб страницы: пикселей на единицу измерения ("Feet" или "Meters").
    /// </summary>
    public class ScaleToolViewModel : INotifyPropertyChanged
    {
        private string currentScaleToolMetric = "Feet";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Ширина страницы в пунктах.
        /// </summary>
        public double PageWidth { get; set; }

        /// <summary>
        /// Пикселей на единицу (до OK при измерении линейкой - длина линейки в пикселях).
        /// </summary>
        public double CurrentScaleValue { get; set; }

        /// <summary>
        /// Реальная длина линейки в единицах измерения.
        /// </summary>
        public double PixelToCurrentScaleValue { get; set; } = 1;

        public string CurrentScaleToolMetric
        {
            get => currentScaleToolMetric;
            set { currentScaleToolMetric = value; OnPropertyChanged(); }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
