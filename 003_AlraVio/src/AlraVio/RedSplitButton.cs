namespace Alravio
{
    #region Using Directives

    using System.Windows.Controls.Ribbon;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// A ribbon split button.
    /// </summary>
    public class RedSplitButton : RibbonSplitButton
    {
        #region Protected Methods

        /// <summary>
        /// Override the rendering for split button.
        /// </summary>
        /// <param name="drawingContext">
        /// The drawing Context.
        /// </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Delegating unchanged to the base class makes this control render exactly like the
            // standard ribbon split button; extra drawing placed after this call would paint over
            // it.
            base.OnRender(drawingContext);
        }

        #endregion
    }
}
