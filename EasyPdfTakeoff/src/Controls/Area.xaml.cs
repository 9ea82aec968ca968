/*
 * Area is a polygon take-off item. Each click while drawing appends a point to Points, and the
 * Points.Changed handler adds a border marker and side labels, renders them and calls Scaling.
 * Scaling turns the points into labelled side lengths and a perimeter, stored in LengthOfArea. It
 * also computes an area, stored in Dimension and multiplied by Count, Multiple, GroupCount,
 * GroupMultiple, PageCount and PageMultiple, so setting any of those recalculates it. UndoAction
 * removes the cursor-following point in the reverse of how the handler grew the lists, and
 * MovePoint and MoveDrawObject shift points, which goes through the same handler again.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EasyPdfTakeoff.Core;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Логика взаимодействия для Area.xaml
    /// </summary>
    public partial class Area : DrawItem, ICalculable, ICountable
    {
        /// <summary>
        /// Sign of the nudge Scaling applies to Points[0] when the perimeter collapses; it flips
        /// between 1 and -1 on each nudge, so successive nudges alternate direction.
        /// </summary>
        private int  inverOffsetCorrectValue = 1;
        /// <summary>
        /// Size of that nudge on each axis: one nudge moves Points[0] by (0.1, 0.1) or by (-0.1,
        /// -0.1).
        /// </summary>
        private double inverOffsetValue = 0.1;
        private double dimension;
        /// <summary>
        /// Scaled polygon area times the six multipliers, written by Scaling; each assignment
        /// raises a change notification.
        /// </summary>
        public double Dimension
        {
            get { return dimension; }
            set { dimension = value; OnPropertyChanged("Dimension"); }
        }
        /// <summary>
        /// Perimeter from the last Scaling run, including the closing side once there are three
        /// points or more.
        /// </summary>
        public double LengthOfArea { get; set; }


        private double rate = 0.0;
        public double Rate
        {
            get { return rate; }
            set { rate = value; OnPropertyChanged("Rate"); }
        }

        private double cost = 0.0;
        public double Cost
        {
            get { return cost; }
            set { cost = value; OnPropertyChanged("Cost"); }
        }

        /// <summary>
        /// Count and the five multipliers below default to 1, and each setter reruns Scaling, so
        /// Dimension is recomputed with the new value.
        /// </summary>
        private int count = 1;
        public int Count
        {
            get { return count; }
            set { count = value; OnPropertyChanged("Count"); Scaling(); }
        }

        private double multiple = 1;
        public double Multiple
        {
            get { return multiple; }
            set { multiple = value; OnPropertyChanged("Multiple"); Scaling(); }
        }

        private int groupCount = 1;
        public int GroupCount
        {
            get { return groupCount; }
            set { groupCount = value; OnPropertyChanged("GroupCount"); Scaling(); }
        }

        private double groupMultiple = 1;
        public double GroupMultiple
        {
            get { return groupMultiple; }
            set { groupMultiple = value; OnPropertyChanged("GroupMultiple"); Scaling(); }
        }

        private int pageCount = 1;
        public int PageCount
        {
            get { return pageCount; }
            set { pageCount = value; OnPropertyChanged("PageCount"); Scaling(); }
        }

        private double pageMultiple = 1;
        public double PageMultiple
        {
            get { return pageMultiple; }
            set { pageMultiple = value; OnPropertyChanged("PageMultiple"); Scaling(); }
        }

        public double SlopeAngle { get; set; }

        /// <summary>
        /// Subscribes to Points.Changed before any point exists, so every later add, remove or
        /// replace runs OnPointsChanged; the area and perimeter box stays collapsed until there are
        /// three points.
        /// </summary>
        public Area()
        {
            InitializeComponent();
            Points.Changed += OnPointsChanged;
            DimensionType = DimensionType.Area;
            ShapeSizeBox.Visibility = Visibility.Collapsed;
            // Pixel snapping and aliased edges draw the polygon outline without anti-aliasing.
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }


        /// <summary>
        /// Keeps the border markers and side labels in step with Points. While drawing, each new
        /// point gets a marker and becomes the point that follows the cursor; from the second point
        /// on it also gets a side label, and at exactly three points a second label is added for
        /// the closing side. Trace: the first click adds two points, giving two markers and one
        /// label; a third point gives three labels and a fourth gives four, so from three points
        /// on, labels equal points.
        /// </summary>
        private void OnPointsChanged(object sender, EventArgs e)
        {
            // The count check lets this branch run only when a point was added, not when an
            // existing point is replaced or removed.
            if (DrawItemState == DrawItemState.NotEndDrawing && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                
                //индекс точки ,которая привязана к курсору - равен последней доступной точке в коллекции
                indexMovePoint = Points.Count - 1;
                // две точки - это уже отрезок, а размер надо подписать у отрезка
                if (Points.Count > 1)
                {
                    //Для корректного расчета полного периметра надо баланс иметь на последнюю точку
                    AddSizeSideTextBox(canvas);

                    if (Points.Count == 3)
                    {
                        AddSizeSideTextBox(canvas);
                    }
                }

            }

            if (Points.Count > 0)
            {
                RenderBorderPoint();
            }

            //у отрезка две точки - начальная и конечная
            if (Points.Count > 1)
            {
                RenderTextBoxes();
                // Scaling runs here only while drawing or correcting.
                if (DrawItemState == DrawItemState.NotEndDrawing || DrawItemState == DrawItemState.NotCorrecteDrawing)
                {
                    Scaling();
                }
            }
            if (Points.Count > 2)
            {
                ShapeSizeBox.Visibility = Visibility.Visible;
                // The box is centred on the bounding box of all points, shifted left by 50 and up
                // by 25.
                Canvas.SetLeft(ShapeSizeBox, (Points.Max(t=>t.X)+Points.Min(t=>t.X))/2-50);
                Canvas.SetTop(ShapeSizeBox, (Points.Max(t => t.Y) + Points.Min(t => t.Y)) / 2 - 25);
            }
        }

        /// <summary>
        /// Walks SizeSides in order: label k (counting from 1) gets the side from Points[k-1] to
        /// Points[k] until k reaches Points.Count; that label gets the closing side from Points[0]
        /// to the last point, and the loop stops. With four points and four labels the sides are
        /// 0-1, 1-2, 2-3 and 0-3; with two points and one label, only 0-1. The scaled lengths are
        /// summed into the perimeter.
        /// </summary>
        public void Scaling()
        {
            var index = 1;
            double wholeSide = 0;
            foreach (var sideText in SizeSides)
            {
                double scaledSide = 0;
                if (index>=Points.Count)
                {
                    index--;
                        scaledSide = PlanScale.GetScaleSide(Points[0].GetLength(Points[index]));
                        sideText.Text = $"{scaledSide} {ScaleTool.GetCurrentScaleSymbol(false)}";
                        wholeSide += scaledSide;

                    break;
                }
                else
                {
                    scaledSide = PlanScale.GetScaleSide(Points[index-1].GetLength(Points[index]));
                    sideText.Text = $"{scaledSide} {ScaleTool.GetCurrentScaleSymbol(false)}";
                    wholeSide += scaledSide;
                }
                index++;
            }
            if (Points.Count>0)
            {
                // The area comes from the polygon of all points and is converted to plan units by
                // PlanScale.GetScaleSquare.
                Dimension = PlanScale.GetScaleSquare(Points.ToArray().GetArea());
            }
            // A zero or negative scaled area is replaced by 0.01 before the multipliers, so with
            // two coincident points and all multipliers at 1 the area reads 0.01.
            if (Dimension <=0)
            {
                Dimension = 0.01;
            }

            // Multipliers are applied in turn: an area of 10 with Count 2, Multiple 1.5 and the
            // rest at 1 gives 30. Each step assigns the property and so raises its own change
            // notification.
            Dimension *= Count;
            Dimension *= Multiple;
            Dimension *= GroupCount;
            Dimension *= GroupMultiple;
            Dimension *= PageCount;
            Dimension *= PageMultiple;

            // When the perimeter is 0.01 or less, as right after the first click when both points
            // sit on the cursor, Points[0] is nudged by 0.1 on each axis; this edits Points, so it
            // re-enters OnPointsChanged and, while drawing, Scaling.
            if (wholeSide <= 0.01 && Points.Count > 0)
            {
                Points[0] = new Point(Points[0].X + inverOffsetCorrectValue * inverOffsetValue, Points[0].Y + inverOffsetCorrectValue * inverOffsetValue);
                inverOffsetCorrectValue *=-1;
            }
            // Area is shown with the symbol from GetCurrentScaleSymbol(true), and perimeter with
            // GetCurrentScaleSymbol(false), as for the side labels.
            ShapeSizeBox.Text = $"Area = {Dimension} {ScaleTool.GetCurrentScaleSymbol(true)}{Environment.NewLine}" +
                $"Perimeter = {wholeSide} {ScaleTool.GetCurrentScaleSymbol(false)}";
            LengthOfArea = wholeSide;

        }

        /// <summary>
        /// Hit test against the filled rendered geometry of the polygon, so a click anywhere inside
        /// the shape counts, not only one on its edge.
        /// </summary>
        public override bool FillContains(Point currentMousePosition)
        {

            return Poly.RenderedGeometry.FillContains(currentMousePosition);

        }

        //обработка ситуации, когда была добавлена лишняя точка
        public override bool UndoAction(Point currentMousePosition)
        {

            //убираем из окна точку
            int pointIndex = indexMovePoint;
            // Removes the cursor-following point at indexMovePoint with its marker and side
            // labels, then moves the new last point to the cursor. Markers and labels go first so
            // that when Points.RemoveAt fires the Changed handler, the lists are already trimmed
            // and no marker is re-added.
            indexMovePoint--;
            canvas.Children.Remove(BorderPoints[pointIndex]);
            BorderPoints.RemoveAt(pointIndex);

            // At three points there are three labels, so two are removed to leave the single label
            // of a two-point line; traced with index 2, label 2 goes and then label 1.
            if (Points.Count == 3)
            {
                canvas.Children.Remove(SizeSides[pointIndex]);
                SizeSides.RemoveAt(pointIndex);
            }
            // For other counts one label goes; with two points it is the only label, at index 0.
            if (SizeSides.Count >= 1)
            {
                canvas.Children.Remove(SizeSides[pointIndex - 1]);
                SizeSides.RemoveAt(pointIndex - 1);
            }

            Points.RemoveAt(pointIndex);
            // Returns false while more than one point remains, and true once the removed point was
            // at index 1, leaving only the first point.
            if (indexMovePoint > 0)
            {
                //корректим последнюю точку к курсору
                Points[indexMovePoint] = currentMousePosition;
                return false;
            }
                else
            { 
                    return true;
            }
        }


        //отрисовка мухи 
        public override void Drawing(Point currentMousePosition)
        {
            // The first click adds two points at the cursor: a fixed first vertex and a second one
            // that then follows the mouse. Each later click adds one more following point.
            if (Points.Count == 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    Points.Add(currentMousePosition);
                }
            }
            else
            {
                Points.Add(currentMousePosition);
            }
        }

        //перемещение  мухи целиком
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Whole-shape moves apply only to a finished item; each point is shifted through
            // MovePoint, so each shift fires the Changed handler.
            if (DrawItemState == DrawItemState.Ended)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    MovePoint(i, offsetX, offsetY);
                }

            }
        }

        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            Points[indexPoint]= new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
        }


        public override void MovePoint(double offsetX, double offsetY)
        {
            // Does nothing when indexMovePoint is past the end of Points.
            if (indexMovePoint < Points.Count)
            {
                Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);
            }
        }

        public override DrawItem Clone()
        {
            // The copy gets the name, colour and comment only; points, multipliers and rate are
            // not copied, so it starts with no shape.
            Area area = new Area()
            {
                NameDrawItem = this.NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment=Comment
            };

            return area;
        }

        public override Geometry GetGeometry()
        {
            // The same rendered polygon geometry that FillContains tests against.
            return Poly.RenderedGeometry;
        }
    }
}
