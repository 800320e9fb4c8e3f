using System.Windows;

namespace WPF.Controls
{
    /// <summary>
    /// A WPF ToolBar whose overflow button can be hidden. Visible leaves the part to the template
    /// (which itself hides the overflow button when nothing overflows); Hidden or Collapsed hides it.
    /// The template part is found by its name OverflowButton; a template without it is left unchanged.
    /// </summary>
    public class ToolBar : System.Windows.Controls.ToolBar
    {
        Visibility isOverflowButtonVisible = Visibility.Visible;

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
