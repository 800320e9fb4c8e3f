/*
 * Holds one named entry: a name, its SymbolIdent, and three flags that start false.
 */
using System.Windows;
using System.Windows.Controls;
using MathNet.Numerics;


namespace AlraVio
{
    public class Functions
    {
        public string
            name;

        public SymbolIdent
            si;

        public bool
            IsOperator = false,
            IsMultiArg = false,
            IsFreeware = false;
    };
}
