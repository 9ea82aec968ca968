/*
 * Draws an axis-aligned rectangle as four corner points and reports its scaled area and perimeter.
 * Drawing puts all four corners at the click point. Each Points change then adds thumbs and
 * side-length boxes while drawing and repositions them. In Draw or Move state it also calls
 * Scaling, which writes each side length, the perimeter and the multiplied area into the text
 * boxes and Dimension. Corner drags go through MovePoint, which rebuilds the two off-diagonal
 * corners, and setting any count or multiplier property reruns Scaling.
 */
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
	/// <summary>
	/// Логика взаимодействия для Rectangle.xaml
	/// </summary>
	public partial class Rectangle : DrawItem, ICalculable, ICountable
	{
		public Rectangle()
		{
			InitializeComponent();
			Points.Changed += OnPointsChanged;
			DimensionType = DimensionType.Area;

			Poly.SnapsToDevicePixels = true;
			Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
		}

		/// <summary>
		/// State for the near-zero-size nudge in Scaling: the sign flips on each nudge and the step
		/// is 0.1.
		/// </summary>
		private int inverOffsetCorrectValue = 1;
		private double inverOffsetValue = 0.1;

		private double dimension;
		/// <summary>
		/// Perimeter in plan units from the last Scaling run, before any count or multiplier factor
		/// is applied.
		/// </summary>
		public double LengthOfArea { get ; set; }
		public double Dimension { get => dimension; set { dimension = value; OnPropertyChanged(nameof(Dimension)); } }

		private double rate = 0;
		public double Rate { get => rate; set { rate = value; OnPropertyChanged(nameof(Rate)); } }

		private double cost = 0;
		/// <summary>
		/// Each count or multiplier setter reruns Scaling so the area text picks up the new factor;
		/// Rate does not.
		/// </summary>
		public double Cost { get => cost; set { cost = value; OnPropertyChanged(nameof(Cost)); Scaling(); } }

		private int count = 1;
		public int Count { get => count; set { count = value; OnPropertyChanged(nameof(Count)); Scaling(); } }

		private double multiple = 1;
		public double Multiple { get => multiple; set { multiple = value; OnPropertyChanged(nameof(Multiple)); Scaling(); } }

		private int groupCount = 1;
		public int GroupCount { get => groupCount; set { groupCount = value; OnPropertyChanged(nameof(GroupCount)); Scaling(); } }

		private double groupMultiple = 1;
		public double GroupMultiple { get => groupMultiple; set { groupMultiple = value; OnPropertyChanged(nameof(GroupMultiple)); Scaling(); } }

		private int pageCount = 1;
		public int PageCount { get => pageCount; set { pageCount = value; OnPropertyChanged(nameof(PageCount)); Scaling(); } }

		private double pageMultiple = 1;
		public double PageMultiple { get => pageMultiple; set { pageMultiple = value; OnPropertyChanged(nameof(PageMultiple)); Scaling(); } }

		public double SlopeAngle { get; set; }

		private void OnPointsChanged(object sender, EventArgs e)
		{
			// While drawing, each new point gets a thumb and becomes the dragged point. From the
			// second point on, a side-length box is added with it, and the third point adds one
			// extra. Four points therefore get four boxes, one per side including the closing
			// side.
			if (DrawItemState == DrawItemState.Draw && BorderPoints.Count < Points.Count)
			{
				AddBorderPoint(canvas);
				indexMovePoint = Points.Count - 1;

				if (Points.Count > 1)
				{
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

			if (Points.Count > 1)
			{
				RenderTextBoxes();

				if (DrawItemState == DrawItemState.Draw || DrawItemState == DrawItemState.Move)
				{
					Scaling();
				}
			}

			// Centres the area box on the bounding box of the corners, shifted left 50 and up 25.
			if (Points.Count == 4)
			{
				Canvas.SetLeft(ShapeSizeBox, (Points.Max(t => t.X) + Points.Min(t => t.X)) / 2 - 50);
				Canvas.SetTop(ShapeSizeBox, (Points.Max(t => t.Y) + Points.Min(t => t.Y)) / 2 - 25);
			}
		}
		public override bool FillContains(Point currentMousePosition) => Poly.RenderedGeometry.FillContains(currentMousePosition);
		
		/// <summary>
		/// Side boxes are filled in order: box k shows the length from point k to k+1. When the
		/// index runs past the last point, the box shows the closing side from the last point back
		/// to point 0 and the loop stops. With four points and four boxes the sides are 0-1, 1-2,
		/// 2-3 and 3-0, and their sum is the perimeter.
		/// </summary>
		public void Scaling()
		{
			int index = 1;
			double length = 0;

			foreach (var side in SizeSides)
			{
				double scaledSide = 0;

				if (index >= Points.Count)
				{
					scaledSide = PlanScale.GetScaleSide(MathGeometry.GetLength(Points[0], Points[--index]));
					side.Text = $"{scaledSide} {ScaleTool.GetCurrentScaleSymbol()}";
					length += scaledSide;
					break;
				}

				scaledSide = PlanScale.GetScaleSide(MathGeometry.GetLength(Points[index - 1], Points[index]));
				side.Text = $"{scaledSide} {ScaleTool.GetCurrentScaleSymbol()}";
				length += scaledSide;
				index++;
			}

			if(Points.Count > 1)
			{
				var area = MathGeometry.GetArea(Points.ToArray());
				Dimension = PlanScale.GetScaleSquare(area);
			}

			// A near-zero perimeter means the corners coincide, as right after Drawing. Point 0 is
			// then nudged diagonally by 0.1, alternating direction each time.
			if(length <= 0.01 && Points.Count > 0)
			{
				Points[0] = new Point(Points[0].X + inverOffsetCorrectValue * inverOffsetValue, Points[0].Y + inverOffsetCorrectValue * inverOffsetValue);
				inverOffsetCorrectValue *= -1;
			}

			// The area is floored at 0.01 and then multiplied by every factor. For example, area
			// 12 with Multiple 2, Count 3 and the rest 1 gives 72. The perimeter is not
			// multiplied.
			Dimension = Dimension > 0 ? Dimension : 0.01;
			Dimension *= Multiple;
			Dimension *= Count;
			Dimension *= GroupCount;
			Dimension *= GroupMultiple;
			Dimension *= PageCount;
			Dimension *= PageMultiple;

			ShapeSizeBox.Text = $"Area = {Dimension} {ScaleTool.GetCurrentScaleSymbol(true)}{Environment.NewLine}" +
				$"Perimeter = {length} {ScaleTool.GetCurrentScaleSymbol()}";

			LengthOfArea = length;
		}

		/// <summary>
		/// All four corners start on the click point, and corner drags then open the rectangle.
		/// </summary>
		public override void Drawing(Point currentMousePosition)
		{
			if (Points.Count == 0)
			{
				for (int i = 1; i <= 4; i++)
				{
					Points.Add(currentMousePosition);
				}
			}
		}

		public override bool UndoAction(Point currentMousePosition)
		{
			return false;
		}

		public override void MoveDrawObject(double offsetX, double offsetY)
		{
			for (int i = 0; i < Points.Count; i++)
			{
				var point = Points[i];
				point.Offset(offsetX, offsetY);
				Points[i] = point;
			}
		}

		public override System.Windows.Media.Geometry GetGeometry()
		{
			return Poly.RenderedGeometry;
		}

		/// <summary>
		/// After a corner moves, the two corners off its diagonal are rebuilt from the diagonal
		/// pair so the edges stay horizontal and vertical. With 0 at (0, 0) and 2 at (10, 5), point
		/// 1 becomes (10, 0) and point 3 becomes (0, 5). Dragging 1 or 3 rebuilds 0 and 2 the same
		/// way. Nothing happens unless there are exactly four points.
		/// </summary>
		public override void MovePoint(int indexPoint, double offsetX, double offsetY)
		{
			if (Points.Count == 4)
			{
				Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);

				if(indexPoint % 2 == 0)
				{
					Points[1] = new Point(Points[2].X, Points[0].Y);
					Points[3] = new Point(Points[0].X, Points[2].Y);
				}
				else
				{
					Points[0] = new Point(Points[3].X, Points[1].Y);
					Points[2] = new Point(Points[1].X, Points[3].Y);
				}
			}
		}

		/// <summary>
		/// Same rule as the indexed overload, applied to the point chosen by indexMovePoint.
		/// </summary>
		public override void MovePoint(double offsetX, double offsetY)
		{
			if (Points.Count == 4)
			{
				Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);

				if (indexMovePoint % 2 == 0)
				{
					Points[1] = new Point(Points[2].X, Points[0].Y);
					Points[3] = new Point(Points[0].X, Points[2].Y);
				}
				else
				{
					Points[0] = new Point(Points[3].X, Points[1].Y);
					Points[2] = new Point(Points[1].X, Points[3].Y);
				}
			}
		}

		/// <summary>
		/// Copies name, colour and comment only; points, counts, multipliers and rates are not
		/// copied.
		/// </summary>
		public override DrawItem Clone()
		{
			Rectangle square = new Rectangle()
			{
				NameDrawItem = NameDrawItem,
				ColorDrawItem = ColorDrawItem,
				Comment = Comment
			};

			return square;
		}
	}
}
