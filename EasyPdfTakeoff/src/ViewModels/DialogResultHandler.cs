/*
 * Callback signature that carries a dialog's true or false result.
 */
namespace EasyPdfTakeoff.ViewModels
{
    public delegate void DialogResultHandler(bool dialogResult);
}
