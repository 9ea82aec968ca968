/*
 * Draws a text annotation as a rectangular outline with a centered text block, built from ten
 * points: Points[0] is a separate anchor, and Points[1..9] form a closed outline whose last point
 * repeats the first. Handle drags go through MovePoint, which moves whole edges and keeps edge
 * midpoints centered. Moving the note or its anchor runs CalcStartPoint, which rotates the outline
 * so that the point nearest the anchor sits at index 1. Changes to the text or its size measure
 * the string and grow the outline to fit. Every Points change calls RenderBorderPoint and
 * re-centers CommentBlock, and most steps do nothing until all ten points exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Utilities;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Interfaces;



namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for TextNote.xaml
    /// </summary>
    public partial class TextNote : DrawItem, ITextable, IAnnotation
    {
        /// <summary>
        /// Storing the size runs the fit step before the change is announced, so the outline has
        /// already grown when the new size is read; the outline is never shrunk here.
        /// </summary>
        public double TextSize
        {
            get => textSize;
            set
            {
                textSize = value;
                TextSizeChanged();
                OnPropertyChanged(nameof(TextSize));
            }
        }

        /// <summary>
        /// Only stores and announces; resizing to the new text happens in the text box's change
        /// handler.
        /// </summary>
        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private string text = "1";

        /// <summary>
        /// Starts at 50, the same value the constructor gives FontSize.
        /// </summary>
        private double textSize = 50;

        /// <summary>
        /// Pre-rotation index of the outline point last found nearest the anchor; it starts at 0,
        /// which no search result can equal, so the first CalcStartPoint always rotates.
        /// </summary>
        private int currentMinIndex;

        /// <summary>
        /// Aliased, pixel-snapped edges keep the thin outline sharp rather than blurred across
        /// pixels.
        /// </summary>
        public TextNote()
        {
            InitializeComponent();

            FontSize = 50;

            Points.Changed += new EventHandler(OnPointsChanged);

            DimensionType = DimensionType.m;

            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }

        /// <summary>
        /// Runs on every single point edit, including each Add in Drawing and each write in
        /// MovePoint and CalcStartPoint.
        /// </summary>
        private void OnPointsChanged(object sender, EventArgs e)
        {
            // While in the Default state, each edit that leaves Points ahead of BorderPoints calls
            // AddBorderPoint and makes the newest point the drag handle.
            if (DrawItemState == DrawItemState.Default && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                indexMovePoint = Points.Count - 1;
            }

            RenderBorderPoint();

            // Centers CommentBlock between midpoints 3 and 7 on X and 1 and 5 on Y, using its
            // ActualWidth and ActualHeight from the last layout pass.
            if (Points.Count == 10)
            {
                Canvas.SetLeft(CommentBlock, (Points[3].X + Points[7].X) / 2 - CommentBlock.ActualWidth / 2);
                Canvas.SetTop(CommentBlock, (Points[1].Y + Points[5].Y) / 2 - CommentBlock.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Sets the height to value by moving edges 1 and 5 apart equally, and only when there are
        /// ten points. Example: height 100 and value 140 give an offset of 20; with P1.Y above
        /// P5.Y, edge 1 moves +20 and edge 5 moves −20, and midpoints 3 and 7 shift +10 then −10,
        /// so they stay centered.
        /// </summary>
        private void HeightChange(double value)
        {
            double height = Math.Abs(Points[1].Y - Points[5].Y);
            if (Points.Count == 10)
            {
                double offset = (value - height) / 2;
                if (Points[1].Y > Points[5].Y)
                {
                    MovePoint(1, 0, offset);
                    MovePoint(5, 0, -offset);
                }
                else
                {
                    MovePoint(1, 0, -offset);
                    MovePoint(5, 0, offset);
                }
            }
        }

        public override Geometry GetGeometry()
        {
            return Poly.RenderedGeometry;
        }

        /// <summary>
        /// Mirrors HeightChange on X through midpoints 3 and 7; each of those MovePoint calls also
        /// shifts 1, 5 and 9 by half, and the two half shifts cancel.
        /// </summary>
        private void WidthChange(double value)
        {
            double width = Math.Abs(Points[3].X - Points[7].X);

            if (Points.Count == 10)
            {
                double offset = (value - width)/2;
                if (Points[3].X > Points[7].X)
                {
                    MovePoint(3, offset, 0);
                    MovePoint(7, -offset, 0);
                }
                else
                {
                    MovePoint(3, -offset, 0);
                    MovePoint(7, offset, 0);
                }
            }
        }

        /// <summary>
        /// Measures Text at TextSize using CommentBlock's font family in the default style and
        /// weight, then widens or heightens the outline only where the text is larger. Example:
        /// text 180 wide in a box 100 wide calls WidthChange(180), which pushes edges 3 and 7 out
        /// by 40 each.
        /// </summary>
        private void TextSizeChanged()
        {
            if (Points.Count == 10)
            {
                double width = Math.Abs(Points[3].X - Points[7].X);
                double height = Math.Abs(Points[1].Y - Points[5].Y);
                FormattedText formattedText = new FormattedText(
                    Text,
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface(CommentBlock.FontFamily.Source),
                    TextSize,
                    System.Windows.Media.Brushes.Black,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);

                if (formattedText.Width > width)
                    WidthChange(formattedText.Width);
                if (formattedText.Height > height)
                    HeightChange(formattedText.Height);

                Canvas.SetLeft(CommentBlock, (Points[3].X + Points[7].X) / 2 - CommentBlock.ActualWidth / 2);
                Canvas.SetTop(CommentBlock, (Points[1].Y + Points[5].Y) / 2 - CommentBlock.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Measures this note's Text, gives the text box that RenderSize, then lets TextSizeChanged
        /// grow the outline; nothing happens before all ten points exist.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (Points.Count == 10)
            {
                TextBox textBox = sender as TextBox;

                FormattedText formattedText = new FormattedText(
                    Text,
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface(textBox.FontFamily.Source),
                    TextSize,
                    System.Windows.Media.Brushes.Black,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);

                textBox.RenderSize = new Size(
                     formattedText.Width,
                     formattedText.Height);
              
                TextSizeChanged();
            }
        }

        public override bool FillContains(Point currentMousePosition)
        {
            return Poly.RenderedGeometry.FillContains(currentMousePosition);
        }

        /// <summary>
        /// Returns false for every position and changes nothing.
        /// </summary>
        public override bool UndoAction(Point currentMousePosition)
        {
            return false;
        }

        /// <summary>
        /// Builds the ten points once: anchor P0 at the click, then a 100-by-100 square around it
        /// running midpoint 1, corner 2, midpoint 3 and so on to corner 8. With the click at (0,
        /// 0): P1 (0, 50), P2 (−50, 50), P3 (−50, 0), P4 (−50, −50), P5 (0, −50), P6 (50, −50), P7
        /// (50, 0), P8 (50, 50).
        /// </summary>
        public override void Drawing(Point currentMousePosition)
        {
            if (Points.Count == 0)
            {

                int width = 50;
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y));
                Points.Add(new Point(Points[0].X, Points[0].Y + width));

                Points.Add(new Point(Points[1].X - width, Points[1].Y));
                Points.Add(new Point(Points[2].X, Points[2].Y - width));
                Points.Add(new Point(Points[3].X, Points[3].Y - width));
                Points.Add(new Point(Points[4].X + width, Points[4].Y));

                Points.Add(new Point(Points[5].X + width, Points[5].Y));
                Points.Add(new Point(Points[6].X, Points[6].Y + width));
                Points.Add(new Point(Points[7].X, Points[7].Y + width));

                // P9 repeats P1 to close the outline; every MovePoint table lists 1 and 9 together
                // so the two stay equal.
                Points.Add(Points[1]);
            }

        }

        /// <summary>
        /// Shifts the outline from index 1 onward, so the anchor P0 stays put, then CalcStartPoint
        /// re-rotates the outline against the anchor.
        /// </summary>
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            if (DrawItemState == DrawItemState.Move)
            {
                for (int i = 1; i < Points.Count; i++)
                {
                    Points[i] = new Point(Points[i].X + offsetX, Points[i].Y + offsetY);
                }
                CalcStartPoint();
            }
        }

        /// <summary>
        /// Handles 1 to 9 resize the outline: in Drawing's layout, odd indices are edge midpoints
        /// and move one edge, taking only the offset across that edge, while even indices are
        /// corners and move two edges. Midpoints of the edges beside a moved edge move by half.
        /// Example: corner 2 by (10, 20) adds 20 to Y of 1, 2, 8, 9, 10 to X of 2, 3, 4, 10 to Y of
        /// 3 and 7, and 5 to X of 1, 5, 9.
        /// </summary>
        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            if (indexPoint > 0)
            {
                var arrY = new System.Collections.Generic.List<int>();
                var arrY2 = new System.Collections.Generic.List<int>();
                var arrX = new System.Collections.Generic.List<int>();
                var arrX2 = new System.Collections.Generic.List<int>();

                switch (indexPoint)
                {
                    case 1:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });
                        break;
                    case 2:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 2, 3, 4 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 3:
                        arrX.AddRange(new System.Collections.Generic.List<int>() { 2, 3, 4 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 4:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 4, 5, 6 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 2, 3, 4 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 5:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 4, 5, 6 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });
                        break;
                    case 6:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 4, 5, 6 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 6, 7, 8 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 7:
                        arrX.AddRange(new System.Collections.Generic.List<int>() { 6, 7, 8 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 8:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 6, 7, 8 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 9:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });
                        break;
                }

                for (int i = 0; i < arrY.Count; i++)
                {
                    Points[arrY[i]] = new Point(Points[arrY[i]].X, Points[arrY[i]].Y + offsetY);
                }
                for (int i = 0; i < arrX.Count; i++)
                {
                    Points[arrX[i]] = new Point(Points[arrX[i]].X + offsetX, Points[arrX[i]].Y);
                }
                for (int i = 0; i < arrY2.Count; i++)
                {
                    Points[arrY2[i]] = new Point(Points[arrY2[i]].X, Points[arrY2[i]].Y + (offsetY / 2));
                }
                for (int i = 0; i < arrX2.Count; i++)
                {
                    Points[arrX2[i]] = new Point(Points[arrX2[i]].X + (offsetX / 2), Points[arrX2[i]].Y);
                }
            }
            else
            {
                // Index 0 moves the anchor alone, and the outline is then rotated so that the
                // point nearest the new anchor is at 1.
                Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
                CalcStartPoint();
            }
        }

        /// <summary>
        /// Uses the same tables as the indexed overload, keyed by indexMovePoint, which
        /// OnPointsChanged sets as points are added.
        /// </summary>
        public override void MovePoint(double offsetX, double offsetY)
        {
            if (indexMovePoint > 0)
            {
                var arrY = new System.Collections.Generic.List<int>();
                var arrY2 = new System.Collections.Generic.List<int>();
                var arrX = new System.Collections.Generic.List<int>();
                var arrX2 = new System.Collections.Generic.List<int>();

                switch (indexMovePoint)
                {
                    case 1:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });
                        break;
                    case 2:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 2, 3, 4 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 3:
                        arrX.AddRange(new System.Collections.Generic.List<int>() { 2, 3, 4 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 4:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 4, 5, 6 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 2, 3, 4 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 5:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 4, 5, 6 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });
                        break;
                    case 6:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 4, 5, 6 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 6, 7, 8 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 7:
                        arrX.AddRange(new System.Collections.Generic.List<int>() { 6, 7, 8 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 8:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });

                        arrX.AddRange(new System.Collections.Generic.List<int>() { 6, 7, 8 });
                        arrX2.AddRange(new System.Collections.Generic.List<int>() { 1, 5, 9 });
                        break;
                    case 9:
                        arrY.AddRange(new System.Collections.Generic.List<int>() { 1, 2, 8, 9 });
                        arrY2.AddRange(new System.Collections.Generic.List<int>() { 3, 7 });
                        break;
                }

                for (int i = 0; i < arrY.Count; i++)
                {
                    Points[arrY[i]] = new Point(Points[arrY[i]].X, Points[arrY[i]].Y + offsetY);
                }
                for (int i = 0; i < arrX.Count; i++)
                {
                    Points[arrX[i]] = new Point(Points[arrX[i]].X + offsetX, Points[arrX[i]].Y);
                }
                for (int i = 0; i < arrY2.Count; i++)
                {
                    Points[arrY2[i]] = new Point(Points[arrY2[i]].X, Points[arrY2[i]].Y + (offsetY / 2));
                }
                for (int i = 0; i < arrX2.Count; i++)
                {
                    Points[arrX2[i]] = new Point(Points[arrX2[i]].X + (offsetX / 2), Points[arrX2[i]].Y);
                }
            }
            else
            {
                Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);
                CalcStartPoint();
            }
        }

        /// <summary>
        /// Finds the outline point nearest the anchor by the length MathGeometry.GetLength reports
        /// for P0 and each of points 1 to 9; the strict comparison keeps the lowest index on ties.
        /// </summary>
        private void CalcStartPoint()
        {
            int indexMinLen = 1;
            double minLen = int.MaxValue;
            for (int i = 1; i < Points.Count; i++)
            {
                double len = MathGeometry.GetLength(Points[0], Points[i]);
                if (len < minLen)
                {
                    indexMinLen = i;
                    minLen = len;
                }
            }

            // Rotates points 1 to 9 so the nearest one lands at 1, wrapping from 9 back to 2
            // because 1 and 9 hold the same point. Example: nearest 3 gives new 1 to 9 equal to
            // old 3, 4, 5, 6, 7, 8, 9, 2, 3, so 9 still equals 1.
            if (currentMinIndex != indexMinLen)
            {
                // The copy is needed because the loop overwrites Points as it reads; slot 0 is
                // left unused.
                Point[] pointsCopy = new Point[Points.Count];
                for (int i = 1; i < Points.Count; i++)
                {
                    pointsCopy[i] = Points[i];
                }

                for (int i = indexMinLen, j = 1; j < Points.Count; i++, j++)
                {
                    if (i >= Points.Count)
                        i = 2;

                    Points[j] = new Point(pointsCopy[i].X, pointsCopy[i].Y);
                }

                // Stores the old index rather than 1, so the next call usually finds the same
                // point at 1 and rotates from 1, which writes every point back unchanged.
                currentMinIndex = indexMinLen;
            }
        }

        /// <summary>
        /// Copies name, color, comment, text and size but not Points; the size's fit step does
        /// nothing while the clone has fewer than ten points.
        /// </summary>
        public override DrawItem Clone()
        {
            TextNote item = new TextNote
            {
                NameDrawItem = this.NameDrawItem,
                ColorDrawItem = this.ColorDrawItem,
                Comment = this.Comment,
                Text = this.Text,
                TextSize = this.TextSize
            };

            return item;

        }
    }
}
