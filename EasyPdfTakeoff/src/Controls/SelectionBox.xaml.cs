/*
 * Keeps an eight-point outline for an area selection. Drawing puts all eight points on the click,
 * MovePoint(double, double) stretches the box by the handle stored in indexMovePoint, and
 * MoveDrawObject shifts the whole box. Judging by how they move, odd indices are corners and even
 * indices are edge handles. The Changed handler caps the collection at eight points and resets
 * indexMovePoint after every change, and hit tests use the polygon's rendered geometry.
 */
using System;
using System.Collections.Generic;
using EasyPdfTakeoff.Core.Abstract;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EasyPdfTakeoff.Core.Utilities;
using EasyPdfTakeoff.Core.Enums;
using System.Windows.Controls.Primitives;



namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for SelectionBox.xaml
    /// </summary>
    public partial class SelectionBox : DrawItem
    {


        /// <summary>
        /// Creates its own empty PointCollection and hooks Changed before any point is added, so
        /// the cap and the handle reset apply from the first Add; DataContext set to itself lets
        /// bindings resolve against this control's own properties.
        /// </summary>
        public SelectionBox()
        {
            InitializeComponent();

            Points = new PointCollection();
            Points.Changed += new EventHandler(OnPointsChanged);

            DimensionType = DimensionType.m;
            DrawItemState = DrawItemState.Default;

            DataContext = this;

        }

        private void OnPointsChanged(object sender, EventArgs e)
        {

            // RemoveAt raises Changed again; that nested call finds eight points and only resets
            // the index.
            if (Points.Count > 8)
                Points.RemoveAt(8);

            // Every change, including each write MovePoint makes, sets the handle back to the last
            // point (7 for a full box), so any other handle has to be set again after the points
            // change.
            indexMovePoint = Points.Count - 1;

        }




        public override bool FillContains(Point currentMousePosition)
        {
            return Poly.RenderedGeometry.FillContains(currentMousePosition);
        }

        /// <summary>
        /// True when the given geometry meets the box at all, whether it overlaps, lies inside or
        /// encloses it; null gives false.
        /// </summary>
        public bool FillContains(Geometry geometry)
        {
            return geometry != null && Poly.RenderedGeometry.FillContainsWithDetail(geometry) != IntersectionDetail.Empty;
        }

        /// <summary>
        /// Returns false for every position and changes nothing.
        /// </summary>
        public override bool UndoAction(Point currentMousePosition)
        {
            return false;
        }

        public override void Drawing(Point currentMousePosition)
        {
            // All eight points start on the click, a zero-size box that the handles then open up;
            // calls made once points exist do nothing.
            if (Points.Count == 0)
            {
                for (int i = 0; i < 8; i++)
                {
                    Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y));
                }
            }
 
        }

        public override void MoveDrawObject(double offsetX, double offsetY)
        {
            if (DrawItemState == DrawItemState.Move)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    MovePoint(i, offsetX, offsetY);
                }
            }
        }




        public override void MovePoint(int indexPoint, double offsetX, double offsetY)
        {
            Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
        }

        /// <summary>
        /// Corners move two edges and edge handles move one, ignoring the offset along their edge;
        /// midpoints of the edges beside a moved edge move half as far to stay centered. Example:
        /// corner 1 by (10, 20) adds 20 to Y of 0, 1, 7, 10 to X of 1, 2, 3, 10 to Y of 2 and 6,
        /// and 5 to X of 0 and 4, so point 1 ends at (+10, +20). Any other index moves nothing.
        /// </summary>
        public override void MovePoint(double offsetX, double offsetY)
        {
            List<int> arrY = new List<int>();
            List<int> arrY2 = new List<int>();
            List<int> arrX = new List<int>();
            List<int> arrX2 = new List<int>();

            switch (indexMovePoint)
            {
                case 0:
                    arrY.AddRange(new List<int>() { 0, 1, 7 });
                    arrY2.AddRange(new List<int>() { 2, 6 });
                    break;
                case 1:
                    arrY.AddRange(new List<int>() { 0, 1, 7 });
                    arrY2.AddRange(new List<int>() { 2, 6 });

                    arrX.AddRange(new List<int>() { 1, 2, 3 });
                    arrX2.AddRange(new List<int>() { 0, 4 });
                    break;
                case 2:

                    arrX.AddRange(new List<int>() { 1, 2, 3 });
                    arrX2.AddRange(new List<int>() { 0, 4 });
                    break;
                case 3:
                    arrY.AddRange(new List<int>() { 3, 4, 5 });
                    arrY2.AddRange(new List<int>() { 2, 6 });

                    arrX.AddRange(new List<int>() { 1, 2, 3 });
                    arrX2.AddRange(new List<int>() { 0, 4 });
                    break;
                case 4:
                    arrY.AddRange(new List<int>() { 3, 4, 5 });
                    arrY2.AddRange(new List<int>() { 2, 6 });
                    break;
                case 5:
                    arrY.AddRange(new List<int>() { 3, 4, 5 });
                    arrY2.AddRange(new List<int>() { 2, 6 });

                    arrX.AddRange(new List<int>() { 5, 6, 7 });
                    arrX2.AddRange(new List<int>() { 0, 4 });
                    break;
                case 6:

                    arrX.AddRange(new List<int>() { 5, 6, 7 });
                    arrX2.AddRange(new List<int>() { 0, 4 });
                    break;
                case 7:

                    arrX.AddRange(new List<int>() { 5, 6, 7 });
                    arrX2.AddRange(new List<int>() { 0, 4 });

                    arrY.AddRange(new List<int>() { 0, 1, 7 });
                    arrY2.AddRange(new List<int>() { 2, 6 });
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

        /// <summary>
        /// Copies only name, color and comment; the new box has its own empty Points and no shape
        /// until it is drawn.
        /// </summary>
        public override DrawItem Clone()
        {
            SelectionBox item = new SelectionBox
            {
                NameDrawItem = this.NameDrawItem,
                ColorDrawItem = this.ColorDrawItem,
                Comment = this.Comment,
            };

            return item;
        }

        public override Geometry GetGeometry()
        {
            return Poly.RenderedGeometry;
        }
    }

}
