/*
 * Lets the user set the drawing scale held by a ScaleToolViewModel, either by picking a standard
 * architectural or metric scale from a drop-down or by confirming a measured value. Picking a
 * scale works out pixels per real unit and writes CurrentScaleValue and CurrentScaleToolMetric on
 * the view model, with a summary shown in MyText. OK then divides CurrentScaleValue by
 * PixelToCurrentScaleValue before closing with DialogResult true, so whatever value the view model
 * holds at that moment gets rescaled.
 */
using EasyPdfTakeoff.ViewModels;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EasyPdfTakeoff.Views;

/// <summary>
/// Interaction logic for ScaleToolWindow.xaml
/// </summary>
public partial class ScaleToolWindow : Window
{
    public ScaleToolWindow(ScaleToolViewModel scaleToolViewModel)
    {
        InitializeComponent();
        DataContext = scaleToolViewModel;
    }

    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
        // The scale is divided by this value. For example, a CurrentScaleValue of 37.5 with
        // PixelToCurrentScaleValue 2 becomes 18.75, and this also applies to a value set from the
        // drop-down.
        double pixelSelect = (DataContext as ScaleToolViewModel).PixelToCurrentScaleValue;
        (DataContext as ScaleToolViewModel).CurrentScaleValue = (DataContext as ScaleToolViewModel).CurrentScaleValue / pixelSelect;
        DialogResult = true;
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }

    /// <summary>
    /// Text passes only if it holds nothing but digits and dots.
    /// </summary>
    private static readonly Regex _regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
    private static bool IsTextAllowed(string text)
    {
        return !_regex.IsMatch(text);
    }
    /// <summary>
    /// Each typed chunk is rejected before it reaches the text box. Only the new text is checked,
    /// so several dots can still be entered one at a time.
    /// </summary>
    private void ValidationInput(object sender, TextCompositionEventArgs e)
    {
        e.Handled = !IsTextAllowed(e.Text);
    }


    /// <summary>
    /// Does nothing; the scale is applied when the drop-down closes.
    /// </summary>
    private void ScaleList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }

    /// <summary>
    /// Applies the chosen drop-down entry when the drop-down closes. An entry matching none of the
    /// captions below leaves the view model and MyText unchanged.
    /// </summary>
    private void ScaleList_DropDownClosed(object sender, EventArgs e)
    {
        if (DataContext != null)
        {
            // PageWidth is treated as PDF points, 72 to the inch.
            double pageSize = (DataContext as ScaleToolViewModel).PageWidth;
            
            // Page width in pixels at 150 dots per inch, cut to a whole number. For example, 2592
            // points gives 36 inches and 5400 pixels.
            int devicePixel = (int)((pageSize / 72) * 150);
            
            double pageSizeInches = pageSize / 72;
            double val = 0;

            // The branches compare the item's caption text, so these strings must match the
            // ComboBoxItem contents exactly.
            string ScaleSelect = (string)((ComboBoxItem)ScaleList.SelectedItem).Content;
            // Imperial scales: val is the real width of the page in feet, found as page inches
            // divided by drawing inches per foot. The stored value is pixels per foot.
            if (ScaleSelect == "1/16 = 1'")
            {
                //this is for feet
                val = pageSizeInches / 0.0625;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
            }
            if (ScaleSelect == "1/8 = 1'")
            {
                // Example: a 36-inch page gives val = 36 / 0.125 = 288 feet and 5400 / 288 = 18.75
                // pixels per foot. The page width cancels out, so apart from the truncation of
                // devicePixel the result equals 150 × 0.125.
                val = pageSizeInches / 0.125;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1/4 = 1'")
            {
                val = pageSizeInches / 0.25;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "3/8 = 1'")
            {
                val = pageSizeInches / 0.375;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1/2 = 1'")
            {
                val = pageSizeInches / 0.5;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "3/4 = 1'")
            {
                val = pageSizeInches / 0.75;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1 = 1'")
            {
                val = pageSizeInches / 1;
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Feet";
                double calcVal = (devicePixel / val);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            // Metric scales: val is the real page width in meters (inches times the ratio, over
            // 12, times 0.3048). The stored value is pixels per meter, and the unit is set to
            // Meters.
            if (ScaleSelect == "1:5")
            {
                val = pageSizeInches * 5 / 12 * 0.3048; //convert feet to meters
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Meters";

                //Had to convert meter to feet, need to convert result back to meter
                double calcVal = (devicePixel / val) * 0.3048;
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1:10")
            {
                val = pageSizeInches * 10 / 12 * 0.3048; //convert feet to meters
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Meters";

                //Had to convert meter to feet, need to convert result back to meter
                double calcVal = ((devicePixel / val) * 0.3048);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1:20")
            {
                val = pageSizeInches * 20 / 12 * 0.3048; //convert feet to meters
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Meters";

                //Had to convert meter to feet, need to convert result back to meter
                double calcVal = ((devicePixel / val) * 0.3048);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1:50")
            {
                val = pageSizeInches * 50 / 12 * 0.3048; //convert feet to meters
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Meters";

                double calcVal = ((devicePixel / val) * 0.3048);
                // Unlike the other branches, this label also shows the page width in inches.
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString() + "PageSize: " + pageSizeInches.ToString();
            }
            if (ScaleSelect == "1:100")
            {
                // Example: a 36-inch page at 1:100 gives val = 36 × 100 / 12 × 0.3048 = 91.44 m.
                // The stored value is 5400 / 91.44 ≈ 59.06 pixels per meter, and the label shows
                // 59.06 × 0.3048 ≈ 18.0.
                val = pageSizeInches * 100 / 12 * 0.3048; //convert feet to meters
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Meters";

                //Had to convert meter to feet, need to convert result back to meter
                double calcVal = ((devicePixel / val) * 0.3048);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
            if (ScaleSelect == "1:200")
            {
                val = pageSizeInches * 200 / 12 * 0.3048; //convert feet to meters
                (DataContext as ScaleToolViewModel).CurrentScaleValue = (devicePixel / val);
                (DataContext as ScaleToolViewModel).CurrentScaleToolMetric = "Meters";

                //Had to convert meter to feet, need to convert result back to meter
                double calcVal = ((devicePixel / val) * 0.3048);
                MyText.Text = "Known Scale - Scale Set: " + calcVal.ToString();
            }
        }
    }

    /// <summary>
    /// Resets the drop-down to its first entry. This changes only the selection, because scale
    /// values are written when the drop-down closes.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        ScaleList.SelectedIndex = 0;
    }
}
