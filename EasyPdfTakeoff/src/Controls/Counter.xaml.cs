/*
 * A counting marker: a small box of eight points with an ellipse centered in it and a text label
 * at its top-left corner, whose quantity is the product of its count and multiplier factors.
 * Drawing builds the box around the cursor, and every change to Points runs OnPointsChanged, which
 * places the handles, the label and the ellipse and sizes the ellipse to the box. Setting any of
 * the six count or multiplier properties recomputes Dimension through Scaling. The box can be
 * moved as a whole but its handles do not reshape it.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for Counter.xaml
    /// </summary>
    public partial class Counter : DrawItem, ITextable, ICalculable, ICountable
    {
        /// <summary>
        /// Half the box width used by Drawing; once all eight points exist OnPointsChanged
        /// overwrites it with the full box width, which then sizes the ellipse.
        /// </summary>
        double widthCounter = 20;
        double heightCounter = 20;
        double rate;
        double cost;
        string text = "1";
        double dimension = 1;
        double textSize;
        int count = 1;
        double multiple = 1;
        int groupCount = 1;
        double groupMultiple = 1;
        int pageCount = 1;
        double pageMultiple = 1;

        public double Dimension
        {
            get { return dimension; }
            set
            {
                dimension = value;
                OnPropertyChanged("Dimension");
            }
        }

        public double HeightCounter
        {
            get { return heightCounter; }
            set
            {
                heightCounter = value;
                OnPropertyChanged("HeightCounter");
            }
        }

        public double WidthCounter
        {
            get { return widthCounter; }
            set
            {
                widthCounter = value;
                OnPropertyChanged("WidthCounter");
            }
        }

        public double Rate
        {
            get { return rate; }
            set
            {
                rate = value;
                OnPropertyChanged("Rate");
            }
        }

        public double Cost
        {
            get { return cost; }
            set
            {
                cost = value;
                OnPropertyChanged("Cost");
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        public double TextSize
        {
            get { return textSize; }
            set
            {
                textSize = value;
                OnPropertyChanged("TextSize");
            }
        }

        public double SlopeAngle { get; set; }

        public int Count
        {
            get { return count; }
            set
            {
                count = value;
                OnPropertyChanged("Count");
                Scaling();
            }
        }

        public double Multiple
        {
            get { return multiple; }
            set
            {
                multiple = value;
                OnPropertyChanged("Multiple");
                Scaling();
            }
        }

        public int GroupCount
        {
            get { return groupCount; }
            set
            {
                groupCount = value;
                OnPropertyChanged("GroupCount");
                Scaling();
            }
        }

        public double GroupMultiple
        {
            get { return groupMultiple; }
            set
            {
                groupMultiple = value;
                OnPropertyChanged("GroupMultiple");
                Scaling();
            }
        }

        public int PageCount
        {
            get { return pageCount; }
            set
            {
                pageCount = value;
                OnPropertyChanged("PageCount");
                Scaling();
            }
        }

        public double PageMultiple
        {
            get { return pageMultiple; }
            set
            {
                pageMultiple = value;
                OnPropertyChanged("PageMultiple");
                Scaling();
            }
        }

        public Counter()
        {
            InitializeComponent();
            Points = new PointCollection();
            Points.Changed += OnPointsChanged;
            DimensionType = DimensionType.QTY;
            DrawItemState = DrawItemState.FirstDrawing;
            DataContext = this;
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }

        /// <summary>
        /// Dimension is the product of all six factors, so a zero in any of them makes it zero.
        /// Count 3, Multiple 2 and GroupCount 2 with the rest at 1 give 12.
        /// </summary>
        public void Scaling()
        {
            Dimension = 1 * Multiple * Count * PageCount * PageMultiple * GroupCount * GroupMultiple;
        }

        private void OnPointsChanged(object sender, EventArgs e)
        {
            if (DrawItemState == DrawItemState.FirstDrawing && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                indexMovePoint = Points.Count - 1;
            }
            RenderBorderPoint();
            // Layout needs all eight points, so nothing is placed while Drawing is still adding
            // them.
            if (Points.Count == 8)
            {
                Canvas.SetLeft(CounterTextBlock, Points[3].X);
                Canvas.SetTop(CounterTextBlock, Points[3].Y);
                Canvas.SetLeft(CounterEllipse, (Points[2].X + Points[6].X) / 2);
                Canvas.SetTop(CounterEllipse, (Points[0].Y + Points[4].Y) / 2);
                // The ellipse takes the box's full width and height, set before the second
                // placement so its top-left sits half its size back from the box center; that
                // placement replaces the pair of calls just above.
                WidthCounter = Math.Abs(Points[2].X - Points[6].X);
                HeightCounter = Math.Abs(Points[0].Y - Points[4].Y);
                Canvas.SetLeft(CounterEllipse, (Points[2].X + Points[6].X) / 2 - WidthCounter / 2);
                Canvas.SetTop(CounterEllipse, (Points[0].Y + Points[4].Y) / 2 - HeightCounter / 2);
            }
        }

        public override bool FillContains(Point currentMousePosition) => Poly.RenderedGeometry.FillContains(currentMousePosition);

        public override bool UndoAction(Point currentMousePosition)
        {
            return false;
        }

        /// <summary>
        /// On the first call, builds a box centered on the cursor, reaching WidthCounter to each
        /// side and HeightCounter up and down, clockwise from bottom-middle (0). With the cursor at
        /// (100,100) and both values at 20, point 3 is (80,80) and point 7 is (120,120); the box is
        /// 40 wide, and OnPointsChanged then sets WidthCounter and HeightCounter to 40.
        /// </summary>
        public override void Drawing(Point currentMousePosition)
        {
            if (Points.Count == 0)
            {
                Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y + HeightCounter));
                Points.Add(new Point(Points[0].X - WidthCounter, Points[0].Y));
                Points.Add(new Point(Points[1].X, Points[1].Y - HeightCounter));
                Points.Add(new Point(Points[2].X, Points[2].Y - HeightCounter));
                Points.Add(new Point(Points[3].X + WidthCounter, Points[3].Y));
                Points.Add(new Point(Points[4].X + WidthCounter, Points[4].Y));
                Points.Add(new Point(Points[5].X, Points[5].Y + HeightCounter));
                Points.Add(new Point(Points[6].X, Points[6].Y + HeightCounter));
                Scaling();
            }
        }

        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Moving is allowed while the marker is still being first drawn as well as once
            // generated; each point assignment raises Points.Changed, which re-places the label
            // and ellipse.
            if (DrawItemState == DrawItemState.Generated || DrawItemState == DrawItemState.FirstDrawing)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    Points[i] = new Point(Points[i].X + offsetX, Points[i].Y + offsetY);
                }
            }
        }

        /// <summary>
        /// Empty, so a single handle cannot reshape a counter.
        /// </summary>
        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
        }

        public override void MovePoint(double offsetX, double offsetY)
        {
        }

        /// <summary>
        /// The copy gets text, count and multiple; setting Count and Multiple runs Scaling, so its
        /// Dimension is their product with every other factor at 1. It starts with no points.
        /// </summary>
        public override DrawItem Clone()
        {
            Counter drawItem = new Counter()
            {
                NameDrawItem = NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment = Comment,
                Text = Text,
                Count = Count,
                Multiple = Multiple
            };
            return drawItem;
        }

        public override Geometry GetGeometry() => Poly.RenderedGeometry;
    }
}
