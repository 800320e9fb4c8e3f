/*
 * Subclasses the ribbon split button; its render override only calls the base drawing.
 */
using System.Windows.Media;

namespace FunctionListDialog
{
  using System.Windows.Controls.Ribbon;

  public class RedSplitButton : RibbonSplitButton
  {
    protected override void OnRender(DrawingContext drawingContext)
    {

      base.OnRender(drawingContext);
    }
  }
}
