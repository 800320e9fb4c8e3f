/*
 * Static access point to the single debugger window and to the enabled state of its four command
 * menus, plus the value formatting used when list rows are painted. Show creates the window only
 * when none exists. Hide hides it and drops the reference, so the next Show builds a new one.
 * EnableDebugMenues and DisableDebugMenues switch all four menu flags and Global.stopProgress
 * together.
 */
using System.Drawing;
using EvbeTra;
using System.Windows.Forms;

namespace Alravio
{
    public static class DebugTools
    {
        public static Debug debug=null;
        public static Color panelLineColor = Color.FromArgb(0x29, 0x39, 0x80);
        public static void Show()
        {
            if (debug == null)
            {
                debug = new Debug();
                debug.Show();
            }
        }
        public static void Hide()
        {
            if (debug != null)
            {
                debug.Hide();
                debug = null;
            }
        }  
        public static bool IsOpen
        {
            get
            {
                return debug!=null;
            }
        }
        public static bool StepIntoEnabled = false;
        public static bool StepOverEnabled = false;
        public static bool RunEnabled = false;
        public static bool IgnoreBreakEnabled = false;
        public static void DisableDebugMenues()
        { 
            StepIntoEnabled = false;
            StepOverEnabled = false;
            RunEnabled = false;
            IgnoreBreakEnabled = false;
            Global.stopProgress = false;
        }
        public static void EnableDebugMenues()
        { 
            StepIntoEnabled = true;
            StepOverEnabled = true;
            RunEnabled = true;
            IgnoreBreakEnabled = true;
            Global.stopProgress=true;
            // The local and global panels are emptied on every enable so they can be refilled with
            // the current values.
            if (debug != null)
            {
                debug.local.Clear(); debug.global.Clear();
            }
        }
        /// <summary>
        /// Checks typeFlag bits 2, 1 and 128 in that order and returns Val, dec or text for the
        /// first bit that is set; with bits 1 and 2 both set Val wins, and with none of them set
        /// the result is an empty string.
        /// </summary>
        public static string NumToString(Number n)
        {
            if((2&(int)n.typeFlag)!=0)
            {
                return n.Val.ToString() ;
            }
            if ((1 & (int)n.typeFlag) != 0)
            {
                return n.dec.ToString();
            }
            if ((128 & (int)n.typeFlag) != 0) 
            {
               return n.text;
            } 
            return "";

        }
    }
}
