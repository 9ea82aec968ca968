// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// A template is a stamp's appearance: it records the images drawn on it, which PDFsharp draws
// into the page when the stamp is flattened (and the viewer shows meanwhile).

using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>A drawing of the given size in its own units, origin top-left.</summary>
    public class PdfTemplate
    {
        public PdfTemplate(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public PdfGraphics Graphics { get; } = new PdfGraphics();

        internal float Width { get; }

        internal float Height { get; }
    }

    public class PdfGraphics
    {
        internal List<(PdfBitmap Image, RectangleF Bounds)> Images { get; } = new List<(PdfBitmap, RectangleF)>();

        public void DrawImage(PdfBitmap image, float x, float y, float width, float height)
        {
            Images.Add((image, new RectangleF(x, y, width, height)));
        }
    }

    /// <summary>PNG or JPEG bytes, copied out of the stream when made.</summary>
    public class PdfBitmap
    {
        public PdfBitmap(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            Data = buffer.ToArray();
        }

        internal byte[] Data { get; }
    }
}
