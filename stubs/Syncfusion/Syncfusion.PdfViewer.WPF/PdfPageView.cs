// Stand-in for Syncfusion's Syncfusion.PdfViewer.WPF package, used by EasyPdfTakeoff.
// One page in the viewer: its PDFium image, and an overlay drawing the page's stamps and squares
// at their bounds (redrawn when the page's annotations change); a square can be dragged.

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using RectangleF = System.Drawing.RectangleF;

namespace Syncfusion.Windows.PdfViewer
{
    /// <summary>
    /// Sizes the view to the page as shown, swapping width and height when the rotation is 90 or
    /// 270, while the overlay keeps the stored crop box's size and is turned by the page's rotation
    /// through its layout transform. Each change to the page's annotation collection clears the
    /// overlay and rebuilds its stamps and squares from their bounds, and the view stays subscribed
    /// until Detach. A drag moves a square on screen only; on release after movement its Bounds
    /// shift by the distance divided by Scale and the viewer raises ShapeAnnotationChanged.
    /// </summary>
    internal sealed class PdfPageView : Grid
    {
        private const double Scale = PdfViewerControl.DisplayScale;

        private readonly PdfViewerControl viewer;
        private readonly PdfLoadedPage page;
        private readonly Canvas overlay;

        public PdfPageView(PdfViewerControl viewer, PdfLoadedPage page, BitmapSource image)
        {
            this.viewer = viewer;
            this.page = page;
            bool turned = (int)page.Rotation % 180 != 0;
            Width = (turned ? page.Size.Height : page.Size.Width) * Scale;
            Height = (turned ? page.Size.Width : page.Size.Height) * Scale;
            Margin = new Thickness(10);
            Background = Brushes.White;
            Children.Add(new Image { Source = image, Stretch = Stretch.Fill });

            // The overlay has the size of the stored page's crop box (page.Size, what PDFium renders) and is
            // turned like the page, so annotation bounds (its points, top-left origin) times Scale are its own coordinates.
            overlay = new Canvas
            {
                Width = page.Size.Width * Scale,
                Height = page.Size.Height * Scale,
                LayoutTransform = new RotateTransform((int)page.Rotation),
                ClipToBounds = true
            };
            Children.Add(overlay);
            page.Annotations.Changed += Annotations_Changed;
            Redraw();
        }

        public void Detach()
        {
            page.Annotations.Changed -= Annotations_Changed;
        }

        private void Annotations_Changed(object sender, EventArgs e)
        {
            Redraw();
        }

        private void Redraw()
        {
            overlay.Children.Clear();
            foreach (PdfAnnotation annotation in page.Annotations.Items)
            {
                if (annotation is PdfRubberStampAnnotation stamp && stamp.Appearance.Normal != null)
                {
                    AddStamp(stamp);
                }
                else if (annotation is PdfSquareAnnotation square)
                {
                    AddSquare(square);
                }
            }
        }

        /// <summary>The template stretched over the bounds and turned about their centre, as flattening draws it.</summary>
        private void AddStamp(PdfRubberStampAnnotation stamp)
        {
            PdfTemplate template = stamp.Appearance.Normal;
            var drawing = new Canvas { Width = template.Width, Height = template.Height };
            foreach ((PdfBitmap bitmap, RectangleF at) in template.Graphics.Images)
            {
                var image = new Image { Source = Decode(bitmap.Data), Width = at.Width, Height = at.Height, Stretch = Stretch.Fill };
                Canvas.SetLeft(image, at.X);
                Canvas.SetTop(image, at.Y);
                drawing.Children.Add(image);
            }

            overlay.Children.Add(new Viewbox
            {
                Child = drawing,
                Stretch = Stretch.Fill,
                Width = stamp.Bounds.Width * Scale,
                Height = stamp.Bounds.Height * Scale,
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = new RotateTransform(-(int)stamp.Rotate),
                IsHitTestVisible = false
            });
            Place(overlay.Children[overlay.Children.Count - 1], stamp.Bounds);
        }

        private void AddSquare(PdfSquareAnnotation square)
        {
            System.Drawing.Color c = square.Color;
            var shape = new Rectangle
            {
                Width = square.Bounds.Width * Scale,
                Height = square.Bounds.Height * Scale,
                Stroke = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B)),
                StrokeThickness = square.Border.BorderWidth * Scale,
                Fill = Brushes.Transparent,
                Cursor = Cursors.SizeAll
            };
            overlay.Children.Add(shape);
            Place(shape, square.Bounds);

            Point start = default;
            shape.MouseLeftButtonDown += (sender, e) =>
            {
                start = e.GetPosition(overlay);
                shape.CaptureMouse();
                e.Handled = true;
            };
            shape.MouseMove += (sender, e) =>
            {
                if (shape.IsMouseCaptured)
                {
                    Vector moved = e.GetPosition(overlay) - start;
                    Canvas.SetLeft(shape, square.Bounds.X * Scale + moved.X);
                    Canvas.SetTop(shape, square.Bounds.Y * Scale + moved.Y);
                }
            };
            shape.MouseLeftButtonUp += (sender, e) =>
            {
                Vector moved = e.GetPosition(overlay) - start;
                if (shape.IsMouseCaptured && moved.Length > 0)
                {
                    RectangleF b = square.Bounds;
                    square.Bounds = new RectangleF(b.X + (float)(moved.X / Scale), b.Y + (float)(moved.Y / Scale), b.Width, b.Height);
                    viewer.OnShapeAnnotationChanged(square.Bounds);
                }

                shape.ReleaseMouseCapture();
            };

            // Wherever a drag ends (or is cut short), the square stands at its bounds.
            shape.LostMouseCapture += (sender, e) => Place(shape, square.Bounds);
        }

        private static void Place(UIElement element, RectangleF bounds)
        {
            Canvas.SetLeft(element, bounds.X * Scale);
            Canvas.SetTop(element, bounds.Y * Scale);
        }

        private static BitmapSource Decode(byte[] data)
        {
            return BitmapFrame.Create(new MemoryStream(data), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }
}
