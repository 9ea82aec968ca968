// Stand-in for the Patagames Pdfium.Net SDK used by EasyPdfTakeoff: the fill colour and the
// render options that PDFView passes to PdfBitmap.FillRect and PdfPage.Render.
using System;

namespace Patagames.Pdf
{
    /// <summary>An ARGB colour, each channel 0-255.</summary>
    public struct FS_COLOR
    {
        internal readonly byte A;
        internal readonly byte R;
        internal readonly byte G;
        internal readonly byte B;

        private FS_COLOR(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public static FS_COLOR White => new FS_COLOR(255, 255, 255, 255);
    }
}

namespace Patagames.Pdf.Enums
{
    /// <summary>Render options; the values are PDFium's own FPDF_* flags.</summary>
    [Flags]
    public enum RenderFlags
    {
        FPDF_ANNOT = 0x01,
        FPDF_GRAYSCALE = 0x08,
        FPDF_PRINTING = 0x800,
    }

    /// <summary>Rotation to render with; the program renders pages upright only.</summary>
    public enum PageRotate
    {
        Normal = 0,
    }
}
