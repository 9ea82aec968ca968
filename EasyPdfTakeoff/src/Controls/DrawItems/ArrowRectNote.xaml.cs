/*
 * Draws a callout note: a rectangle around a text label, with an arrow tip that the user can drag.
 * Points holds nine vertices: index 0 is the tip, and indices 1 to 8 are the rectangle's corners
 * and edge midpoints. Drawing lays out the nine points on its first call. RenderText then grows
 * the rectangle to fit the measured text, centers the text block, and rotates the rectangle points
 * so the one nearest the tip comes first. Text and size changes and whole-item moves all go
 * through RenderText, which does nothing until exactly nine points exist.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Abstract;
using System.Windows.Controls.Primitives;
using EasyPdfTakeoff.Core.Utilities;

namespace EasyPdfTakeoff.Controls.DrawItems
{
    public partial class ArrowRectNote : DrawItem, ITextable, IAnnotation
    {
        /// <summary>
        /// Font size used when measuring the text; setting it re-runs the layout through
        /// RenderText.
        /// </summary>
        private double textSize = 25;
        public double TextSize
        {
            get
            {
                return textSize;
            }
            set
            {
                textSize = value;
                RenderText();
                OnPropertyChanged();
            }
        }
        private string text = "Example Text";
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                RenderText();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Index of the rectangle point found nearest the tip on the last CalcStartPoint run;
        /// starts at 1.
        /// </summary>
        private int currentMinIndex = 1;
        /// <summary>
        /// Copy of the rectangle's starting corner, shifted along with the tip and with whole-item
        /// moves.
        /// </summary>
        private Point anchorPoint;

        public ArrowRectNote() : base()
        {
            InitializeComponent();

            // Sizes the minimum box from the default text at the default size: the measured width
            // plus 50 and the height plus 10.
            CalcActualWidthAndHeight(out double actualWidth, out double actualHeight);

            MinHeight = actualHeight + 10;
            FontSize = 25;
            MinWidth = actualWidth + 50;

            Points.Changed += OnPointsChanged;
            DimensionType = DimensionType.Length;

            Thickness = 3;
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }

        private void OnPointsChanged(object sender, EventArgs e)
        {
            // Keeps at most ten points by dropping any point at index 10.
            if (Points.Count > 10)
                Points.RemoveAt(10);

            // While drawing, each new point gets its own thumb and becomes the point being
            // dragged.
            if (DrawItemState == DrawItemState.Drawing && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                indexMovePoint = Points.Count - 1;
            }

            RenderBorderPoint();
        }

        public override void HideBorderPoints()
        {
            if (BorderPoints.Count > 0)
            {
                // Only the tip thumb is toggled: collapsed in the default state, shown in any
                // other state; other thumbs stay hidden as created.
                Visibility visibility = DrawItemState == DrawItemState.Default ? Visibility.Collapsed : Visibility.Visible;

                BorderPoints[0].Visibility = visibility;
            }
        }
        protected override void AddBorderPoint(Canvas canvas)
        {
            // New thumbs start hidden and sit on the most recently added point, so they must be
            // added in the same order as Points.
            BorderPoints.Add(new Thumb { Visibility = Visibility.Hidden });
            Canvas.SetLeft(BorderPoints.Last(), Points.Last().X);
            Canvas.SetTop(BorderPoints.Last(), Points.Last().Y);

            BorderPoints.Last().DragStarted += OnThumbDragStarted;

            BorderPoints.Last().DragDelta += OnDragDelta;
            canvas.Children.Add(BorderPoints.Last());
        }

        public override bool FillContains(Point currentMousePosition)
        {
            // Hit-testing uses the rendered geometry of Poly.
            return Poly.RenderedGeometry.FillContains(currentMousePosition);
        }

        public override bool UndoAction(Point currentMousePosition)
        {
            // This item has no step-wise undo; false is returned for every position.
            return false;
        }

        public override void Drawing(Point currentMousePosition)
        {
            // The first call builds the nine points from the cursor: the tip at (0, MinHeight),
            // and the rectangle between x = MinWidth/3 and MinWidth and between y = 0 and
            // MinHeight, going clockwise from the left-edge midpoint. For example, with MinWidth
            // 150 and MinHeight 40 at cursor (100, 200), the tip is (100, 240) and the top-left
            // corner is (150, 200).
            if (Points.Count == 0)
            {
                Points.Add(AddNewPoint(currentMousePosition, 0, MinHeight));
                Points.Add(AddNewPoint(currentMousePosition, MinWidth / 3, MinHeight / 2));
                Points.Add(AddNewPoint(currentMousePosition, MinWidth / 3, 0));
                Points.Add(AddNewPoint(currentMousePosition, 2 * MinWidth / 3, 0));
                Points.Add(AddNewPoint(currentMousePosition, MinWidth, 0));
                Points.Add(AddNewPoint(currentMousePosition, MinWidth, MinHeight / 2));
                Points.Add(AddNewPoint(currentMousePosition, MinWidth, MinHeight));
                Points.Add(AddNewPoint(currentMousePosition, 2 * MinWidth / 3, MinHeight));
                Points.Add(AddNewPoint(currentMousePosition, MinWidth / 3, MinHeight));

                anchorPoint = Points[2];
            }
            textBlock.Visibility = Visibility.Visible;
            RenderText();
        }

        private Point AddNewPoint(Point currentMousePosition, double xOffset, double yOffset)
        {
            // Cursor coordinates are truncated to whole units before the offsets are added.
            return new Point((int)currentMousePosition.X + xOffset, (int)currentMousePosition.Y + yOffset);
        }

        private void RenderText()
        {
            // Layout runs only with exactly nine points, so text changes made before any points
            // exist, as in the constructor or Clone, do nothing here.
            if (Points.Count == 9)
            {
                // The first layout creates one thumb per point.
                if (BorderPoints.Count == 0)
                {
                    for (int i = 0; i < Points.Count; i++)
                        AddBorderPoint(canvas);
                }

                textBlock.Visibility = Visibility.Visible;

                CalcActualWidthAndHeight(out double actualWidth, out double actualHeight);

                // When the text is wider than the box, the right edge is placed at the left edge
                // plus the text width plus 30, and the top and bottom midpoints at half that
                // distance. For example, a text width of 200 gives a box 230 wide with midpoints
                // 115 in, and MinWidth becomes 230. Only wider text moves the edge, so the box
                // never shrinks here.
                if (actualWidth > MinWidth)
                {
                    double difference = actualWidth + 30;

                    Points[4] = new Point(Points[2].X + difference, Points[2].Y);
                    Points[5] = new Point(Points[1].X + difference, Points[1].Y);
                    Points[6] = new Point(Points[8].X + difference, Points[8].Y);

                    Points[3] = new Point(Points[2].X + difference / 2, Points[2].Y);
                    Points[7] = new Point(Points[8].X + difference / 2, Points[8].Y);

                    MinWidth = difference;
                }

                // The same rule applies vertically with 20 of padding; it moves the bottom edge
                // and the side midpoints.
                if (actualHeight > MinHeight)
                {
                    double difference = actualHeight + 20;

                    Points[8] = new Point(Points[2].X, Points[2].Y + difference);
                    Points[7] = new Point(Points[3].X, Points[3].Y + difference);
                    Points[6] = new Point(Points[4].X, Points[4].Y + difference);

                    Points[1] = new Point(Points[2].X, Points[2].Y + difference / 2);
                    Points[5] = new Point(Points[4].X, Points[4].Y + difference / 2);

                    MinHeight = difference;
                }

                // Centers the text block between the side midpoints horizontally and between the
                // top and bottom midpoints vertically.
                double centerX = (Points[1].X + Points[5].X) / 2 - actualWidth / 2;
                double centerY = (Points[3].Y + Points[7].Y) / 2 - actualHeight / 2;

                Canvas.SetTop(textBlock, centerY);
                Canvas.SetLeft(textBlock, centerX);

                CalcStartPoint();
            }
        }

        private void CalcStartPoint()
        {
            // Finds which of points 1 to 8 lies nearest the tip, keeping the first one on ties.
            int minIndex = 1;
            double minLength = int.MaxValue;
            for (int i = 1; i < 9; i++)
            {
                double currentLength = MathGeometry.GetLength(Points[0], Points[i]);

                if (currentLength < minLength)
                {
                    minIndex = i;
                    minLength = currentLength;
                }
            }

            // If that index changed, points 1 to 8 are rotated so the nearest one moves to index
            // 1, wrapping past 8 back to 1. For minIndex 3, the new points 1 to 8 are old points
            // 3, 4, 5, 6, 7, 8, 1, 2. A copy is taken first because the writes would overwrite
            // values still to be read.
            if (currentMinIndex != minIndex)
            {
                Point[] copyPoints = new Point[9];
                for (int i = 1; i < 9; i++)
                {
                    copyPoints[i] = Points[i];
                }

                for (int i = minIndex, j = 1; j < 9; i++, j++)
                {
                    if (i >= Points.Count) i = 1;

                    Points[j] = new Point(copyPoints[i].X, copyPoints[i].Y);
                }

                currentMinIndex = minIndex;
            }
        }

        private void CalcActualWidthAndHeight(out double actualWidth, out double actualHeight)
        {
            // Measures the text with the text block's font family, TextSize and the current DPI
            // scale, with en-us culture and left-to-right flow.
            var ft = new FormattedText(
            Text,
            System.Globalization.CultureInfo.GetCultureInfo("en-us"),
            FlowDirection.LeftToRight,
            new Typeface(textBlock.FontFamily.Source),
            TextSize,
            Brushes.Black,
            VisualTreeHelper.GetDpi(this).PixelsPerDip);

            actualWidth = ft.Width;
            actualHeight = ft.Height;
        }

        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Whole-item moves apply only while editing. They shift the rectangle points but not
            // the tip at index 0, so the arrow re-aims at a fixed tip. RenderText then re-centers
            // the text and picks the nearest point again.
            if (DrawItemState == DrawItemState.Editing)
            {
                for (int i = 1; i < Points.Count; i++)
                    MovePoint(i, offsetX, offsetY);

                anchorPoint.X += offsetX;
                anchorPoint.Y += offsetY;

                RenderText();
            }
        }

        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
        }

        public override void MovePoint(double offsetX, double offsetY)
        {
            // Only the tip can be dragged on its own; drags on any other index are ignored.
            if (indexMovePoint == 0)
            {
                Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);

                anchorPoint.X += offsetX;
                anchorPoint.Y += offsetY;
            }
        }

        public override DrawItem Clone()
        {
            // The copy carries the name, color, comment and text settings but no points; it gets
            // its shape when drawn.
            return new ArrowRectNote { NameDrawItem = NameDrawItem, ColorDrawItem = ColorDrawItem, Comment = Comment, Text = Text, TextSize = TextSize };
        }

        public override Geometry GetGeometry()
        {
            return Poly.RenderedGeometry;
        }
    }
}
