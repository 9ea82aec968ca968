/*
 * Asks for a layer name, starting from oldName. On OK a null or empty name is refused with a
 * message; otherwise the DataContext becomes the name string and the dialog closes with
 * DialogResult true.
 */
using System.Windows;

namespace EasyPdfTakeoff.Views;

public partial class TextInputDialog : Window
{
    public string NameLayer
    {
        get => nameLayer; set => nameLayer = value;
    }

    private string nameLayer;

    public TextInputDialog(string oldName = "")
    {
        InitializeComponent();
        NameLayer = oldName;     
        DataContext = this;
    }

    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(NameLayer))
        {
            MessageBox.Show("Name is empty!");
            return;
        }
        DataContext = NameLayer;
        DialogResult = true;
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }

    /// <summary>
    /// Reads the text box directly rather than NameLayer.
    /// </summary>
    public string GetTextboxValue()
    {
        return Input_Textbox.Text;
    }
}
