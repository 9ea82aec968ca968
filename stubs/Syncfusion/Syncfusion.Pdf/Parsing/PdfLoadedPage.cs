// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// A page of a loaded document: rotation and size come from the PDFsharp page, the page as shown being
// its crop box (its media box when it has none), as PDFium renders it; added annotations are kept here
// until they are flattened (drawn into the page with PDFsharp's XGraphics).

using System;
using System.Collections.Generic;
using System.Drawing;
using PdfSharp.Drawing;
using Syncfusion.Pdf.Interactive;

namespace Syncfusion.Pdf.Parsing
{
    /// <summary>
    /// Annotation bounds are in points from the top-left corner of the page's crop box as stored,
    /// before its Rotation (clockwise, as viewers show it) is applied.
    /// </summary>
    public class PdfLoadedPage
    {
        internal PdfLoadedPage(PdfSharp.Pdf.PdfPage page)
        {
            Page = page;
        }

        public PdfPageRotateAngle Rotation => (PdfPageRotateAngle)((Page.Rotate % 360 + 360) % 360);

        /// <summary>The crop box (the media box when the page has none) in points, not turned.</summary>
        public SizeF Size => new SizeF((float)Page.EffectiveCropBoxReadOnly.Width, (float)Page.EffectiveCropBoxReadOnly.Height);

        public PdfLoadedAnnotationCollection Annotations { get; } = new PdfLoadedAnnotationCollection();

        internal PdfSharp.Pdf.PdfPage Page { get; set; }

        internal void Flatten(PdfLoadedAnnotationType[] types)
        {
            List<PdfAnnotation> chosen = Annotations.Items.FindAll(a => Array.IndexOf(types, a.Type) >= 0);
            if (chosen.Count == 0)
            {
                return;
            }

            using (XGraphics graphics = XGraphics.FromPdfPage(Page, XGraphicsPdfPageOptions.Append))
            {
                // XGraphics puts (x, y) at (x, media box height - y) of the page's user space:
                // move its origin to the crop box's top-left corner.
                PdfSharp.Pdf.PdfRectangle shown = Page.EffectiveCropBoxReadOnly;
                graphics.TranslateTransform(shown.X1, Page.MediaBox.Height - shown.Y2);
                chosen.ForEach(a => a.Draw(graphics));
            }

            chosen.ForEach(Annotations.Remove);
        }
    }

    /// <summary>A page's annotations; Changed is raised when one is added or removed.</summary>
    public class PdfLoadedAnnotationCollection
    {
        internal List<PdfAnnotation> Items { get; } = new List<PdfAnnotation>();

        internal event EventHandler Changed;

        public void Add(PdfAnnotation annotation)
        {
            Items.Add(annotation ?? throw new ArgumentNullException(nameof(annotation)));
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void Remove(PdfAnnotation annotation)
        {
            Items.Remove(annotation);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum PdfLoadedAnnotationType
    {
        RubberStampAnnotation,
        SquareAnnotation
    }
}
