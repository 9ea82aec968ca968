/*
 * Draws a two-point measured line on the plan canvas and keeps its real-world length, its size
 * label and optional division marks in step with the points. Drawing places both endpoints at the
 * click. OnPointsChanged runs as Points changes; it adds border handles and the size label,
 * re-renders them, and calls Scaling and SubDivideAction. Scaling turns the on-screen length into
 * Dimension using PlanScale, the slope and every count and multiplier, and most takeoff setters
 * call it again. When IsSubDivide is set, CheckDifferentLength sizes the division label and tick
 * lists this control keeps on canvas, and RenderSubDivide places them along the segment.
 */
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Логика взаимодействия для Line.xaml
    /// </summary>
    public partial class Line : DrawItem, ICalculable, ICountable, ILine
    {
        #region Properties
        /// <summary>
        /// расчитывает кол-во дюймов в подразделении для линии
        /// </summary>
        private double inchesPerSubDivide
        {
            // Recomputed on every read, because it depends on the current points, scale metric and
            // Dimension.
            get => GetInchesPerSubDivide();
        }
        /// <summary>
        /// Returns the length of one division, never more than 53. The whole length is split into
        /// the fewest equal parts that each fit within 53, and a length of 53 or less returns 53
        /// itself. Example: 120 is tried with 2 parts (60, too long) and then 3 parts, returning
        /// 40; 106 returns 53 from 2 parts. The comparison is in imperial architectural units, so
        /// other metrics first convert Dimension, which already carries the slope and multipliers
        /// from Scaling.
        /// </summary>
        private double GetInchesPerSubDivide()
        {
            double inchesPerSubDivide = PlanScale.GetScaleSide(
               MathGeometry.GetLength(Points[0], Points[1]));
            if (ScaleTool.CurrentScaleToolMetric != Core.Enums.ScaleToolMetrics.Imperial_architectural)
            {
                inchesPerSubDivide = ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric,
                        Core.Enums.ScaleToolMetrics.Imperial_architectural, Dimension);
            }
            if (inchesPerSubDivide > 53)
            {
                double parts = 1;
                while (inchesPerSubDivide / parts > 53)
                {
                    parts++;
                }
                return inchesPerSubDivide / parts;
            }
            else return 53;
        }
        /// <summary>
        /// Scaled length after slope and multipliers, written by Scaling. Assigning it only raises
        /// the change notification; the size label text is set in Scaling, not here.
        /// </summary>
        public double Dimension
        {
            get => dimension;
            set
            {
                dimension = value;
                OnPropertyChanged("Dimension");
            }
        }
        /// <summary>
        /// Slope in degrees. Scaling divides the plan length by its cosine, so a sloped run reads
        /// longer than its plan projection.
        /// </summary>
        public double SlopeAngle
        {
            get => slopeAngle;
            set
            {
                slopeAngle = value;
                OnPropertyChanged("SlopeAngle");
                Scaling();
            }
        }
        /// <summary>
        /// Like the setters that follow, this reruns Scaling on every assignment. Rate and Cost
        /// themselves are not part of the Dimension formula.
        /// </summary>
        public double Rate
        {
            get => rate;
            set
            {
                rate = value;
                OnPropertyChanged("Rate");
                Scaling();
            }
        }
        public double Cost
        {
            get => cost;
            set
            {
                cost = value;
                OnPropertyChanged("Cost");
                Scaling();
            }
        }
        /// <summary>
        /// Count, Multiple and the group and page factors all multiply Dimension in Scaling; their
        /// defaults of 1 leave it unchanged.
        /// </summary>
        public int Count
        {
            get => count;
            set
            {
                count = value;
                OnPropertyChanged("Count");
                Scaling();
            }
        }
        public double Multiple
        {
            get => multiple;
            set
            {
                multiple = value;
                OnPropertyChanged("Multiple");
                Scaling();
            }
        }
        public int GroupCount
        {
            get => groupCount;
            set
            {
                groupCount = value;
                OnPropertyChanged("GroupCount");
                Scaling();
            }
        }
        public double GroupMultiple
        {
            get => groupMultiple;
            set
            {
                groupMultiple = value;
                OnPropertyChanged("GroupMultiple");
                Scaling();
            }
        }
        public int PageCount
        {
            get => pageCount;
            set
            {
                pageCount = value;
                OnPropertyChanged("PageCount");
                Scaling();
            }
        }
        public double PageMultiple
        {
            get => pageMultiple;
            set
            {
                pageMultiple = value;
                OnPropertyChanged("PageMultiple");
                Scaling();
            }
        }
        /// <summary>
        /// SubDivideAction runs before the notification, so listeners see the marks already added
        /// or removed.
        /// </summary>
        public bool IsSubDivide
        {
            get => isSubDivide;
            set
            {
                isSubDivide = value;
                SubDivideAction();
                OnPropertyChanged("IsSubDivide");
            }
        }
        #endregion

        #region Fields
        private double dimension;
        /// <summary>
        /// Division labels and the tick lines between them. CheckDifferentLength keeps one fewer
        /// line than labels, and each listed item is also a child of canvas, so both must be
        /// removed together.
        /// </summary>
        private List<TextBox> subDivideTextBoxes;
        private List<System.Windows.Shapes.Line> subDivideLines;
        private double rate = 0;
        private double cost = 0;
        /// <summary>
        /// Factors start at 1, so a new line's Dimension equals its scaled length.
        /// </summary>
        private int count = 1;
        private double multiple = 1;
        private int pageCount = 1;
        private int groupCount = 1;
        private double groupMultiple = 1;
        private double pageMultiple = 1;
        private double slopeAngle = 0;
        private bool isSubDivide = false;

        #endregion

        #region Constructors
        public Line()
        {
            InitializeComponent();
            Points.Changed += OnPointsChanged;
            DimensionType = Core.Enums.DimensionType.Perimeter; //погонная высота
            subDivideTextBoxes = new List<TextBox>();
            subDivideLines = new List<System.Windows.Shapes.Line>();
            // Pixel snapping with aliased edges draws the stroke with crisp, non-antialiased
            // edges.
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            Thickness = 5;
            Opacity = 0.7;
            // Goes through the setter, so Scaling runs, but it does nothing while SizeSides is
            // empty.
            Cost = 0;
        }
        #endregion

        #region Events
        /// <summary>
        /// While the line is new, each point that lacks a handle gets one, and from the second
        /// point on it also gets a size label. indexMovePoint is then set to the newest point, so
        /// mouse moves drag that point.
        /// </summary>
        private void OnPointsChanged(object sender, EventArgs e)
        {
            if (DrawItemState == Core.Enums.DrawItemState.New && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                if (Points.Count > 1)
                {
                    AddSizeSideTextBox(canvas);
                    // Right-clicking the size label ends drawing by setting the state to Normal.
                    SizeSides.Last().MouseRightButtonDown += Line_MouseRightButtonDown;
                    SizeSides.Last().SetValue(Panel.ZIndexProperty, (int)DrawItemPriority.Medium);
                }
                indexMovePoint = Points.Count - 1;
            }
            if (Points.Count > 0)
            {
                RenderBorderPoint();
            }
            if (SizeSides.Count > 0)
            {
                RenderTextBoxes();
                // Length is recomputed only while drawing or editing. A whole-line move in the
                // Moving state translates both points and leaves the length unchanged.
                if (DrawItemState == Core.Enums.DrawItemState.New ||
                    DrawItemState == Core.Enums.DrawItemState.Editing)
                {
                    Scaling();
                }
            }
            // Runs on every point change, so division marks follow the endpoints.
            SubDivideAction();
        }
        #endregion

        #region Методы
        /// <summary>
        /// Marks appear only on a line with exactly two points whose length, in imperial
        /// architectural units, reaches one division. A shorter line, or a cleared flag, removes
        /// them all.
        /// </summary>
        private void SubDivideAction()
        {
            if (IsSubDivide && Points.Count == 2)
            {
                double dimension = Dimension;
                if (ScaleTool.CurrentScaleToolMetric != Core.Enums.ScaleToolMetrics.Imperial_architectural)
                {
                    dimension = ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric,
                        Core.Enums.ScaleToolMetrics.Imperial_architectural, Dimension);
                }
                if (dimension >= inchesPerSubDivide)
                {
                    // AddSubDivide builds the first set only when fewer than two labels exist.
                    // After that, RenderSubDivide resizes the set through CheckDifferentLength.
                    if (subDivideTextBoxes.Count < 2)
                    {
                        AddSubDivide();
                    }
                    RenderSubDivide();
                }
                if (dimension < inchesPerSubDivide)
                {
                    DelSubDivide();
                }
            }
            if (!IsSubDivide)
            {
                DelSubDivide();
            }
        }

        private void DelSubDivide()
        {
            // The index never advances: each Remove shifts the next item into position 0 until the
            // list is empty.
            for (int i = 0; i < subDivideTextBoxes.Count;)
            {
                canvas.Children.Remove(subDivideTextBoxes[i]);
                subDivideTextBoxes.Remove(subDivideTextBoxes[i]);
            }
            for (int i = 0; i < subDivideLines.Count;)
            {
                canvas.Children.Remove(subDivideLines[i]);
                subDivideLines.Remove(subDivideLines[i]);
            }
        }
        private void AddSubDivide()
        {
            double inchesPerSubDivide = PlanScale.GetScaleSide(
                MathGeometry.GetLength(Points[0], Points[1]));
            if (ScaleTool.CurrentScaleToolMetric != Core.Enums.ScaleToolMetrics.Imperial_architectural)
            {
                inchesPerSubDivide = ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric,
                        Core.Enums.ScaleToolMetrics.Imperial_architectural, Dimension);
            }
            // Number of divisions is the whole length over the division length. The loops run
            // while i is below this double, so a fractional count rounds up; for example, 2.5
            // makes three labels and three lines.
            double count = inchesPerSubDivide / this.inchesPerSubDivide;
            for (int i = 0; i < count; i++)
            {
                subDivideTextBoxes.Add(GetDefaultTextBoxSide());
                subDivideTextBoxes[i].BorderThickness = new Thickness(0);
                subDivideTextBoxes[i].Background = new SolidColorBrush(Colors.Transparent);
                canvas.Children.Add(subDivideTextBoxes[i]);
            }
            for (int i = 0; i < count; i++)
            {
                subDivideLines.Add(new System.Windows.Shapes.Line()
                { Stroke = ColorDrawItem, StrokeThickness = 3 });
                canvas.Children.Add(subDivideLines[i]);
            }
            RenderSubDivide();
        }
        /// <summary>
        /// Positions n labels and the ticks between them, after CheckDifferentLength has set n.
        /// Division i ends at fraction (i+1)/n of the way from Points[0] to Points[1]. A tick of
        /// lengthLines pixels crosses the line at that point, and the label sits at the start of
        /// the division, 10 pixels lower, rotated to the line's angle.
        /// </summary>
        private void RenderSubDivide()
        {
            this.CheckDifferentLength();
            double x0 = Points[0].X;
            double y0 = Points[0].Y;
            double deltaX = Points[1].X - Points[0].X;
            double deltaY = Points[1].Y - Points[0].Y;
            double angle = MathGeometry.GetAngle(Points[0], Points[1]);
            RotateTransform rotateTransform = new RotateTransform(angle, 0, 0);
            double inchesPerSubDivide = this.inchesPerSubDivide;
            if (ScaleTool.CurrentScaleToolMetric != Core.Enums.ScaleToolMetrics.Imperial_architectural)
            {
                // Labels are shown in the current metric, so the imperial division length is
                // converted back and rounded to 2 places.
                inchesPerSubDivide = Math.Round(
                    ScaleTool.ConvertMetrics(Core.Enums.ScaleToolMetrics.Imperial_architectural,
                    ScaleTool.CurrentScaleToolMetric,
                    inchesPerSubDivide), 2);
            }
            // Calculate the size when splitting
            double k = 1.0 / subDivideTextBoxes.Count;
            // Length of the division marks
            int lengthLines = 16;
            // Find the unit vector along the line
            double xx = Points[0].X - Points[1].X;
            double yy = Points[0].Y - Points[1].Y;
            double lenLine = Math.Sqrt(xx * xx + yy * yy);
            // Unit vector from Points[1] toward Points[0]; (yy, -xx) is perpendicular to it and
            // offsets each tick end 8 pixels to either side. Example: from (0,0) to (90,0) with
            // three labels, ticks fall at x=30 and x=60 and run from y=8 to y=-8.
            xx /= lenLine;
            yy /= lenLine;
            Point point0 = Points[0];
            for (int i = 0; i < subDivideTextBoxes.Count; i++)
            {
                // Calculate the coordinates of the point
                double u = k * (i + 1);
                Point point1 = new Point(x0 + u * deltaX, y0 + u * deltaY);

                // There is one tick fewer than labels, so the last division, which ends at
                // Points[1], gets no tick.
                if (i < subDivideLines.Count)
                {
                    subDivideLines[i].X1 = point1.X + lengthLines / 2 * yy;
                    subDivideLines[i].Y1 = point1.Y - lengthLines / 2 * xx;
                    subDivideLines[i].X2 = point1.X - lengthLines / 2 * yy;
                    subDivideLines[i].Y2 = point1.Y + lengthLines / 2 * xx;
                }

                // Set the position of the text box
                DrawItem.CanvasSetPoint(subDivideTextBoxes[i], new Point(point0.X, point0.Y + 10));
                subDivideTextBoxes[i].Text = inchesPerSubDivide.ToString();
                subDivideTextBoxes[i].RenderTransform = rotateTransform;
                point0 = point1;
            }
        }
        /// <summary>
        /// Resizes the label and line lists to fit the current length. Labels are the length
        /// divided by the division length, truncated, and set to 0 when below 2; lines are labels
        /// minus 1, never below 0. Example: a length of 120 with 40-inch divisions gives 3 labels
        /// and 2 lines, while a length that holds fewer than two whole divisions leaves none.
        /// </summary>
        private void CheckDifferentLength()
        {
            double principle = PlanScale.GetScaleSide(
                MathGeometry.GetLength(Points[0], Points[1]));
            if (ScaleTool.CurrentScaleToolMetric != Core.Enums.ScaleToolMetrics.Imperial_architectural)
            {
                principle = Math.Round(
                    ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric,
                    Core.Enums.ScaleToolMetrics.Imperial_architectural,
                    Dimension), 2);
            }
            int countText = (int)(principle / inchesPerSubDivide);
            countText = countText < 2 ? 0 : countText;
            if (countText > subDivideTextBoxes.Count)
            {
                for (int i = subDivideTextBoxes.Count; i < countText; i++)
                {
                    subDivideTextBoxes.Add(GetDefaultTextBoxSide());
                    subDivideTextBoxes[i].BorderThickness = new Thickness(0);
                    subDivideTextBoxes[i].Background = new SolidColorBrush(Colors.Transparent);
                    canvas.Children.Add(subDivideTextBoxes[i]);
                }
            }
            if (countText < subDivideTextBoxes.Count)
            {
                // Fixed-index removal: items past countText slide down into that index until the
                // list has exactly countText items.
                for (int i = countText; i < subDivideTextBoxes.Count;)
                {
                    canvas.Children.Remove(subDivideTextBoxes[i]);
                    subDivideTextBoxes.Remove(subDivideTextBoxes[i]);
                }
            }

            countText--;
            countText = countText < 0 ? 0 : countText;
            if (countText > subDivideLines.Count)
            {
                for (int i = subDivideLines.Count; i < countText; i++)
                {
                    subDivideLines.Add(new System.Windows.Shapes.Line()
                    { Stroke = ColorDrawItem, StrokeThickness = 3 });
                    canvas.Children.Add(subDivideLines[i]);
                }
            }
            if (countText < subDivideLines.Count)
            {
                for (int i = countText; i < subDivideLines.Count;)
                {
                    canvas.Children.Remove(subDivideLines[i]);
                    subDivideLines.Remove(subDivideLines[i]);
                }
            }
        }
        private void Line_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            DrawItemState = Core.Enums.DrawItemState.Normal;
        }
        /// <summary>
        /// Dimension is the scaled length divided by cos(slope), times Multiple, Count, GroupCount,
        /// GroupMultiple, PageCount and PageMultiple, rounded to 2 places. The label then shows it
        /// with the current unit symbol. Example: a scaled length of 10 at a 60° slope becomes 20,
        /// and with Count 3 it becomes 60. Each step assigns Dimension, so its change event fires
        /// once per factor.
        /// </summary>
        public void Scaling()
        {
            if (SizeSides.Count > 0)
            {
                Dimension = PlanScale.GetScaleSide(MathGeometry.GetLength(Points[0], Points[1]));
                Dimension /= Math.Cos(SlopeAngle * Math.PI / 180);
                Dimension *= Multiple;
                Dimension *= Count;
                Dimension *= GroupCount;
                Dimension *= GroupMultiple;
                Dimension *= PageCount;
                Dimension *= PageMultiple;
                Dimension = Math.Round(Dimension, 2);
                SizeSides[0].Text =
                    $"{Dimension} {ScaleTool.GetCurrentScaleSymbol(false)}";
            }

        }
        /// <summary>
        ///  Площадь внутри фигуры пересекает указанная точка
        /// </summary>
        public override bool FillContains(Point currentMousePosition)
        {
            // A line has no fill, so a hit is any point within the stroke's width of the rendered
            // path.
            Pen currentPen = new Pen();
            currentPen.Thickness = Poly.StrokeThickness;
            return Poly.RenderedGeometry.StrokeContains(currentPen, currentMousePosition);
        }
        /// <summary>
        /// Отмена действий
        /// </summary>
        public override bool UndoAction(Point currentMousePosition)
        {
            // Removes the point being placed, together with its handle and size label. Returns
            // true when no earlier point remains to drag; otherwise the new last point jumps to
            // the mouse and drawing continues. Trace for two points: indexMovePoint 1 removes
            // handle 1 and label 0, drops Points[1], and returns true with indexMovePoint at 0.
            int indexUndo = indexMovePoint;
            indexMovePoint--;
            canvas.Children.Remove(BorderPoints[indexUndo]);
            BorderPoints.RemoveAt(indexUndo);
            if (Points.Count == 3)
            {
                canvas.Children.Remove(SizeSides[indexUndo]);
                SizeSides.RemoveAt(indexUndo);
            }
            if (SizeSides.Count >= 1)
            {
                canvas.Children.Remove(SizeSides[indexUndo - 1]);
                SizeSides.RemoveAt(indexUndo - 1);
            }
            Points.RemoveAt(indexUndo);
            if (indexMovePoint <= 0)
            {
                return true;  
            }
            else
            {
                Points[indexMovePoint] = currentMousePosition;
                return false;
            }
        }
        public override void Drawing(Point currentMousePosition)
        {
            // Only the first click acts: both points start there, and the second one becomes the
            // moving end.
            if (Points.Count == 0)
            {
                Points.Add(currentMousePosition);
                Points.Add(currentMousePosition);
            }
        }
        /// <summary>
        /// Пермещение отрисованного объекта
        /// </summary>
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Every point shifts only in the Moving state; in any other state the call changes
            // nothing.
            if (DrawItemState == Core.Enums.DrawItemState.Moving)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    MovePoint(i, offsetX, offsetY);
                }
            }
        }
        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            // Indexes at or past the end are ignored.
            if (indexPoint < Points.Count)
            {
                Points[indexPoint] = new Point(Points[indexPoint].X + offsetX,
                                                 Points[indexPoint].Y + offsetY);
            }
        }
        public override void MovePoint(double offsetX, double offsetY)
        {
            // Moves only the point at indexMovePoint. Any exception from the update is swallowed,
            // and no point is moved.
            try
            {
                if (indexMovePoint < Points.Count)
                {
                    Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX,
                                                     Points[indexMovePoint].Y + offsetY);
                }
            }
            catch
            {
            }
        }

        public override DrawItem Clone()
        {
            // Sets the opacity on this item's own color brush before that brush is assigned to the
            // copy.
            ColorDrawItem.Opacity = 70;
            // The copy takes name, color, comment, thickness, subdivide flag, Count and Multiple.
            // Points, slope, rate, cost and the group and page factors keep their defaults.
            Line line = new Line()
            {
                NameDrawItem = NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment = Comment,
                Thickness = Thickness,
                IsSubDivide = IsSubDivide,
                Count = Count,
                Multiple = Multiple
            };
            return line;
        }

        public override Geometry GetGeometry()
        {
            return Poly.RenderedGeometry;
        }

        #endregion
    }
}
