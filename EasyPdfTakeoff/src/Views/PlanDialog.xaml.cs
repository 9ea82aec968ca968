/*
 * Shows a page navigation item as the data context for editing and closes with a true result only
 * when its plan name has visible text.
 */
using System.Windows;

using EasyPdfTakeoff.Models;

namespace EasyPdfTakeoff.Views {
    public partial class PlanDialog {
        public PlanDialog(PageNavigationItem pageNavigationItem) {
            InitializeComponent();
            DataContext = pageNavigationItem;
        }

        void OkButtonClick(object sender, RoutedEventArgs e) {
            // A name that is only whitespace is rejected, and DialogResult stays unset so the
            // dialog remains open for correction.
            if (string.IsNullOrWhiteSpace((DataContext as PageNavigationItem).PlanName))
                MessageBox.Show(
                    "Please enter a page name", "Validation message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            else
                DialogResult = true;
        }

        void CancelButtonClick(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
