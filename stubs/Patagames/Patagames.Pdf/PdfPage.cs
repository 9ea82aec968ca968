// Stand-in for the Patagames Pdfium.Net SDK used by EasyPdfTakeoff: one page of a PdfDocument.
// Render hands the drawing to PDFium through Docnet.Core and lays the result over a PdfBitmap.
using System;
using Docnet.Core;
using Patagames.Pdf.Enums;
using DocnetFlags = Docnet.Core.Models.RenderFlags;
using PageDimensions = Docnet.Core.Models.PageDimensions;

namespace Patagames.Pdf.Net
{
    public sealed class PdfPage
    {
        private readonly PdfDocument _document;
        private readonly int _index;

        internal PdfPage(PdfDocument document, int index, double width, double height)
        {
            _document = document;
            _index = index;
            Width = width;
            Height = height;
        }

        /// <summary>Width in points (1/72 inch), with the page's own rotation applied.</summary>
        public double Width { get; }

        /// <summary>Height in points (1/72 inch), with the page's own rotation applied.</summary>
        public double Height { get; }

        /// <summary>
        /// Draws the page scaled to width x height pixels at (x, y) of the bitmap, over what the
        /// bitmap holds: where the page draws nothing, the bitmap shows through.
        /// </summary>
        public void Render(PdfBitmap bitmap, int x, int y, int width, int height, PageRotate rotate, RenderFlags flags)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }

            // PDFium scales evenly: render at the larger of the two scales, then stretch to fit.
            double scale = Math.Max(width / Width, height / Height);
            using (var reader = DocLib.Instance.GetDocReader(_document.Bytes, new PageDimensions(scale)))
            using (var page = reader.GetPageReader(_index))
            {
                // Both enums carry PDFium's FPDF_* values; PDFium's grayscale mode greys
                // paths, text and images alike.
                byte[] bgra = page.GetImage((DocnetFlags)(int)flags);
                bitmap.DrawOver(bgra, page.GetPageWidth(), page.GetPageHeight(), x, y, width, height);
            }
        }
    }
}
