using System.ComponentModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Entities;
using EasyPdfTakeoff.Core.Utilities;
using EasyPdfTakeoff.Models;
using Patagames.Pdf.Enums;
using PdfSharp.Pdf.IO;

namespace EasyPdfTakeoff.ViewModels
{
    /// <summary>
    /// Состояние главного окна: открытый проект, выбранный слой и выбранный объект.
    /// </summary>
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        private Project currentProject;
        private Layer selectedLayer;
        private DrawItem selectedDrawItem;

        public event PropertyChangedEventHandler PropertyChanged;

        public Project CurrentProject
        {
            get => currentProject;
            set { currentProject = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Блоки и снимки окна PDF, общие для всех страниц.
        /// </summary>
        public BlockViewModel BlockViewModel { get; set; }

        public bool isGrayscaleModeEnableForCurrent => CurrentProject != null && CurrentProject.IsGrayscaleModeEnabled;

        /// <summary>
        /// Слой, в который попадают новые группы объектов.
        /// </summary>
        public Layer SelectedLayer
        {
            get => selectedLayer;
            private set { selectedLayer = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Объект, свойства которого показывает панель свойств.
        /// </summary>
        public DrawItem SelectedDrawItem
        {
            get => selectedDrawItem;
            set { selectedDrawItem = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Следит за слоями проекта: выбранным остаётся один слой.
        /// </summary>
        public void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.NewItems?.OfType<Layer>().ToList().ForEach(t =>
            {
                t.PropertyChanged += Layer_PropertyChanged;
                if (t.IsSelected)
                {
                    Layer_PropertyChanged(t, new PropertyChangedEventArgs(nameof(Layer.IsSelected)));
                }
            });
            e.OldItems?.OfType<Layer>().ToList().ForEach(t => t.PropertyChanged -= Layer_PropertyChanged);
            if (e.OldItems != null && e.OldItems.Contains(SelectedLayer))
            {
                SelectedLayer = null;
            }
        }

        /// <summary>
        /// Страницы нового проекта: каждая страница PDF становится своим одностраничным PDF с изображением.
        /// </summary>
        public void CreatePages(Project project, string pdfFileName)
        {
            using PdfSharp.Pdf.PdfDocument document = PdfReader.Open(pdfFileName, PdfDocumentOpenMode.Import);
            for (int i = 0; i < document.PageCount; i++)
            {
                using PdfSharp.Pdf.PdfDocument pageDocument = new PdfSharp.Pdf.PdfDocument();
                pageDocument.AddPage(document.Pages[i]);
                using MemoryStream stream = new MemoryStream();
                pageDocument.Save(stream);
                PageNavigationItem page = new PageNavigationItem
                {
                    PlanName = $"Page {i + 1}",
                    PageNumber = i + 1,
                    PDFdoc = stream.ToArray(),
                    CanvasContent = new Canvas(),
                    IsOpened = i == 0,
                    mainWindowViewModel = this
                };
                RenderPage(page, project.IsGrayscaleModeEnabled);
                project.PlanCollection.Add(page);
            }
        }

        /// <summary>
        /// Изображение страницы 150 DPI (в оттенках серого, если так задано в проекте) и превью шириной 900 пикселей.
        /// </summary>
        public static void RenderPage(PageNavigationItem page, bool isGrayscale)
        {
            using Patagames.Pdf.Net.PdfDocument document = Patagames.Pdf.Net.PdfDocument.Load(page.PDFdoc);
            Patagames.Pdf.Net.PdfPage pdfPage = document.Pages.First();
            page.PageWidth = pdfPage.Width;
            page.PageHeight = pdfPage.Height;
            int width = (int)(pdfPage.Width / 72.0 * 150.0);
            int height = (int)(pdfPage.Height / 72.0 * 150.0);
            RenderFlags renderFlags = (isGrayscale ? RenderFlags.FPDF_GRAYSCALE : 0) |
                RenderFlags.FPDF_PRINTING | RenderFlags.FPDF_ANNOT;
            using Patagames.Pdf.Net.PdfBitmap bitmap = new Patagames.Pdf.Net.PdfBitmap(width, height, false, false);
            bitmap.FillRect(0, 0, width, height, Patagames.Pdf.FS_COLOR.White);
            pdfPage.Render(bitmap, 0, 0, width, height, PageRotate.Normal, renderFlags);
            using MemoryStream stream = new MemoryStream();
            bitmap.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            BitmapImage image = Utilities.ConvertByteArrayToBitmapImage(stream.ToArray());
            double scaleFactor = 900.0 / image.PixelWidth;
            TransformedBitmap preview = new TransformedBitmap(image, new ScaleTransform(scaleFactor, scaleFactor));
            preview.Freeze();
            page.OriginalImage = image;
            page.PreviewImage = preview;
        }

        private void Layer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Layer layer = (Layer)sender;
            if (e.PropertyName != nameof(Layer.IsSelected) || !layer.IsSelected)
            {
                return;
            }
            if (SelectedLayer != null && SelectedLayer != layer)
            {
                SelectedLayer.IsSelected = false;
            }
            SelectedLayer = layer;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
