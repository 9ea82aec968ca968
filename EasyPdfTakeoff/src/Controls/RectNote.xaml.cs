/*
 * Draws a rectangular text note on a canvas as eight outline points with one drag thumb per point,
 * an image at the upper-left corner and a text block centred inside. Drawing seeds the eight
 * points on the first click. After that, a text change, a text size change, a whole-shape move or
 * a handle drag each ends in RenderImageAndText. That method measures the text and rebuilds the
 * outline from point 3, so the box is sized from the text plus a margin. Points.Changed keeps the
 * thumbs in step with the points.
 */
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EasyPdfTakeoff.Controls
{
	/// <summary>
	/// Логика взаимодействия для RectNote.xaml
	/// </summary>
	public partial class RectNote : DrawItem, ITextable, IAnnotation
	{
		public RectNote()
		{
			InitializeComponent();

			// FontSize is the control's own font size. Text measurement in
			// CalcActualWidthAndHeight uses TextSize instead, which starts at the same 25.
			FontSize = 25;
			// These minimums give the seed size of the outline in Drawing; RenderImageAndText and
			// MovePoint overwrite them later.
			MinHeight = 110;
			MinWidth = 200;

			Points.Changed += OnPointsChanged;
			DimensionType = DimensionType.NotDimension;

			Poly.SnapsToDevicePixels = true;
			Poly.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
		}

		/// <summary>
		/// Index of the corner where the image is placed, recomputed by GetTopIndexPoint on each
		/// render. Index 3 is the top-left point as Drawing seeds it.
		/// </summary>
		int topPointIndex = 3;
		double textSize = 25;
		public double TextSize { get => textSize; set
			{
				textSize = value;
				TextSizeChanged();
				OnPropertyChanged(nameof(TextSize));
			}
		}

		string text = "Example Text";
		public string Text { get => text; set
			{
				text = value;
				TextSizeChanged();
				OnPropertyChanged(nameof(Text));
			}
		}

		/// <summary>
		/// Re-renders after a text or size change and puts OpacityBackground back to the value it
		/// had before the render. It raises a TextSize change even when only Text changed.
		/// </summary>
		private void TextSizeChanged()
		{
			var opacity = OpacityBackground;
			RenderImageAndText();
			OpacityBackground = opacity;
			OnPropertyChanged(nameof(TextSize));
		}

		private void OnPointsChanged(object sender, EventArgs e)
		{
			// Caps the outline at eight points. Only index 8 is removed, so one surplus point is
			// dropped per change.
			if(Points.Count > 8)
			{
				Points.RemoveAt(8);
			}

			// While drawing, each point added beyond the current thumbs gets a thumb, and the
			// newest point becomes the one that handle drags move.
			if (DrawItemState == DrawItemState.Draw && BorderPoints.Count < Points.Count)
			{
				AddBorderPoint(canvas);
				indexMovePoint = Points.Count - 1;
			}

			RenderBorderPoint();
		}

		public override bool FillContains(Point currentMousePosition)
		{
			return Poly.RenderedGeometry.FillContains(currentMousePosition);
		}

		public override bool UndoAction(Point currentMousePosition)
		{
			return false;
		}

		public override void Drawing(Point currentMousePosition)
		{
			// Point layout, going clockwise on screen from the bottom middle: 0 bottom middle, 1
			// bottom left, 2 left middle, 3 top left, 4 top middle, 5 top right, 6 right middle, 7
			// bottom right. With the mouse at (100, 100) and the 200 by 110 minimum, point 0 is
			// (200, 210) and point 7 is (300, 210).
			if (Points.Count == 0)
			{
				Points.Add(new Point(currentMousePosition.X + MinWidth / 2, currentMousePosition.Y + MinHeight));
				Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y + MinHeight));
				Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y + MinHeight / 2));
				Points.Add(new Point(currentMousePosition.X, currentMousePosition.Y));
				Points.Add(new Point(currentMousePosition.X + MinWidth / 2, currentMousePosition.Y));
				Points.Add(new Point(currentMousePosition.X + MinWidth, currentMousePosition.Y));
				Points.Add(new Point(currentMousePosition.X + MinWidth, currentMousePosition.Y + MinHeight / 2));
				Points.Add(new Point(currentMousePosition.X + MinWidth, currentMousePosition.Y + MinHeight));
			}

			image.Visibility = Visibility.Visible;
			textBlock.Visibility = Visibility.Visible;
			RenderImageAndText();
		}

		/// <summary>
		/// Picks the upper-left corner however the outline is flipped. If point 3 lies above point
		/// 1, the top edge is 3 to 5, otherwise 1 to 7, and the end with the smaller X is chosen.
		/// </summary>
		private int GetTopIndexPoint()
		{
			if (Points[3].Y < Points[1].Y)
			{
				if (Points[3].X < Points[5].X)
					return 3;
				return 5;
			}
			else
			{
				if (Points[1].X < Points[7].X)
					return 1;
				return 7;
			}
		}

		private void RenderImageAndText()
		{
			// Does nothing until all eight points exist.
			if (Points.Count == 8)
			{
				// Thumbs are created once, one per point, and each is wired to the shared drag
				// handlers.
				if (BorderPoints.Count == 0)
				{
					for (int i = 0; i < Points.Count; i++)
					{
						BorderPoints.Add(new Thumb());
						Canvas.SetLeft(BorderPoints[i], Points[i].X);
						Canvas.SetTop(BorderPoints[i], Points[i].Y);
						BorderPoints[i].DragStarted += OnThumbDragStarted;
						BorderPoints[i].DragDelta += OnDragDelta;

						canvas.Children.Add(BorderPoints[i]);
					}
				}

				// The image corner is chosen before the rebuild below, from the points as they
				// stand now.
				topPointIndex = GetTopIndexPoint();

				image.Visibility = Visibility.Visible;
				textBlock.Visibility = Visibility.Visible;

				Canvas.SetTop(image, Points[topPointIndex].Y);
				Canvas.SetLeft(image, Points[topPointIndex].X);

				CalcActualWidthAndHeight(out double actualWidth, out double actualHeight);

				// Box size is the measured text plus 70 on each axis, never below 200 by 110. For
				// example, text 300 by 40 gives 370 by 110, and text 100 by 30 gives 200 by 110.
				var newWidth = Math.Max(actualWidth + 70, 200);
				var newHeight = Math.Max(actualHeight + 70, 110);

				MinWidth = newWidth;
				MinHeight = newHeight;

				// The rebuild runs in two passes. The first sets the top edge and the midpoints
				// from points 1 to 3. The second overwrites 0, 1, 2, 6 and 7 from the top edge, so
				// the final outline depends only on point 3 and the new size.
				Points[5] = new Point(Points[3].X + newWidth, Points[3].Y);
				Points[6] = new Point(Points[2].X + newWidth,Points[2].Y);
				Points[7] = new Point(Points[1].X + newWidth, Points[1].Y);
				Points[4] = new Point(Points[3].X + newWidth /2, Points[3].Y);
				Points[0] = new Point(Points[1].X + newWidth / 2, Points[1].Y);


				Points[0] = new Point(Points[4].X, Points[4].Y + newHeight);
				Points[1] = new Point(Points[3].X, Points[3].Y + newHeight);
				Points[7] = new Point(Points[5].X, Points[5].Y + newHeight);
				Points[2] = new Point(Points[3].X, Points[3].Y + newHeight / 2);
				Points[6] = new Point(Points[5].X, Points[5].Y + newHeight / 2);

				// Centres the text between the two side midpoints and between the top and bottom
				// midpoints, less half the measured text size.
				var centerX = (Points[2].X + Points[6].X) / 2 - actualWidth / 2;
				var centerY = (Points[4].Y + Points[0].Y) / 2 - actualHeight / 2;

				Canvas.SetTop(textBlock, centerY);
				Canvas.SetLeft(textBlock, centerX);
			}
		}

		/// <summary>
		/// Measures Text at TextSize in the text block's font family, using en-US culture,
		/// left-to-right flow and the control's DPI scale.
		/// </summary>
		private void CalcActualWidthAndHeight(out double actualWidth, out double actualHeight)
		{
			FormattedText formatted = new FormattedText(Text, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(textBlock.FontFamily.Source), TextSize, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);

			actualWidth = formatted.Width;
			actualHeight = formatted.Height;
		}

		/// <summary>
		/// Whole-shape moves apply only in the Selected state. Each point is shifted, then the
		/// outline is rebuilt from the moved point 3.
		/// </summary>
		public override void MoveDrawObject(double offsetX, double offsetY)
		{
			if (DrawItemState == DrawItemState.Selected)
			{
				for (int i = 0; i < Points.Count; i++)
				{
					MovePoint(i, offsetX, offsetY);
				}

				RenderImageAndText();
			}
		}

		public override void MovePoint(int indexPoint, double offsetX, double offsetY)
		{
			Points[indexPoint] = new Point(Points[indexPoint].X + offsetX, Points[indexPoint].Y + offsetY);
		}

		/// <summary>
		/// The dragged index picks which edges move. Bottom {0,1,7} and top {3,4,5} take offsetY;
		/// left {1,2,3} and right {5,6,7} take offsetX. The edge midpoints {2,6} or {0,4} take half
		/// the offset so they stay centred. Corner indices move two edges and middle indices move
		/// one. Dragging point 7 by (20, 10) moves 5, 6 and 7 right by 20, moves 0, 1 and 7 down by
		/// 10, moves 2 and 6 down by 5, and moves 0 and 4 right by 10.
		/// </summary>
		public override void MovePoint(double offsetX, double offsetY)
		{
			List<int> listPointY = new List<int>();
			List<int> listPointX = new List<int>();

			List<int> listRadiusHoriz = new List<int>();
			List<int> listRadiusVert = new List<int>();

			switch (indexMovePoint)
			{
				case 0:
					listPointY.AddRange(new List<int>() { 0, 1, 7 });
					listRadiusVert.AddRange(new List<int>() { 2, 6 });
					break;
				case 1:
					listPointY.AddRange(new List<int>() { 0, 1, 7 });
					listRadiusVert.AddRange(new List<int>() { 2, 6 });

					listPointX.AddRange(new List<int>() { 1, 2, 3 });
					listRadiusHoriz.AddRange(new List<int>() { 0, 4 });
					break;
				case 2:

					listPointX.AddRange(new List<int>() { 1, 2, 3 });
					listRadiusHoriz.AddRange(new List<int>() { 0, 4 });
					break;
				case 3:
					listPointX.AddRange(new List<int>() { 1, 2, 3 });
					listRadiusHoriz.AddRange(new List<int>() { 0, 4 });

					listPointY.AddRange(new List<int>() { 3, 4, 5 });
					listRadiusVert.AddRange(new List<int>() { 2, 6 });
					break;
				case 4:
					listPointY.AddRange(new List<int>() { 3, 4, 5 });
					listRadiusVert.AddRange(new List<int>() { 2, 6 });
					break;
				case 5:
					listPointY.AddRange(new List<int>() { 3, 4, 5 });
					listRadiusVert.AddRange(new List<int>() { 2, 6 });

					listPointX.AddRange(new List<int>() { 5, 6, 7 });
					listRadiusHoriz.AddRange(new List<int>() { 0, 4 });
					break;
				case 6:
					listPointX.AddRange(new List<int>() { 5, 6, 7 });
					listRadiusHoriz.AddRange(new List<int>() { 0, 4 });
					break;
				case 7:
					listPointX.AddRange(new List<int>() { 5, 6, 7 });
					listRadiusHoriz.AddRange(new List<int>() { 0, 4 });

					listPointY.AddRange(new List<int>() { 0, 1, 7 });
					listRadiusVert.AddRange(new List<int>() { 2, 6 });
					break;
			}

			for (int i = 0; i < listPointY.Count; i++)
			{
				Points[listPointY[i]] = new Point(Points[listPointY[i]].X, Points[listPointY[i]].Y + offsetY);
			}

			for (int i = 0; i < listPointX.Count; i++)
			{
				Points[listPointX[i]] = new Point(Points[listPointX[i]].X + offsetX, Points[listPointX[i]].Y);
			}

			for (int i = 0; i < listRadiusVert.Count; i++)
			{
				Points[listRadiusVert[i]] = new Point(Points[listRadiusVert[i]].X, Points[listRadiusVert[i]].Y + offsetY / 2);
			}

			for (int i = 0; i < listRadiusHoriz.Count; i++)
			{
				Points[listRadiusHoriz[i]] = new Point(Points[listRadiusHoriz[i]].X + offsetX / 2, Points[listRadiusHoriz[i]].Y);
			}

			// RenderImageAndText then re-derives the outline from point 3 at the text-based size,
			// and the minimums are read back from that result.
			RenderImageAndText();
			MinWidth = Math.Abs(Points[2].X - Points[6].X);
			MinHeight = Math.Abs(Points[4].Y - Points[0].Y);
		}

		/// <summary>
		/// The copy takes name, colour, comment, text and text size; points are not copied.
		/// </summary>
		public override DrawItem Clone()
		{
			RectNote rectNote = new RectNote()
			{
				NameDrawItem = NameDrawItem,
				ColorDrawItem = ColorDrawItem,
				Comment = Comment,
				Text = Text,
				TextSize = TextSize
			};

			return rectNote;
		}


		public override Geometry GetGeometry()
		{
			return Poly.RenderedGeometry;
		}
	}
}
