// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// A rubber stamp shows its appearance template in its bounds; flattening draws the template's
// images into the page with PDFsharp.

using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Pdf.Interactive
{
    /// <summary>
    /// Appearance.Normal is stretched over the bounds, then turned about their centre by Rotate
    /// (counter-clockwise), so that it stands upright on a page shown turned clockwise by as much.
    /// </summary>
    public class PdfRubberStampAnnotation : PdfAnnotation
    {
        public PdfRubberStampAnnotation(RectangleF bounds)
            : base(bounds)
        {
        }

        public PdfAppearance Appearance { get; } = new PdfAppearance();

        public PdfAnnotationRotateAngle Rotate { get; set; }

        internal override PdfLoadedAnnotationType Type => PdfLoadedAnnotationType.RubberStampAnnotation;

        internal override void Draw(XGraphics graphics)
        {
            PdfTemplate template = Appearance.Normal;
            if (template == null || template.Width <= 0 || template.Height <= 0)
            {
                return;
            }

            XGraphicsState state = graphics.Save();
            graphics.RotateAtTransform(-(int)Rotate, new XPoint(Bounds.X + Bounds.Width / 2.0, Bounds.Y + Bounds.Height / 2.0));
            graphics.TranslateTransform(Bounds.X, Bounds.Y);
            graphics.ScaleTransform(Bounds.Width / template.Width, Bounds.Height / template.Height);
            foreach ((PdfBitmap bitmap, RectangleF at) in template.Graphics.Images)
            {
                using (XImage image = XImage.FromStream(new MemoryStream(bitmap.Data)))
                {
                    graphics.DrawImage(image, at.X, at.Y, at.Width, at.Height);
                }
            }

            graphics.Restore(state);
        }
    }
}
