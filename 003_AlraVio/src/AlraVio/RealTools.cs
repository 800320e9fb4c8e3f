using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;

namespace Alravio
{
    public static class RealTools
    {
        /// <summary>
        /// The language of messages, set with MainWindow.ToolTipRegion.
        /// </summary>
        public static Lingo Lingo = Lingo.english;

        /// <summary>
        /// Ends the current calculation step with an error text in the message language (de for
        /// German, en otherwise), followed by name if one is given, e.g. "Invalid argument Y". It
        /// throws; the catch of the running calculation passes the text to Error.UseErrorTextPos.
        /// </summary>
        public static void ArgError(string de, string en, string name)
        {
            string s = Lingo == Lingo.german ? de : en;
            if (name.Trim() != "") s = s.Trim() + " " + name.Trim();
            throw new Exception(s);
        }

        public static void ArgError(string de, string en)
        {
            ArgError(de, en, "");
        }

        /// <summary>
        /// As above, with the error position set first to column col, row row of box.
        /// </summary>
        public static void ArgError(int col, int row, Box box, string de, string en, string name)
        {
            Error.SetErrorPos(col, row, box);
            ArgError(de, en, name);
        }

        /// <summary>
        /// Each slot i of the first max arguments may hold a list only where flags[i] is true.
        /// flags needs at least max entries. Checking stops at the first offending argument.
        /// </summary>
        public static bool CheckListError(Number[] args, bool[] flags, int min, int max)
        {
            if (ParameterCounter(args, min, max))
            {
                for (int i = 0; i < max; i++)
                {
                    if (args[i] != null)
                    {
                        if (((args[i].typeFlag & NumTypeFlagSet.List) != 0) && (flags[i] == false))
                        {
                            Error.SetErrorMsg(EN.e163, args[i].col + 1, args[i].row, args[i].box);
                            return false;
                        }
                    }
                }
                return true;
            }
            else return false;
        }
        public static bool CheckListError(List<Number> args, int min, int max)
        {
            if (ParameterCounter(args, min, max))
            {
                foreach (Number i in args)
                {
                    if (((i.typeFlag & NumTypeFlagSet.List) != 0) && ((i.options & NumberOptionsFlagSet.CanList) == 0))
                    {
                        Error.SetErrorMsg(EN.e163, i.col + 1, i.row, i.box);
                        return false;
                    }
                }
                return true;
            }
            else return false;
        }
        /// <summary>
        /// The arguments are null-terminated. For min 2 and max 3, args[1] must be set and args[3]
        /// must be null. The array needs at least max+1 slots, and min must be at least 1.
        /// </summary>
        public static bool ParameterCounter(Number[] args, int min, int max)
        {
            if (args[min - 1] == null)
            {
                if (args[0] == null) Error.UseErrorPos(EN.e155); // Too Few Parameters
                else Error.SetErrorMsg(EN.e155, args[0].col, args[0].row, args[0].box); // Too Few Parameters
                return false;
            }
            else if (args[max] != null)
            {
                Error.SetErrorMsg(EN.e154, args[max].col + 1, args[max].row, args[max].box);
                return false; // Too many parameters
            }
            else return true;
        }
        /// <summary>
        /// An empty list, or a first entry typed NULL, counts as no arguments. In that case e155 is
        /// passed to Error.UseErrorPos, and the result is still true.
        /// </summary>
        public static bool ParameterCounter(List<Number> args, int min, int max)
        {
            if ((args.Count > 0) && (args[0].typeFlag != NumTypeFlagSet.NULL))
            {
                if (args.Count < min)
                {
                    Error.SetErrorMsg(EN.e155, args[0].col, args[0].row, args[0].box); // Too Few Parameters
                    return false;
                }
                else if (args.Count > max)
                {
                    Error.SetErrorMsg(EN.e154, args[max].col + 1, args[max].row, args[max].box);
                    return false; // Too many parameters
                }
            }
            else
            {
                Error.UseErrorPos(EN.e155);
            }
            return true;
        }
    }
}
