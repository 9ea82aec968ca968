/*
 * A dialog that binds to itself and returns true on OK or false on Cancel, with no further logic.
 */
using System.Windows;

namespace EasyPdfTakeoff.Views
{
	/// <summary>
	/// Interaction logic for AddDrawItemWindow.xaml
	/// </summary>
	public partial class AddDrawItemWindow : Window
	{
		public AddDrawItemWindow()
		{
			InitializeComponent();
			this.DataContext = this;
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
	}
}
