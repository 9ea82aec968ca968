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
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for MeasuringLine.xaml
    /// </summary>
    public partial class MeasuringLine
        : DrawItem
        , ICalculable
        , ILine
    {       
        /// <summary>
        /// конструктор
        /// </summary>
        public MeasuringLine()
        {
            InitializeComponent();

            Points.Changed += OnPointsChanged;

            //устанавливаем тип обьекта
            DimensionType = DimensionType.perimetrScale;
            
            Thickness = 5;
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }
        double dimension = 0;
        public double Dimension
        {
            get { return dimension; }
            set
            {
                dimension = value;
                OnPropertyChanged("Dimension");
            }
        }
        public double Rate { get; set; }
        public double Cost { get; set; }
        /// <summary>
        /// These are plain properties with no change notification, and nothing in this class reads
        /// them.
        /// </summary>
        public bool IsSubDivide { get; set; }
        /// <summary>
        /// метод при изменении состава точек
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPointsChanged(object sender, EventArgs e)
        {
            // Only in the Drawn state is the single size label added, once two points exist, and
            // the newest point made the dragged one.
            if (DrawItemState == DrawItemState.Drawn)
            {
                //проверяем состав точек и отрисовываем текстбокс размера стороны
                if (Points.Count == 2 && SizeSides.Count < 1)
                {
                    AddSizeSideTextBox(canvas);
                }

                indexMovePoint = Points.Count - 1;
            }

            //при наличии текст боксов обновляем их значения
            if (SizeSides.Count > 0)
            {
                RenderTextBoxes();

                // Recomputed only while Drawn or Edited.
                if (DrawItemState == DrawItemState.Drawn || DrawItemState == DrawItemState.Edited)
                {
                    //переводим значения в нужные єдиниці
                    Scaling();
                }
            }
        }

        /// <summary>
        /// метод получения границ обьекта
        /// </summary>
        /// <returns></returns>
        public override Geometry GetGeometry()
        {
            return Poly.RenderedGeometry;
        }
        /// <summary>
        /// метод масштабирования
        /// </summary>
        public void Scaling()
        {
            //получаем расстояние между двумя точками
            var length = MathGeometry.GetLength(Points[0], Points[1]);
            // Measures only Points[0] to Points[1]. The text has no unit symbol, no slope or
            // multipliers and no rounding, unlike Line.Scaling. SizeSides[0] must exist, which the
            // caller checks.
            SizeSides[0].Text = $"{PlanScale.GetScaleSide(length)}";

            Dimension = PlanScale.GetScaleSide(length);
        }
        /// <summary>
        /// метод проверки попадает ли указатель мыши в обьект
        /// </summary>
        /// <param name="currentMousePosition"></param>
        /// <returns></returns>
        public override bool FillContains(System.Windows.Point currentMousePosition)
        {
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
            var nIndex = indexMovePoint;
            indexMovePoint--;

            canvas.Children.Remove(BorderPoints[nIndex]);
            BorderPoints.RemoveAt(nIndex);

            // With three points the last size label is removed.
            if (Points.Count == 3)
            {
                canvas.Children.Remove(SizeSides[SizeSides.Count - 1]);
                SizeSides.RemoveAt(SizeSides.Count - 1);
            }

            if (SizeSides.Count >= 1)
            {
                canvas.Children.Remove(SizeSides[nIndex - 1]);
                SizeSides.RemoveAt(nIndex - 1);
            }

            Points.RemoveAt(nIndex);

            // False while points beyond the anchor remain, with the new last point moved to the
            // cursor; true otherwise.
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
            if (Points.Count == 0) //если всего одна точка
            {
                //добавляем точку
                Points.Add(currentMousePosition);

                //и сразу дублируем её для формирования дополнительной точки
                Points.Add(currentMousePosition);
            }
            else
            {
                // Unlike Line, every later call appends a point, but Scaling still measures only
                // the first two.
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
            // Moves only in the Selected state, not Moving as in Line and Mark.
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
        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            // No range check: indexPoint must be below Points.Count.
            Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
        }

        /// <summary>
        /// передвижение точки обьекта
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public override void MovePoint(double offsetX, double offsetY)
        {
            // An index past the end is ignored; unlike Line, exceptions are not caught.
            if (indexMovePoint < Points.Count) Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);
        }
        /// <summary>
        /// метод клона обьекта
        /// </summary>
        /// <returns></returns>
        public override DrawItem Clone()
        {
            // Only name, colour and comment are copied; points are not.
            var drawObject = new MeasuringLine
            {
                NameDrawItem = NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment = Comment
            };

            return drawObject;
        }
    }
}
