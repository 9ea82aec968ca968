/*
 * CircleNote is a text annotation drawn as an eight-point outline around a text label. Point 0 is
 * bottom-middle, then 1 to 7 run bottom-left, left-middle, top-left, top-middle, top-right,
 * right-middle and bottom-right, as Drawing first lays them out. RenderImageAndText measures Text
 * at TextSize, rebuilds the outline from Points[3] so it encloses the text with a margin, then
 * places the image and centres the text block. Changing Text or the size, dragging a handle and
 * moving the whole note all end in that method, while the Points.Changed handler trims the list to
 * eight points and keeps the border markers in step.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Логика взаимодействия для CircleNote.xaml
    /// </summary>
    public partial class CircleNote : DrawItem, ITextable,IAnnotation
    {
        /// <summary>
        /// Index of the point the image is pinned to; it starts at 3, the top-left point of the
        /// initial layout, and is recomputed by GetTopIndexPoint on each render.
        /// </summary>
        private int  topPointIndex = 3;
        private double textSize = 25;

        /// <summary>
        /// TextSize and NewSize read and write the same field, so either setter resizes the
        /// outline; both go through TextSizeChanged.
        /// </summary>
        public double TextSize
        {
            get { return textSize; }
            set { textSize = value; TextSizeChanged(); OnPropertyChanged("TextSize"); }
        }
        public double NewSize
        {
            get { return textSize; }
            set { textSize = value; TextSizeChanged(); OnPropertyChanged("NewSize"); }
        }

        private string text = "Example Text";
        public string Text
        {
            get { return text; }
            // Text is stored before TextSizeChanged runs, so the measurement uses the new text.
            set { text = value; TextSizeChanged(); OnPropertyChanged("Text"); }
        }

        /// <summary>
        /// MinWidth 200 and MinHeight 110 size the first outline in Drawing; afterwards
        /// RenderImageAndText overwrites them with the fitted size.
        /// </summary>
        public CircleNote()
        {
            InitializeComponent();
            this.MinHeight = 110;
            this.FontSize = 25;
            this.MinWidth = 200;
            Points.Changed += OnPointsChanged;
            // Marked with DimensionType.Count rather than an area or a length.
            DimensionType = Core.Enums.DimensionType.Count;
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }

        /// <summary>
        /// Keeps OpacityBackground across the redraw by reading it before RenderImageAndText and
        /// writing it back after. It raises a change for TextSize even when called from the Text or
        /// NewSize setter.
        /// </summary>
        private  void TextSizeChanged()
        {
            double opacity = OpacityBackground;
            RenderImageAndText();
            OpacityBackground = opacity;
            OnPropertyChanged("TextSize");
        }

        /// <summary>
        /// Trims Points to eight, then, while drawing, gives each new point a border marker and
        /// makes it the point that follows the cursor; after the eight points of Drawing, that is
        /// point 7.
        /// </summary>
        private void OnPointsChanged(object sender, EventArgs e)
        {
            // Only index 8 is removed per call, but the removal fires this handler again, which
            // removes the next one while the list is still longer than eight.
            if (Points.Count>8)
            {
                Points.RemoveAt(8);
            }
            if (DrawItemState == DrawItemState.NotEndDrawing && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);                
                //индекс точки ,которая привязана к курсору - равен последней доступной точке в коллекции
                indexMovePoint = Points.Count - 1;
            }

            // Markers are re-rendered on every change, including each single point update made
            // while the outline is refitted.
            RenderBorderPoint();
        }


        public override bool FillContains(Point currentMousePosition)
        {

            // Hit test against the filled rendered outline, so a click inside the note counts.
            return Poly.RenderedGeometry.FillContains(currentMousePosition);

        }

        //обработка ситуации, когда была добавлена лишняя точка
        public override bool UndoAction(Point currentMousePosition)
        {
            // Undo never removes anything and always reports false.
            return false;
        }


        //отрисовка мухи 
        public override void Drawing(Point currentMousePosition)
        {
            // Only the first call lays out the eight points, with the cursor as the top-left
            // corner, extending MinWidth 200 right and MinHeight 110 down. With the cursor at
            // (100, 50), point 3 is at (100, 50), 5 at (300, 50), 1 at (100, 160) and 0 at (200,
            // 160). Later calls only refresh the image and text.
            if (Points.Count == 0)
            {
                Points.Add(new Point(currentMousePosition.X+this.MinWidth/2, currentMousePosition.Y + this.MinHeight));
                Points.Add(new Point(currentMousePosition.X , currentMousePosition.Y + this.MinHeight));
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y + this.MinHeight/2));
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y));
                Points.Add(new Point(currentMousePosition.X + this.MinWidth/2, currentMousePosition.Y));
                Points.Add(new Point(currentMousePosition.X + this.MinWidth, currentMousePosition.Y));
                Points.Add(new Point(currentMousePosition.X + this.MinWidth, currentMousePosition.Y + this.MinHeight / 2));
                Points.Add(new Point(currentMousePosition.X + this.MinWidth, currentMousePosition.Y + this.MinHeight));
            }
            image.Visibility = Visibility.Visible;
            textBlock.Visibility = Visibility.Visible;
            RenderImageAndText();
        }

        /// <summary>
        /// Picks the point that currently lies top-left, since dragging handles past each other can
        /// flip the outline: if point 3 is above point 1, the more leftward of 3 and 5, otherwise
        /// the more leftward of 1 and 7.
        /// </summary>
        private int GetTopIndexPoint()
        {
            if (Points[3].Y<Points[1].Y)
            {
                return (Points[3].X< Points[5].X)?3:5;
            }
            else
            {
                return(Points[1].X < Points[7].X)?1:7;
            }
        }

        private void RenderImageAndText()
        {
            // Does nothing until all eight points exist.
            if (Points.Count==8)
            {
                topPointIndex = GetTopIndexPoint();
                image.Visibility = Visibility.Visible;
                textBlock.Visibility = Visibility.Visible;
                Canvas.SetTop(image, Points[topPointIndex].Y);
                Canvas.SetLeft(image, Points[topPointIndex].X);

                double actualWidth;
                double actualHeight;

                // Width and height of the text laid out unwrapped at TextSize.
                CalcActualWidthAndHeight(out actualWidth, out actualHeight);


                // Box size is the text size plus 70 on each axis, and at least 100: text 130 by 33
                // gives 200 by 103, and text 20 by 20 gives 100 by 100.
                double newWidth = Math.Max(actualWidth + 70, 100);
                double newHeight = Math.Max(actualHeight + 70, 100);

                // The first pass sets the right column and the middles from the left column using
                // the new width; points 0 and 7 are set again in the second pass below.
                Points[5] = new Point(Points[3].X + newWidth, Points[3].Y);
                Points[6] = new Point(Points[2].X + newWidth, Points[2].Y);
                Points[7] = new Point(Points[1].X + newWidth, Points[1].Y);
                Points[4] = new Point(Points[3].X + newWidth / 2, Points[3].Y);
                Points[0] = new Point(Points[1].X + newWidth / 2, Points[1].Y);


                this.MinWidth = newWidth;


                // The second pass hangs the bottom row and the side middles from the top row using
                // the new height, so the outline becomes a newWidth by newHeight box with
                // Points[3] as its top-left corner. Each assignment fires the Changed handler.
                Points[0] = new Point(Points[4].X, Points[4].Y + newHeight);
                Points[1] = new Point(Points[3].X, Points[3].Y + newHeight);
                Points[7] = new Point(Points[5].X, Points[5].Y + newHeight);
                Points[2] = new Point(Points[3].X, Points[3].Y + newHeight / 2);
                Points[6] = new Point(Points[5].X, Points[5].Y + newHeight / 2);

                this.MinHeight = newHeight;

                // The text block is centred in the box: for a box 200 wide starting at x 100 and
                // text 130 wide, the left edge is 200 - 65 = 135.
                double textBlockX = (Points[2].X + Points[6].X) / 2-actualWidth / 2;
                double textBlockY = (Points[4].Y + Points[0].Y) / 2-actualHeight/2;

                Canvas.SetTop(textBlock, textBlockY);
                Canvas.SetLeft(textBlock, textBlockX);
            }
        }

        /// <summary>
        /// Measures Text with the en-us culture, the font family of the text block, TextSize and
        /// the element's pixels per dip.
        /// </summary>
        private void CalcActualWidthAndHeight(out double actualWidth, out double actualHeight)
        {
            FormattedText tempFormattedText = new FormattedText(Text,
                                            System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                            FlowDirection.LeftToRight,
                                            new Typeface(textBlock.FontFamily.Source),
                                            TextSize,
                                            Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            actualWidth = tempFormattedText.Width;
            actualHeight = tempFormattedText.Height;
        }

        //перемещение  мухи целиком
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Moves only a finished note: every point is shifted, then the image and text are
            // placed again.
            if (DrawItemState == DrawItemState.Ended)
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
        /// Drags the handle at indexMovePoint. topApexIndexes are shifted by the full vertical
        /// offset, rightHorVertIndexes by the full horizontal offset, centerApexHorVertIndexes by
        /// half the vertical offset and bottomHorVertIndexes by half the horizontal offset, so the
        /// middle points stay halfway. Example: dragging point 1 by (10, 20) moves 0, 1 and 7 down
        /// 20, moves 2 and 6 down 10, moves 1, 2 and 3 right 10, and moves 0 and 4 right 5.
        /// </summary>
        public override void MovePoint(double offsetX, double offsetY)
        {
            //играем со смещением углов фигуры - перемещаем вертикально или горизонтально соседние узлы
            List<int> topApexIndexes = new List<int>();
            List<int> centerApexHorVertIndexes = new List<int>();
            List<int> rightHorVertIndexes = new List<int>();
            List<int> bottomHorVertIndexes = new List<int>();

            // Middle handles move on one axis only, 0 and 4 vertically and 2 and 6 horizontally;
            // corner handles move on both axes.
            switch (indexMovePoint)
            {
                case 0://нижний
                    {
                        topApexIndexes.AddRange(new List<int> { 0, 1, 7 });
                        centerApexHorVertIndexes.AddRange(new List<int> { 2, 6 });

                        break;
                    }

                case 1://левый нижний
                    {
                        topApexIndexes.AddRange(new List<int> { 0, 1, 7 });
                        centerApexHorVertIndexes.AddRange(new List<int> { 2, 6 });
                        rightHorVertIndexes.AddRange(new List<int> { 1, 2, 3 });
                        bottomHorVertIndexes.AddRange(new List<int> {  0, 4 });
                        break;
                    }

                case 2://левый центральный
                    {
                        rightHorVertIndexes.AddRange(new List<int> { 1, 2, 3 });
                        bottomHorVertIndexes.AddRange(new List<int> { 0, 4 });
                        break;
                    }

                case 3://левый верхний
                    {
                        rightHorVertIndexes.AddRange(new List<int> { 1, 2, 3 });
                        bottomHorVertIndexes.AddRange(new List<int> { 0, 4 });
                        topApexIndexes.AddRange(new List<int> { 3, 4, 5 });
                        centerApexHorVertIndexes.AddRange(new List<int> { 2, 6 });
                        break;
                    }

                case 4://верхний центральный
                    {
                        topApexIndexes.AddRange(new List<int> { 3, 4, 5 });
                        centerApexHorVertIndexes.AddRange(new List<int> { 2, 6 });
                        break;
                    }

                case 5://правый верхний
                    {
                        topApexIndexes.AddRange(new List<int> { 3, 4, 5 });
                        centerApexHorVertIndexes.AddRange(new List<int> { 2, 6 });
                        rightHorVertIndexes.AddRange(new List<int> { 5, 6, 7 });
                        bottomHorVertIndexes.AddRange(new List<int> { 0, 4 });
                        break;
                    }
                case 6:
                    {
                        rightHorVertIndexes.AddRange(new List<int> { 5, 6, 7 });
                        bottomHorVertIndexes.AddRange(new List<int> { 0, 4 });
                        break;
                    }
                case 7:
                    {
                        rightHorVertIndexes.AddRange(new List<int> { 5, 6, 7 });
                        bottomHorVertIndexes.AddRange(new List<int> { 0, 4 });
                        topApexIndexes.AddRange(new List<int> { 0, 1, 7 });
                        centerApexHorVertIndexes.AddRange(new List<int> { 2, 6 });
                        break;
                    }
            }

            topApexIndexes.ForEach(pointIndex =>
            {
                Points[pointIndex] = new Point(Points[pointIndex].X, Points[pointIndex].Y + offsetY);
            });

            for (int i = 0; i < rightHorVertIndexes.Count; i++)
            {
                Points[rightHorVertIndexes[i]] = new Point(Points[rightHorVertIndexes[i]].X + offsetX, Points[rightHorVertIndexes[i]].Y);
            }

            for (int i = 0; i < centerApexHorVertIndexes.Count; i++)
            {
                Points[centerApexHorVertIndexes[i]] = new Point(Points[centerApexHorVertIndexes[i]].X, Points[centerApexHorVertIndexes[i]].Y + offsetY / 2);
            }

            for (int i = 0; i < bottomHorVertIndexes.Count; i++)
            {
                Points[bottomHorVertIndexes[i]] = new Point(Points[bottomHorVertIndexes[i]].X + offsetX / 2, Points[bottomHorVertIndexes[i]].Y);
            }

            // RenderImageAndText then rebuilds the other seven points from Points[3] and the
            // measured text size.
            RenderImageAndText();

        }

        public override DrawItem Clone()
        {
            // The copy carries name, colour, comment, text and size but no points; setting Text
            // and TextSize runs TextSizeChanged, which leaves the outline alone while the copy has
            // fewer than eight points.
            CircleNote circl = new CircleNote()
            {
                NameDrawItem = this.NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment=Comment,
                Text = Text,
                TextSize = TextSize
            };

            return circl;
        }

        public override Geometry GetGeometry()
        {
            // The same rendered outline geometry that FillContains tests against.
            return Poly.RenderedGeometry;
        }
    }
}
