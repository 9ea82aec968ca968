using System.Windows;

namespace EasyPdfTakeoff {
    
    public partial class App : System.Windows.Application {
        private void OnAppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Handle the exception so the application doesn't crash
            string errorMessage = $"An unhandled exception occurred: {e.Exception.Message}";
            // Setting Handled below keeps the application running after this message box instead
            // of terminating.
            MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true; // Mark the exception as handled
        }
    }
}
