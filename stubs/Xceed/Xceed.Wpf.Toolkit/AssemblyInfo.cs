// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit) used by EasyPdfTakeoff: maps
// the toolkit's XAML namespace onto the namespace of the ColorPicker.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
