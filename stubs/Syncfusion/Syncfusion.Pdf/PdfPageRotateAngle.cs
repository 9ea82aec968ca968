// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// A loaded page's clockwise turn when shown (its /Rotate entry), in degrees.

namespace Syncfusion.Pdf
{
    public enum PdfPageRotateAngle
    {
        RotateAngle0 = 0,
        RotateAngle90 = 90,
        RotateAngle180 = 180,
        RotateAngle270 = 270
    }
}
