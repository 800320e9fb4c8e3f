/* This file contains the class for a synchronized slider bar.
 */

using System.Windows.Forms;


namespace Alravio
{
    /// <summary>
    /// TrackBar that also stores a selection range, a position and a selection flag as public
    /// fields.
    /// </summary>
    public class CoolTrackBar : TrackBar
    {
        public bool select;
        public int selStart, selEnd;
        public int aPos;

        public CoolTrackBar()  { }
    }
}
