/*
 * A RichTextBox subclass whose constructor adds no behavior of its own.
 */
using System.Windows.Forms;

namespace Alravio
{
  public class test : RichTextBox
  { public test()
    {
     }
  }
}
