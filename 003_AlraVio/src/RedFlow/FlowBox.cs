/*
 * A box type that adds nothing to AlraVio.Box and is built the same way.
 */
using System.Windows.Controls;
using System.Windows;
using WPF.Controls;
using WPFPlus.Controls;

namespace RedFlow
{
    public class FlowBox : AlraVio.Box
    {
        public FlowBox()
            : base()
        {

        }
    }
}
