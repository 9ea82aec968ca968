// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit) used by EasyPdfTakeoff: a
// button showing the selected colour that drops down a swatch of every named WPF colour
// (System.Windows.Media.Colors); a click on a swatch sets SelectedColor.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// The constructor fills the palette by reflection over the public static properties of Colors
    /// and binds the popup's IsOpen two-way to the toggle button's IsChecked, so checking the
    /// button opens the list and closing the popup unchecks it. Every change of SelectedColor, from
    /// a swatch or from code, goes through OnSelectedColorChanged, which redraws the face and
    /// raises the bubbling SelectedColorChanged event. The face shows the colour's name, its
    /// ToString text when it has no name, or "None" for null. Unlike the toolkit's ColorPicker,
    /// this stub offers only this one list, with no standard, recent or advanced colour sections.
    /// </summary>
    public class ColorPicker : ContentControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata((Color?)Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        private static readonly PropertyInfo[] NamedColors = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static);

        private readonly ToggleButton _button = new ToggleButton { HorizontalContentAlignment = HorizontalAlignment.Stretch };
        private readonly Border _swatch = new Border { Height = 16, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        private readonly TextBlock _label = new TextBlock { Margin = new Thickness(6, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly Popup _popup = new Popup { Placement = PlacementMode.Bottom, StaysOpen = false };

        public ColorPicker()
        {
            WrapPanel palette = new WrapPanel { Width = 242, Margin = new Thickness(2) };
            foreach (PropertyInfo named in NamedColors)
            {
                Color color = (Color)named.GetValue(null);
                Button swatch = new Button { Padding = new Thickness(1), Margin = new Thickness(1), ToolTip = named.Name };
                swatch.Content = new Border { Width = 16, Height = 16, Background = new SolidColorBrush(color) };
                swatch.Click += (sender, e) => Pick(color);
                palette.Children.Add(swatch);
            }
            _popup.Child = new Border
            {
                Background = SystemColors.WindowBrush,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Child = new ScrollViewer { MaxHeight = 240, Content = palette },
            };
            _popup.PlacementTarget = _button;
            _popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(ToggleButton.IsChecked)) { Source = _button, Mode = BindingMode.TwoWay });
            // A click on the button closes the open drop-down by itself; it must not reopen it.
            _popup.Opened += (sender, e) => _button.IsHitTestVisible = false;
            _popup.Closed += (sender, e) => _button.IsHitTestVisible = true;
            IsEnabledChanged += (sender, e) => _button.IsChecked = false;

            DockPanel face = new DockPanel();
            DockPanel.SetDock(_label, Dock.Right);
            face.Children.Add(_label);
            face.Children.Add(_swatch);
            _button.Content = face;
            Grid root = new Grid();
            root.Children.Add(_button);
            root.Children.Add(_popup);
            Content = root;
            Focusable = false;
            ShowSelectedColor();
        }

        /// <summary>The chosen colour, or null for none.</summary>
        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        /// <summary>Raised whenever SelectedColor changes, by the user or from code.</summary>
        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        private void Pick(Color color)
        {
            if (IsEnabled)
            {
                SelectedColor = color;
            }
            _button.IsChecked = false;
        }

        private void ShowSelectedColor()
        {
            Color? color = SelectedColor;
            _swatch.Background = color.HasValue ? new SolidColorBrush(color.Value) : Brushes.Transparent;
            PropertyInfo named = NamedColors.FirstOrDefault(p => color.HasValue && (Color)p.GetValue(null) == color.Value);
            _label.Text = named?.Name ?? color?.ToString() ?? "None";
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            picker.ShowSelectedColor();
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, (Color?)e.NewValue, SelectedColorChangedEvent));
        }
    }
}
