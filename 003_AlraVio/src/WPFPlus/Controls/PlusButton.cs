/*
 * A button type that adds nothing to RedButton and is built the same way.
 */
using System.Windows;
using WPF.Controls;

namespace WPFPlus.Controls
{ 
    public class PlusButton : RedButton
    {
        public PlusButton()
            : base()
        {
        }
    }
}
