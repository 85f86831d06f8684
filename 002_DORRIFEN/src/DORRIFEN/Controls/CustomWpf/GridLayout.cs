/*
 * A Grid that sets each FrameworkElement child's Margin from ChildMargin so that gaps between
 * neighbours add up to one full margin. UpdateChildMargins first finds the row end furthest down
 * over all children. Each side then gets half the margin, except the top side in row 0 and the
 * bottom side of children reaching the last row, which get none. The margins are reapplied on
 * every measure and whenever the CLR setter is used.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.Controls.CustomWpf
{
    public class GridLayout : Grid
    {
        public Thickness ChildMargin
        {
            get { return (Thickness)GetValue(ChildMarginProperty); }
            set
            {
                SetValue(ChildMarginProperty, value);
                UpdateChildMargins();
            }
        }

        /// <summary>
        /// Defaults to 5 on every side. AffectsMeasure makes a change made without the CLR setter,
        /// such as from a binding, still reach MeasureOverride and so reapply the margins.
        /// </summary>
        public static readonly DependencyProperty ChildMarginProperty =
            DependencyProperty.Register("ChildMargin", typeof(Thickness),
            typeof(GridLayout),
            new FrameworkPropertyMetadata(new Thickness(5))
            { AffectsMeasure = true, AffectsArrange = true });

        public void UpdateChildMargins()
        {
            int maxCol = 0;
            int maxRow = 0;

            foreach (UIElement child in this.InternalChildren)
            {
                int row = GetRow(child);
                int rowSpan = GetRowSpan(child);
                int col = GetColumn(child);
                int colSpan = GetColumnSpan(child);

                // Row ends are exclusive: a child in row 2 with span 2 gives 4.
                if (row + rowSpan > maxRow)
                {
                    maxRow = row + rowSpan;
                }

                if (col + colSpan > maxCol)
                {
                    maxCol = col + colSpan;
                }
            }

            foreach (var child in this.InternalChildren)
            {
                FrameworkElement element = child as FrameworkElement;
                if (element != null)
                {
                    int row = GetRow(element);
                    int rowSpan = GetRowSpan(element);
                    int col = GetColumn(element);
                    int colSpan = GetColumnSpan(element);

                    // top and bottom sides layouted at the border have no margin for the outer side
                    // all other sides get half of the margin

                    double left = 0.5;
                    double top = 0.5;
                    double right = 0.5;
                    double bottom = 0.5;

                    if (row == 0)
                    {
                        top = 0;
                    }

                    // Resolve it this way because rowSpan will
                    // make the check difficult in some cases,
                    // this way is actually more simple (and lazy)
                    if ((row + rowSpan) >= maxRow)
                    {
                        // Spans count here, so a child in row 1 with span 2 in a three-row layout
                        // also loses its bottom margin.
                        bottom = 0;
                    }

                    // Example: ChildMargin 10 and a child in row 0 of a three-row layout gives (5,
                    // 0, 5, 5). Left and right always stay at half.
                    element.Margin = new Thickness(ChildMargin.Left * left, ChildMargin.Top * top, ChildMargin.Right * right, ChildMargin.Bottom * bottom);
                }
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Runs before the base measure so the new margins are included in the child sizes.
            this.UpdateChildMargins();
            return base.MeasureOverride(availableSize);
        }
    }
}
