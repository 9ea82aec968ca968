/*
 * A resizable text note on the drawing canvas: eight points trace a rectangle, an image is pinned
 * to its visual upper-left corner and a text block is centered inside. Drawing lays out the
 * rectangle at the minimum size, RenderImageAndText grows it to fit the measured text and
 * re-centers the text, and MovePoint reshapes it from the handle held in indexMovePoint. Changes
 * to Text or TextSize go through TextSizeChanged. Every change to Points refreshes the border
 * handles through OnPointsChanged.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Entities;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for CloudNote.xaml
    /// </summary>
    public partial class CloudNote : DrawItem, ITextable, IAnnotation
    {
        /// <summary>
        /// Index of the corner the image is pinned to; GetTopIndexPoint recomputes it on each
        /// render.
        /// </summary>
        int topPointIndex = 3;
        /// <summary>
        /// Font size used to measure the text in CalcActualWidthAndHeight, so this value, not
        /// FontSize, decides how far the box grows.
        /// </summary>
        double textSize = 50;
        string text = "Example Text";

        public double TextSize
        {
            get { return textSize; }
            set
            {
                textSize = value;
                TextSizeChanged();
                OnPropertyChanged("TextSize");
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                TextSizeChanged();
                OnPropertyChanged("Text");
            }
        }

        public CloudNote()
        {
            InitializeComponent();
            this.MinHeight = 110;
            this.MinWidth = 200;
            FontSize = 50;
            TextSizeChanged();
            Points.Changed += OnPointsChanged;
            DimensionType = DimensionType.Length;
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }

        /// <summary>
        /// Re-lays out the note after Text or TextSize changes. OpacityBackground is read first and
        /// written back after rendering, so the item keeps the opacity it had before the point
        /// updates made during rendering. A TextSize change is raised even when only Text changed.
        /// </summary>
        private void TextSizeChanged()
        {
            double opacity = OpacityBackground;
            RenderImageAndText();
            OpacityBackground = opacity;
            OnPropertyChanged("TextSize");
        }

        private void OnPointsChanged(object sender, EventArgs e)
        {
            // Keeps the collection at eight points, the count every fixed index in this class
            // relies on; a ninth point is dropped.
            if (Points.Count > 8)
            {
                Points.RemoveAt(8);
            }
            // While the note is first being drawn, each new point gets a matching border handle
            // and becomes the handle being moved.
            if (DrawItemState == DrawItemState.FirstDrawing && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                indexMovePoint = Points.Count - 1;
            }
            RenderBorderPoint();
        }

        public override bool FillContains(Point currentMousePosition) => Poly.RenderedGeometry.FillContains(currentMousePosition);

        public override bool UndoAction(Point currentMousePosition)
        {
            return false;
        }

        /// <summary>
        /// On the first call with no points, lays out the box with the cursor as its top-left
        /// corner, MinWidth wide and MinHeight tall, clockwise from bottom-middle (0) through
        /// bottom-left (1), left-middle (2), top-left (3) and on round. With the cursor at
        /// (100,100) and the 200 by 110 minimum, point 5 is (300,100) and point 0 is (200,210).
        /// Later calls only re-render.
        /// </summary>
        public override void Drawing(Point currentMousePosition)
        {
            if (Points.Count == 0)
            {
                Points.Add(new Point(currentMousePosition.X + MinWidth / 2, currentMousePosition.Y + MinHeight));
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y + MinHeight));
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y + MinHeight / 2));
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y));
                Points.Add(new Point(currentMousePosition.X + MinWidth / 2, currentMousePosition.Y));
                Points.Add(new Point(currentMousePosition.X + MinWidth, currentMousePosition.Y));
                Points.Add(new Point(currentMousePosition.X + MinWidth, currentMousePosition.Y + MinHeight / 2));
                Points.Add(new Point(currentMousePosition.X + MinWidth, currentMousePosition.Y + MinHeight));
            }
            image.Visibility = Visibility.Visible;
            textBlock.Visibility = Visibility.Visible;
            RenderImageAndText();
        }

        /// <summary>
        /// Picks which of corners 3, 5, 1 and 7 is visually top-left, so the image stays there even
        /// after handles are dragged past the opposite side. In an upright box corner 3 is above
        /// corner 1 and the top row is used; if a drag has flipped the box, the bottom row (1 and
        /// 7) is the higher one. Within the chosen row the corner with the smaller X wins.
        /// </summary>
        private int GetTopIndexPoint()
        {
            if (Points[3].Y < Points[1].Y)
            {
                if (Points[3].X < Points[5].X)
                {
                    return 3;
                }
                else
                {
                    return 5;
                }
            }
            else
            {
                if (Points[1].X < Points[7].X)
                {
                    return 1;
                }
                else
                {
                    return 7;
                }
            }
        }
        private void RenderImageAndText()
        {
            // Does nothing until all eight points exist.
            if (Points.Count == 8)
            {
                topPointIndex = GetTopIndexPoint();
                image.Visibility = Visibility.Visible;
                textBlock.Visibility = Visibility.Visible;
                double actualWidth, actualHeight;
                Canvas.SetTop(image, Points[topPointIndex].Y);
                Canvas.SetLeft(image, Points[topPointIndex].X);
                CalcActualWidthAndHeight(out actualWidth, out actualHeight);
                // Text wider than MinWidth widens the box to the text width plus a 70 margin,
                // moving the right column (5, 6, 7) relative to the left column and the middles 4
                // and 0 to half that distance. For 300-wide text with MinWidth 200, extend is 370,
                // so point 5 lands 370 right of point 3 and MinWidth becomes 370; a later render
                // with the same text leaves the box alone.
                if (actualWidth > MinWidth)
                {
                    double extend = actualWidth + 70;
                    Points[5] = new Point(Points[3].X + extend, Points[3].Y);
                    Points[6] = new Point(Points[2].X + extend, Points[2].Y);
                    Points[7] = new Point(Points[1].X + extend, Points[1].Y);
                    Points[4] = new Point(Points[3].X + extend / 2, Points[3].Y);
                    Points[0] = new Point(Points[1].X + extend / 2, Points[1].Y);
                    MinWidth = extend;
                }

                // Height is grown the same way after the width, reading points 4 and 5 that the
                // width step may have just moved, so the corners stay aligned when both steps run.
                if (actualHeight > MinHeight)
                {
                    double extend = actualHeight + 70;
                    Points[0] = new Point(Points[4].X, Points[4].Y + extend);
                    Points[1] = new Point(Points[3].X, Points[3].Y + extend);
                    Points[7] = new Point(Points[5].X, Points[5].Y + extend);
                    Points[2] = new Point(Points[3].X, Points[3].Y + extend / 2);
                    Points[6] = new Point(Points[5].X, Points[5].Y + extend / 2);
                    MinHeight = extend;
                }

                // Centers the text block on the box: the horizontal center comes from the side
                // middles 2 and 6, the vertical center from the top and bottom middles 4 and 0.
                double canvasLeft = (Points[2].X + Points[6].X) / 2 - actualWidth / 2;
                double canvasTop = (Points[4].Y + Points[0].Y) / 2 - actualHeight / 2;
                Canvas.SetTop(textBlock, canvasTop);
                Canvas.SetLeft(textBlock, canvasLeft);
            }
        }

        /// <summary>
        /// Measures Text at TextSize with the text block's font family and the control's DPI,
        /// giving the size RenderImageAndText fits the box to.
        /// </summary>
        private void CalcActualWidthAndHeight(out double actualWidth, out double actualHeight)
        {
            FormattedText formattedText = new FormattedText(
                        Text,
                        System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface(textBlock.FontFamily.Source),
                        TextSize,
                        Brushes.Black,
                        VisualTreeHelper.GetDpi(this).PixelsPerDip);
            actualWidth = formattedText.Width;
            actualHeight = formattedText.Height;
        }

        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Only a finished note moves as a whole; each shifted point raises Points.Changed, and
            // the render afterwards re-pins the image and text.
            if (DrawItemState == DrawItemState.Generated)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    MovePoint(i, offsetX, offsetY);
                }
                RenderImageAndText();
            }
        }

        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
        }

        /// <summary>
        /// Drags the handle stored in indexMovePoint. Each case lists points that take the full
        /// offset and points that take half of it, so edge-middle points stay centered between the
        /// corners that move. Dragging bottom-middle (0) down by 20 moves points 0, 1 and 7 down 20
        /// and side middles 2 and 6 down 10; a corner such as 1 also moves the left column 1, 2, 3
        /// by the X offset and the middles 0 and 4 by half. An index outside 0 to 7 moves nothing.
        /// </summary>
        public override void MovePoint(double offsetX, double offsetY)
        {
            List<int> indexesY = new List<int>();
            List<int> halfIndexesY = new List<int>();
            List<int> indexesX = new List<int>();
            List<int> halfIndexesX = new List<int>();
            switch (indexMovePoint)
            {
                case 0:
                    indexesY.AddRange(new List<int> { 0, 1, 7 });
                    halfIndexesY.AddRange(new List<int> { 2, 6 });
                    break;
                case 1:
                    indexesY.AddRange(new List<int> { 0, 1, 7 });
                    halfIndexesY.AddRange(new List<int> { 2, 6 });
                    indexesX.AddRange(new List<int> { 1, 2, 3 });
                    halfIndexesX.AddRange(new List<int> { 0, 4 });
                    break;
                case 2:
                    indexesX.AddRange(new List<int> { 1, 2, 3 });
                    halfIndexesX.AddRange(new List<int> { 0, 4 });
                    break;
                case 3:
                    indexesX.AddRange(new List<int> { 1, 2, 3 });
                    halfIndexesX.AddRange(new List<int> { 0, 4 });
                    halfIndexesY.AddRange(new List<int> { 3, 4, 5 });
                    indexesY.AddRange(new List<int> { 2, 6 });
                    break;
                case 4:
                    halfIndexesY.AddRange(new List<int> { 3, 4, 5 });
                    indexesY.AddRange(new List<int> { 2, 6 });
                    break;
                case 5:
                    halfIndexesY.AddRange(new List<int> { 3, 4, 5 });
                    indexesY.AddRange(new List<int> { 2, 6 });
                    indexesX.AddRange(new List<int> { 5, 6, 7 });
                    halfIndexesX.AddRange(new List<int> { 0, 4 });
                    break;
                case 6:
                    indexesX.AddRange(new List<int> { 5, 6, 7 });
                    halfIndexesX.AddRange(new List<int> { 0, 4 });
                    break;
                case 7:
                    indexesX.AddRange(new List<int> { 5, 6, 7 });
                    halfIndexesX.AddRange(new List<int> { 0, 4 });
                    indexesY.AddRange(new List<int> { 0, 1, 7 });
                    halfIndexesY.AddRange(new List<int> { 2, 6 });
                    break;
                default:
                    break;
            }
            for (int i = 0; i < indexesY.Count; i++)
            {
                Points[indexesY[i]] = new Point(Points[indexesY[i]].X, Points[indexesY[i]].Y + offsetY);
            }

            for (int i = 0; i < indexesX.Count; i++)
            {
                Points[indexesX[i]] = new Point(Points[indexesX[i]].X + offsetX, Points[indexesX[i]].Y);
            }

            for (int i = 0; i < halfIndexesY.Count; i++)
            {
                Points[halfIndexesY[i]] = new Point(Points[halfIndexesY[i]].X, Points[halfIndexesY[i]].Y + offsetY / 2);
            }

            for (int i = 0; i < halfIndexesX.Count; i++)
            {
                Points[halfIndexesX[i]] = new Point(Points[halfIndexesX[i]].X + offsetX / 2, Points[halfIndexesX[i]].Y);
            }

            // After re-rendering, MinWidth and MinHeight are reset to the box's current size, so
            // the next text fit compares against the box as the user left it.
            RenderImageAndText();
            MinWidth = Math.Abs(Points[2].X - Points[6].X);
            MinHeight = Math.Abs(Points[4].Y - Points[0].Y);
        }

        /// <summary>
        /// The copy carries name, color, comment, text and text size but no points, so it has no
        /// box until Drawing lays one out.
        /// </summary>
        public override DrawItem Clone()
        {
            CloudNote drawItem = new CloudNote() { NameDrawItem = NameDrawItem, ColorDrawItem = ColorDrawItem, Comment = Comment, Text = Text, TextSize = TextSize };
            return drawItem;
        }

        public override Geometry GetGeometry() => Poly.RenderedGeometry;
    }
}
