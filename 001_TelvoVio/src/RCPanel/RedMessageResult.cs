/*
 * Defines the three values an RCPanel message can return: Nil, Ok or Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using WPF.Controls;

namespace RCPanel
{
    public enum RedMessageResult { Nil, Ok, Cancel }
}
