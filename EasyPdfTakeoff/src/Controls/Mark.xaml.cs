/*
 * A resizable eight-point outline counted as a number of units rather than a length. Drawing drops
 * all eight points on the click; OnPointsChanged trims anything past eight and, while the item is
 * new, adds one handle per point. The points act as a rectangle with corners 1, 3, 5 and 7 and
 * edge midpoints 0, 2, 4 and 6. MovePoint drags the chosen handle by moving whole edges, while the
 * other midpoints shift to stay centred.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Логика взаимодействия для Mark.xaml
    /// </summary>
    public partial class Mark : DrawItem
    {
        #region Properties
        public bool ShowInTreeView { get; set; } = false;
        #endregion

        #region Constructors
        public Mark()
        {
            InitializeComponent();
            Points.Changed += OnPointsChanged;
            DimensionType = DimensionType.NumberOfUnits; //число единиц измерения
            Poly.SnapsToDevicePixels = true;
            Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }
        #endregion

        #region Events
        private void OnPointsChanged(object sender, EventArgs e)
        {
            // Keeps the shape at eight points by dropping any point at index 8.
            if (Points.Count > 8)
            {
                Points.RemoveAt(8);
            }
            // A handle is added only while the item is new and has fewer handles than points;
            // indexMovePoint then targets the newest point.
            if (DrawItemState == DrawItemState.New && BorderPoints.Count < Points.Count)
            {
                AddBorderPoint(canvas);
                indexMovePoint = Points.Count - 1;
            }
            RenderBorderPoint();
        }
        #endregion

        #region Методы
        /// <summary>
        /// Unlike Line, a hit counts anywhere inside the outline's interior.
        /// </summary>
        public override bool FillContains(Point currentMousePosition) =>
            Poly.RenderedGeometry.FillContains(currentMousePosition);
        /// <summary>
        /// Отмена действий
        /// </summary>
        public override bool UndoAction(Point currentMousePosition)
        {
            // Nothing is undone, and false is always returned.
            return false;
        }
        public override void Drawing(Point currentMousePosition)
        {
            if (Points.Count == 0)
            {
                // All eight points start at the click, so the outline grows out of a single point
                // as handles are dragged.
                for (int i = 0; i < 8; i++)
                {
                    Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y));
                }
            }
        }
        /// <summary>
        /// Пермещение отрисованного объекта
        /// </summary>
        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            if (DrawItemState == Core.Enums.DrawItemState.Moving)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    MovePoint(i, offsetX, offsetY);
                }
            }
        }
        /// <summary>
        /// No bounds check: an index outside Points throws.
        /// </summary>
        public override void MovePoint(int indexPoint, double offsetX, double offsetY) =>
                Points[indexPoint] = new System.Windows.Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);


        /// <summary>
        /// numbers and numberX list points whose Y or X moves by the full offset; numberHalfs and
        /// numberHalfX list points moved by half, which keeps edge midpoints centred. A corner
        /// handle moves two edges and a midpoint handle moves one. Example: dragging handle 1 by
        /// (10, 4) adds 4 to the Y of points 0, 1 and 7, 10 to the X of 1, 2 and 3, 2 to the Y of 2
        /// and 6, and 5 to the X of 0 and 4. An indexMovePoint outside 0 to 7 matches no case and
        /// moves nothing.
        /// </summary>
        public override void MovePoint(double offsetX, double offsetY)
        {
            List<int> numbers = new List<int>();
            List<int> numberHalfs = new List<int>();
            List<int> numberX = new List<int>();
            List<int> numberHalfX = new List<int>();
            switch (indexMovePoint)
            {
                // Midpoint 0 moves only the edge through points 0, 1 and 7 along Y.
                case 0:
                    {
                        numbers.AddRange(new List<int>() { 0, 1, 7 });
                        numberHalfs.AddRange(new List<int>() { 2, 6 });
                    }
                    break;
                // Corner 1 moves both the Y edge 0-1-7 and the X edge 1-2-3.
                case 1:
                    {
                        numbers.AddRange(new List<int>() { 0, 1, 7 });
                        numberHalfs.AddRange(new List<int>() { 2, 6 });

                        numberX.AddRange(new List<int>() { 1, 2, 3 });
                        numberHalfX.AddRange(new List<int>() { 0, 4 });
                    }
                    break;
                case 2:
                    {
                        numberX.AddRange(new List<int>() { 1, 2, 3 });
                        numberHalfX.AddRange(new List<int>() { 0, 4 });
                    }
                    break;
                case 3:
                    {
                        numberX.AddRange(new List<int>() { 1, 2, 3 });
                        numberHalfX.AddRange(new List<int>() { 0, 4 });

                        numbers.AddRange(new List<int>() { 3, 4, 5 });
                        numberHalfs.AddRange(new List<int>() { 2, 6 });
                    }
                    break;
                case 4:
                    {
                        numbers.AddRange(new List<int>() { 3, 4, 5 });
                        numberHalfs.AddRange(new List<int>() { 2, 6 });
                    }
                    break;
                case 5:
                    {
                        numbers.AddRange(new List<int>() { 3, 4, 5 });
                        numberHalfs.AddRange(new List<int>() { 2, 6 });

                        numberX.AddRange(new List<int>() { 5, 6, 7 });
                        numberHalfX.AddRange(new List<int>() { 0, 4 });
                    }
                    break;
                case 6:
                    {
                        numberX.AddRange(new List<int>() { 5, 6, 7 });
                        numberHalfX.AddRange(new List<int>() { 0, 4 });
                    }
                    break;
                case 7:
                    {
                        numberX.AddRange(new List<int>() { 5, 6, 7 });
                        numberHalfX.AddRange(new List<int>() { 0, 4 });

                        numbers.AddRange(new List<int>() { 0, 1, 7 });
                        numberHalfs.AddRange(new List<int>() { 2, 6 });
                    }
                    break;
            }
            for (int i = 0; i < numbers.Count; i++)
            {
                Points[numbers[i]] = new Point(Points[numbers[i]].X,
                                                 Points[numbers[i]].Y + offsetY);
            }
            for (int i = 0; i < numberX.Count; i++)
            {
                Points[numberX[i]] = new Point(Points[numberX[i]].X + offsetX,
                                                 Points[numberX[i]].Y);
            }
            for (int i = 0; i < numberHalfs.Count; i++)
            {
                Points[numberHalfs[i]] = new Point(Points[numberHalfs[i]].X,
                                                 Points[numberHalfs[i]].Y + offsetY / 2);
            }
            for (int i = 0; i < numberHalfX.Count; i++)
            {
                Points[numberHalfX[i]] = new Point(Points[numberHalfX[i]].X + offsetX / 2,
                                                 Points[numberHalfX[i]].Y);
            }
        }

        public override DrawItem Clone()
        {
            // Only name, color and comment are copied; points are not.
            Mark mark = new Mark()
            {
                NameDrawItem = NameDrawItem,
                ColorDrawItem = ColorDrawItem,
                Comment = Comment,
            };
            return mark;
        }

        public override Geometry GetGeometry()
        {
            return Poly.RenderedGeometry;
        }
        #endregion
    }
}
