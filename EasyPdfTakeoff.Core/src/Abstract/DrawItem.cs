using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Utilities;

namespace EasyPdfTakeoff.Core.Abstract
{
    /// <summary>
    /// Базовый класс объектов рисования на странице: точки, маркеры точек, подписи размеров сторон.
    /// </summary>
    public abstract class DrawItem : UserControl, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Area and CircleNote subscribe to Changed on this instance in their constructors, and
        /// each point edit raises it.
        /// </summary>
        private PointCollection points = new PointCollection();
        private DrawItemState drawItemState = DrawItemState.Default;
        private DimensionType dimensionType;
        private ScaleTool planScale = new ScaleTool();
        private SolidColorBrush colorDrawItem = new SolidColorBrush(Colors.Red);
        private string nameDrawItem;
        private string comment;
        private bool isFixed;
        private double thickness = 2;
        private double opacityBackground = 0.3;

        /// <summary>
        /// Индекс точки, которую двигает курсор или маркер.
        /// </summary>
        protected int indexMovePoint;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        public PointCollection Points
        {
            get => points;
            set { points = value; OnPropertyChanged(); }
        }

        public DrawItemState DrawItemState
        {
            get => drawItemState;
            set
            {
                // The new state is stored before HideBorderPoints runs, because marker visibility
                // is read from DrawItemState.
                drawItemState = value;
                HideBorderPoints();
                OnPropertyChanged();
            }
        }

        public DimensionType DimensionType
        {
            get => dimensionType;
            set { dimensionType = value; OnPropertyChanged(); }
        }

        public ScaleTool PlanScale
        {
            get => planScale;
            set { planScale = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Цвет объекта; объект меняет свою кисть, поэтому замороженная кисть заменяется копией.
        /// </summary>
        public SolidColorBrush ColorDrawItem
        {
            get => colorDrawItem;
            // A frozen brush cannot be modified, so it is replaced by an unfrozen Clone. Null is
            // stored as is.
            set { colorDrawItem = value != null && value.IsFrozen ? value.Clone() : value; OnPropertyChanged(); }
        }

        public string NameDrawItem
        {
            get => nameDrawItem;
            set { nameDrawItem = value; OnPropertyChanged(); }
        }

        public string Comment
        {
            get => comment;
            set { comment = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Each instance gets a fresh Guid, so a Clone never shares the source's id.
        /// </summary>
        public Guid GuidDrawItem { get; set; } = Guid.NewGuid();

        public Guid GuidPlan { get; set; }

        public string ItemData { get; set; }

        public Type TypeObject => GetType();

        public bool IsFixed
        {
            get => isFixed;
            set { isFixed = value; OnPropertyChanged(); }
        }

        public double Thickness
        {
            get => thickness;
            set { thickness = value; OnPropertyChanged(); }
        }

        public double OpacityBackground
        {
            get => opacityBackground;
            set { opacityBackground = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Маркеры точек объекта.
        /// </summary>
        protected List<Thumb> BorderPoints { get; } = new List<Thumb>();

        /// <summary>
        /// Подписи размеров сторон.
        /// </summary>
        protected List<TextBox> SizeSides { get; } = new List<TextBox>();
        #endregion

        #region Methods
        public static void CanvasSetPoint(UIElement element, Point point)
        {
            Canvas.SetLeft(element, point.X);
            Canvas.SetTop(element, point.Y);
        }

        /// <summary>
        /// Маркеры видны, пока объект рисуется или выделен, и скрыты у завершённого объекта.
        /// </summary>
        public virtual void HideBorderPoints()
        {
            // Only the Empty state collapses the markers. Every other state shows them.
            Visibility visibility = GetBorderPointVisibility();
            BorderPoints.ForEach(t => t.Visibility = visibility);
        }

        private Visibility GetBorderPointVisibility()
        {
            return DrawItemState == DrawItemState.Empty ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Добавляет маркер для последней точки.
        /// </summary>
        protected virtual void AddBorderPoint(Canvas canvas)
        {
            // Canvas.SetLeft/SetTop place the top-left corner, so the 10x10 size with a -5 margin
            // centres the marker on its point.
            Thumb thumb = new Thumb
            {
                Width = 10,
                Height = 10,
                Margin = new Thickness(-5, -5, 0, 0),
                Cursor = System.Windows.Input.Cursors.Hand,
                Visibility = GetBorderPointVisibility()
            };
            // One above Medium, the z-index of the side labels, so markers stay clickable over
            // them.
            thumb.SetValue(Panel.ZIndexProperty, (int)DrawItemPriority.Medium + 1);
            // Points.Last throws on an empty collection, so the point must be added before its
            // marker.
            CanvasSetPoint(thumb, Points.Last());
            thumb.DragStarted += OnThumbDragStarted;
            thumb.DragDelta += OnDragDelta;
            BorderPoints.Add(thumb);
            canvas.Children.Add(thumb);
        }

        /// <summary>
        /// Добавляет подпись размера для новой стороны.
        /// </summary>
        protected void AddSizeSideTextBox(Canvas canvas)
        {
            TextBox textBox = GetDefaultTextBoxSide();
            textBox.SetValue(Panel.ZIndexProperty, (int)DrawItemPriority.Medium);
            SizeSides.Add(textBox);
            canvas.Children.Add(textBox);
        }

        protected TextBox GetDefaultTextBoxSide()
        {
            return new TextBox
            {
                IsReadOnly = true,
                FontSize = 14,
                Padding = new Thickness(2, 0, 2, 0),
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Gray,
                Background = new SolidColorBrush(Color.FromArgb(200, 255, 255, 255))
            };
        }

        /// <summary>
        /// Ставит маркеры на их точки.
        /// </summary>
        protected void RenderBorderPoint()
        {
            // Bounded by both counts, so a marker without a point, or a point without a marker, is
            // skipped rather than indexed out of range.
            for (int i = 0; i < BorderPoints.Count && i < Points.Count; i++)
            {
                CanvasSetPoint(BorderPoints[i], Points[i]);
            }
        }

        /// <summary>
        /// Ставит подписи в середины сторон вдоль них; лишняя подпись относится к замыкающей стороне.
        /// </summary>
        protected void RenderTextBoxes()
        {
            for (int i = 0; i < SizeSides.Count && i < Points.Count; i++)
            {
                Point startPoint = Points[i];
                // The modulo wraps the last label to the closing side. With 3 points, label 2
                // measures Points[2] to Points[0].
                Point endPoint = Points[(i + 1) % Points.Count];
                double angle = MathGeometry.GetAngle(startPoint, endPoint);
                // Atan2 gives (-180, 180]. Flipping past ±90 keeps the text upright: 135 becomes
                // 315 (the same as -45), and -135 becomes 45.
                if (angle > 90 || angle < -90)
                {
                    angle += 180;
                }
                // The label's top-left corner sits at the side's midpoint. RotateTransform turns
                // it about that corner.
                CanvasSetPoint(SizeSides[i], new Point((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2));
                SizeSides[i].RenderTransform = new RotateTransform(angle);
            }
        }

        protected void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // IndexOf gives -1 for a thumb that is not in BorderPoints.
            indexMovePoint = BorderPoints.IndexOf((Thumb)sender);
        }

        /// <summary>
        /// Перетаскивание маркера двигает его точку.
        /// </summary>
        protected void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Fixed items ignore marker drags.
            if (IsFixed)
            {
                return;
            }
            // The index is taken again on each delta, so the move does not depend on DragStarted
            // having run for this thumb.
            indexMovePoint = BorderPoints.IndexOf((Thumb)sender);
            MovePoint(e.HorizontalChange, e.VerticalChange);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Abstract methods
        public abstract bool FillContains(Point currentMousePosition);

        /// <summary>
        /// Отменяет последнюю точку; true, если у объекта не осталось точек.
        /// </summary>
        public abstract bool UndoAction(Point currentMousePosition);

        public abstract void Drawing(Point currentMousePosition);

        public abstract void MoveDrawObject(double offsetX, double offsetY);

        public abstract void MovePoint(int indexPoint, double offsetX, double offsetY);

        public abstract void MovePoint(double offsetX, double offsetY);

        public abstract DrawItem Clone();

        public abstract Geometry GetGeometry();
        #endregion
    }
}
