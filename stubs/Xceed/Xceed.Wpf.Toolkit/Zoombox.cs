// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit) used by EasyPdfTakeoff: a box
// that lays its content out at its natural size and shows it through a scale-and-move transform.
// The mouse wheel zooms about the cursor, Ctrl + left drag pans, FitToBounds fits and centres.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Zoombox
{
    public class Zoombox : ContentControl
    {
        private const double MinScale = 0.02;
        private const double MaxScale = 50.0;

        private readonly MatrixTransform _transform = new MatrixTransform();
        private double _scale = 1.0;
        private Vector _offset;
        private bool _fitting;
        private Point? _panStart;
        private Vector _panStartOffset;

        public Zoombox()
        {
            ClipToBounds = true;
        }

        /// <summary>Scales and centres the content to fit the box, until the user zooms or pans.</summary>
        public void FitToBounds()
        {
            _fitting = true;
            InvalidateArrange();
        }

        // The template's root (a ContentPresenter) holding the content.
        private UIElement Child => VisualChildrenCount > 0 ? GetVisualChild(0) as UIElement : null;

        protected override Size MeasureOverride(Size constraint)
        {
            UIElement child = Child;
            if (child == null)
            {
                return new Size();
            }
            child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(Math.Min(child.DesiredSize.Width, constraint.Width), Math.Min(child.DesiredSize.Height, constraint.Height));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElement child = Child;
            if (child != null)
            {
                Size size = child.DesiredSize;
                child.Arrange(new Rect(size));
                child.RenderTransform = _transform;
                if (_fitting && size.Width > 0 && size.Height > 0)
                {
                    _scale = Math.Min(finalSize.Width / size.Width, finalSize.Height / size.Height);
                    _offset = new Vector((finalSize.Width - size.Width * _scale) / 2, (finalSize.Height - size.Height * _scale) / 2);
                }
                _transform.Matrix = new Matrix(_scale, 0, 0, _scale, _offset.X, _offset.Y);
            }
            return finalSize;
        }

        // Transparent fill so the empty parts of the box take the mouse too.
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(RenderSize));
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled || Child == null)
            {
                return;
            }
            double scale = Math.Max(MinScale, Math.Min(MaxScale, _scale * Math.Pow(1.2, e.Delta / 120.0)));
            // Keep the content point under the cursor where it is.
            Vector cursor = (Vector)e.GetPosition(this);
            _offset = cursor - (cursor - _offset) * (scale / _scale);
            _scale = scale;
            _fitting = false;
            _transform.Matrix = new Matrix(_scale, 0, 0, _scale, _offset.X, _offset.Y);
            e.Handled = true;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && Child != null && CaptureMouse())
            {
                _panStart = e.GetPosition(this);
                _panStartOffset = _offset;
                _fitting = false;
                Cursor = Cursors.SizeAll;
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_panStart.HasValue)
            {
                _offset = _panStartOffset + (e.GetPosition(this) - _panStart.Value);
                _transform.Matrix = new Matrix(_scale, 0, 0, _scale, _offset.X, _offset.Y);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_panStart.HasValue)
            {
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            _panStart = null;
            ClearValue(CursorProperty);
        }
    }
}
