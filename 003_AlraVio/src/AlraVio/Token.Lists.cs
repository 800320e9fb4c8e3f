using System;
using System.Collections.Generic;
using MathNet.Numerics;
using DMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace AlraVio
{
    /// <summary>
    /// List and table editing, two-argument field operations, bit functions and random numbers.
    /// Positions are 1-based, as in Number.Insert and Number.Remove, and a range is given as start
    /// and length. Every function works on a copy of its list argument.
    /// </summary>
    public partial class Token
    {
        #region position helpers

        /// <summary>
        /// Reads a 1-based position argument as a 0-based index below count; e179 (as in
        /// ReadQualifier) when it is outside.
        /// </summary>
        private static bool ReadIndex(Number a, int count, out int index)
        {
            index = -1;
            if (!Scalar(a)) return false;
            index = (int)a.nat - 1;
            if (index < 0 || index >= count)
            {
                ReportAt(EN.e179, a);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads start (1-based) and length of a range inside count elements; a length that runs
        /// past the end is e179.
        /// </summary>
        private static bool ReadRange(Number start, Number length, int count, out int first, out int len)
        {
            len = 0;
            if (!ReadIndex(start, count, out first)) return false;
            if (!Scalar(length)) return false;
            len = (int)length.nat;
            if (len < 0 || first + len > count)
            {
                ReportAt(EN.e179, length);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A table is a list of row lists; e230 (as in Number.Flat) for anything else.
        /// </summary>
        private static bool IsTable(Number a)
        {
            if (a.list == null || a.list.Count == 0 || a.list[0].list == null)
            {
                ReportAt(EN.e230, a);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A row of the table a that is no list is e230 as well.
        /// </summary>
        private static bool IsTable(Number a, Number row)
        {
            if (row.list == null)
            {
                ReportAt(EN.e230, a);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A copy to edit that keeps the position of the argument for error messages.
        /// </summary>
        private static Number CopyOf(Number n)
        {
            Number c = new Number(n);
            c.col = n.col;
            c.row = n.row;
            c.box = n.box;
            return c;
        }

        private static bool ListArg(Number a)
        {
            if (a.list == null)
            {
                ReportAt(EN.e229, a);
                return false;
            }
            return true;
        }

        #endregion

        #region get and set

        /// <summary>
        /// GetAt(list, i) gives element i; GetAt(table, row, col) gives one cell.
        /// </summary>
        public bool GetAt(List<Number> temp)
        {
            int i, j;
            if (!Args(temp, 2, 3)) return false;
            Number a = temp[0];
            if (!ListArg(a)) return false;
            if (!ReadIndex(temp[1], a.list.Count, out i)) return false;
            Number e = a.list[i];
            if (temp.Count == 3)
            {
                if (!IsTable(a) || !IsTable(temp[0], e)) return false;
                if (!ReadIndex(temp[2], e.list.Count, out j)) return false;
                e = e.list[j];
            }
            Read(e);
            return true;
        }

        /// <summary>
        /// SetAt(list, i, value) or SetAt(table, row, col, value): a copy with that element
        /// replaced.
        /// </summary>
        public bool SetAt(List<Number> temp)
        {
            int i, j;
            if (!Args(temp, 3, 4)) return false;
            Number a = CopyOf(temp[0]);
            if (!ListArg(a)) return false;
            if (!ReadIndex(temp[1], a.list.Count, out i)) return false;
            if (temp.Count == 4)
            {
                if (!IsTable(a) || !IsTable(temp[0], a.list[i])) return false;
                if (!ReadIndex(temp[2], a.list[i].list.Count, out j)) return false;
                a.list[i].list[j].Read(temp[3]);
            }
            else
            {
                a.list[i].Read(temp[2]);
            }
            Read(a);
            return true;
        }

        /// <summary>
        /// GetCol(table, col) gives the column as a list; GetCol(table, col, start, length) only
        /// the rows of that range.
        /// </summary>
        public bool GetCol(List<Number> temp)
        {
            int c, first = 0, len;
            if (!Args(temp, 2, 4) || temp.Count == 3 && !Args(temp, 4, 4)) return false;
            Number a = temp[0];
            if (!IsTable(a)) return false;
            if (!ReadIndex(temp[1], a.list[0].list.Count, out c)) return false;
            len = a.list.Count;
            if (temp.Count == 4 && !ReadRange(temp[2], temp[3], a.list.Count, out first, out len)) return false;
            Number r = new Number();
            r.CreateList(len);
            for (int i = 0; i < len; i++)
            {
                if (a.list[first + i].list == null || c >= a.list[first + i].list.Count)
                {
                    ReportAt(EN.e179, temp[1]);
                    return false;
                }
                r.list[i].Read(a.list[first + i].list[c]);
            }
            Read(r);
            return true;
        }

        /// <summary>
        /// GetRow(table, row) gives the row; GetRow(table, row, start, length) only the columns of
        /// that range.
        /// </summary>
        public bool GetRow(List<Number> temp)
        {
            int rw, first = 0, len;
            if (!Args(temp, 2, 4) || temp.Count == 3 && !Args(temp, 4, 4)) return false;
            Number a = temp[0];
            if (!IsTable(a)) return false;
            if (!ReadIndex(temp[1], a.list.Count, out rw) || !IsTable(temp[0], a.list[rw])) return false;
            Number row = a.list[rw];
            len = row.list.Count;
            if (temp.Count == 4 && !ReadRange(temp[2], temp[3], row.list.Count, out first, out len)) return false;
            Number r = new Number();
            r.CreateList(len);
            for (int i = 0; i < len; i++)
            {
                r.list[i].Read(row.list[first + i]);
            }
            Read(r);
            return true;
        }

        /// <summary>
        /// GetRect(table, row, col, rows, cols): the part of the table starting at row, col.
        /// </summary>
        public bool GetRect(List<Number> temp)
        {
            int r0, c0, rows, cols;
            if (!Args(temp, 5, 5)) return false;
            Number a = temp[0];
            if (!IsTable(a)) return false;
            if (!ReadRange(temp[1], temp[3], a.list.Count, out r0, out rows)) return false;
            if (!IsTable(temp[0], a.list[r0]) || !ReadRange(temp[2], temp[4], a.list[r0].list.Count, out c0, out cols)) return false;
            Number r = new Number();
            r.CreateList(rows);
            for (int i = 0; i < rows; i++)
            {
                if (a.list[r0 + i].list == null || c0 + cols > a.list[r0 + i].list.Count)
                {
                    ReportAt(EN.e179, temp[4]);
                    return false;
                }
                r.list[i].CreateList(cols);
                for (int j = 0; j < cols; j++)
                {
                    r.list[i].list[j].Read(a.list[r0 + i].list[c0 + j]);
                }
            }
            Read(r);
            return true;
        }

        #endregion

        #region clear and remove

        /// <summary>
        /// ClrCol(table, col): a copy with that column set to 0.
        /// </summary>
        public bool ClrCol(List<Number> temp)
        {
            int c;
            if (!Args(temp, 2, 2)) return false;
            Number a = CopyOf(temp[0]);
            if (!IsTable(a)) return false;
            if (!ReadIndex(temp[1], a.list[0].list.Count, out c)) return false;
            foreach (Number row in a.list)
            {
                if (row.list != null && c < row.list.Count) row.list[c].Read(0);
            }
            Read(a);
            return true;
        }

        /// <summary>
        /// ClrRow(table, row): a copy with that row set to 0.
        /// </summary>
        public bool ClrRow(List<Number> temp)
        {
            int rw;
            if (!Args(temp, 2, 2)) return false;
            Number a = CopyOf(temp[0]);
            if (!IsTable(a)) return false;
            if (!ReadIndex(temp[1], a.list.Count, out rw) || !IsTable(temp[0], a.list[rw])) return false;
            foreach (Number cell in a.list[rw].list)
            {
                cell.Read(0);
            }
            Read(a);
            return true;
        }

        /// <summary>
        /// ClrRect(table, row, col, rows, cols): a copy with that rectangle set to 0.
        /// </summary>
        public bool ClrSquare(List<Number> temp)
        {
            int r0, c0, rows, cols;
            if (!Args(temp, 5, 5)) return false;
            Number a = CopyOf(temp[0]);
            if (!IsTable(a)) return false;
            if (!ReadRange(temp[1], temp[3], a.list.Count, out r0, out rows)) return false;
            if (!IsTable(temp[0], a.list[r0]) || !ReadRange(temp[2], temp[4], a.list[r0].list.Count, out c0, out cols)) return false;
            for (int i = r0; i < r0 + rows; i++)
            {
                for (int j = c0; a.list[i].list != null && j < c0 + cols && j < a.list[i].list.Count; j++)
                {
                    a.list[i].list[j].Read(0);
                }
            }
            Read(a);
            return true;
        }

        /// <summary>
        /// RemCol(table, col[, count]): a copy without count columns (default 1) from col on.
        /// </summary>
        public bool RemCol(List<Number> temp)
        {
            int c, n = 1;
            if (!Args(temp, 2, 3)) return false;
            Number a = CopyOf(temp[0]);
            if (!IsTable(a)) return false;
            int cols = a.list[0].list.Count;
            if (temp.Count == 3)
            {
                if (!ReadRange(temp[1], temp[2], cols, out c, out n)) return false;
            }
            else if (!ReadIndex(temp[1], cols, out c)) return false;
            foreach (Number row in a.list)
            {
                if (row.list != null) row.list.RemoveRange(c, Math.Min(n, Math.Max(row.list.Count - c, 0)));
            }
            Read(a);
            return true;
        }

        /// <summary>
        /// RemRow(table, row[, count]): a copy without count rows (default 1) from row on.
        /// </summary>
        public bool RemRow(List<Number> temp)
        {
            int rw, n = 1;
            if (!Args(temp, 2, 3)) return false;
            Number a = CopyOf(temp[0]);
            if (!IsTable(a)) return false;
            if (temp.Count == 3)
            {
                if (!ReadRange(temp[1], temp[2], a.list.Count, out rw, out n)) return false;
            }
            else if (!ReadIndex(temp[1], a.list.Count, out rw)) return false;
            a.list.RemoveRange(rw, n);
            Read(a);
            return true;
        }

        /// <summary>
        /// LowToZero(list, limit): every value whose absolute value is below limit becomes 0, at
        /// any depth, as Matrix.CoerceZero does for a matrix; text, complex and endless values
        /// are kept.
        /// </summary>
        public bool LowToZero(List<Number> temp)
        {
            if (!Args(temp, 2, 2) || !Scalar(temp[1])) return false;
            LowToZero(this, temp[0], temp[1].val);
            return true;
        }

        private static void LowToZero(Number r, Number a, double limit)
        {
            if (r == a) a = new Number(a);
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                r.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    LowToZero(r.list[i], a.list[i], limit);
                }
            }
            else if ((a.typeFlag & (NumTypeFlagSet.String | NumTypeFlagSet.Complex | NumTypeFlagSet.Endless | NumTypeFlagSet.Nil)) == 0
                && Math.Abs(a.val) < limit)
            {
                r.Read(0);
            }
            else
            {
                r.Read(a);
            }
        }

        /// <summary>
        /// Append(a, b, ...): flat lists and values are joined into one list; tables are put side
        /// by side (Matrix.Append), so they need the same number of rows.
        /// </summary>
        public bool Append(List<Number> temp)
        {
            if (!Args(temp, 1, 20)) return false;
            bool tables = temp[0].list != null && temp[0].list.Count > 0 && temp[0].list[0].list != null;
            if (tables)
            {
                DMatrix m, n;
                if (!ReadMatrix(temp[0], out m)) return false;
                for (int i = 1; i < temp.Count; i++)
                {
                    if (!ReadMatrix(temp[i], out n)) return false;
                    if (n.RowCount != m.RowCount)
                    {
                        ReportAt(EN.e177, temp[i]);
                        return false;
                    }
                    m = m.Append(n);
                }
                WriteMatrix(this, m);
            }
            else
            {
                Number r = new Number();
                r.CreateList(0);
                foreach (Number a in temp)
                {
                    if (a.list != null)
                    {
                        foreach (Number e in a.list)
                        {
                            if (e.list != null)
                            {
                                ReportAt(EN.e230, a);
                                return false;
                            }
                            r.list.Add(new Number(e));
                        }
                    }
                    else
                    {
                        r.list.Add(new Number(a));
                    }
                }
                Read(r);
            }
            return true;
        }

        #endregion

        #region field operations

        /// <summary>
        /// Add2, Sub2, Mul2 and Div2 combine every element of the first list with every element of
        /// the second (Number.FieldAB), so two lists give a table of a.Count rows and b.Count
        /// columns: Add2([1,2],[10,20,30]) = [[11,21,31],[12,22,32]]. With a single value on
        /// either side they are the plain operation.
        /// </summary>
        private bool Field2(List<Number> temp, OpId op)
        {
            if (!Args(temp, 2, 2)) return false;
            Number a = temp[0];
            Number b = temp[1];
            if ((a.typeFlag & NumTypeFlagSet.List) != 0 && (b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Clear();
                return FieldAB(a, b, op);
            }
            switch (op)
            {
                case OpId.Add: Add(a, b); break;
                case OpId.Sub: Sub(a, b); break;
                case OpId.Mul: Mul(a, b); break;
                case OpId.Slash: Slash(a, b); break;
            }
            return true;
        }

        public bool Add2(List<Number> temp)
        {
            return Field2(temp, OpId.Add);
        }

        public bool Sub2(List<Number> temp)
        {
            return Field2(temp, OpId.Sub);
        }

        public bool Mul2(List<Number> temp)
        {
            return Field2(temp, OpId.Mul);
        }

        public bool Div2(List<Number> temp)
        {
            return Field2(temp, OpId.Slash);
        }

        #endregion

        #region bits

        public bool AndBitf(List<Number> temp)
        {
            if (!Args(temp, 2, 2)) return false;
            AndBit(temp[0], temp[1]);
            return true;
        }

        public bool OrBitf(List<Number> temp)
        {
            if (!Args(temp, 2, 2)) return false;
            OrBit(temp[0], temp[1]);
            return true;
        }

        public bool XorBitf(List<Number> temp)
        {
            if (!Args(temp, 2, 2)) return false;
            XorBit(temp[0], temp[1]);
            return true;
        }

        // What the X forms add to AndBit, OrBit and XorBit is stated nowhere in the program.

        public bool AndBitX(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool OrBitX(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool XorBitX(List<Number> temp)
        {
            return NotAvailable();
        }

        /// <summary>
        /// Embed(a, bit) is Number.Imbed: 1 when the 1-based bit of a is set.
        /// </summary>
        public bool Embed(List<Number> temp)
        {
            return Imbed(temp);
        }

        #endregion

        #region combinatorics

        /// <summary>
        /// Combi(n, k): number of combinations of k out of n without repetition.
        /// </summary>
        public bool Combi(List<Number> temp)
        {
            if (!Args(temp, 2, 2) || !Scalars(temp)) return false;
            try
            {
                Read(Combinatorics.Combinations((int)temp[0].nat, (int)temp[1].nat));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Combir(n, k): number of combinations of k out of n with repetition.
        /// </summary>
        public bool Combir(List<Number> temp)
        {
            if (!Args(temp, 2, 2) || !Scalars(temp)) return false;
            try
            {
                Read(Combinatorics.CombinationsWithRepetition((int)temp[0].nat, (int)temp[1].nat));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        #endregion

        #region random

        /// <summary>
        /// Rnd(max) is Number.Rnd: a whole number from 0 to max - 1, element by element for a
        /// list. Rnd(count, max) gives a list of count such numbers, Rnd(count, min, max) a list of
        /// whole numbers from min to max - 1.
        /// </summary>
        public bool Rnd(List<Number> temp)
        {
            if (!Args(temp, 1, 3)) return false;
            if (temp.Count == 1)
            {
                Rnd(temp[0]);
                return true;
            }
            if (!Scalars(temp)) return false;
            int count = (int)temp[0].nat;
            int min = temp.Count == 3 ? (int)temp[1].nat : 0;
            int max = (int)temp[temp.Count - 1].nat;
            try
            {
                Number r = new Number();
                r.CreateList(count);
                for (int i = 0; i < count; i++)
                {
                    r.list[i].Read(Global.random.Next(min, max));
                }
                Read(r);
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rndf works as Rnd with real numbers: Rndf(max) from 0 up to max (element by element for
        /// a list), Rndf(count, max) and Rndf(count, min, max) a list of count values.
        /// </summary>
        public bool Rndf(List<Number> temp)
        {
            if (!Args(temp, 1, 3)) return false;
            if (temp.Count == 1)
            {
                Apply(this, temp[0], x => Global.random.NextDouble() * x);
                return true;
            }
            if (!Scalars(temp)) return false;
            int count = (int)temp[0].nat;
            double min = temp.Count == 3 ? temp[1].val : 0;
            double max = temp[temp.Count - 1].val;
            try
            {
                Number r = new Number();
                r.CreateList(count);
                for (int i = 0; i < count; i++)
                {
                    r.list[i].Read(min + Global.random.NextDouble() * (max - min));
                }
                Read(r);
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unique random numbers: URnd(max) is one number as Rnd; URnd(list) refills a flat list
        /// with distinct whole numbers below the larger of its maximum and its length;
        /// URnd(count, max) and URnd(count, min, max) give count distinct whole numbers. When the
        /// range holds fewer numbers than asked for, e113.
        /// </summary>
        public bool URnd(List<Number> temp)
        {
            int count, min = 0, max;
            if (!Args(temp, 1, 3)) return false;
            Number a = temp[0];
            if (temp.Count == 1)
            {
                if (a.list == null)
                {
                    Rnd(a);
                    return true;
                }
                if (a.list.Count > 0 && a.list[0].list != null)
                {
                    ReportAt(EN.e189, a);
                    return false;
                }
                Number m = new Number();
                m.Max(a);
                count = a.list.Count;
                max = (int)Math.Max(m.nat, count);
            }
            else
            {
                if (!Scalars(temp)) return false;
                count = (int)a.nat;
                if (temp.Count == 3) min = (int)temp[1].nat;
                max = (int)temp[temp.Count - 1].nat;
            }
            if (count < 0 || max - min < count)
            {
                ReportAt(EN.e113, a);
                return false;
            }
            HashSet<int> drawn = new HashSet<int>();
            Number r = new Number();
            r.CreateList(count);
            for (int i = 0; i < count; i++)
            {
                int v;
                do
                {
                    v = Global.random.Next(min, max);
                } while (!drawn.Add(v));
                r.list[i].Read(v);
            }
            Read(r);
            return true;
        }

        #endregion
    }
}
