/*
 * A WPF user control on a Canvas that can be dragged with one button and resized with another.
 * Mouse-down handlers set a move or resize flag and record the pointer position relative to the
 * parent canvas. Mouse-move handlers apply the change since that recorded point, then store the
 * new point as the next start. Mouse-up handlers clear the flags. Moving changes the control's
 * Canvas.Left and Canvas.Top; resizing changes the inner grid's Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace EasyPdfTakeoff.Controls
{
    /// <summary>
    /// Interaction logic for SelectionArea.xaml
    /// </summary>
    public partial class SelectionArea : System.Windows.Controls.UserControl
    {
        public SelectionArea(System.Windows.Controls.Canvas myParent)
        {
            InitializeComponent();
            // Every pointer position below is read relative to this canvas, so deltas are not
            // thrown off as the control itself moves.
            this.MyParent = myParent;
        }

        private void MyParent_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        public Canvas MyParent { get; set; }

        private bool MoveActive { get; set; } = false;

        private bool ResizeActive { get; set; } = false;


        private void Button_Resize_Click(object sender, RoutedEventArgs e)
        {

        }

        private Point StartPosition { get; set; }

        private void Button_Move_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point currentposition = Mouse.GetPosition(this.MyParent);
            Debug.WriteLine(currentposition.ToString());
            this.MoveActive = true;
            // Recording the start point lets the move handler apply only the change since the
            // previous event.
            this.StartPosition = currentposition;
        }

        private void Button_Move_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.MoveActive = false;
        }

        private void Button_Resize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing the move flag keeps a press on the resize button from also dragging the
            // control.
            this.MoveActive = false;
            this.ResizeActive = true;
            Point currentposition = Mouse.GetPosition(this.MyParent);
            this.StartPosition = currentposition;
        }

        private void Button_Resize_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ResizeActive = false;
        }

        private void MyGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (MoveActive)
            {
                Point newPoint = e.GetPosition(this.MyParent);
                Point parentPoint = e.GetPosition(this);

                Debug.WriteLine("ParentWidth:" + this.MyParent.ActualWidth.ToString() + " NewX:" + newPoint.X.ToString() + " NewParentx:" + parentPoint.X.ToString()+ " Total:" + (this.MyParent.ActualWidth - parentPoint.X).ToString() );

                // Width minus the pointer's X inside the control is the gap to the control's right
                // edge, so the limit keeps that edge inside the canvas: with a 500-wide canvas, a
                // 100-wide control and the pointer at 30, X is capped at 430.
                if (newPoint.X > (this.MyParent.ActualWidth - (this.ActualWidth - parentPoint.X)))
                {
                    newPoint.X = (this.MyParent.ActualWidth - (this.ActualWidth - parentPoint.X)) ;
                    // The drag stops at the edge and resumes only after another press on the move
                    // button.
                    this.MoveActive = false;
                }

                // Get the amount of change, new minus current
                var dx = this.StartPosition.X - newPoint.X;
                // The start minus the new point is the negated movement, so subtracting it below
                // adds the movement: start X 100 and new X 110 give dx -10, and Left grows by 10.
                var dy = this.StartPosition.Y - newPoint.Y;

                var curLeft = Canvas.GetLeft(this);
                var curTop = Canvas.GetTop(this);


                Canvas.SetLeft(this, curLeft - dx);
                Canvas.SetTop(this, curTop - dy);

                // Prepare for the next iteration
                this.StartPosition = newPoint;
            }
        }

        private void Button_Resize_MouseMove(object sender, MouseEventArgs e)
        {
            if (ResizeActive)
            {
                Point newPoint = e.GetPosition(this.MyParent);

                // Get the amount of change, new minus current
                var dx = this.StartPosition.X - newPoint.X;
                var dy = this.StartPosition.Y - newPoint.Y;

                // Adding the negated delta grows the grid by however far the pointer moved right
                // or down; Math.Max keeps the size from going below zero.
                this.MyGrid.Width = Math.Max(0, this.MyGrid.Width + (dx * -1));
                this.MyGrid.Height = Math.Max(0, this.MyGrid.Height + (dy * -1));
                // Prepare for the next iteration
                this.StartPosition = newPoint;
            }
        }
    }
}
