/*
 * Parameterless callback signature with no return value, for scale-mode notifications.
 */
namespace EasyPdfTakeoff.ViewModels
{
    public delegate void ScaleModeHandler();
}
