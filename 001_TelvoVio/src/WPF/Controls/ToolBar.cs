using System.Windows;

namespace WPF.Controls
{
    /// <summary>
    /// A WPF ToolBar whose grip thumb and overflow button can be hidden. Visible leaves the part
    /// to the template (which itself hides the thumb of a locked tool bar and the overflow button
    /// when nothing overflows); Hidden or Collapsed hides it. The template parts are found by their
    /// names ToolBarThumb and OverflowButton; a template without them is left unchanged.
    /// </summary>
    public class ToolBar : System.Windows.Controls.ToolBar
    {
        Visibility isThumbVisible = Visibility.Visible;
        Visibility isOverflowButtonVisible = Visibility.Visible;

        public Visibility IsThumbVisible
        {
            get { return isThumbVisible; }
            set
            {
                isThumbVisible = value;
                SetPartVisibility("ToolBarThumb", value);
            }
        }

        public Visibility IsOverflowButtonVisible
        {
            get { return isOverflowButtonVisible; }
            set
            {
                isOverflowButtonVisible = value;
                SetPartVisibility("OverflowButton", value);
            }
        }

        /// <summary>
        /// The template exists only from here on, so values set earlier are applied now.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            SetPartVisibility("ToolBarThumb", isThumbVisible);
            SetPartVisibility("OverflowButton", isOverflowButtonVisible);
        }

        void SetPartVisibility(string partName, Visibility visibility)
        {
            UIElement part = Template == null ? null : Template.FindName(partName, this) as UIElement;
            if (part == null) return;

            if (visibility == Visibility.Visible)
                part.ClearValue(UIElement.VisibilityProperty);
            else
                part.Visibility = visibility;
        }
    }
}
