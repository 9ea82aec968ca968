using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using EasyPdfTakeoff.Controls;
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.ViewModels;

namespace EasyPdfTakeoff.Models
{
    /// <summary>
    /// Страница проекта: свой одностраничный PDF, изображение 150 DPI, масштаб и холст с объектами.
    /// </summary>
    public class PageNavigationItem : INotifyPropertyChanged
    {
        private string planName;
        private bool isSelected;
        private BitmapSource previewImage;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid PlanGuid { get; set; } = Guid.NewGuid();

        public string PlanName
        {
            get => planName;
            set { planName = value; OnPropertyChanged(); }
        }

        public string Comment { get; set; }

        public int PageNumber { get; set; }

        /// <summary>
        /// Размеры страницы в пунктах (1/72 дюйма).
        /// </summary>
        public double PageWidth { get; set; }

        public double PageHeight { get; set; }

        public byte[] PDFdoc { get; set; }

        public string AnnotationJson { get; set; }

        /// <summary>
        /// Изображение страницы 150 DPI (заморожено).
        /// </summary>
        public BitmapSource OriginalImage { get; set; }

        /// <summary>
        /// Уменьшенное до 900 пикселей по ширине изображение (заморожено).
        /// </summary>
        public BitmapSource PreviewImage
        {
            get => previewImage;
            set { previewImage = value; OnPropertyChanged(); }
        }

        public ScaleTool PlanScale { get; set; } = new ScaleTool();

        public bool IsScaleSet { get; set; }

        public int DefaultCount { get; set; } = 1;

        public double DefaultMultiple { get; set; } = 1;

        public bool IsOpened { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Холст страницы с её объектами.
        /// </summary>
        public Canvas CanvasContent { get; set; }

        /// <summary>
        /// Открытая вкладка страницы.
        /// </summary>
        public PlanTabItem PlanTab { get; set; }

        public MainWindowViewModel mainWindowViewModel { get; set; }

        public override string ToString()
        {
            return PlanName;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
