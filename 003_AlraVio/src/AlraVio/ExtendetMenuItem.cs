/*
 * Links the characters of each formula in a math box's character grid into one chain in reading
 * order, and adds a ribbon menu item subclass whose only addition is one static slot. MakeRoute
 * walks the box list, and for each valid box it trims layout flags and resets the shared state. It
 * then loops: NextFormula picks a start cell that is still busy, GetRect grows it into the
 * expression's rectangle, GetBaseRow picks the start row, and ScannDown appends the cells to
 * routeList through Connect. All of these share the static bussyMatrix, routeList, chain tail and
 * scan cursor, so Clear must run before a box is routed. GetExpressionRect replaces bussyMatrix,
 * so it must not run while MakeRoute is routing. Layout errors are reported through Error with a
 * code and a cell position, and routing then stops with false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace AlraVio
{
    /// <summary>
    /// Ribbon menu item that adds nothing to its base except the static MenuBase slot, shared by
    /// all instances; the constructor only calls the base one.
    /// </summary>
    public class ExtendetMenuItem : RibbonMenuItem
    {
        
        public static  object MenuBase;
        public ExtendetMenuItem() :base()
        {
            
        }
    }
    public static class Router
    {

        /// <summary>
        /// Per-cell mark that is 1 while a cell may still start a new formula. Clear sets it for
        /// each filled cell that is neither macro nor functional, and the scans zero every cell
        /// they take into a formula, so NextFormula never starts twice inside one expression.
        /// </summary>
        static byte[,] bussyMatrix;
        /// <summary>
        /// Route links indexed by cell, where each entry holds the column and row of the next cell.
        /// MakeRoute hands the array to the TextGrid only when routing succeeds.
        /// </summary>
        static Route[,] routeList;
        /// <summary>
        /// Tail of the chain: Connect writes the link from here and then moves it. Clear puts it at
        /// (0,0), so the first link of a box is stored in routeList[0,0].
        /// </summary>
        static GridPos baseGrid;
        /// <summary>
        /// Row-major cursor of NextFormula, kept between calls so that each call resumes where the
        /// last one stopped.
        /// </summary>
        static int matrixCol;
        static int matrixRow;
        /// <summary>
        /// Read by ScannDown: while it is true, a column whose found char is empty ends the column
        /// walk. Clear resets it to false.
        /// </summary>
        static bool integralParm;
        public static bool slideRectSaved;
        /// <summary>
        /// Resets all shared state for one grid, allocates busy and route arrays of colCount by
        /// rowCount, and clears the per-run data of each cell.
        /// </summary>
        static void Clear(TextGrid tg)
        {
            
            baseGrid.col = 0;
            baseGrid.row = 0;
            matrixCol = 0;
            matrixRow = 0;
            integralParm = false;

            bussyMatrix = new byte[tg.colCount, tg.rowCount];
            routeList = new Route[tg.colCount, tg.rowCount];
            int i, j;

            for (j = 0; j <= tg.highRow; j++)
            {
                for (i = 0; i <= tg.highCol; i++)
                {
                    // Start marks from an earlier run are removed; MakeRoute sets them again for
                    // each expression it finds.
                    tg.textCell[i, j].flags &= ~CharFlagSet.cfNewExpression;

                    tg.textCell[i, j].col = 0;
                    tg.textCell[i, j].row = 0;
                    tg.textCell[i, j].textGrid = null;
                    tg.textCell[i, j].options = 0;

                    // Only a filled cell that is neither a macro nor a functional char can start a
                    // formula.
                    if ((tg.textCell[i, j].long64 != 0) && ((tg.textCell[i, j].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0))
                        bussyMatrix[i, j] = 1;
                    else
                        bussyMatrix[i, j] = 0;

                    // A macro flag left on a cell without a char is dropped, so later flag tests
                    // don't see it.
                    if (tg.textCell[i, j].dblChar == 0)
                    {
                        tg.textCell[i, j].flags &= ~CharFlagSet.cfMacroChar;
                    }
                }
            }
        }
        /// <summary>
        /// cfUpper stays only when the cell below is a fraction bar (Slash), cfBottom only when the
        /// cell above is, and cfOutsideLeft only on cells with a char.
        /// </summary>
        static void SyntaxCheck(TextGrid tg)
        {
            for (int i = 0; i <= tg.highCol; i++)
                for (int j = 0; j <= tg.highRow; j++)
                {
                    // The j == highRow test short-circuits before the j + 1 lookup, just as the j
                    // == 0 test does for j - 1 below.
                    if (((CharFlagSet.cfUpper & tg.textCell[i, j].flags) != 0) &&
                        ((j == tg.highRow) || ((CharFlagSet.Slash & tg.textCell[i, j + 1].flags) == 0)))
                        tg.textCell[i, j].flags &= ~CharFlagSet.cfUpper;
                    if (((CharFlagSet.cfBottom & tg.textCell[i, j].flags) != 0) &&
                        ((j == 0) || ((CharFlagSet.Slash & tg.textCell[i, j - 1].flags) == 0)))
                        tg.textCell[i, j].flags &= ~CharFlagSet.cfBottom; 
                    if (((CharFlagSet.cfOutsideLeft & tg.textCell[i, j].flags) != 0) &&
                        (tg.textCell[i, j].dblChar == 0))
                        tg.textCell[i, j].flags &= ~CharFlagSet.cfOutsideLeft;

                }

        }
        /// <summary>
        /// Returns true when no cell in columns lCol..rCol and rows tRow..bRow holds a char. An
        /// empty row range, such as tRow = bRow + 1 for a bar on the top row, gives true. ScannDown
        /// uses this to demand clear space above and below the ends of a fraction bar.
        /// </summary>
        static bool TestSpace(TextGrid tg, int lCol,int rCol, int tRow, int bRow)
        {
            int i, j;
            bool Result = true;
            for (i= lCol; i <=rCol; i++)
                for (j= tRow ; j <= bRow; j++)
                {
                    if (tg.textCell[i,j].dblChar != 0) 
                        Result=false;
                }
            return Result;
        }




        /// <summary>
        /// Finds the next cell still marked 1, row by row from the saved cursor, and returns it
        /// through aCol and aRow. The cursor is not moved past the hit, so the caller must zero
        /// that cell (GetColRange does) or the same cell comes back again. Once all rows are done
        /// it returns false and leaves aCol and aRow unchanged.
        /// </summary>
        static bool NextFormula(TextGrid tg, ref int aCol, ref int aRow)
        {
            bool Result = false;
            while (matrixRow <= tg.highRow)
            {
                // When a row ends, the column stands at highCol + 1 and restarts at 0 on the next
                // row.
                if (matrixCol > tg.highCol)
                    matrixCol = 0;

                while (matrixCol <= tg.highCol)
                {
                    if (bussyMatrix[matrixCol, matrixRow] == 1)
                    {
                        Result = true;
                        aCol = matrixCol;
                        aRow = matrixRow;
                        return Result;
                    }
                    matrixCol++;
                }
                matrixRow++;
            }
            return Result;
        }
        /// <summary>
        /// Walks left from col along the row, counting +1 for each AussenCstL and -1 for each
        /// AussenCstR, and returns true the moment the count is positive, meaning an unmatched
        /// AussenCstL lies at or left of col. For L, R, x read leftward from col 2 the count goes
        /// 0, -1, 0 and the result is false. For L, R, L, x from col 3 it reaches 1 at col 2 and
        /// the result is true. A col of -1 gives false.
        /// </summary>
        static bool CheckOpenBracket(TextGrid tg, int col, int row)
        {
            bool Result = false;
            int und = 0;
            while (col >= 0)
            {
                if (tg.textCell[col, row].baseChar == Characters.AussenCstL) und++;
                if (tg.textCell[col, row].baseChar == Characters.AussenCstR) und--;
                if (und > 0)
                {
                    Result = true;
                    break;
                    
                }
                else
                    col--;
            }
            return Result;
        }
        /// <summary>
        /// Walks down one column from row to lastRow and stops at the first char the route accepts.
        /// That is any char that isn't a macro, functional or matrix-dem char, plus cMulRes and
        /// cGotoChar even when flagged. The char's row goes to aRow and the result is true. ch
        /// keeps the last cell looked at, also when the result is false.
        /// </summary>
        static bool GetDownChar(TextGrid tg, int col, int row, int lastRow, ref TChar ch, ref int aRow)
        {
            bool Result = false;
            while (row <= lastRow)
            {
                ch = tg.textCell[col, row];
                // Each filled or root-marked cell passed over is taken out of bussyMatrix, so it
                // can't later start a formula of its own.
                if ((ch.long64 != 0) ||  
                       (tg.rootInfo[col,row].long64 != 0)) 
                    bussyMatrix[col, row] = 0;

                if ( (ch.dblChar != 0) && ( 
                    !(((ch.flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar | CharFlagSet.cfMatrixDem)) != 0) && (ch.dblChar != Characters.cMulRes))
                    ||  (ch.dblChar == Characters.cGotoChar )
                    )
                    ) 
                {
                    aRow = row;
                    Result = true;
                    break;
                }
                else
                    row++;
            }
            return Result;
        }
        /// <summary>
        /// Routes every valid MathBox in Box.BoxList. SyntaxCheck runs before Clear because Clear
        /// builds the busy marks from the flags. The first failing formula stops everything with
        /// false, and its box keeps no new route. Result is not reset per box, so a box with no
        /// formulas inherits the previous box's value, and the return is the value left after the
        /// last box.
        /// </summary>
        public static  bool MakeRoute()
        {
            RedRect r = new RedRect();
            int aCol=0, aRow=0;
            int j = 0;
            long i;
            bool Result = false;
            TextGrid tg;
            Box b = Box.BoxList;
            while (b != null)
            {
                if ((b is MathBox) && ((b as MathBox).IsValid))
                {
                    tg = (b as MathBox).textGrid;
                    SyntaxCheck(tg);
                    Clear(tg);
                    Error.SetErrorMathBox((MathBox)b);
                    while (NextFormula(tg, ref aCol, ref aRow))
                    {
                        // GetRect grows the start cell into the bounding rectangle of its whole
                        // expression, across fraction, matrix and root rows.
                        if (Router.GetRect(tg, aCol, aRow, tg.highCol, tg.highRow, ref r))
                        {
                            // The base row is looked up in the rectangle's left column. If that
                            // fails, e144 is reported at the rectangle's top-left cell.
                            Result = GetBaseRow(tg, r.left, r.top, r.bottom, ref j);
                            if (Result)
                            {
                                // The flagged start cell is treated as a border between
                                // expressions by FindLeft and FindRight, and ScannDown links it
                                // even when its column scan finds no accepted char.
                                tg.textCell[r.left, j].flags |= CharFlagSet.cfNewExpression;
                                Result = ScannDown(tg, r.left, r.right, r.top, r.bottom);

                            }
                            else
                                Error.SetErrorMsg(EvbeTra.EN.e144, r.left, r.top, (Box)(((MathBox)b)));

                            if (Result == false) return Result;
                        }
                        // Zeroing the whole rectangle keeps NextFormula from starting a second
                        // formula inside this one.
                        for (i = r.left; i <= r.right; i++)
                            for (long k = r.top; k <= r.bottom; k++)
                                bussyMatrix[i, k] = 0;
                    }
                    if (Result)
                    {
                        // The grid takes the array and the field is nulled, so the next box's
                        // Clear allocates a new array instead of sharing this one.
                        tg.route = routeList;
                        routeList = null;
                    }
                }
                b = b.next;
            }
                return Result;
        }

        /// <summary>
        /// For a cell on a fraction bar, walks right to the bar's last Slash cell, zeroing busy
        /// marks on the way, flags that cell cfSlashEnd and returns its position. For a bar on
        /// columns 4 to 7 it returns column 7. Any other cell comes back as given.
        /// </summary>
        static GridPos FindSlashEnd(TextGrid tg,int col, int row)
        {
             GridPos pos=new GridPos();
            pos.col = col;
            pos.row = row;

            if ((tg.textCell[col, row].flags & CharFlagSet.Slash) != 0) 
            {
                while ((col <= tg.highCol) && ((tg.textCell[col, row].flags & CharFlagSet.Slash) != 0))
                {
                    bussyMatrix[col, row] = 0; 
                    col++;
                }
                pos.col = col - 1;
                // The cfSlashEnd flag keeps ScannDown from taking the bar's end for a new bar when
                // it reaches it.
                tg.textCell[col - 1, row].flags |= CharFlagSet.cfSlashEnd;
            }
            return pos;
        }


        /// <summary>
        /// Appends a cell to the route: the current tail's entry is pointed at (aCol, aRow), which
        /// becomes the new tail. The cell also records its own position and grid for later lookups.
        /// Positions are stored as ushort, so they must not be negative.
        /// </summary>
        static void Connect(TextGrid tg, int aCol, int aRow)
        {
            routeList[baseGrid.col, baseGrid.row].nextCol = (ushort)aCol;
            routeList[baseGrid.col, baseGrid.row].nextRow = (ushort)aRow;
            baseGrid.col = aCol;
            baseGrid.row = aRow;

            tg.textCell[aCol, aRow].col = aCol;
            tg.textCell[aCol, aRow].row = aRow;
            tg.textCell[aCol, aRow].textGrid = tg;
        }

        /// <summary>
        /// Links the cells of the rectangle fromCol..toCol by fromRow..toRow in reading order. It
        /// goes column by column, taking the topmost accepted char and connecting it. For
        /// fractions, integrals and if-constructs it recurses into each part, so every part is
        /// linked whole before the walk moves on. It reports and returns false at the first layout
        /// error.
        /// </summary>
        static bool ScannDown(TextGrid tg, int fromCol, int toCol, int fromRow, int toRow)
        {
            TChar ch = new TChar();
            int j, k;
            GridPos pos= new GridPos();
            int i, aRow, aCol;
            bool Result = true;
            bool comment=false;
            aRow = fromRow;
            i = fromCol;

            while (i <= toCol)
            {
                // GetDownChar is always called first. Inside a string (comment true), the column
                // is linked even when nothing is found, at the row found last.
                if (GetDownChar(tg, i, fromRow, toRow, ref ch, ref aRow) || comment)
                {
                    if ((!integralParm) || (ch.dblChar != 0))
                    {
                        if (comment || 
                            ((ch.dblChar != 0) && (
                            !(((ch.flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar | CharFlagSet.cfMatrixDem)) != 0) && (ch.dblChar != Characters.cMulRes ))
                                || (ch.dblChar == Characters.cGotoChar )
                        )))
                        {
                            Connect(tg, i, aRow);

                            // A format-string delimiter toggles string mode, so the columns
                            // between two delimiters are linked in order, blanks included.
                            if (ch.baseChar == Characters.cFrmtStrDelem)
                                comment = !comment; ;
                            // A bar that isn't already ended starts a fraction, and the route
                            // order becomes bar start, numerator, denominator, bar end.
                            if (((ch.flags & CharFlagSet.Slash) != 0) && ((ch.flags & CharFlagSet.cfSlashEnd) == 0))
                            {


                                // The column of the bar's first cell must be empty above and below
                                // it within the scan rows, or e111 is raised; the same check is
                                // then made for the bar's last cell.
                                if ((!TestSpace(tg, i, i, fromRow, aRow - 1)) ||
                                (!TestSpace(tg, i, i, aRow + 1, toRow))
                                )
                                {
                                    Error.SetErrorMsg(EvbeTra.EN.e111, i, aRow, (Box)(tg.mathBox));
                                    return false;
                                }
                                pos = FindSlashEnd(tg, i, aRow);
                                if ((!TestSpace(tg, pos.col, pos.col, fromRow, aRow - 1)) ||
                                (!TestSpace(tg, pos.col, pos.col, aRow + 1, toRow))
                                )
                                {
                                    Error.SetErrorMsg(EvbeTra.EN.e111, pos.col, pos.row, (Box)(tg.mathBox));
                                    return false;

                                }
                                // The numerator is the rows above the bar and the denominator the
                                // rows below, both limited to the bar's columns.
                                Result = ScannDown(tg, i, pos.col, fromRow, aRow - 1);
                                if (Result) Result = ScannDown(tg, i, pos.col, aRow + 1, toRow);

                                // The walk resumes after the bar's end, which is linked last so
                                // that the fraction closes on it.
                                i = pos.col;
                                aRow = pos.row;
                                Connect(tg, i, aRow);
                            }


                            // An integral needs a lower limit in the cell down-right of the sign
                            // (e126) and an upper limit up-right (e127). k becomes the farther of
                            // the first empty columns after each limit. For a sign at column 3
                            // with an upper limit in columns 4 and 5 and a lower one in column 4,
                            // k is 6. The scan order is upper limit, lower limit, integrand on the
                            // sign's row up to k, then everything from k + 1 on.
                            if (ch.baseChar == Characters.BoxIntegral)
                            {
                                // The cells just above and below the sign are zeroed, so they
                                // can't start a formula.
                                if (aRow > 0) bussyMatrix[i, aRow - 1] = 0;
                                if (aRow < tg.highRow) bussyMatrix[i, aRow + 1] = 0;
                                if ((i == tg.highCol) || (aRow == tg.highRow) || (tg.textCell[i + 1, aRow + 1].dblChar == 0))
                                {
                                    Error.SetErrorMsg(EvbeTra.EN.e126, i, aRow, (Box)tg.mathBox);
                                    return false;

                                }
                                if ((aRow == 0) || (tg.textCell[i + 1, aRow - 1].dblChar == 0))
                                {
                                    Error.SetErrorMsg(EvbeTra.EN.e127, i, aRow, (Box)tg.mathBox);
                                    return false;

                                }
                                j = i + 1;
                                while ((tg.textCell[j, aRow - 1].dblChar != 0) && (j <= tg.highCol))
                                    j++;
                                k = j;

                                j = i + 1;
                                while ((tg.textCell[j, aRow + 1].dblChar != 0) && (j <= tg.highCol))
                                    j++;
                                k = Math.Max(k, j);

                                if (Result) Result = ScannDown(tg, i + 1, k, fromRow, aRow - 1);
                                if (Result) Result = ScannDown(tg, i + 1, k, aRow + 1, toRow);
                                if (Result) Result = ScannDown(tg, i + 1, k, aRow, aRow);

                                if (Result) Result = ScannDown(tg, k + 1, toCol, fromRow, toRow);


                                // The recursion has already scanned the rest of the range, so the
                                // column walk ends here.
                                i = toCol+1;
                            }


                            // An if needs a cIfElse to its right on the same row, or e185 is
                            // raised. The rows just above, on and just below it are then scanned
                            // one at a time up to that cell, and the walk goes on after it.
                            if (ch.dblChar == Characters.cIf)
                            {
                                for (k = i + 1; k <= tg.highCol; k++)
                                    if (tg.textCell[k, aRow].dblChar == Characters.cIfElse) break;
                                if (k > tg.highCol)
                                {
                                    Error.SetErrorMsg(EvbeTra.EN.e185,ch.col,ch.row , ch.textGrid.mathBox );
                                    return false;

                                }

                                if (Result) Result = ScannDown(tg, i+1, k, aRow-1, aRow-1);
                                if (Result) Result = ScannDown(tg, i+1, k, aRow, aRow);
                                if (Result) Result = ScannDown(tg, i+1, k, aRow+1, aRow+1);


                                i = k;
                            }




                        }
                        if (Result == false) return Result;
                    }
                    else break;
                }
                else if ((tg.textCell[i, aRow].flags & CharFlagSet.cfNewExpression) != 0)
                {
                    // A column with no accepted char is still linked when it holds the start cell
                    // flagged by MakeRoute, at the row found last.
                    Connect(tg, i, aRow);
                }
                i++;
            }


            return Result;
        }






        /// <summary>
        /// Finds the rectangle of the expression around (aCol, aRow) outside routing. The first
        /// rectangle's left column is searched again, and the two rectangles are merged with
        /// Tools.RectMax. While the merged Height is 2, the search repeats from the original column
        /// at the top row, then at the bottom row. The result is that of the last search made, or
        /// false when the first search finds nothing.
        /// </summary>
        public static bool SeekExpressionRect(TextGrid tg, int aCol, int aRow, ref RedRect r)
        {

            if (GetExpressionRect(tg, aCol, aRow, ref r))
            {
                bool Result;
                int xCol=aCol;
                aCol = r.left;
                RedRect r1 = new RedRect();
                Result = GetExpressionRect(tg, aCol, aRow, ref r1);

                r = Tools.RectMax(r, r1);
                if (r.Height == 2)
                {
                    // r is overwritten by the new search and then merged again with r1.
                    Result = GetExpressionRect(tg, xCol, r.top, ref r);
                    r = Tools.RectMax(r, r1);
                    if (r.Height == 2)
                    {
                        Result = GetExpressionRect(tg, xCol, r.bottom, ref r);
                        r = Tools.RectMax(r, r1);
                    }
                }

                return Result;
            }
            else
                return false;
        }

        /// <summary>
        /// Replacing the shared array with a fresh all-zero one means the marks the range scans
        /// clear have no effect here. Any exception during the scan, such as an index running off
        /// the grid, is reported as e110 at cell 0,0 and gives false.
        /// </summary>
        static bool GetExpressionRect(TextGrid tg, int aCol, int aRow, ref RedRect r)
        {
            
            try
            {
                bussyMatrix = new byte[tg.colCount, tg.rowCount];
                return GetRect(tg, aCol, aRow, tg.highCol, tg.highRow, ref r);
                
            }
            catch (Exception )
            {     

                Error.SetErrorMsg(EvbeTra.EN.e110, 0, 0,(Box)tg.mathBox);
                return false;
            }

        }



        /// <summary>
        /// Grows a start cell into its expression's rectangle. First the start row's range is
        /// found. Rows above are then added one at a time while the last row added asks for a top
        /// extension, and rows below while a bottom extension is asked; each added row can widen
        /// left and right. For a start on row 5 that asks for a top extension, with row 4 not
        /// asking, top becomes 4. Returns true when any row held a char. maxCol and maxRow only
        /// bound the start cell.
        /// </summary>
        static bool GetRect(TextGrid tg, int aCol, int aRow, int maxCol, int maxRow, ref RedRect r)
        {

            int left=0, right=0;
            bool topExtention=false, botExtention=false;
            bool enToEnd=false;

            if ((aCol<0) || (aRow<0) || (aCol>maxCol) || (aRow>maxRow))
                return false;
            else
            {
                int i;
                bool Result = GetColRange(tg,aCol,aRow,ref left,ref right, ref topExtention, ref botExtention);
                // The upward walk overwrites botExtention, so the start row's bottom request is
                // saved here and restored before the downward walk.
                enToEnd = botExtention;

                r.left = left;
                r.right = right;
                i = 0;
                while (topExtention)
                {
                    i++;
                    if (GetColRange(tg, aCol, aRow - i, ref left, ref right, ref topExtention, ref botExtention))
                        Result = true;
                    r.left = Math.Min(r.left, left);
                    r.right = Math.Max(r.right, right);
                }
                r.top = aRow - i;

                botExtention = enToEnd;
                i = 0;
                while (botExtention)
                {
                    i++;
                    if (GetColRange(tg, aCol, aRow + i, ref left, ref right, ref topExtention, ref botExtention))
                        Result = true;
                    r.left = Math.Min(r.left, left);
                    r.right = Math.Max(r.right, right);
                }
                r.bottom = aRow + i;


                return Result;
            }
        }

        /// <summary>
        /// Gets one row's column range around aCol from FindLeft and FindRight, together with the
        /// extension requests seen on the way, and takes that span of the row out of bussyMatrix.
        /// Global.freeCols is read first and set back afterwards.
        /// </summary>
        static bool GetColRange(TextGrid tg, int aCol, int aRow, ref int left, ref int right, ref bool topExtention, ref bool botExtention)
        {

            int i,freeCol;
            freeCol = Global.freeCols;
            bool Result = FindLeft(tg, aCol, aRow, ref left, ref topExtention, ref botExtention);
            FindRight(tg, aCol, aRow, ref right, ref topExtention, ref botExtention, ref Result );
            Global.SetFreeCols(freeCol, true);
            i = left;
            while (i <= right)
            {
                bussyMatrix[i, aRow] = 0;
                i++;
            }
            return Result;
        }

        /// <summary>
        /// Decides from the cell at column x whether the expression continues into the row above or
        /// below. For the char flags, only cells that are neither macro nor functional count. A
        /// bracketed matrix or a fraction bar extends both ways. A matrix-dem cell extends toward a
        /// bracketed matrix cell next to it. A denominator cell (cfBottom) extends up and a
        /// numerator cell (cfUpper) extends down. Flags are only ever set true here.
        /// </summary>
        static void CheckExtention(TextGrid tg, int aCol, int aRow, int x, ref bool topExtention, ref bool botExtention)
        {
            CalcRootFlagSet f;
            if (((int)tg.textCell[x, aRow].flags & (int)CharFlagSet.cfMatrixWithBracket)!=0 &&
                 ((tg.textCell[x, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0))
            {
                topExtention = true;
                botExtention = true;
            }
            else
                if ((((CharFlagSet)tg.textCell[x, aRow].flags & CharFlagSet.cfMatrixDem)!=0 &&
                    ((tg.textCell[x, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0)))
                {

                    if (aRow > 0)
                    {
                        if (((CharFlagSet)tg.textCell[x, aRow - 1].flags & CharFlagSet.cfMatrixWithBracket)!=0 &&
                            ((tg.textCell[x, aRow - 1].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0))
                            topExtention = true;
                    }
                    if (aRow < tg.highRow)
                    {
                        if (((CharFlagSet)tg.textCell[x, aRow + 1].flags & CharFlagSet.cfMatrixWithBracket)!=0 &&
                            ((tg.textCell[x, aRow + 1].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0))
                            botExtention = true;
                    }
                }

            if ((((CharFlagSet)tg.textCell[x, aRow].flags & CharFlagSet.Slash)!=0 &&
                ((tg.textCell[x, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0)))
            {
                topExtention = true;
                botExtention = true;
            }



            else
            {
                if ((((CharFlagSet)tg.textCell[x, aRow].flags & CharFlagSet.cfBottom)!=0 &&
                    ((tg.textCell[x, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0)))
                    topExtention = true;
                if ((((CharFlagSet)tg.textCell[x, aRow].flags & CharFlagSet.cfUpper)!=0 &&
                    ((tg.textCell[x, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0)))
                    botExtention = true;
            }

            if (tg.rootInfo[x, aRow].long64 != 0 )
            {
                if (aRow < tg.highRow)
                {
                    // Calc flags shared with the row below must all appear in the lower row's draw
                    // flags; if any is missing, the root spans downward.
                    f = tg.rootInfo[x, aRow].calcFlags & tg.rootInfo[x, aRow + 1].calcFlags;
                    if (((int)f & (int)tg.rootInfo[x, aRow+1].drawFlags) != (int)f)
                        botExtention = true;
                }
                if (aRow > 0)
                {
                    // Upward, the shared flags are checked against this row's draw flags instead.
                    f = tg.rootInfo[x, aRow].calcFlags & tg.rootInfo[x, aRow-1].calcFlags;
                    if (((int)f & (int)tg.rootInfo[x, aRow].drawFlags) != (int)f)
                        topExtention = true;
                }

            }
        }
        
        
        /// <summary>
        /// Scans left from aCol for the expression's left edge. Global.freeCols empty cells in a
        /// row end the scan, counting macro and functional cells as empty. So does a cell marked as
        /// a new expression that isn't inside an open AussenCstL bracket. left ends on the leftmost
        /// filled cell found, or on aCol when none is found, and the result tells whether any was
        /// found. Both extension flags are reset and then raised by CheckExtention for each cell
        /// passed, gaps included. With freeCols 2, one blank joins two chars and two blanks split
        /// them.
        /// </summary>
        static bool FindLeft(TextGrid tg, int aCol, int aRow, ref int left, ref bool topExtention, ref bool botExtention)
        {
            int freeCol = 0;
            int dtCol = aCol;
            bool Result = false;
            topExtention = false;
            botExtention = false;

            left = aCol;
            while (left >= 0)
            {
                if ((tg.textCell[left, aRow].long64 != 0) && ((tg.textCell[left, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0))
                {

                    Result = true;
                    dtCol = left;
                    // The marked start cell is kept as the edge, and CheckExtention isn't run for
                    // it.
                    if (((int)tg.textCell[left, aRow].flags & (int)CharFlagSet.cfNewExpression) != 0 && !CheckOpenBracket(tg, left - 1, aRow))
                        break;

                    freeCol = 0;
                }
                else
                {
                    freeCol++;
                    if (freeCol == Global.freeCols) break;
                }

                CheckExtention(tg, aCol, aRow, left, ref topExtention, ref botExtention);

                left--;
            }
            left = Math.Max(dtCol, 0);

            return Result;
        }

        /// <summary>
        /// Works like FindLeft but to the right, starting at aCol + 1 and adding to Result instead
        /// of resetting it. A cell also counts as filled when its root info is a right origin or
        /// when it lies inside a format string, so blanks within a string don't split an
        /// expression.
        /// </summary>
        static bool FindRight(TextGrid tg, int aCol, int aRow, ref int right, ref bool topExtention, ref bool botExtention, ref bool Result)
        {
            int freeCol = 0;
            int dtCol = aCol;
            right = aCol + 1;
            bool stringStart = false;

            while (right <= tg.highCol)
            {
                if ((((tg.textCell[right, aRow].long64 != 0) && ((tg.textCell[right, aRow].flags & (CharFlagSet.cfMacroChar | CharFlagSet.cfFunctionalChar)) == 0))
                    || ((tg.rootInfo[right, aRow].extendFlags & ExtendFlagSet.crRightOrigin)!=0))
                    || stringStart )
                {
                    Result = true;
                    dtCol = right;
                    if (((int)tg.textCell[right, aRow].flags & (int)CharFlagSet.cfNewExpression) != 0)
                    {
                        if (!CheckOpenBracket(tg, right - 1, aRow))
                            break;
                    }
                    else
                        if (tg.textCell[right, aRow].baseChar == Characters.cFrmtStrDelem)
                            stringStart = !stringStart;

                    
                    freeCol = 0;
                }
                else
                {
                    freeCol++;

                    if (freeCol == Global.freeCols)
                    {
                        break;
                    }
                }

                CheckExtention(tg, aCol, aRow, right, ref topExtention, ref botExtention);
                right++;
            }


            right = Math.Min(dtCol, tg.highCol);


            // When the range didn't end at a new expression, the first filled cell at least
            // freeCols past the edge is checked. If it is IsEqual, the range jumps to it and
            // continues by recursion. With freeCols 2 and right at 5, the search starts at 7. An
            // IsEqual at 9 extends the range past 9, while any other char leaves it at 5.
            if (((int)tg.textCell[dtCol, aRow].flags & (int)CharFlagSet.cfNewExpression) == 0 )
            {
                dtCol = right + Global.freeCols;
                while (dtCol <= tg.highCol)
                {
                    if (tg.textCell[dtCol, aRow].long64 != 0)
                    {
                        if (tg.textCell[dtCol, aRow].baseChar == Characters.IsEqual)
                        {
                            right = dtCol;
                            aCol = dtCol;
                            Result = FindRight(tg, aCol, aRow, ref right, ref topExtention, ref botExtention, ref Result);

                        }
                        break;
                    }
                    dtCol++;
                }
            }
            

            return Result;
        }

        /// <summary>
        /// Exactly one cell in column aCol of these rows must hold a char that isn't matrix-dem;
        /// its row is the base row. A second one raises e144, ends the scan and gives false; none
        /// gives false and baseRow -1.
        /// </summary>
        static bool GetBaseRow(TextGrid tg, int aCol, int fromRow, int toRow, ref int baseRow)
        {
            int a;
            bool Result = false;
            baseRow = -1;
            for (a = fromRow; a <= toRow; a++)
            {
                if ((tg.textCell[aCol, a].dblChar != 0) &&
                     ((tg.textCell[aCol, a].flags & CharFlagSet.cfMatrixDem) == 0))
                {
                    if (baseRow >= 0)
                    {
                        Error.SetErrorMsg(EvbeTra.EN.e144, aCol, a, (Box)tg.mathBox);
                        Result = false;
                        break;
                    }
                    baseRow = a;
                    Result = true;
                }

            }

            return Result;
        }

        public static void DrawRoute(TextGrid tg)
        {


        }



        /// <summary>
        /// Rough rectangle from the simple FindLeft and FindRight overloads on one row, with top
        /// and bottom both aRow. With Numerator in flags, bottom moves two rows down and the
        /// columns are read from the row below. With Denominator, bottom moves two rows up and the
        /// row above is read. With Slash, the rectangle shrinks by one row at each side. It returns
        /// true on every path.
        /// </summary>
        public static bool xxSeekExpressionRect(TextGrid tg, int aCol, int aRow, ref RedRect r)
        {
            bool Result = true;
            CharFlagSet flags = 0;
            int i, j;
            i = FindLeft(tg, aCol, aRow, ref flags);
            j = FindRight(tg, aCol, aRow, ref flags);

            r = new RedRect() { bottom = aRow, top = aRow };

            if ((flags & CharFlagSet.Numerator) != 0)
            {
                r.bottom += 2;
                i = FindLeft(tg, aCol, aRow + 1, ref flags);
                j = FindRight(tg, aCol, aRow + 1, ref flags);
            }

            else if ((flags & CharFlagSet.Denominator) != 0)
            {
                r.bottom -= 2;
                i = FindLeft(tg, aCol, aRow - 1, ref flags);
                j = FindRight(tg, aCol, aRow - 1, ref flags);
            }

            else if ((flags & CharFlagSet.Slash) != 0)
            {
                r.bottom -= 1;
                r.top += 1;

            }


            r.left = i;
            r.right = j;

            return Result;
        }

        /// <summary>
        /// Returns the leftmost column with a nonzero baseChar reached from aCol before
        /// Global.freeCols columns past it are passed without a char, or aCol when nothing is
        /// found. With freeCols 2 and chars at columns 5 and 3, started at 5, it stops at column 1
        /// and returns 3. With chars at 5 and 2 it stops at column 3 and returns 5. The flags
        /// argument isn't changed.
        /// </summary>
        public static int FindLeft(TextGrid tg, int aCol, int aRow, ref CharFlagSet flags)
        {

            int l = aCol;
            while (aCol >= 0)
            {
                if (tg.textCell[aCol, aRow].baseChar != 0)
                {
                    l = aCol;
                }
                if ((l - Global.freeCols) >= aCol)
                    return l;
                aCol--;
            }

            return l;
        }

        /// <summary>
        /// Works like the FindLeft overload above but to the right, returning the rightmost char
        /// column before a gap of Global.freeCols columns.
        /// </summary>
        public static int FindRight(TextGrid tg, int aCol, int aRow, ref CharFlagSet flags)
        {

            int l = aCol;
            while (aCol <= tg.highCol)
            {
                if (tg.textCell[aCol, aRow].baseChar != 0)
                {
                    l = aCol;
                }
                if ((l + Global.freeCols) <= aCol)
                    return l;
                aCol++;
            }

            return l;
        }

    }

}
