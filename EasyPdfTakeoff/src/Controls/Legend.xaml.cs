/*
 * A legend box listing Dimension entries inside a border on the canvas, with an eight-point
 * polygon traced around that border that FillContains and GetGeometry work from. ShapeInfos is the
 * source list, and its changes are mirrored item by item into the DimensionItems control. Moving
 * shifts the border and retraces the polygon, as does a change of the border's size.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Entities;
using EasyPdfTakeoff.Core.Enums;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for Legend.xaml
    /// </summary>
    public partial class Legend : DrawItem
    {
        int itemsPerColumn = 1;
        double textSize = 12;

        public ObservableCollection<Dimension> ShapeInfos { get; set; }

        public int ItemsPerColumn
        {
            get { return itemsPerColumn; }
            set
            {
                itemsPerColumn = value;
                OnPropertyChanged("ItemsPerColumn");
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

        public Legend()
        {
            InitializeComponent();
            // Starts unplaced with eight placeholder points at the origin, because RenderPolygon
            // only fills in a collection that already holds eight.
            DrawItemState = DrawItemState.NotPlaced;

            ShapeInfos = new ObservableCollection<Dimension>();
            ShapeInfos.CollectionChanged += ShapeInfos_CollectionChanged;

            Points = new PointCollection();
            for (int i = 0; i < 8; i++)
                Points.Add(new Point(0, 0));
            Canvas.SetTop(border, 10);
            Canvas.SetLeft(border, 7);
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            border.MinWidth = 230;
            border.MinHeight = 50;
            DataContext = this;
        }

        /// <summary>
        /// Only the first item of each added or removed batch is copied across, which matches the
        /// single-item Add and Remove events; a Clear arrives as Reset and empties the control.
        /// </summary>
        private void ShapeInfos_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.NewItems.Count > 0)
                DimensionItems.Items.Add(e.NewItems[0]);
            if (e.OldItems != null && e.OldItems.Count > 0)
                DimensionItems.Items.Remove(e.OldItems[0]);
            if (e.Action == NotifyCollectionChangedAction.Reset)
                DimensionItems.Items.Clear();
        }

        /// <summary>
        /// Traces the border clockwise from its top-left corner (0) through the middle of each
        /// side. With the border at (7,10) and 230 by 50, point 2 is (237,10) and point 4 is
        /// (237,60).
        /// </summary>
        private void RenderPolygon()
        {
            if (Points.Count == 8)
            {
                Points[0] = new Point(Canvas.GetLeft(border), Canvas.GetTop(border));
                Points[1] = new Point(Points[0].X + border.ActualWidth / 2, Points[0].Y);
                Points[2] = new Point(Points[1].X + border.ActualWidth / 2, Points[1].Y);
                Points[3] = new Point(Points[2].X, Points[2].Y + border.ActualHeight / 2);
                Points[4] = new Point(Points[3].X, Points[3].Y + border.ActualHeight / 2);
                Points[5] = new Point(Points[4].X - border.ActualWidth / 2, Points[4].Y);
                Points[6] = new Point(Points[5].X - border.ActualWidth / 2, Points[5].Y);
                Points[7] = new Point(Points[6].X, Points[6].Y - border.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Empty: a legend is not laid out from the cursor.
        /// </summary>
        public override void Drawing(Point currentMousePosition)
        {
        }

        public override Geometry GetGeometry() => Poly.RenderedGeometry;

        public override bool FillContains(Point currentMousePosition) => Poly.RenderedGeometry.FillContains(currentMousePosition);

        public override bool UndoAction(Point currentMousePosition)
        {
            return false;
        }

        /// <summary>
        /// Shifts the border by the offset and retraces the polygon from its new position.
        /// </summary>
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            Canvas.SetTop(border, Canvas.GetTop(border) + offsetY);
            Canvas.SetLeft(border, Canvas.GetLeft(border) + offsetX);
            RenderPolygon();
        }

        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
        }

        public override void MovePoint(double offsetX, double offsetY)
        {
        }

        /// <summary>
        /// The copy's ShapeInfos holds the same Dimension objects, not copies, and each add is
        /// mirrored into the copy's DimensionItems.
        /// </summary>
        public override DrawItem Clone()
        {
            Legend legend = new Legend()
            {
                NameDrawItem = NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment = Comment,
                ItemsPerColumn = ItemsPerColumn,
                Thickness = Thickness,
                TextSize = TextSize,
            };
            foreach (Dimension dimension in ShapeInfos)
                legend.ShapeInfos.Add(dimension);
            return legend;
        }

        private void Border_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            RenderPolygon();
        }
    }
}
