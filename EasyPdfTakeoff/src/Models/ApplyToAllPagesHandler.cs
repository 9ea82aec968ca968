/*
 * Callback signature that receives one scale value meant for all pages.
 */
namespace EasyPdfTakeoff.Models
{
    public delegate void ApplyToAllPagesHandler(double scaleValue);
}
