// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// A rectangle outline with a colour and border width; flattening (and Save) draws it into the
// page with PDFsharp.

using System.Drawing;
using PdfSharp.Drawing;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Pdf.Interactive
{
    /// <summary>A rectangle outline whose border lies inside its bounds.</summary>
    public class PdfSquareAnnotation : PdfAnnotation
    {
        public PdfSquareAnnotation(RectangleF bounds)
            : base(bounds)
        {
        }

        public Color Color { get; set; } = Color.Black;

        public LineBorder Border { get; set; } = new LineBorder();

        internal override PdfLoadedAnnotationType Type => PdfLoadedAnnotationType.SquareAnnotation;

        internal override void Draw(XGraphics graphics)
        {
            float width = Border.BorderWidth;
            var pen = new XPen(XColor.FromArgb(Color.A, Color.R, Color.G, Color.B), width);
            graphics.DrawRectangle(pen, Bounds.X + width / 2, Bounds.Y + width / 2, Bounds.Width - width, Bounds.Height - width);
        }
    }

    /// <summary>BorderWidth in points.</summary>
    public class LineBorder
    {
        public float BorderWidth { get; set; } = 1;
    }
}
