using System.Windows.Controls.Ribbon;

namespace WPF.Controls
{
    /// <summary>
    /// The ribbon button of the box tool boxes. Its mouse-over and pressed backgrounds follow
    /// WindowColors.SetColors; a value set on the button itself replaces them.
    /// </summary>
    public class RedRibbonButton : RibbonButton
    {
        public RedRibbonButton()
        {
            SetResourceReference(MouseOverBackgroundProperty, WindowColors.MouseOverBackgroundKey);
            SetResourceReference(PressedBackgroundProperty, WindowColors.PressedBackgroundKey);
        }

        /// <summary>
        /// A plain CLR property, so it cannot be bound or styled.
        /// </summary>
        public string HelpLink { get; set; }
    }
}
