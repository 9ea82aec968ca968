// Stand-in for Syncfusion's Syncfusion.PdfViewer.WPF package, used by EasyPdfTakeoff.
// A plain viewer: the PDF is opened as a PdfLoadedDocument (Syncfusion.Pdf stand-in), its pages are
// rendered by PDFium through Docnet.Core and stacked in a scroll viewer; point conversions follow that layout.

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using Syncfusion.Pdf.Parsing;
using RectangleF = System.Drawing.RectangleF;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.PdfViewer")]

namespace Syncfusion.Windows.PdfViewer
{
    /// <summary>Shows a PDF's pages one below the other at 100 % (96 device-independent pixels per inch).</summary>
    public class PdfViewerControl : UserControl
    {
        internal const double DisplayScale = 96.0 / 72.0;   // shown pixels per page point
        private const double RenderScale = 1.5;             // rendered pixels per page point

        private readonly StackPanel pagePanel = new StackPanel();
        private readonly List<PdfPageView> pageViews = new List<PdfPageView>();

        public PdfViewerControl()
        {
            Background = Brushes.Gray;
            Content = new ScrollViewer
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = pagePanel
            };
        }

        public event EventHandler DocumentLoaded;

        /// <summary>Raised when the user has dragged a square annotation to new bounds.</summary>
        public event EventHandler<ShapeAnnotationChangedEventArgs> ShapeAnnotationChanged;

        public PdfRenderingEngine RenderingEngine { get; set; } = PdfRenderingEngine.Pdfium;

        /// <summary>The open document; null when none is loaded.</summary>
        public PdfLoadedDocument LoadedDocument { get; private set; }

        public void Load(Stream stream)
        {
            Unload(true);
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] pdf = buffer.ToArray();
            LoadedDocument = new PdfLoadedDocument(new MemoryStream(pdf));

            using (IDocReader reader = DocLib.Instance.GetDocReader(pdf, new PageDimensions(RenderScale)))
            {
                for (int i = 0; i < reader.GetPageCount(); i++)
                {
                    using (IPageReader pageReader = reader.GetPageReader(i))
                    {
                        int width = pageReader.GetPageWidth();
                        int height = pageReader.GetPageHeight();
                        byte[] pixels = pageReader.GetImage(RenderFlags.RenderAnnotations);
                        BitmapSource image = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, pixels, width * 4);
                        image.Freeze();
                        var view = new PdfPageView(this, LoadedDocument.Pages[i], image);
                        pageViews.Add(view);
                        pagePanel.Children.Add(view);
                    }
                }
            }

            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The number (from 1) of the page under the point, or the nearer one when between pages; -1 when none is shown.</summary>
        public int GetPageNumberFromClientPoint(Point clientPoint)
        {
            for (int i = 0; i < pageViews.Count - 1; i++)
            {
                PdfPageView view = pageViews[i];
                if (TranslatePoint(clientPoint, view).Y < view.Height + view.Margin.Bottom)
                {
                    return i + 1;
                }
            }

            return pageViews.Count > 0 ? pageViews.Count : -1;
        }

        /// <summary>
        /// A point relative to this control, in points from the top-left corner of the page as shown
        /// (turned by its rotation); scrolling is taken into account by the visual tree.
        /// </summary>
        public Point ConvertClientPointToPagePoint(Point clientPoint, int pageNumber)
        {
            if (pageNumber < 1 || pageNumber > pageViews.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(pageNumber), pageNumber, "No page with this number is shown.");
            }

            Point onPage = TranslatePoint(clientPoint, pageViews[pageNumber - 1]);
            return new Point(onPage.X / DisplayScale, onPage.Y / DisplayScale);
        }

        /// <summary>Clears the view; with closeDocument the loaded document is closed as well.</summary>
        public void Unload(bool closeDocument)
        {
            pageViews.ForEach(view => view.Detach());
            pageViews.Clear();
            pagePanel.Children.Clear();
            if (closeDocument)
            {
                LoadedDocument?.Close();
            }

            LoadedDocument = null;
        }

        internal void OnShapeAnnotationChanged(RectangleF newBounds)
        {
            ShapeAnnotationChanged?.Invoke(this, new ShapeAnnotationChangedEventArgs(newBounds));
        }
    }

    public enum PdfRenderingEngine
    {
        Pdfium
    }

    /// <summary>A moved square's bounds, in points from the top-left of the stored page.</summary>
    public class ShapeAnnotationChangedEventArgs : EventArgs
    {
        internal ShapeAnnotationChangedEventArgs(RectangleF newBounds)
        {
            NewBounds = newBounds;
        }

        public RectangleF NewBounds { get; }
    }
}
