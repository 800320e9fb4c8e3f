/*
 * Holds one flow row: its panel, the Key that ScanLoop dispatches on, a name and arguments.
 */
using System.Runtime.CompilerServices;

namespace AldeTia
{
    public class FlowItem
    {
        public FlowPanel Panel { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string Args { get; set; }
    }
}
