// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// The base of the annotations added to a page, and their flags, turn and appearance; each kind
// draws itself with PDFsharp when flattened.

using System;
using System.Drawing;
using PdfSharp.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Pdf.Interactive
{
    public abstract class PdfAnnotation
    {
        protected PdfAnnotation(RectangleF bounds)
        {
            Bounds = bounds;
        }

        public string Name { get; set; }

        public PdfAnnotationFlags AnnotationFlags { get; set; }

        /// <summary>In points from the top-left corner of the stored (unturned) page's crop box.</summary>
        internal RectangleF Bounds { get; set; }

        internal abstract PdfLoadedAnnotationType Type { get; }

        internal abstract void Draw(XGraphics graphics);
    }

    /// <summary>The PDF annotation flags (/F).</summary>
    [Flags]
    public enum PdfAnnotationFlags
    {
        Default = 0,
        Invisible = 1,
        Hidden = 2,
        Print = 4
    }

    /// <summary>Counter-clockwise turn of an appearance on the stored page, in degrees.</summary>
    public enum PdfAnnotationRotateAngle
    {
        RotateAngle0 = 0,
        RotateAngle90 = 90,
        RotateAngle180 = 180,
        RotateAngle270 = 270
    }

    public class PdfAppearance
    {
        public PdfTemplate Normal { get; set; }
    }
}
