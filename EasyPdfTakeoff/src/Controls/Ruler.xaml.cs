/*
 * Draws a measuring line and shows its length in a single text box. Drawing seeds a fixed start
 * point and a moving end point on the first click and appends a point on each later click.
 * Points.Changed adds the length box once two points exist, tracks the newest point as the dragged
 * one, and reruns Scaling in Draw or Move state. UndoAction takes back the newest point.
 */
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Логика взаимодействия для Ruler.xaml
    /// </summary>
    public partial class Ruler : DrawItem, ICalculable, ILine
	{
		public Ruler()
		{
			InitializeComponent();
			Points.Changed += OnPointsChanged;
			DimensionType = DimensionType.Lenght;

			Thickness = 5;

			Poly.SnapsToDevicePixels = true;
			Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
		}

		private double dimension;
		public double Dimension { get => dimension; set { dimension = value; OnPropertyChanged(nameof(Dimension)); } }

		public double Rate { get; set; }
		public double Cost { get; set; }
		public bool IsSubDivide { get; set; }

		private void OnPointsChanged(object sender, EventArgs e)
		{
			// While drawing, the length box is created once, when the second point appears, and
			// the newest point becomes the dragged one.
			if(DrawItemState == DrawItemState.Draw)
			{
				if(Points.Count == 2 && SizeSides.Count < 1)
				{
					AddSizeSideTextBox(canvas);
				}

				indexMovePoint = Points.Count - 1;
			}

			if (SizeSides.Count > 0)
			{
				RenderTextBoxes();

				if (DrawItemState == DrawItemState.Draw || DrawItemState == DrawItemState.Move)
				{
					Scaling();
				}
			}
		}

		public override Geometry GetGeometry()
		{
			return Poly.RenderedGeometry;
		}

		/// <summary>
		/// Uses the raw distance between points 0 and 1, without plan scaling or a unit symbol; any
		/// further points are not measured.
		/// </summary>
		public void Scaling()
		{
			if(Points.Count > 1)
			{
				var scaleLength = MathGeometry.GetLength(Points[0], Points[1]);
				SizeSides[0].Text = $"{scaleLength}";
				Dimension = scaleLength;
			}
		}

		/// <summary>
		/// Hit test on the stroke rather than the fill, widened to the line's stroke thickness.
		/// </summary>
		public override bool FillContains(Point currentMousePosition)
		{
			Pen pen = new Pen()
			{
				Thickness = Poly.StrokeThickness
			};

			return Poly.RenderedGeometry.StrokeContains(pen, currentMousePosition);
		}

		/// <summary>
		/// Removes the thumb, the matching length box and the point at indexMovePoint, then moves
		/// the new last point to the mouse and returns false. It returns true once indexMovePoint
		/// has dropped to 0 or below.
		/// </summary>
		public override bool UndoAction(Point currentMousePosition)
		{
			int index = indexMovePoint;
			indexMovePoint--;

			canvas.Children.Remove(BorderPoints[index]);
			BorderPoints.RemoveAt(index);

			if (Points.Count == 3)
			{
				canvas.Children.Remove(SizeSides[SizeSides.Count - 1]);
				SizeSides.RemoveAt(SizeSides.Count - 1);
			}

			if (SizeSides.Count >= 1)
			{
				canvas.Children.Remove(SizeSides[index - 1]);
				SizeSides.RemoveAt(index - 1);
			}

			Points.RemoveAt(index);

			if (indexMovePoint > 0)
			{
				Points[indexMovePoint] = currentMousePosition;
				return false;
			}

			return true;
		}

		/// <summary>
		/// The first click adds two equal points: the start, and the end that follows the mouse.
		/// Later clicks append one point each.
		/// </summary>
		public override void Drawing(Point currentMousePosition)
		{
			if (Points.Count == 0)
			{
				Points.Add(currentMousePosition);
				Points.Add(currentMousePosition);
			}
			else
			{
				Points.Add(currentMousePosition);
			}
		}

		/// <summary>
		/// Whole-line moves apply only in the Selected state.
		/// </summary>
		public override void MoveDrawObject(double offsetX, double offsetY)
		{
			if(DrawItemState == DrawItemState.Selected)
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
		/// Ignored when indexMovePoint is past the last point.
		/// </summary>
		public override void MovePoint(double offsetX, double offsetY)
		{
			if(indexMovePoint < Points.Count)
			{
				Points[indexMovePoint] = new Point(Points[indexMovePoint].X + offsetX, Points[indexMovePoint].Y + offsetY);
			}
		}

		public override DrawItem Clone()
		{
			Ruler ruler = new Ruler()
			{
				NameDrawItem = NameDrawItem,
				ColorDrawItem = ColorDrawItem,
				Comment = Comment
			};

			return ruler;
		}
	}
}
