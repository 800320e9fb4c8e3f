using System;
using System.Windows.Controls;

namespace Alravio
{
    /// <summary>
    /// An error the WPF-free engine side (NumberErrors) hands to MainWindow, whose handlers pass it
    /// on to Error. It stands in Alravio rather than EvbeTra so that MainWindow, which also uses
    /// System.IO, names it without ambiguity.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public string Msg { get; set; }
        public EN errorNumber { get; set; }
        /// <summary>
        /// The box of the error position; null for an error without position.
        /// </summary>
        public object Box { get; set; }
        public int ACol { get; set; }
        public int ARow { get; set; }
        public TextBox FlowTextBox { get; set; }
    }
}
