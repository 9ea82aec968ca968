/*
 * Builds a closed-outline takeoff measurement on a canvas and reports its perimeter. Any change to
 * Points runs OnPointsChanged. While the item is being drawn, that handler adds a handle for the
 * new point and a length textbox for the new side. It then redraws them, recomputes Dimension
 * through Scaling and refreshes the subdivision marks. Scaling adds up the scaled side lengths,
 * divides by the cosine of SlopeAngle and multiplies by the count, multiple, group and page
 * factors. Every property setter except Dimension and IsSubDivide reruns Scaling. Subdivision
 * splits each side of 53 inches or more into equal parts, each shown with a perpendicular tick and
 * a textbox.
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
using System.Windows.Shapes;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for Perimenter.xaml
    /// </summary>
    public partial class Perimenter
        : DrawItem
        , ICalculable
        , ICountable
    {
        private double dimension;
        /// <summary>
        /// The count and multiple factors default to 1, so the product in Scaling leaves the summed
        /// length unchanged until one of them is set.
        /// </summary>
        private int count = 1;
        private double slopeAngle = 0;
        private double multiple = 1;
        private int groupCount = 1;
        private double groupMultiple = 1;
        private int pageCount = 1;
        private double pageMultiple = 1;
        private double rate = 0;
        private double cost = 0;
        private bool isSubDivide = false;

        /// <summary>
        /// Entry i of each list holds the textboxes or tick lines for the side from Points[i] to
        /// Points[i+1]. SubDivideAction keeps the number of entries equal to the number of sides.
        /// </summary>
        List<List<TextBox>> subDivideListTextBoxes = new List<List<TextBox>>();
        List<List<System.Windows.Shapes.Line>> subDivideListLines = new List<List<System.Windows.Shapes.Line>>();

        /// <summary>
        /// конструктор
        /// </summary>
        public Perimenter()
        {
            InitializeComponent();

            // The handler is subscribed before any point exists, so the very first Add in Drawing
            // already creates a handle.
            Points.Changed += OnPointsChanged;

            //устанавливаем тип обьекта
            DimensionType = DimensionType.perimetrScale;

            Thickness = 5;
            Opacity = 0.7;
            OpacityBackground = ColorDrawItem.Opacity;
            // Poly starts at the colour's opacity, and OnPointsChanged sets it back to
            // OpacityBackground each time a point is drawn.
            Poly.Opacity = ColorDrawItem.Opacity;
            // Snapping and aliased edges keep the thin outline drawn on whole pixels instead of
            // blurred across two.
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }
        /// <summary>
        /// метод при изменении состава точек
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPointsChanged(object sender, EventArgs e)
        {
            //если обьект рисуется курсором, то при добавлении новой точки добавляем кнопку в виде синей точки
            if ((DrawItemState == DrawItemState.Drawn) && (BorderPoints.Count < Points.Count))
            {
                // The block runs only while drawing and only when some point still lacks a handle,
                // so moving an existing point never adds a handle or textbox.
                Poly.Opacity = OpacityBackground;

                AddBorderPoint(canvas);

                //проверяем состав точек и отрисовываем текстбокс размера стороны
                if (Points.Count > 1)
                {
                    // A side textbox is added for every point after the first, which keeps
                    // SizeSides.Count one less than Points.Count while drawing.
                    AddSizeSideTextBox(canvas);
                    // A right click on a side textbox ends drawing through
                    // Line_MouseRightButtonDown.
                    SizeSides.Last().MouseRightButtonDown += Line_MouseRightButtonDown;
                    SizeSides.Last().SetValue(Panel.ZIndexProperty, (int)DrawItemPriority.Medium);
                }
                
                // The newest point becomes the one that MovePoint(offsetX, offsetY) drags, so it
                // follows the cursor until the next click.
                indexMovePoint = Points.Count - 1;
            }

            if (Points.Count > 0)
            {
                RenderBorderPoint();
            }

            //при наличии текст боксов обновляем их значения
            if (SizeSides.Count > 0)
            {
                RenderTextBoxes();

                // Lengths are recomputed only while drawing or editing, so a plain translate in
                // the Selected state re-renders the boxes but keeps the old texts and Dimension.
                if (DrawItemState == DrawItemState.Drawn || DrawItemState == DrawItemState.Edited)
                {
                    //переводим значения в нужные єдиниці
                    Scaling();
                }
            }

            // Runs on every point change, even with subdivision off, so switching it off also
            // clears any marks left on the canvas.
            SubDivideAction();

        }
        /// <summary>
        /// Returns the length of one part in inches. A side of up to 53 inches gives 53. A longer
        /// side is divided by the smallest whole count that brings a part to 53 or less: 120 inches
        /// tries 1 (120) and 2 (60), then stops at 3 and returns 40.
        /// </summary>
        private double GetInchesPerSubDivide(Point startPoint, Point endPoint)
        {
            var real = PlanScale.GetScaleSide(MathGeometry.GetLength(startPoint, endPoint));

            // The scaled length is in the current unit, so it is converted to inches before being
            // compared with the 53-inch limit.
            if (ScaleTool.CurrentScaleToolMetric != ScaleToolMetrics.inch)
                real = ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric, ScaleToolMetrics.inch, real);

            if (real > 53)
            {
                var i = 1.0;
                while (real / i > 53)
                {
                    i += 1;
                }
                return (real / i);
            }
            return 53;
        }

        /// <summary>
        /// Setting Dimension does not rerun Scaling, but each assignment raises PropertyChanged, so
        /// the step-by-step updates in Scaling are all reported to listeners.
        /// </summary>
        public double Dimension
        {
            get { return dimension; }
            set
            {
                dimension = value;

                
                OnPropertyChanged("Dimension");
            }
        }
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
        public double SlopeAngle
        {
            get { return slopeAngle; }
            set
            {
                slopeAngle = value;

                OnPropertyChanged("SlopeAngle");

                Scaling();
            }
        }
        public double Rate
        {
            get { return rate; }
            set
            {
                rate = value;

                OnPropertyChanged("Rate");

                Scaling();
            }
        }
        public double Cost
        {
            get { return cost; }
            set
            {
                cost = value;

                OnPropertyChanged("Cost");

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
        public bool IsSubDivide
        {
            get { return isSubDivide; }
            set
            {
                isSubDivide = value;

                // The marks are rebuilt or cleared before listeners are told that the flag
                // changed.
                SubDivideAction();

                OnPropertyChanged("IsSubDivide");
            }
        }

        /// <summary>
        /// Keeps the per-side lists in step with the current sides and redraws the marks for each
        /// side. Sides shorter than one part lose their marks. When the flag is off, every list is
        /// emptied but the lists themselves are kept.
        /// </summary>
        private void SubDivideAction()
        {
            // This is the number of sides, with no closing side counted: 4 points give 3, and 0 or
            // 1 point gives 0.
            var length = Points.Count - 1 > 0 ? Points.Count - 1 : 0;
            if (IsSubDivide)
            {
                //если линий разделения больше чем сторон то удаляем
                if (subDivideListLines.Count > length)
                {
                    // Lists for sides that no longer exist are taken off the canvas and dropped
                    // from the end backwards, so the indexes still to be visited stay valid.
                    for (int ex = subDivideListLines.Count - 1; ex >= length; ex--)
                    {
                        subDivideListLines[ex].ForEach(canvas.Children.Remove);
                        subDivideListLines.Remove(subDivideListLines[ex]);
                    }
                }

                //если текстбоксов размера больше чем сторон то удаляем
                if (subDivideListTextBoxes.Count > length)
                {
                    for (int ex = subDivideListTextBoxes.Count - 1; ex >= length; ex--)
                    {
                        subDivideListTextBoxes[ex].ForEach(canvas.Children.Remove);
                        subDivideListTextBoxes.Remove(subDivideListTextBoxes[ex]);
                    }
                }

                //если линий разделения меньше чем сторон то добавляем недостающие
                if (subDivideListLines.Count < length)
                {
                    // New sides get empty lists here; CheckDifferentLength fills them when
                    // RenderSubDivide runs.
                    for (int ex = subDivideListLines.Count; ex < length; ex++)
                    {
                        subDivideListLines.Add(new List<System.Windows.Shapes.Line>());
                    }
                }

                //если текстбоксов размера меньше чем сторон то добавляем недостающие
                if (subDivideListTextBoxes.Count < length)
                {
                    for (int ex = subDivideListTextBoxes.Count; ex < length; ex++)
                    {
                        subDivideListTextBoxes.Add(new List<TextBox>());
                    }
                }

                for (int i = 0; i < length; i++)
                {

                    var sideReal = PlanScale.GetScaleSide(MathGeometry.GetLength(Points[i], Points[i+1]));

                    // Sides of 53 inches or less get 53 back, so the test below fails for anything
                    // under 53 inches. A longer side gets a part no longer than itself, so it is
                    // always subdivided.
                    var realOnePart = GetInchesPerSubDivide(Points[i], Points[i + 1]);

                    // sideReal must be in inches to be compared with realOnePart, which is always
                    // in inches.
                    if (ScaleTool.CurrentScaleToolMetric != ScaleToolMetrics.inch)
                    {
                        //переводим в дюймы
                        sideReal = ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric, ScaleToolMetrics.inch, sideReal);
                    }

                    if (sideReal >= realOnePart)
                    {
                        RenderSubDivide(subDivideListTextBoxes[i], subDivideListLines[i], Points[i], Points[i + 1]);
                    }
                    if(sideReal < realOnePart && subDivideListTextBoxes.Count > 0 && subDivideListLines.Count > 0)
                    {
                        DelSubDivide(subDivideListTextBoxes[i], subDivideListLines[i]);
                    }
                }
            }
            else
            {
                if (subDivideListTextBoxes.Count > 0 && subDivideListLines.Count > 0)
                {
                    // The loop indexes both lists with the same i because SubDivideAction always
                    // adds and removes their entries in pairs.
                    for (int i = 0; i < subDivideListTextBoxes.Count; i++)
                    {
                        DelSubDivide(subDivideListTextBoxes[i], subDivideListLines[i]);
                    }
                }
                
            }
        }
        /// <summary>
        /// Removes every textbox and tick of one side from the canvas and empties both lists. The
        /// index stays at 0 because each Remove shifts the rest down.
        /// </summary>
        private void DelSubDivide(List<TextBox> subDivideTextBoxes, List<System.Windows.Shapes.Line> subDivideLines)
        {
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
        /// <summary>
        /// Lays out one side's subdivision. CheckDifferentLength first sets the number of textboxes
        /// and ticks. Ticks are then placed at each inner division point, and each textbox starts
        /// at the beginning of its part and is turned to the side's angle.
        /// </summary>
        private void RenderSubDivide(List<TextBox> subDivideTextBoxes, List<System.Windows.Shapes.Line> subDivideLines, Point startPoint, Point endPoint)
        {

            //получаем длину отрезка
            var length = Math.Round(PlanScale.GetScaleSide(MathGeometry.GetLength(startPoint, endPoint)), 2);

            //получаем длину деления в дюймах
            var realOnePart = GetInchesPerSubDivide(startPoint, endPoint);

            //проверяем нужно ли добавить или удалить текстбокс(ы) и добавляем или удаляем
            CheckDifferentLength(subDivideTextBoxes, subDivideLines, startPoint, endPoint);

            //определяем координаты начала отрезка
            var pointX = startPoint.X;
            // The length was rounded in the current unit and is not converted, so the remainder
            // shown in the last textbox is also in the current unit.
            var pointY = startPoint.Y;
            //определяем растояния по x и по y
            var segmentX = endPoint.X - startPoint.X;
            var segmentY = endPoint.Y - startPoint.Y;

            //получаем угол поворота текстбоксов
            var angle = MathGeometry.GetAngle(startPoint, endPoint);
            // One rotation shared by all of this side's textboxes, with its pivot at each box's
            // top-left corner.
            var rt = new System.Windows.Media.RotateTransform(angle, 0, 0);

            var realLengthOneTextbox = realOnePart;
                       
            // The part length is shown in the current unit, rounded to hundredths.
            if (ScaleTool.CurrentScaleToolMetric != ScaleToolMetrics.inch)
            {
                //переводим в текущую метрику до сотых
                realLengthOneTextbox = Math.Round(ScaleTool.ConvertMetrics(ScaleToolMetrics.inch, ScaleTool.CurrentScaleToolMetric, realLengthOneTextbox), 2);
            }

            //определяем какая длина будет на один бокс от 0 до 1
            var oneValue = 1.0 / subDivideTextBoxes.Count;

            // This is the full tick length in canvas units. Half of it (8) is placed on each side
            // of the segment.
            var lineLengthMinusCentimeter = 16;

            //высчитываем ортогональ для отрезка у которого проставлен текст
            //с помощью ортогонали будем рисовать короткие линии как в autocad
            var ortX = startPoint.X - endPoint.X;
            var ortY = startPoint.Y - endPoint.Y;
            // This is a unit vector along the segment, pointing from end to start. Swapping its
            // parts and negating one, as in (ortY, -ortX), gives the perpendicular used for the
            // ticks.
            var ortLength = Math.Sqrt(ortX * ortX + ortY * ortY);

            //нормируем ортоганаль
            ortX /= ortLength;
            ortY /= ortLength;

            // Tracks the start of the current part. Box i is placed at the division point reached
            // by the previous pass, beginning at startPoint.
            var derPoint = startPoint;

            for (int i = 0; i < subDivideTextBoxes.Count; i++)
            {
                //высчитываем координату каждого текст бокса увеличивая значение коэффициента умножения
                var value = oneValue * (i + 1);
                // The division point sits at fraction (i+1)/n along the segment. For n = 3 that
                // gives 1/3, 2/3 and 1.
                Point p = new Point(pointX + value * segmentX, pointY + value * segmentY);

                //проверка на наличие линий разделения, если он меньше чем размер боксов то все равно перерисовывает все линии
                if (i < subDivideLines.Count)
                {
                    // Each tick runs from p + 8·perp to p − 8·perp, centred on the division point.
                    // The last point, the side's end, has no tick because there is one tick fewer
                    // than boxes.
                    subDivideLines[i].X1 = p.X + (lineLengthMinusCentimeter / 2) * ortY;
                    subDivideLines[i].Y1 = p.Y - (lineLengthMinusCentimeter / 2) * ortX;

                    subDivideLines[i].X2 = p.X - (lineLengthMinusCentimeter / 2) * ortY;
                    subDivideLines[i].Y2 = p.Y + (lineLengthMinusCentimeter / 2) * ortX;
                }
                //устанавливаем текстбоксы на полученные координаты
                DrawItem.CanvasSetPoint(subDivideTextBoxes[i], new Point(derPoint.X, derPoint.Y + 10));

                // Every box first shows the part length. The assignment after this overwrites the
                // last box.
                subDivideTextBoxes[i].Text = Math.Round(realLengthOneTextbox, 2).ToString();

                //передаем угол в текст бокс для того чтобы он встал на отрезок под нужным углом
                subDivideTextBoxes[i].RenderTransform = rt;

                // The last box shows the remainder: a 120-inch side split into 40-inch parts shows
                // 40, 40 and 120 − 80 = 40. Rounding error from a unit change ends up in this last
                // value.
                derPoint = p;

                //последний текстбокс высчитывается по остатку
                subDivideTextBoxes.Last().Text = Math.Round((length - (realLengthOneTextbox * (subDivideTextBoxes.Count - 1))), 2).ToString();
            }
        }
        /// <summary>
        /// Makes one side's textbox and tick counts match the number of whole parts that fit. Boxes
        /// or ticks are added to or removed from both the list and the canvas.
        /// </summary>
        private void CheckDifferentLength(List<TextBox> subDivideTextBoxes, List<System.Windows.Shapes.Line> subDivideLines, Point startPoint, Point endPoint)
        {
            //длина всего сегмента
            var length = PlanScale.GetScaleSide(MathGeometry.GetLength(startPoint, endPoint));

            //получаем длину деления в дюймах
            var realOnePart = GetInchesPerSubDivide(startPoint, endPoint);

            if (ScaleTool.CurrentScaleToolMetric != ScaleToolMetrics.inch)
            { //переводим в дюймы
                // Both values must be in inches so that their ratio gives the number of parts.
                length = ScaleTool.ConvertMetrics(ScaleTool.CurrentScaleToolMetric, ScaleToolMetrics.inch, length);
            }

            //округляем вверх для того чтоб правильно разделить текстбоксы
            var countText = (int)(length / realOnePart);

            // The cast truncates, so 120/40 gives 3, and a count below 2 becomes 0, leaving the
            // side without a split.
            countText = countText < 2 ? 0 : countText;

            //добавляем текстбоксы с размерами, если не хватает для режима разбиения
            if (countText > subDivideTextBoxes.Count)
            {
                for (int i = subDivideTextBoxes.Count; i < countText; i++)
                {
                    // A new box gets no border and a transparent background so that only its
                    // number shows over the drawing.
                    subDivideTextBoxes.Add(GetDefaultTextBoxSide());
                    subDivideTextBoxes[i].BorderThickness = new Thickness(0);
                    subDivideTextBoxes[i].Background = new SolidColorBrush(Colors.Transparent);
                    canvas.Children.Add(subDivideTextBoxes[i]);
                }
            }
            //удаляем текстбоксы с размерами, если не хватает для режима разбиения
            if (countText < subDivideTextBoxes.Count)
            {
                // i never increases: each Remove shifts the next extra box to index i, and the
                // loop stops when the count reaches countText.
                for (int i = countText; i < subDivideTextBoxes.Count;)
                {
                    canvas.Children.Remove(subDivideTextBoxes[i]);
                    subDivideTextBoxes.Remove(subDivideTextBoxes[i]);
                }
            }

            // The number of ticks is one less than the number of boxes (3 boxes need 2 inner
            // ticks). A count of 0 maps to 1 instead.
            countText = countText > 0 ? countText - 1 : 1;

            if (countText > subDivideLines.Count)//если линий разделения меньше чем текстбоксов то добавляем недостающие
            {
                for (int i = subDivideLines.Count; i < countText; i++)
                {
                    // Ticks take the item's colour at the moment they are created, with a fixed
                    // thickness of 3.
                    subDivideLines.Add(new System.Windows.Shapes.Line()
                    {
                        Stroke = ColorDrawItem,
                        StrokeThickness = 3
                    });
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

        /// <summary>
        /// метод получения границ обьекта
        /// </summary>
        /// <returns></returns>
        public override Geometry GetGeometry() => Poly.RenderedGeometry;

        /// <summary>
        /// метод масштабирования
        /// </summary>
        public void Scaling()
        {
            //количество сторон не считая отрезка замыкания
            var sizeSideCount = 1;

            //производим расчет периметра обьекта
            Dimension = 0;
            // Side k measures Points[k-1] to Points[k]. A side whose counter reaches Points.Count
            // is measured instead as the closing segment from Points[0] back to the last point,
            // and the loop then stops.
            foreach (var side in SizeSides)
            {
                var length = 0.0;
                //если текущая сторона последняя
                if (sizeSideCount >= Points.Count)
                {
                    //производим расчет по точкам замыкающей
                    length = PlanScale.GetScaleSide(MathGeometry.GetLength(Points[0], Points[--sizeSideCount]));
                    // The side text carries the current unit symbol, while Dimension adds up only
                    // the plain numbers.
                    side.Text = $"{length} {ScaleTool.GetCurrentScaleSymbol(false)}";
                    Dimension += length;

                    break;
                }

                //посчитываем длину отрезка(текущей стороны)
                //вычисляем длины со значениями других единиц измерения
                length = PlanScale.GetScaleSide(MathGeometry.GetLength(Points[sizeSideCount - 1], Points[sizeSideCount]));
                side.Text = $"{length} {ScaleTool.GetCurrentScaleSymbol(false)}";
                //суммируем длины отрезков
                Dimension += length;
                //увеличиваем счетчик отрассчетанных сторон
                sizeSideCount++;
            }

            // The angle is converted from degrees to radians before taking the cosine, so a 60°
            // slope (cosine 0.5) doubles the length on the plan.
            Dimension /= Math.Cos(SlopeAngle / (180 / Math.PI));
            // Example: sides of 10 and 20 with no slope, Multiple 2 and Count 3, and the rest 1,
            // give 30 × 2 × 3 = 180.
            Dimension *= Multiple;
            Dimension *= Count;
            Dimension *= GroupCount;
            Dimension *= GroupMultiple;
            Dimension *= PageCount;
            Dimension *= PageMultiple;
            // Only the final product is rounded to hundredths, so the partial values in between
            // keep full precision.
            Dimension = Math.Round(Dimension, 2);

        }
        /// <summary>
        /// метод проверки попадает ли указатель мыши в обьект
        /// </summary>
        /// <param name="currentMousePosition"></param>
        /// <returns></returns>
        public override bool FillContains(System.Windows.Point currentMousePosition)
        {
            // The hit test uses the outline's stroke and not its fill, so a click inside the shape
            // but away from the edges returns false.
            var pen = new System.Windows.Media.Pen()
            {
                Thickness = Poly.StrokeThickness,
            };
            return Poly.RenderedGeometry.StrokeContains(pen, currentMousePosition);
        }
        /// <summary>
        /// возврат на 1 точку назад
        /// </summary>
        /// <param name="currentMousePosition"></param>
        public override bool UndoAction(System.Windows.Point currentMousePosition)
        {
            // Removes the point being dragged, its handle and the side textbox that ends at it.
            // The new last point is then moved to the cursor so that it becomes the one being
            // dragged. With points A, B, C, the first undo removes C and the B–C box, then moves B
            // to the cursor and returns false. The next undo removes B and returns true, because
            // only A is left.
            var nIndex = indexMovePoint;
            indexMovePoint--;

            canvas.Children.Remove(BorderPoints[nIndex]);
            BorderPoints.RemoveAt(nIndex);

            // The handle and the side textbox are removed before the point. This keeps
            // SizeSides.Count one less than Points.Count when the Changed handler calls Scaling.
            canvas.Children.Remove(SizeSides[nIndex - 1]);
            SizeSides.RemoveAt(nIndex - 1);

            Points.RemoveAt(nIndex);

            // indexMovePoint drops with each undo, and true is returned once it reaches 0, when
            // only the anchor point remains.
            if (indexMovePoint > 0)
            {
                Points[indexMovePoint] = currentMousePosition;
                return false;
            }
            return true;
        }
        /// <summary>
        /// метод рисования обьекта с помощью курсора
        /// </summary>
        /// <param name="currentMousePosition">позиция курсора</param>
        public override void Drawing(System.Windows.Point currentMousePosition)
        {
            // The first click adds the anchor plus a copy that follows the cursor. Later clicks
            // add a new point, and OnPointsChanged makes it the one being dragged.
            if (Points.Count == 0) //если всего одна точка
            {
                //добавляем точку
                Points.Add(currentMousePosition);

                //и сразу дублируем её для формирования дополнительной точки
                Points.Add(currentMousePosition);
            }
            else
            {
                Points.Add(currentMousePosition);
            }
        }
        /// <summary>
        /// метод передвижения обьекта по canvas
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            // Only a selected item moves as a whole. Each point assignment raises Points.Changed,
            // so marks and textboxes are re-rendered once per point.
            if (DrawItemState == DrawItemState.Selected)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    MovePoint(i, offsetX, offsetY);
                }
            }
        }
        /// <summary>
        /// передвижение точки обьекта
        /// </summary>
        /// <param name="indexPoint"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public override void MovePoint(int indexPoint, double offsetX, double offsetY) => Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
        /// <summary>
        /// передвижение точки обьекта
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public override void MovePoint(double offsetX, double offsetY)
        {
            // Only the upper bound is checked. The index is set to the last point by
            // OnPointsChanged and lowered by UndoAction.
            if (indexMovePoint < Points.Count) Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);
        }
        /// <summary>
        /// метод клона обьекта
        /// </summary>
        /// <returns></returns>
        public override DrawItem Clone()
        {
            // The clone copies only its name, colour, comment, thickness, subdivision flag, Count
            // and Multiple. It has no points, and its slope, group, page, rate and cost fields
            // keep their default values.
            var drawObject = new Perimenter
            {
                NameDrawItem = NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment = Comment,
                Thickness = Thickness,
                IsSubDivide = IsSubDivide,
                Count = Count,              
                Multiple = Multiple,              
            };

            return drawObject;
        }

        /// <summary>
        /// Attached to every side textbox during drawing. Right-clicking any of them marks the item
        /// Completed.
        /// </summary>
        private void Line_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DrawItemState = DrawItemState.Completed;
        }
    }
}
