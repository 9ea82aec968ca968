/*
 * Collects a software key through the bound EnteredSoftwareKey property and checks it with
 * EasyPdfTakeoffLicense.SoftwareKeyIsCorrect. On success it writes the key to a license file and
 * closes the dialog with a true DialogResult.
 */
using EasyPdfTakeoff.Infrastructure.License;
using System.IO;
using System.Windows;

namespace EasyPdfTakeoff.Views
{
	/// <summary>
	/// Interaction logic for ActivateSoftwareDialog.xaml
	/// </summary>
	public partial class ActivateSoftwareDialog : Window
	{
		public string EnteredSoftwareKey
		{
			get => this.enteredSoftwareKey;
			set => this.enteredSoftwareKey = value;
		}
		private string enteredSoftwareKey = string.Empty;

		public ActivateSoftwareDialog()
		{
			InitializeComponent();
			// Binding to the window itself lets the XAML key field write straight into
			// EnteredSoftwareKey.
			this.DataContext = this;
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			if (EasyPdfTakeoffLicense.SoftwareKeyIsCorrect(this.EnteredSoftwareKey))
			{
                // The relative file name resolves against the process's current directory.
                File.WriteAllText("EasyPdfTakeoff.licx", this.enteredSoftwareKey);
                this.DialogResult = true;
                MessageBox.Show("Thanks for Activating!", "Activate message", MessageBoxButton.OK, MessageBoxImage.Information);
            }
			else
			{
				// DialogResult stays unset here, so the dialog stays open for another attempt.
				MessageBox.Show("Invalid key entered, please try again!", "Activate message", MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
	}
}
