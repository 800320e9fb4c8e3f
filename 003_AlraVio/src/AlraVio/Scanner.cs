/*
 * Converts the characters of a chain of formula boxes into one flat list of TChar tokens, where a
 * character equal to cut separates one token from the next. ScannGrid walks the boxes, resets the
 * per-grid state, moves readChar to the first non-empty cell and hands control to ScannLoop.
 * ScannLoop dispatches on the current character to the Read* methods; each of them reads on with
 * GetChar along the grid's route and writes tokens with PutChar. Nested constructs such as
 * brackets, exponents, fractions, integrals and array indexes call ScannLoop again, and they save
 * and restore the shared flags (commaAllowed, semicolonAllowed, numeratorMode and others) around
 * that call. Errors go to Error.SetErrorMsg, and a false result ends the loops.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Numerics;
using EvbeTra;

namespace Alravio
{
    /// <summary>
    /// All scanner state lives in instance fields shared by the methods below, so an instance scans
    /// one box chain at a time; ScannGrid resets the per-grid fields before each box, and the
    /// nested readers restore the flags they change.
    /// </summary>
    public class Scanner
    {
        /// <summary>
        /// Output token list; ScannGrid creates a new one on each call and appends the tokens of
        /// every box in the chain to it.
        /// </summary>
        public List<TChar> stream = null;
        /// <summary>
        /// Token separator written between tokens; scanning 3+x in ScannLoop gives ;3;+;x; because
        /// ReadValue writes ;3, ReadOperator writes ;+, ReadVariable writes ;x, and ScannLoop adds
        /// the final cut.
        /// </summary>
        public const Char cut = ';';
        /// <summary>
        /// Counts the entries PutChar has added since the list was created, so it equals the index
        /// of the next token; operatorIndex, streamFunctionIndex and integralEndPos keep positions
        /// taken from it.
        /// </summary>
        private int streamIndex = 0;
        private const int streamLen = 8000; // reserviert
        private const bool sigmaIsSum = true;

        /// <summary>
        /// Route position of the cell that GetChar reads next, taken from tg.route of the current
        /// cell.
        /// </summary>
        int nextCol;
        int nextRow;
        /// <summary>
        /// Character being examined; the Read* methods leave it on the first character they did not
        /// consume, for ScannLoop to dispatch.
        /// </summary>
        TChar readChar;
        /// <summary>
        /// Cell at the position GetChar last left; ReadProgramDigit uses it to test that a digit
        /// follows directly to the right.
        /// </summary>
        TChar prevChar;
        /// <summary>
        /// Grid being read; GetChar replaces it when a cell carries its own textGrid.
        /// </summary>
        TextGrid tg;
        /// <summary>
        /// Route position of readChar.
        /// </summary>
        int actCol;
        int actRow;
        /// <summary>
        /// Set by GetChar when the route link of the current cell is (0,0); after that GetChar
        /// returns false.
        /// </summary>
        bool endOfRoute;
        /// <summary>
        /// Stream index of the operator that InsertOperator last wrote, so ReadVariable can blank
        /// it when a word operator such as mod follows.
        /// </summary>
        int operatorIndex;
        /// <summary>
        /// True while ReadVarAssign scans a statement; a ':' or new-expression cell then makes
        /// ScannLoop return to it instead of starting another statement.
        /// </summary>
        bool expressStarted = false;
        /// <summary>
        /// Result of the last GetChar made by a reader; when false, ScannLoop stops.
        /// </summary>
        bool cont;
        /// <summary>
        /// True right after an operand; InsertOperator then writes an implied operator, and
        /// ReadOperator accepts any operator rather than only a sign.
        /// </summary>
        bool awaitOperator = false;
        /// <summary>
        /// True while ReadSlash scans a numerator; ScannLoop and ReadValue stop as soon as actRow
        /// is below slashRow.
        /// </summary>
        bool numeratorMode;
        int slashRow = 0;
        /// <summary>
        /// True while ReadExpo scans an exponent; the first character without cfPower ends it.
        /// </summary>
        bool expoMode;
        /// <summary>
        /// With integralLimiter set, ScannLoop stops once actRow differs from integralRow, so each
        /// integral bound is read from a single row.
        /// </summary>
        int integralRow;
        bool integralLimiter = false;
        /// <summary>
        /// Set at the end of ReadIntegral and cleared when ScannLoop meets a ':'.
        /// </summary>
        bool integralMode = false;
        /// <summary>
        /// Used by InsertColon to produce its ':' marker only every other call.
        /// </summary>
        bool colonImplied = false;
        /// <summary>
        /// Set when two dots follow each other; the second dot is then written as a single range
        /// token.
        /// </summary>
        bool dotPair = false;
        /// <summary>
        /// Set after a member call a.b; ScannLoop clears it after every dispatched character, so it
        /// only permits a '&lt;' directly after the call.
        /// </summary>
        bool askParaList = false; //'<
        bool openParaList = false; // '<...'>
        /// <summary>
        /// Only while these are true are ',' and ';' accepted by ScannLoop; the bracket and index
        /// readers set them and restore the previous values afterwards.
        /// </summary>
        bool commaAllowed = false;
        bool semicolonAllowed = false;
        /// <summary>
        /// Set by IsFunctionsName for a known single-argument function, so a comma in its argument
        /// gets an extra argument-count message.
        /// </summary>
        bool SingleArgFunc = false;
        /// <summary>
        /// Set inside square brackets by ProReadBracket; a ':' or new-expression cell is then
        /// written as a ':' token instead of starting a statement.
        /// </summary>
        bool colonIsFieldStep = false;
        /// <summary>
        /// Root calculation flags of the last cell read; when the flags of a newly read cell
        /// differ, CalcRootEnd closes the roots that ended.
        /// </summary>
        CalcRootFlagSet savRootSet;
        /// <summary>
        /// Set by GetChar on the first non-empty cell of a grid whose expression has no '=' and
        /// continues on another row; ScannGrid then adds a cut at the end of that grid.
        /// </summary>
        bool insertEqualSign = false;
        int insertEqualCol = 0;
        int insertEqualRow = 0;
        /// <summary>
        /// Keeps the first-character check in GetChar to one run per grid.
        /// </summary>
        bool insertEqualLock = false;

        /// <summary>
        /// True while ReadVariable scans an index in [ ] after a name; only then is the ' character
        /// accepted as transpose.
        /// </summary>
        bool arrayQualifier = false;
        /// <summary>
        /// Blocks a second [ inside a field bracket; ScannLoop reports e465 for it.
        /// </summary>
        bool fieldDefinition = false;

        /// <summary>
        /// Receives the wsMode left by the previous ScannGrid call before wsMode is reset to
        /// wsMulti.
        /// </summary>
        WSMode displayMode = WSMode.wsMulti;
        WSMode wsMode = WSMode.wsMulti;
        /// <summary>
        /// Cell just right of the first '=' found by SetMode, set when the mode becomes
        /// wsSinglePos.
        /// </summary>
        int outCol;
        int outRow;
        /// <summary>
        /// Makes ReadVariable scan a following '(' as a comma-separated argument list; set by
        /// IsFunctionsName, IsMathFunctionsName and ReadFunctionCall, and cleared at the end of
        /// ReadVariable.
        /// </summary>
        private bool multiArgFunc = false;
        private int virtualVarCnt = 1;
        private string integralName = "";
        private int integralEndPos;
        /// <summary>
        /// Raised on each opening round bracket and lowered on each closing one; ReadIntegral
        /// refuses to start when it is not zero, and a new statement resets it.
        /// </summary>
        private int openParCnt = 0;
        /// <summary>
        /// Counts GetChar calls in a row that found the position unchanged; the fourth such call
        /// reports e110 and fails, which stops a route that does not advance.
        /// </summary>
        private int loopCnt = 0;

        /// <summary>
        /// Outcome of the bracket and line checks in ReadRoot: rootBrackOrLineError reports e148,
        /// missingRootLineError reports e147.
        /// </summary>
        private enum RootErr
        {
            noRootError, rootBrackOrLineError, missingRootLineError
        }
        /// <summary>
        /// Scans every valid MathBox in the linked list starting at box, appends their tokens to a
        /// new stream, and returns the last result obtained; boxes of other types are skipped.
        /// </summary>
        public bool ScannGrid(Box box)
        {
            bool retCode = true;
            // Per-call reset: one stream and one "@n" numbering cover the whole box chain.
            streamIndex = 0;
            stream = new List<TChar>(); ;
            virtualVarCnt = 1;

            displayMode = wsMode;
            wsMode = WSMode.wsMulti;

            while (box != null)
            {
                if (box is MathBox && (box as MathBox).IsValid)
                {
                    tg = (box as MathBox).textGrid;
                    // Per-grid reset, so no flag from the previous box affects the next one.
                    nextCol = 0;
                    nextRow = 0;
                    readChar = new TChar();
                    actCol = 0;
                    actRow = 0;
                    endOfRoute = false;
                    expressStarted = false;
                    awaitOperator = false;
                    cont = true;
                    numeratorMode = false;
                    slashRow = 0;
                    expoMode = false;
                    commaAllowed = false;
                    semicolonAllowed = false;
                    insertEqualSign = false;
                    insertEqualLock = false;
                    insertEqualCol = 0;
                    insertEqualRow = 0;
                    colonImplied = false;
                    dotPair = false;
                    savRootSet = (CalcRootFlagSet)0;
                    askParaList = false;
                    openParaList = false;
                    loopCnt = 0;
                    integralRow = 0;
                    integralLimiter = false;
                    integralMode = false;
                    openParCnt = 0;
                    // A grid without a route produces no tokens of its own; only the closing steps
                    // below run for it.
                    if (tg.route != null)
                    {
                        // Skips leading empty cells so that ScannLoop starts on the first real
                        // character; this stops early if the route ends.
                        while (retCode == true && readChar.dblChar == 0)
                        {
                            retCode = GetChar(ref readChar);
                        }
                        retCode = ScannLoop();
                    }
                    if (integralMode) InsertIntegralAssing();

                    // Roots still open at the end of the grid are closed: with noTest set,
                    // CalcRootEnd writes a cut and a virtual ')' for every bit in savRootSet.
                    if (savRootSet != 0) CalcRootEnd(true);

                    // Ends the grid with one more cut when GetChar found a multi-row expression
                    // without '='.
                    if (insertEqualSign) { TChar c = new TChar(); c.baseChar = cut; PutChar(c); }
                }
                box = box.next;
            }

            return retCode;
        } //ScannGrid;

        private void XStreamToString()
        {
            string retStr = "";
            int index = 0;
            while (stream[index].long64 != 0)
            {
                retStr += stream[index].baseChar;
                index++;
            }

        }

        private void InsertVirtalVar(bool equal)
        {
            string s = "";
            s = virtualVarCnt.ToString();
            virtualVarCnt++;
            PutChar(';'); PutChar('@');
            for (int i = 0; i < s.Length; i++)
            {
                TChar c = new TChar();
                c.baseChar = s[i];
                PutChar(c);
            }
            PutChar(';');
            if (equal)
            {
                TChar c = new TChar();
                c.baseChar = '=';
                PutChar(c);
            }
        }

        /// <summary>
        /// Classifies the expression that contains (aCol,aRow) by the '=' signs on row aRow inside
        /// the rectangle from Router.SeekExpressionRect. No '=' (or no rectangle) gives wsSingle; a
        /// second '=' gives wsMulti at once; a single '=' followed only by empty, root or base
        /// cells gives wsSinglePos; a single '=' followed by other content gives wsSingleVar. For
        /// example x=3 ends as wsSingleVar, x= as wsSinglePos with outCol 2, and a=b= as wsMulti.
        /// </summary>
        private void SetMode(int aCol, int aRow)
        {
            int col;
            bool beforeEqualSign;
            RedRect rectCoord = new RedRect();

            wsMode = WSMode.wsSingle;   //'default
            beforeEqualSign = false;

            if (Router.SeekExpressionRect(tg, aCol, aRow, ref rectCoord))
            {
                for (col = rectCoord.left; col <= rectCoord.right; col++)
                {
                    if (tg.textCell[col, aRow].baseChar == '=')  //'if a EqualSign is out side of a bracket
                    {
                        if (beforeEqualSign)
                        {
                            wsMode = WSMode.wsMulti;  //'multi-line
                            return;
                        }
                        else
                        {
                            beforeEqualSign = true;
                            wsMode = WSMode.wsSinglePos;
                            outCol = col + 1;
                            outRow = aRow;
                        }
                    }
                    else if (beforeEqualSign && wsMode == WSMode.wsSinglePos && tg.textCell[col, aRow].long64 != 0 && (tg.textCell[col, aRow].flags & (CharFlagSet.cfRoot | CharFlagSet.cfBase)) == 0)
                    {
                        wsMode = WSMode.wsSingle;
                    }

                }
                if (wsMode == WSMode.wsSinglePos) return;

                if (wsMode == WSMode.wsSingle & beforeEqualSign)
                {
                    wsMode = WSMode.wsSingleVar;  //For Variable Names
                    return;
                }
            }
        } //SetMode

        /// <summary>
        /// Returns the cell at the next route position without moving; it reads tg.textCell
        /// directly rather than tg.Cell, and after the end of the route it returns false and leaves
        /// ch as it was.
        /// </summary>
        private bool PreView(ref TChar ch)
        {
            if (!endOfRoute)
            {
                ch = tg.textCell[nextCol, nextRow];
                return true;
            }
            return false;
        }

        /// <summary>
        /// When colonImplied is set, this only clears it; otherwise, for a position past column 0
        /// whose next cell is not ':', it closes open roots and turns c into a ':' marker with
        /// cfNewExpression. The loop runs once per row from actRow to nextRow, so c ends up with
        /// row nextRow.
        /// </summary>
        private void InsertColon(ref TChar c)
        {
            int rw = 0;

            if (colonImplied)
            {
                colonImplied = false;
                return;
            }
            if (actCol > 0 && tg.textCell[nextCol, nextRow].baseChar != ':')
            {
                for (rw = actRow; rw <= nextRow; rw++)
                {
                    CalcRootEnd(true);
                    savRootSet = 0;
                    colonImplied = true;
                    c = new TChar();
                    c.baseChar = ':';
                    c.row = rw;
                    c.flags |= CharFlagSet.cfNewExpression;
                }
            }
        } //InsertColon;

        /// <summary>
        /// Moves one step along the route and returns the new cell in c, or false once the route
        /// has ended. It also closes roots whose flags ended and, on the first non-empty cell of a
        /// grid, decides through SetMode whether an end cut is needed.
        /// </summary>
        private bool GetChar(ref TChar c)
        {
            bool retCode = true;
            if (!endOfRoute)
            {
                // An unchanged position happens when the previous call returned a ':' marker (the
                // route is not followed then) or when a route links a cell to itself.
                if (actCol == nextCol && actRow == nextRow)
                {
                    if (loopCnt > 2)
                    {
                        retCode = false;
                        Error.SetErrorMsg(EN.e110, actCol, actRow, c.textGrid.mathBox);
                    }
                    else
                    {
                        loopCnt++;
                    }
                }
                else
                {
                    loopCnt = 0;
                }

                // Read from textCell before moving, so it is the cell being left.
                prevChar = tg.textCell[actCol, actRow];
                actCol = nextCol;
                actRow = nextRow;
                // Read as the grid gives it to the calculation: a remark (Rem) or Esc cell is
                // empty, as the route start (0,0) is read whether or not it is on the route.
                c = tg.Cell(actCol, actRow);
                // A cell that carries its own grid switches all later reads to that grid.
                if (c.textGrid != null) tg = c.textGrid;
                c.textGrid = tg; //store the source grid

                // A visible character that starts a new expression is first returned as a ':'
                // marker with cfNewExpression; its flag is cleared in the grid and the route is
                // not followed, so the next call returns the character itself at the same
                // position.
                if ((c.flags & CharFlagSet.cfNewExpression) != 0 && c.baseChar != ' ' && c.baseChar != ':')
                {
                    c = new TChar();
                    c.baseChar = ':';
                    c.flags = CharFlagSet.cfNewExpression;
                    tg.textCell[actCol, actRow].flags &= ~CharFlagSet.cfNewExpression;
                }
                else
                {
                    nextCol = tg.route[actCol, actRow].nextCol;
                    nextRow = tg.route[actCol, actRow].nextRow;
                    // Route link (0,0) marks the last cell; it has already been returned in c, and
                    // the next call fails.
                    if ((nextCol == 0) && (nextRow == 0))
                    {
                        endOfRoute = true;
                    };
                }

                // Root flags changed: CalcRootEnd(false) writes a virtual ')' for every root that
                // ended at this cell and stores the new flags.
                if (savRootSet != tg.rootInfo[actCol, actRow].calcFlags)
                {
                    CalcRootEnd(false);
                }

                if (!insertEqualLock && c.baseChar != 0)
                {
                    SetMode(actCol, actRow);
                    // The first character decides the end cut: if the route continues on another
                    // row and SetMode found no '=', insertEqualSign is set for ScannGrid.
                    if (actRow != nextRow)
                    {
                        if (wsMode == WSMode.wsSingle)
                        {
                            insertEqualSign = true;
                            insertEqualCol = c.col + 1;
                            insertEqualRow = actRow;
                        }
                    }
                    insertEqualLock = true;
                }
            }
            else retCode = false;
            return retCode;
        }  //GetChar

        /// <summary>
        /// Walks the root bits from caRoot1 up to bit 7 and, for each bit set in savRootSet that is
        /// no longer set at the current cell (or for every set bit when noTest is true), writes a
        /// cut and a virtual ')'. For example two bits saved and neither present at the current
        /// cell give ;) twice. savRootSet then takes the current cell's flags.
        /// </summary>
        private void CalcRootEnd(bool noTest)
        {
            for (CalcRootBits i = CalcRootBits.caRoot1; (int)i <= 7; i++)
            {
                CalcRootFlagSet set_ = (CalcRootFlagSet)(1 << (int)i);

                if ((set_ & savRootSet) != 0 && (noTest || (set_ & tg.rootInfo[actCol, actRow].calcFlags) == 0))
                {
                    PutChar(';');
                    TChar b;
                    InitVirtualBracket(out b, ')');
                    PutChar(b);
                }
            }
            savRootSet = tg.rootInfo[actCol, actRow].calcFlags;
        }

        /// <summary>
        /// Makes a bracket flagged cfVirtual at the position of readChar, so errors on generated
        /// brackets point at the character being scanned.
        /// </summary>
        private void InitVirtualBracket(out TChar b, char c)
        {
            b = new TChar();
            b.baseChar = c;
            b.flags = b.flags | CharFlagSet.cfVirtual;
            b.col = readChar.col;
            b.row = readChar.row;
        } //InitVirtualBracket

        /// <summary>
        /// Appends c with the current grid stamped into it and advances streamIndex; every token
        /// character goes through here.
        /// </summary>
        private void PutChar(TChar c)
        {
            c.textGrid = tg;
            stream.Add(c);
            streamIndex++;
        } //PutChar;

        /// <summary>
        /// Generated characters take the position of readChar.
        /// </summary>
        private void PutChar(char c)
        {
            TChar b = new TChar();
            b.baseChar = c;
            b.col = readChar.col;
            b.row = readChar.row;
            b.textGrid = tg;  //the last one on the stream
            PutChar(b);
        } //PutChar;

        /// <summary>
        /// Each character of s becomes one token character, so the ';' inside strings such as
        /// ";/;100" act as cuts and split the text into tokens.
        /// </summary>
        private void WriteToStream(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                PutChar(s[i]);
            }
        }

        /// <summary>
        /// Writes a ':' marker with cfNewExpression and a cut, the same marker GetChar returns at a
        /// new-expression cell.
        /// </summary>
        private void WriteNewExpression()
        {
            TChar c = new TChar();
            c.baseChar = ':';
            c.flags = CharFlagSet.cfNewExpression;
            PutChar(c);
            PutChar(';');
        }

        /// <summary>
        /// Writes a token character given by its code d instead of by baseChar.
        /// </summary>
        private void PutWord(ushort d)
        {
            TChar a = new TChar();
            a.dblChar = d;
            a.col = readChar.col;
            a.row = readChar.row;
            a.textGrid = tg;
            PutChar(a);
        } //PutWord;

        private void ScannError(EN ern)
        {
            Error.SetErrorMsg(ern, actCol, actRow, tg.mathBox);
        }

        /// <summary>
        /// A number or name may not begin with a subscripted character; that reports e104.
        /// </summary>
        private bool TestSubscriptError()
        {
            if ((readChar.flags & CharFlagSet.cfSubscript) != 0)
            {
                ScannError(EN.e104);
                return false;
            }
            return true;
        } //TestSubscriptError

        /// <summary>
        /// After an operand, and only when Global.impliedMulMode is on, writes '+' when fractions
        /// are enabled and '*' otherwise, followed by a cut; 2x thus becomes ;2;*;x. Returns true
        /// only when it wrote, and the position goes to operatorIndex.
        /// </summary>
        private bool InsertOperator()
        {
            bool retCode = false;
            if (awaitOperator)
            {
                if (Global.impliedMulMode)
                {
                    operatorIndex = streamIndex;
                    if (Mode.IsFractionEnabled)
                    {
                        PutChar('+');
                    }
                    else
                    {
                        PutChar('*');
                    }
                    PutChar(';');
                    awaitOperator = false;
                    retCode = true;
                }
            }
            return retCode;
        } //InsertOperator;

        /// <summary>
        /// Accepts the geometry and electric names always, and the financial names only when
        /// Global.versionCtrl is not Free; an accepted name sets multiArgFunc.
        /// </summary>
        private bool IsMathFunctionsName(string fs)
        {
            switch (fs)
            {
                case "triangle":
                case "rectangle":
                case "rhombus":
                case "rhomboid":
                case "trapezoid":
                case "circle":
                case "electric":
                    multiArgFunc = true;
                    return true;

                case "fddb":
                case "ffv":
                case "fipmt":
                case "firr":
                case "fmirr":
                case "fnper":
                case "fnpv":
                case "fpmt":
                case "fppmt":
                case "fv":
                case "frate":
                case "fsln":
                case "fsyd":
                    if (Global.versionCtrl != VersionsControl.Free)
                    {
                        multiArgFunc = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Looks fs up in Tools.functions by exact match (ReadVariable passes it in lower case) and
        /// sets multiArgFunc and SingleArgFunc from the entry. Entries marked IsOperator return
        /// false, min not followed by '(' is not a function, and bin, hex and oct are accepted
        /// without a table entry.
        /// </summary>
        private bool IsFunctionsName(string fs)
        {
            Functions f;

            SingleArgFunc = false;
            f = Tools.functions.Find(x => x.name.Equals(fs));
            if (f != null)
            {
                // readChar here is the character after the name, because ReadVariableName has
                // already moved past it.
                if (readChar.baseChar != '(' && fs == "min") return false; //'SQL or VBA-Command

                multiArgFunc = f.IsMultiArg;

                SingleArgFunc = !multiArgFunc;

                return !f.IsOperator;
            }
            switch (fs)
            {
                case "bin":
                case "hex":
                case "oct":
                    return true;
            }
            return false;
        } //IsFunctionsName;

        /// <summary>
        /// Word operators; ReadVariable checks this list to let such a word replace the implied
        /// operator written before it.
        /// </summary>
        private bool IsOperatorName(string fs)
        {
            switch (fs)
            {
                case "mod":
                case "div":
                case "and":
                case "or":
                case "xor":
                case "mulx":
                case "addin":
                case "addto":
                case "mulin":
                case "multo":
                case "mulad":
                    return true;
            }
            return false;
        } //IsOperatorName

        /// <summary>
        /// True for ASCII digits, ASCII letters and the codes 321–346 and 353–378; ReadVariableName
        /// also uses it to let digits continue a name.
        /// </summary>
        private bool TCharIsLetter(TChar Char)
        {
            return(Char.dblChar >= 48 && Char.dblChar <= 57 || Char.dblChar >= 65 && Char.dblChar <= 90 || Char.dblChar >= 97 && Char.dblChar <= 122
                    || Char.dblChar >= 353 && Char.dblChar <= 378 || Char.dblChar >= 321 && Char.dblChar <= 346);
        }  //TCharIsLetter

        /// <summary>
        /// Adds the characters after a name's first one to the same token and stops at the first
        /// one that does not belong. With Global.linkLetters off and no FractionalGroup flags, only
        /// subscripted characters continue a name, so ab is read as a then b, with an implied
        /// operator between them. ch ends on the last character of the name; every stop except the
        /// end of the route sets awaitOperator.
        /// </summary>
        private void ReadVariableName(ref TChar ch, ref string tmpString)
        {
            bool lastFlag = (readChar.flags & CharFlagSet.cfPower) != 0;
            bool continue_ = true;
            bool subscriptFlag = false;
            bool fractional = false;

            while (continue_)
            {
                ch = readChar;

                // Taken from the character before the one about to be read, which decides whether
                // letters may be joined.
                fractional = (readChar.flags & CharFlagSet.FractionalGroup) != 0 || Global.linkLetters;

                int lastCol = readChar.col;

                cont = GetChar(ref readChar);

                // In joined mode a character that is not in the next column ends the name; this is
                // tested before cont, so it also applies when the route has ended and readChar did
                // not move.
                if (fractional && !(readChar.col == lastCol + 1))
                {
                    awaitOperator = true;
                    return;
                }

                if (!cont) return;

                // The two exponent states differ here, so one of them is set and the inner test
                // always holds: any change between base and exponent ends the name.
                if (((readChar.flags & CharFlagSet.cfPower) != 0) != lastFlag)
                {
                    if (!(!(lastFlag)) || (readChar.flags & CharFlagSet.cfPower) != 0)
                    {
                        awaitOperator = true;
                        return;
                    }
                }

                if (TCharIsLetter(readChar))
                {
                    // Once a subscripted character has been read, a later character that is not
                    // subscripted ends the name, so x with subscript 12 stays one name but x with
                    // subscript 1 followed by y stops before y.
                    if ((readChar.flags & CharFlagSet.cfSubscript) != 0)
                    {
                        if (!subscriptFlag)
                        {
                            subscriptFlag = true;
                        }
                    }
                    else if (subscriptFlag)
                    {
                        awaitOperator = true;
                        return;
                    }

                    // Writing the character's group flag as F: when the previous character was
                    // joinable, the name stops unless F is set or linkLetters is on; when it was
                    // not, every non-subscripted character stops the name.
                    if ((readChar.flags & CharFlagSet.cfSubscript) == 0 && (((readChar.flags & CharFlagSet.FractionalGroup) == 0 && !Global.linkLetters) ^ !fractional || !fractional && (readChar.flags & CharFlagSet.FractionalGroup) == 0))
                    {
                        awaitOperator = true;
                        return;
                    }
                    // Written without a cut, so it joins the name token.
                    PutChar(readChar);
                    tmpString  = tmpString + readChar.baseChar;
                }
                else
                {
                    awaitOperator = true;
                    return;
                }
            }
        } //ReadVariableName
        
        /// <summary>
        /// Reads a name starting at readChar and decides what it is: a word operator replacing the
        /// implied operator, a function, or a plain variable flagged NoFunction. It then handles a
        /// following .member, [index] or argument list, and returns false when a nested read fails.
        /// </summary>
        private bool ReadVariable()
        {
            bool multiArg = false;
            bool memberCall = false;

            string tmpString = "";
            string tmpStringLow;
            TChar a = new TChar();
            bool isFuncCallBracket;
            bool c = true;
            int streamFunctionIndex;

            PutChar(';');
            if (!TestSubscriptError()) return false;

            // Also records whether an implied operator was just written, which a word operator
            // then overwrites.
            multiArg = InsertOperator();
            PutChar(readChar);
            // Index of the name's first character, where the NoFunction flag goes.
            streamFunctionIndex = streamIndex - 1;

            tmpString = tmpString + readChar.baseChar;
            ReadVariableName(ref a, ref tmpString);

            tmpStringLow = tmpString.ToLower();
            if (multiArg && IsOperatorName(tmpStringLow))
            {
                // The word itself serves as the operator, so the implied '*' or '+' before it
                // becomes a blank token.
                stream[operatorIndex] = new TChar { baseChar = ' ' };
                awaitOperator = false;
            }
            else
            {
                isFuncCallBracket = readChar.baseChar == '(';

                // Besides table functions, a name whose last character has code 339, or a name
                // after a root marker at operatorIndex, is treated as a function; deg, rad, loop
                // and beta without '(' keep awaitOperator so that the next operand gets an implied
                // operator.
                if (IsFunctionsName(tmpStringLow) || a.dblChar == 339 || stream[operatorIndex].dblChar == XChar.Root)
                {
                    switch (tmpStringLow)
                    {
                        case "deg":
                        case "rad":
                        case "loop":
                        case "beta":
                            awaitOperator = !isFuncCallBracket;
                            break;
                        default:
                            awaitOperator = false;
                            break;
                    }
                }
                else
                {
                    TChar t = stream[streamFunctionIndex];
                    t.flags |= CharFlagSet.NoFunction; //eine Variable, die wie eine Funktion aussieht.
                    stream[streamFunctionIndex] = t;
                }
            }
            // A single dot after a name is member access: ;.; is written and the next name is read
            // recursively with FunctionCall set; a non-letter there reports e149. A double dot is
            // left to ScannLoop as a range.
            if (readChar.baseChar == '.')
            {
                PreView(ref a);
                if (a.baseChar != '.')
                {
                    if (c)
                    {
                        PutChar(';');
                        PutChar('.');
                        PutChar(';');
                    }
                    awaitOperator = false;
                    cont = GetChar(ref readChar);
                    if ((readChar.dblChar >= 65 && readChar.dblChar <= 90) || (readChar.dblChar >= 97 && readChar.dblChar <= 122) || (readChar.dblChar >= 353 && readChar.dblChar <= 378) || (readChar.dblChar >= 321 && readChar.dblChar <= 346))
                    {
                        readChar.flags  |=  CharFlagSet.FunctionCall; //Einleitung Funktionsaufruf
                        c = ReadVariable();
                        memberCall = true;
                    }
                    else
                    {
                        ScannError(EN.e149);   //Feheler in Syntax
                        c = false;

                    }
                    askParaList = true;                //'<   für externe calls um >
                }
                else
                {
                    awaitOperator = false;
                    dotPair = true;

                }
            }

            // Index after a name: the contents are scanned with commas, semicolons and transpose
            // allowed, the closing character is written as read, and the previous comma and
            // semicolon settings come back.
            if (readChar.baseChar == '[')
            {
                PutChar(';');
                PutChar(readChar);
                cont = GetChar(ref readChar);
                awaitOperator = false;
                bool commaprev = commaAllowed;
                bool semicolonPrev = semicolonAllowed;
                commaAllowed = true;
                semicolonAllowed = true;
                arrayQualifier = true;
                c = c && ScannLoop();
                PutChar(';');
                PutChar(readChar);
                arrayQualifier = false;
                commaAllowed = commaprev;
                semicolonAllowed = semicolonPrev;
                cont = GetChar(ref readChar);
                awaitOperator = true;

            }
            // For a member call or multi-argument function followed by '(', the arguments are
            // scanned with commas allowed; () is written directly, otherwise the nested ScannLoop
            // stops at the closing bracket and it is written here.
            if (memberCall || multiArgFunc)
            {
                if (readChar.baseChar == '(')
                {
                    PutChar(';');
                    PutChar(readChar);
                    GetChar(ref readChar);
                    awaitOperator = false;

                    bool commaprev = commaAllowed;
                    
                    commaAllowed = true;
                    if (readChar.baseChar == ')')
                    {
                        PutChar(';');
                        PutChar(readChar);
                    }
                    else
                    {
                        c = c && ScannLoop();
                        PutChar(readChar);
                    }
                    commaAllowed = commaprev;
                    cont = GetChar(ref readChar);
                    awaitOperator = true;
                }
            }
            // The flag applies only to the name just read.
            multiArgFunc = false;
            return c;
        } //ReadVariable;

        /// <summary>
        /// Copies a number into one token: digits and at most one decimal dot in consecutive
        /// columns. It stops at a column gap, the end of the route, a row below the fraction bar
        /// while a numerator is being scanned, or a change between exponent and base. A dot
        /// followed by another dot is a range, so 1..5 gives ;1;¼;5;, and a second decimal dot
        /// reports e101.
        /// </summary>
        private bool ReadValue()
        {
            bool c;
            int lastCol;
            TChar ch = new TChar();
            c = true;

            PutChar(';');
            bool hasDecimalPlace = false;

            c = TestSubscriptError();
            if (!c) return false;

            InsertOperator();
            if (c && readChar.baseChar == '.')
            {
                // A number starting with a dot reports e212, but the dot is still written.
                ScannError(EN.e212);
            }
            if (c) PutChar(readChar);

            lastCol = readChar.col;
            while (c)
            {
                cont = GetChar(ref readChar);
                // A gap in columns ends the number and makes the next character follow an operand.
                if (lastCol != readChar.col - 1)
                {
                    awaitOperator = true;
                    return c;
                }
                lastCol = readChar.col;
                if (!cont) return c;
                if (numeratorMode && actRow > slashRow) return c;
                if ((readChar.dblChar >= 48) && (readChar.dblChar <= 57) || (readChar.dblChar == '.'))

                {
                    c = TestSubscriptError();
                    if (!c) return c;
                    // Exponent and base digits are kept apart: in 10 with a raised 2 the number
                    // stops before the 2 without setting awaitOperator, and ScannLoop starts
                    // ReadExpo.
                    if (((readChar.flags & CharFlagSet.cfPower) != 0) && !(expoMode))
                        return c;

                    if (((readChar.flags & CharFlagSet.cfPower) == 0) && (expoMode))
                        return c;

                    if (readChar.dblChar == '.')
                    {
                        if (PreView(ref ch))
                        {
                            if (ch.baseChar == '.')   //'., for Range, a~b
                            {
                                awaitOperator = false;
                                dotPair = true;
                                return c;
                            }
                        }

                        if (hasDecimalPlace)
                        {
                            ScannError(EN.e101);               //'doppel punkt
                            c = false;
                            return c;
                        }
                        hasDecimalPlace = true;
                    }
                    if (c) PutChar(readChar);

                }
                else //'no digit or dot
                {
                    // The complex unit after a number becomes a Complex symbol token and is
                    // consumed, unless a letter or digit on the same row follows; in that case
                    // only the cut is written and the character is left to start a name.
                    if (readChar.dblChar == (byte)CX.Complex) //'i = complex unit
                    {
                        PutChar(';');
                        TChar f = new TChar();
                        PreView(ref f);
                        if (!TCharIsLetter(f) || f.row != readChar.row)  //'preview not letter or in line row
                        {
                            PutChar(new TChar() { flags = CharFlagSet.Complex, symbol = SymbolIdent.Complex });
                            cont = GetChar(ref readChar); //'dummy read to next expression
                        }
                    
                        awaitOperator = true;
                        return c;
                    }
                    else
                    { awaitOperator = true; return c; }
                }
            }
            return c;
        } //ReadValue;

        /// <summary>
        /// Advances one character and succeeds only if it lies directly right of the previous cell
        /// and is not subscripted (e104); ch then holds it, otherwise an empty TChar.
        /// </summary>
        private bool ReadProgramDigit(ref TChar ch)
        {
            bool retCode = true;
            cont = GetChar(ref readChar);
            if (cont)
            {
                if (readChar.row == prevChar.row && readChar.col == prevChar.col + 1)
                {
                    if ((readChar.flags & CharFlagSet.cfSubscript) != 0)
                    {
                        ch = new TChar();
                        ScannError(EN.e104);
                        retCode = false;
                    }
                    else
                    {
                        ch = readChar;
                    }
                }
                else
                {
                    retCode = false; ch = new TChar();
                }
            }
            else retCode = false;
            return retCode;
        } //ReadProgramDigit;

        private void WriteNumber(long v)
        {
            WriteNumber(v.ToString());
        }

        /// <summary>
        /// Writes the digits of s and sets awaitOperator, but writes nothing once an error is set.
        /// </summary>
        private void WriteNumber(string s)
        {


            if (!Error.IsError)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    PutChar(s[i]);
                }
                awaitOperator = true;
            }
        } //WriteNumber;

        /// <summary>
        /// Reads the prefix after '$'. When the character after the first one is i or I, two more
        /// are read and a final n or N switches to ReadBin; a first character o or O followed by c
        /// and t switches to ReadOctal; any other mismatch of these reports e110. A first character
        /// that is a hex digit starts ReadHexInt, and anything else returns false.
        /// </summary>
        private bool ReadHex()
        {
            TChar c = new TChar();
            TChar d = new TChar();
            bool retCode = true;

            PutChar(';');
            InsertOperator();
            retCode = ReadProgramDigit(ref c) && PreView(ref d);
            if ((d.dblChar == 105) || (d.dblChar == 73))
            {
                retCode = ReadProgramDigit(ref c);                  //'skip 'InternX
                retCode = ReadProgramDigit(ref c);
                if (c.baseChar == 'N' || c.baseChar == 'n')
                {
                    retCode = ReadBin();        //'$InternXXXXXXX
                    return retCode;
                }
                Error.SetErrorMsg(EN.e110, c.col, c.row, c.textGrid.mathBox);   //'$InternXXXXXXX
            }
            else if ((c.dblChar == 111) || (c.dblChar == 79))
            {
                retCode = ReadProgramDigit(ref c);                        //'$OctalXXXXXXXXS
                if (c.baseChar == 'C' || c.baseChar == 'c')
                {
                    retCode = ReadProgramDigit(ref c);
                    if (c.baseChar == 'T' || c.baseChar == 't')
                    {
                        retCode = ReadOctal();         //'$OctalXXXXXXXXS
                        return retCode;
                    }
                }
                Error.SetErrorMsg(EN.e110, c.col, c.row, c.textGrid.mathBox);     //'$OctalXXXXXXXXS
            }
            else if (char.IsLetterOrDigit(c.baseChar) && char.ToUpper(c.baseChar) <= 'F')             //'$7DFC43
            {
                return ReadHexInt(c.baseChar);
            }
            return false;
        } //ReadHex;

        /// <summary>
        /// Collects hex digits starting with c and writes their decimal value. Without Mode.HexInt
        /// a leading 0 is added so that the hex parse gives a positive value: FF becomes 0FF, which
        /// is 255, while with Mode.HexInt on FF parses as two's complement and gives -1. The length
        /// limits count the added 0, so Double mode takes at most 12 digits and Decimal mode 16;
        /// longer input reports e143.
        /// </summary>
        private bool ReadHexInt(char c)
        {
            bool retCode = true;
            TChar tmpChar = new TChar();

            string s = c + "";
            PutChar(';');
            InsertOperator();

            while (retCode && !Error.IsError)
            {
                retCode = ReadProgramDigit(ref tmpChar);
                if (retCode && char.IsLetterOrDigit(tmpChar.baseChar) && char.ToUpper(tmpChar.baseChar) <= 'F')
                {
                    s += tmpChar.baseChar;
                }
                else
                {
                    break;
                }
            }
            if (!Mode.HexInt) s = "0" + s;
            switch (NumberTools.MathMode)
            {
                case MathAccuracyMode.BigNum:
                    BigInteger b = BigInteger.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);
                    s = b.ToString();
                    break;
                case MathAccuracyMode.Double:
                    if (s.Length <= 13)
                    {
                        s = ((decimal)BigInteger.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier)).ToString();
                    }
                    else
                    {
                        ScannError(EN.e143);
                    }
                    break;
                case MathAccuracyMode.Decimal:
                    if (s.Length <= 17)
                    {
                        s = ((decimal)BigInteger.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier)).ToString();
                    }
                    else
                    {
                        ScannError(EN.e143);
                    }
                    break;
            }

            // A negative result such as -1 becomes -;1, with the sign as its own token.
            if (s[0] == '-') s = s.Insert(1, cut + "");
            WriteNumber(s);
            return true;
        } //ReadHexInt;

        /// <summary>
        /// Reads base-2 digits and writes their value in decimal, e.g. 1011 gives 11. The number
        /// ends at another character, at a gap, or at a digit whose flags differ from the first
        /// digit's. Another digit reports e474, and more than Global.binLimit digits report e468.
        /// </summary>
        private bool ReadBin()
        {
            bool c = true;
            CharFlagSet b;
            int countBit = 0;
            TChar d = new TChar();

            long l2 = 0;

            // The first digit's flags are kept in b; a digit with other flags, such as a subscript
            // or exponent digit, ends the number without an error.
            c = ReadProgramDigit(ref d);
            b = d.flags;
            while (c && !Error.IsError)
            {
                countBit++;
                if (readChar.dblChar == 48 || readChar.dblChar == 49)
                {
                    l2 = l2 << 1;
                    l2 = l2 + (readChar.baseChar - 48);
                }
                else
                {
                    // Only a plain digit reports e474; a letter or an exponent digit simply ends
                    // the number.
                    if (char.IsDigit(d.baseChar) && (d.flags & CharFlagSet.cfPower) == 0)
                    {
                        Error.SetErrorMsg(EN.e474, d.col, d.row, d.textGrid.mathBox);

                    }
                    break;
                }

                c = ReadProgramDigit(ref d);
                if (Error.IsError || b != d.flags)
                {
                    break;
                }

                if (countBit > Global.binLimit)
                {
                    ScannError(EN.e468);
                    break;
                }
            }

            // The value goes through WriteNumber, which writes nothing once an error is set.
            WriteNumber(l2);

            return true;
        } //ReadBin;

        /// <summary>
        /// Same scheme in base 8, e.g. 17 gives 15; the digits 8 and 9 report e473, and more
        /// than Global.octLimit digits report e467.
        /// </summary>
        private bool ReadOctal()
        {
            bool c = true;
            TChar b = new TChar();
            CharFlagSet fs;
            bool d;
            long l8 = 0;
            int countBit = 0;

            c = ReadProgramDigit(ref b);
            fs = b.flags;
            while (c && !Error.IsError)
            {
                countBit++;
                // ASCII codes 48–55 are the digits 0–7; each step multiplies by 8, so 17 gives 1
                // and then 15.
                if (readChar.dblChar >= 48 && readChar.dblChar <= 55)
                {
                    l8 = l8 * 8;
                    l8 = l8 + ((int)readChar.baseChar - 48);
                }
                else
                {
                    if (char.IsDigit(b.baseChar) && (b.flags & CharFlagSet.cfPower) == 0)
                    {
                        Error.SetErrorMsg(EN.e473, b.col, b.row, b.textGrid.mathBox);
                    }
                    break;
                }
                d = ReadProgramDigit(ref b);
                if (!d || Error.IsError || fs != b.flags)
                {
                    break;
                }

                if (countBit > Global.octLimit)
                {
                    ScannError(EN.e467);
                    break;
                }
            }

            WriteNumber(l8);

            // Only the result of reading the first digit is returned; later stops do not change
            // it.
            return c;
        } //ReadOctal;

        /// <summary>
        /// Copies the characters after the opening one up to terminator as one string token, opened
        /// by a '"' token and a cut. A backslash is copied together with the character after it, so
        /// an escaped terminator does not end the string. A missing terminator reports e497 at the
        /// opening character; the closing character itself is consumed but not written.
        /// </summary>
        private bool ReadString(char terminator)
        {
            bool retCode = true;
            TChar c = readChar;
            PutChar(';');
            InsertOperator();
            PutChar('"'); PutChar(';');    // write start bracket

            cont = GetChar(ref readChar);
            while (readChar.baseChar != terminator && cont)
            {
                PutChar(readChar);
                cont = GetChar(ref readChar);
                if (readChar.baseChar == '\\')
                {
                    PutChar(readChar);
                    cont = GetChar(ref readChar);

                    PutChar(readChar);
                    cont = GetChar(ref readChar);
                }
            }

            if (readChar.baseChar != terminator)  //'endCell erreicht, no EndBracket
            {
                Error.SetErrorMsg(EN.e497, c.col, c.row, c.textGrid.mathBox);
                retCode = false;
            }

            cont = GetChar(ref readChar);

            awaitOperator = true;
            return retCode;
        } //ReadString

        /// <summary>
        /// After an operand any operator is accepted; otherwise only + or - as a sign, for example
        /// in 2*-3, and anything else reports e103. The character is consumed in every case.
        /// </summary>
        private bool ReadOperator()
        {
            bool retCode = true;
            if (awaitOperator)
            {
                PutChar(';');
                PutChar(readChar);
                awaitOperator = false;
            }
            else
            {

                if (readChar.baseChar == '+' || readChar.baseChar == '-')
                {
                    PutChar(';');
                    PutChar(readChar);
                }
                else
                {
                    ScannError(EN.e103);
                    retCode = false;
                }
            }

            cont = GetChar(ref readChar);
            return retCode;
        } //ReadOperator;

        /// <summary>
        /// Scans a field bracket opened by [ or code 490 with commas, semicolons and ':' as a field
        /// step allowed. The opening is always written as '[' and the closing as ']', but the
        /// closing must match: ] for [ and 507 for 490, otherwise e202. A bracket at the end of the
        /// route reports e104.
        /// </summary>
        private bool ProReadBracket(TChar bChar)
        {
            bool colonIsFieldStepPrev;
            bool semicolonPrev;
            bool commaprev;
            bool c = true;
            PutChar(';');
            InsertOperator();
            PutChar('[');

            cont = GetChar(ref readChar);
            c = cont;

            if (!c)
            {
                Error.SetErrorMsg(EN.e104, actCol, actRow, readChar.textGrid.mathBox);
            }

            if (c)
            {
                semicolonPrev = semicolonAllowed;
                commaprev = commaAllowed;
                colonIsFieldStepPrev = colonIsFieldStep;

                if (bChar.baseChar == '[' || bChar.dblChar == 490)
                {
                    semicolonAllowed = true;
                    commaAllowed = true;
                    colonIsFieldStep = true;
                }

                c = ScannLoop();
                commaAllowed = commaprev;
                semicolonAllowed = semicolonPrev;
                colonIsFieldStep = colonIsFieldStepPrev;
            }

            if (c)
            {
                if ((bChar.baseChar == '[' && readChar.baseChar == ']') || (bChar.dblChar == 490 && readChar.dblChar == 507))
                {
                    PutChar(']');
                }
                else
                {
                    Error.SetErrorMsg(EN.e202, readChar.col, readChar.row, readChar.textGrid.mathBox);
                    c = false;
                }
            }
            cont = GetChar(ref readChar);
            return c;
        } //ProReadBracket;

        /// <summary>
        /// Writes the opening bracket as read, scans its contents and writes the closing one if it
        /// forms a pair. Commas and semicolons are only switched on for [ and code 490, so inside (
        /// ) they keep the enclosing setting and (1,2) at top level reports e181. A mismatch
        /// reports e129 at the opening bracket.
        /// </summary>
        private bool ReadBracket(TChar bChar)
        {
            bool semicolonPrev, commaprev;
            bool c = true;
            PutChar(';');
            InsertOperator();
            PutChar(bChar);

            cont = GetChar(ref readChar);
            c = cont;
            if (!c)
                Error.SetErrorMsg(EN.e104, actCol, actRow, readChar.textGrid.mathBox);

            if (c)
            {
                semicolonPrev = semicolonAllowed;
                commaprev = commaAllowed;


                if (bChar.baseChar == '[' || bChar.dblChar == 490)
                {
                    semicolonAllowed = true;
                    commaAllowed = true;
                }

                c = ScannLoop();

                commaAllowed = commaprev;
                semicolonAllowed = semicolonPrev;
            }
            if (c)
            {
                if ((bChar.baseChar == '(' && readChar.baseChar == ')') ||
                     (bChar.baseChar == '[' && readChar.baseChar == ']') ||
                     (bChar.baseChar == '{' && readChar.baseChar == '}') ||
                  (bChar.dblChar == 487 && readChar.dblChar == 503)
                  || (bChar.dblChar == 490 && readChar.dblChar == 506)
                  || (bChar.dblChar == 493 && readChar.dblChar == 509)
                 )
                {
                    PutChar(readChar);
                }
                else
                {
                    Error.SetErrorMsg(EN.e129, bChar.col, bChar.row, bChar.textGrid.mathBox);
                    c = false; //'syntax error
                }
            }
            cont = GetChar(ref readChar);
            return c;
        } //ReadBracket;

        /// <summary>
        /// Writes ;^;( and scans while characters carry cfPower, then writes ;); so x with a raised
        /// 2 at the end of the route gives ;x;^;(;2;;).
        /// </summary>
        private bool ReadExpo()
        {
            bool c = true;
            PutChar(';');
            PutChar('^');
            expoMode = true;
            PutChar(';');
            PutChar('(');
            awaitOperator = false;
            c = ScannLoop();
            expoMode = false;
            PutChar(';');
            PutChar(')');
            awaitOperator = true;
            return c;
        } //ReadExpo

        /// <summary>
        /// Writes the root marker. For a virtual root (dsRootZ1) only a virtual '(' follows.
        /// Otherwise the sign must be followed by '(' and the scan looks right for its matching
        /// ')', counting nested pairs; an over- or underline on the way or flags already set on the
        /// cell report e147, and a missing '(' reports e148. On success the cells from the '('
        /// through the ')' get csRoot1 and dsRoot1, so the savRootSet tracking in GetChar sees them
        /// as inside the root.
        /// </summary>
        private bool ReadRoot()
        {
            TChar c = new TChar();
            bool retCode = true;
            int lastc;
            int tmpc;
            int bracket_cnt;
            RootErr rootCor = RootErr.noRootError;

            rootCor = RootErr.noRootError;

            PutChar(';');
            InsertOperator();
            c = new TChar();
            c.dblChar = XChar.Root;
            PutChar(c);

            if ((tg.rootInfo[actCol, actRow].drawFlags & DrawRootFlagSet.dsRootZ1) != 0)
            {
                //virtual Root no drawing.
                PutChar(';');
                InitVirtualBracket(out c, '(');
                PutChar(c);
            }
            else
            {
                //test for powRoot with brackets
                lastc = actCol + 1;
                if (tg.rootInfo[actCol, actRow].calcFlags != 0)
                {
                    rootCor = RootErr.missingRootLineError;
                }
                else if (tg.textCell[lastc, actRow].baseChar == '(')
                {
                    bracket_cnt = 1;
                    // The search stops at tg.highCol when no matching ')' is found.
                    while (lastc < tg.highCol && bracket_cnt > 0)
                    {
                        lastc++;
                        if (tg.textCell[lastc, actRow].baseChar == '(') bracket_cnt++;
                        if (tg.textCell[lastc, actRow].baseChar == ')') bracket_cnt--;
                        if ((tg.textCell[lastc, actRow].flags & (CharFlagSet.cfOverLine | CharFlagSet.cfUnderLine)) != 0)
                        {
                            rootCor = RootErr.missingRootLineError;
                            break;
                        }
                    }

                    tg.rootInfo[actCol, actRow].drawFlags |= DrawRootFlagSet.dsRootBase;
                    tg.rootInfo[actCol, actRow].level = DrawRootBits.dwRoot1; //'one line over root sign
                    tg.rootInfo[actCol, actRow].roTop = (byte)actRow;
                    tg.rootInfo[actCol, actRow].roBottom = (byte)actRow;

                    if (rootCor == RootErr.noRootError)
                    {
                        tmpc = lastc;
                        lastc = actCol + 1;
                        while (lastc <= tmpc)
                        {
                            tg.rootInfo[lastc, actRow].calcFlags |= CalcRootFlagSet.csRoot1;
                            tg.rootInfo[lastc, actRow].drawFlags |= DrawRootFlagSet.dsRoot1;
                            lastc++;
                        }
                    }
                }
                else
                {
                    rootCor = RootErr.rootBrackOrLineError;
                }
                if (rootCor == RootErr.missingRootLineError)
                {
                    Error.SetErrorMsg(EN.e147, actCol + 1, actRow, tg.mathBox);
                    retCode = false;
                }
                else if (rootCor == RootErr.rootBrackOrLineError)
                {
                    Error.SetErrorMsg(EN.e148, actCol + 1, actRow, tg.mathBox);
                    retCode = false;
                }
            }
            cont = GetChar(ref readChar);
            return retCode;
        } //ReadRoot

        /// <summary>
        /// Writes the function-definition marker, requires '(' (e119) and reads the bracket, then
        /// expects two names, reporting e131 or e132 when a name does not start with an ASCII
        /// letter.
        /// </summary>
        private bool ReadIntegralfunction()
        {
            TChar c = new TChar();
            bool retCode = true;
            PutChar(';');
            InsertOperator();
            c.dblChar = XChar.FunctionDef;
            PutChar(c);
            GetChar(ref readChar);

            if (readChar.baseChar != '(')
            {
                Error.SetErrorMsg(EN.e119, actCol, actRow, tg.mathBox);
                retCode = false;
            }
            else
            {
                retCode = ReadBracket(readChar);
                awaitOperator = false;

                if (retCode)
                {
                    if ((readChar.dblChar >= 65 && readChar.dblChar <= 90) || (readChar.dblChar >= 97 && readChar.dblChar <= 122))
                    {
                        retCode = ReadVariable();
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e131, actCol, actRow, tg.mathBox);
                        retCode = false;
                    }
                }
                awaitOperator = false;
                if (retCode)
                {
                    if ((readChar.dblChar >= 65 && readChar.dblChar <= 90) || (readChar.dblChar >= 97 && readChar.dblChar <= 122))
                    {
                        retCode = ReadVariable();
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e132, actCol, actRow, tg.mathBox);
                        retCode = false;
                    }
                }
            }

            return retCode;
        } //ReadIntegralfunction;

        /// <summary>
        /// Opens an external-call parameter list: '&lt;' needs askParaList (e151), ',' needs an
        /// open list (e150), and both are written.
        /// </summary>
        private bool OpenExtCallParameter()
        {
            bool retCode = true;
            char lastBracket = '<';
            PutChar(';');
            PutChar(readChar);     //'write '<'

            if (readChar.baseChar == lastBracket && !askParaList)
            {
                ScannError(EN.e151);
                retCode = false;
            }
            askParaList = false;

            if (readChar.baseChar == ',' && !openParaList)
            {
                ScannError(EN.e150);                            // '*** Syntax error: No '<' before ','
                retCode = false;
            }

            openParaList = true;
            awaitOperator = false;
            cont = GetChar(ref readChar);
            return retCode;
        } //OpenExtCallParameter;

        /// <summary>
        /// Writes '&gt;' and a cut to end the list; e152 when no list is open.
        /// </summary>
        private bool CloseExtCallParameter()
        {
            bool retCode = true;
            PutChar(';');
            PutChar(readChar);  //'write '>'

            if (!openParaList)
            {
                ScannError(EN.e152);                           //'*** Syntax error: No '<' before '>'
                retCode = false;
            }

            PutChar(';');      //write End of List;
            awaitOperator = true;
            cont = GetChar(ref readChar);
            return retCode;
        } //CloseExtCallParameter


        private void WriteEqualSign()
        {
        }


        /// <summary>
        /// Writes a cut and the token with code 339, clearing awaitOperator so that no implied
        /// operator comes before the next operand.
        /// </summary>
        private void ReadSigma()
        {
            PutChar(';');
            PutWord(339);
            awaitOperator = false;
            cont = GetChar(ref readChar);
        } //ReadSigma;

        private void InsertIntegralAssing()
        {
        }

        private bool ReadVarAssign()
        {
            bool c = true;
            expressStarted = true;

            if (integralMode) InsertIntegralAssing();
            if (insertEqualSign) WriteEqualSign();

            PutChar(';');
            PutChar(':');
            awaitOperator = false;
            cont = GetChar(ref readChar);

            SetMode(readChar.col, readChar.row);

            if (wsMode == WSMode.wsMulti || wsMode == WSMode.wsSinglePos)
            {
                InsertVirtalVar(true);
            }
            c = ScannLoop();
            expressStarted = false;
            return c;
        } //ReadVarAssign;

        /// <summary>
        /// Turns a slash into ((numerator);/;(denominator)) using virtual brackets. The characters
        /// the route gives after the slash on rows up to slashRow form the numerator, the first one
        /// below ends it, and the denominator is scanned with numeratorMode off. The previous
        /// slashRow and numeratorMode come back only when the numerator was scanned without error.
        /// </summary>
        private bool ReadSlash()
        {
            int lastSlashRow;
            bool lastnumeratorMode;
            TChar c, d, e;
            bool retCode = true;

            InitVirtualBracket(out d, '(');
            InitVirtualBracket(out e, ')');

            lastSlashRow = slashRow;
            lastnumeratorMode = numeratorMode;
            slashRow = actRow;
            c = readChar;

            PutChar(';');
            InsertOperator();
            PutChar(d);

            PutChar(';');
            PutChar(d);
            awaitOperator = false;
            numeratorMode = true;
            cont = GetChar(ref readChar);
            retCode = ScannLoop();

            numeratorMode = false;
            if (retCode)
            {
                PutChar(';');
                PutChar(e);
                PutChar(';');
                PutChar(c);
                PutChar(';');

                PutChar(d);
                awaitOperator = false;

                retCode = ScannLoop();

                PutChar(';');

                PutChar(e);
                PutChar(';');
                PutChar(e);

                cont = GetChar(ref readChar);
                slashRow = lastSlashRow;
                numeratorMode = lastnumeratorMode;
                awaitOperator = true;
            }
            return retCode;
        } //ReadSlash;

        /// <summary>
        /// Same as InitVirtualBracket, but b is passed by ref.
        /// </summary>
        private void xInitVirtualBracket(ref TChar b, char c)
        {
            b = new TChar();
            b.baseChar = c;
            b.flags = b.flags | CharFlagSet.cfVirtual;
            b.col = readChar.col;
            b.row = readChar.row;
        } //InitVirtualBracket

        
        /// <summary>
        /// Forces argument-list handling for the name after a function marker and leaves
        /// awaitOperator set.
        /// </summary>
        private bool ReadFunctionCall()
        {
            multiArgFunc = true;
            bool ret = ReadVariable();
            awaitOperator = true;
            return ret;
        }

        /// <summary>
        /// After the function-definition marker, '(' starts a parameter list, a letter starts a
        /// call, and anything else reports e119.
        /// </summary>
        private bool FunctionHandler()
        {
            PutChar(';');
            PutChar(readChar);

            bool c = GetChar(ref readChar);
            if (readChar.baseChar == '(')
            {
                PutChar(';');
                PutChar(readChar);
                if (c) c = GetChar(ref readChar);
                if (c) c = ReadFunctionDefinition();
            }
            else
            if ((readChar.baseChar >= 'A' && readChar.baseChar <= 'Z') || (readChar.baseChar >= 'a' && readChar.baseChar <= 'z'))
            {
                c = ReadFunctionCall();
            }
            else
            {
                Error.SetErrorMsg(EN.e119, actCol, actRow, tg.mathBox); c = false;
            }

            return c;
        } //FunctionHandler

        /// <summary>
        /// Reads comma-separated parameter names up to ')'; implied multiplication is switched off
        /// meanwhile, so that no operator is written between names, and the previous setting comes
        /// back at the end. Any other character reports e162. It always writes ;) and reads past
        /// the closing character.
        /// </summary>
        private bool ReadFunctionDefinition()
        {
            bool retCode = true;
            bool variable = Global.impliedMulMode;
            Global.impliedMulMode = false;
            while (retCode)
            {
                if ((readChar.baseChar >= 'A' && readChar.baseChar <= 'Z') || (readChar.baseChar >= 'a' && readChar.baseChar <= 'z'))
                {
                    retCode = ReadVariable();
                }
                else
                {
                    if (readChar.baseChar == ')')
                    {
                        break;
                    }
                    if (readChar.baseChar == ',')
                    {
                        PutChar(';');
                        PutChar(readChar);
                        retCode = GetChar(ref readChar);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e162, actCol, actRow, tg.mathBox);
                        retCode = false;
                    }
                }
            }
            PutChar(';');
            PutChar(')');
            retCode = GetChar(ref readChar);
            Global.impliedMulMode = variable;
            return retCode;
        }

        private bool ReadIntegral()
        {
            TChar c = new TChar();
            bool retCode = true;
            if (openParCnt != 0)
            {
                Error.SetErrorMsg(EN.e432, readChar.col, readChar.row, readChar.textGrid.mathBox);
                retCode = false;
            }
            else retCode = true;


            PutChar(';');
            InsertOperator();

            integralName = virtualVarCnt.ToString();
            integralName = "@" + integralName;
            virtualVarCnt++;

            c.dblChar = XChar.Integral;

            PutChar(c);

            WriteToStream(";" + integralName + ";(;aver;(;[;");

            WriteToStream(integralName + "a;");

            c = new TChar();
            // 188 is the code of '¼', the token ScannLoop writes for a '..' pair, so @na ¼ @nb :
            // @nd forms a range inside the brackets.
            c.dblChar = 188;
            PutChar(c);

            PutChar(';');
            WriteToStream(integralName + "b;:;");
            WriteToStream(integralName + "d;];););");

            integralEndPos = streamIndex;

            WriteToStream(";;");

            if (retCode)
            {
                WriteNewExpression();
                WriteToStream(integralName + "b;=;");
                PutChar('(');
                cont = GetChar(ref readChar);
                // The upper bound is read from one row; when the route leaves that row,
                // integralRow moves to the new row for the lower bound.
                integralLimiter = true;   //'restrict to one in line
                integralRow = actRow;
                retCode = ScannLoop();
                PutChar(';');
                PutChar(')');
                awaitOperator = false;
                PutChar(';');
            }
            if (retCode)
            {
                WriteNewExpression();
                WriteToStream(integralName + "a;=;");
                PutChar(';');
                PutChar('(');
                integralRow = actRow;
                retCode = ScannLoop();
                PutChar(';');
                PutChar(')');
                awaitOperator = false;
                PutChar(';');
            }
            WriteNewExpression();
            WriteToStream(integralName + "d;=;(" + ";" + integralName + "b;-;" + integralName + "a;);/;IPRE;");
            integralLimiter = false;
            awaitOperator = false;
            WriteNewExpression();

            // When the integrand is already a function definition with '(', only @n = is written
            // and that definition follows; otherwise f(x) = is written in front of the integrand.
            if (readChar.dblChar == XChar.FunctionDef)
            {
                if (tg.textCell[nextCol, nextRow].baseChar == '(')
                {
                    WriteToStream(integralName + ";=;");
                    return retCode;
                }

                WriteToStream(integralName + ";=;");
                c = new TChar();
                c.dblChar = XChar.FunctionDef;
                PutChar(c);
                WriteToStream(";(;x;);=");
            }
            else
            {
                WriteToStream(integralName + ";=;");
                c = new TChar();
                c.dblChar = XChar.FunctionDef;
                PutChar(c);
                WriteToStream(";(;x;);=");
            }
            // Stays set until ScannLoop meets a ':'.
            integralMode = true;

            return retCode;
        }

        /// <summary>
        /// Reads characters until the route ends, a reader fails, or a closing character or stop
        /// condition returns control to the caller that started this nesting level. On normal exit
        /// it writes a closing cut; after a failure it writes nothing.
        /// </summary>
        private bool ScannLoop()
        {
            TChar a = new TChar();
            bool b = true;

            while (cont)
            {

                // Cells of a drawn root sign become empty, so case 0 steps over them.
                if ((readChar.flags & (CharFlagSet.cfRoot | CharFlagSet.cfBase)) != 0)
                {
                    readChar = new TChar();
                }

                // Row and exponent stops are checked before dispatching, and again after ReadExpo,
                // because ReadExpo may have moved past the boundary.
                if (numeratorMode && actRow > slashRow) return b;

                if ((integralLimiter == true) && (actRow != integralRow)) return b;

                if (expoMode && ((readChar.flags & CharFlagSet.cfPower) == 0))
                {
                    return b;
                }
                if (!(expoMode) && ((readChar.flags & CharFlagSet.cfPower) != 0))
                {
                    b = ReadExpo();
                    if (numeratorMode && actRow > slashRow) return b;
                    if (!(cont)) return b;
                }

                // At a new-expression cell: inside field brackets it is a step ':'; inside a
                // running statement it returns to ReadVarAssign; at top level it runs one
                // ReadVarAssign per statement until the route ends or one fails.
                if ((readChar.flags & CharFlagSet.cfNewExpression) != 0)
                {
                    if (colonIsFieldStep)
                    {
                        PutChar(';');
                        PutChar(':');
                        b = GetChar(ref readChar);
                        awaitOperator = false;
                    }
                    else
                    {
                        //'this part is for variable assignment
                        openParCnt = 0;
                        if (expressStarted) return b;
                        while (!expressStarted && cont)
                        {
                            b = ReadVarAssign();
                            if (endOfRoute || !b)
                            {
                                return b;
                            }
                        }
                    }
                }

                switch ((int)readChar.dblChar)
                {
                    // Empty cell: just move on.
                    case 0:
                        {
                            cont = GetChar(ref readChar);
                            break;
                        }
                    // A colon ends the integral mode and, outside field brackets, ends the running
                    // statement or starts a new one.
                    case 58:
                        {
                            //Answer: VarName := term
                            //'one kann mit ':' einen Term beenden (colonPar)
                            integralMode = false;
                            if (colonIsFieldStep)
                            {
                                PutChar(';');
                                PutChar(':');
                                GetChar(ref readChar);
                                awaitOperator = false;
                            }
                            else
                            {
                                if (expressStarted) return b;
                                b = ReadVarAssign();
                            }
                            break;
                        }
                    // ASCII * + - / < = > and the listed character codes are binary operators or
                    // signs.
                    case 42:
                    case 43:
                    case 45:
                    case 47:
                    case 60:
                    case 61:
                    case 62:
                    case 8729:
                    case 8800:
                    case 8801:
                    case 8804:
                    case 8805:
                        {
                            b = ReadOperator();
                            break;
                        }
                    // The first dot of a pair only sets dotPair; with dotPair set, a dot is
                    // written as '¼' and a further dot is skipped. A single dot goes to ReadValue,
                    // which reports e212 for it.
                    case 46:
                        {
                            if (!dotPair)
                            {
                                if (PreView(ref a))
                                {
                                    if (a.baseChar == '.')   //'., for Range, a~b
                                    {
                                        b = GetChar(ref readChar);
                                        dotPair = true;
                                    }
                                    else
                                    {
                                        b = ReadValue();
                                    }
                                }
                                else
                                {
                                    b = ReadValue();
                                }
                            }
                            else
                            {
                                PutChar(';');
                                PutChar('¼');  //Is_Dot_For_Star
                                b = GetChar(ref readChar);
                                if (b && readChar.baseChar == '.') b = GetChar(ref readChar);
                                dotPair = false;
                                awaitOperator = false;
                            }
                            break;
                        }
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                        {
                            b = ReadValue();
                            break;
                        }
                    // A slash flagged as a fraction bar ends this level; any other slash starts
                    // ReadSlash.
                    case XChar.Slash:
                        if ((readChar.flags & CharFlagSet.cfFractionBar) != 0) return b;
                        cont = ReadSlash() && cont;
                        break;
                    case XChar.Root:
                        b = ReadRoot();
                        break;
                    case XChar.Integral:
                        b = ReadIntegral();
                        break;
                    case XChar.FunctionDef:
                        b = FunctionHandler();
                        break;
                    case 36:
                        b = ReadHex();
                        break;
                    // A percent sign writes ;/;100, so 50% becomes 50 / 100.
                    case 37:      //                    '%-operater
                        WriteToStream(";/;100");
                        b = GetChar(ref readChar);
                        break;
                    case 40:
                    case 487:
                    case 493:
                        {
                            // Opening brackets are counted for ReadIntegral's check.
                            openParCnt++;
                            cont = ReadBracket(readChar);
                            break;
                        }
                    case 41:
                    case 503:
                    case 509:
                        // The closing bracket is not consumed here; ReadBracket checks the pair
                        // and reads past it.
                        openParCnt--;
                        PutChar(';');
                        return b;
                    case 91:
                    case 490:
                        // Field brackets don't nest: a [ inside one reports e465 and is skipped.
                        if (!(fieldDefinition))
                        {
                            fieldDefinition = true;
                            cont = ProReadBracket(readChar);
                            fieldDefinition = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e465, readChar.col, readChar.row, tg.mathBox);
                            b = GetChar(ref readChar);
                        }
                        break;
                    case 93:
                        PutChar(';');
                        return b;
                    case 505:
                    case 506:
                        PutChar(';');
                        // These codes are written as the XChar.Semicolon token, because the ';'
                        // character itself is the cut.
                        PutWord(XChar.Semicolon);
                        b = GetChar(ref readChar);
                        awaitOperator = false;
                        break;
                    case 39:  //transpose operator
                        // Transpose is only valid inside an index after a name; elsewhere it
                        // reports e162.
                        if (arrayQualifier)
                        {
                            PutChar(';');
                            PutChar('\'');
                            b = GetChar(ref readChar);
                            awaitOperator = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e162, readChar.col, readChar.row, tg.mathBox);
                            b = GetChar(ref readChar);
                            b = false;
                        }
                        break;
                    case 34:
                        ReadString('"');
                        break;
                    // A { starts a string that runs up to '}'.
                    case 123:
                        ReadString('}');
                        break;
                    // Closing code for a 490 field bracket; ProReadBracket checks it.
                    case 507:
                        PutChar(';');
                        return b;
                    case 44:
                        if (commaAllowed)
                        {
                            PutChar(';');
                            PutChar(',');
                            b = GetChar(ref readChar);
                            awaitOperator = false;
                        }
                        else
                        {
                            // For a single-argument function the comma also gets the
                            // argument-count message before e181.
                            if (SingleArgFunc)
                            {
                                SingleArgFunc = false;
                                RealTools.ArgError(readChar.col, readChar.row, tg.mathBox,
                                    "Die Funktion erlaubt nur 1 Argument", "Only 1 argument expected", "");
                            }
                            Error.SetErrorMsg(EN.e181, readChar.col, readChar.row, tg.mathBox);
                            b = false;
                        }
                        break;
                    case 59:
                        if (semicolonAllowed)
                        {
                            a = new TChar();
                            // A literal ';' is written as the XChar.Semicolon code so that it
                            // cannot be mistaken for a cut.
                            a.dblChar = XChar.Semicolon;
                            PutChar(';');
                            PutChar(a);
                            b = GetChar(ref readChar);
                            awaitOperator = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e184, readChar.col, readChar.row, tg.mathBox);
                            b = false;
                        }
                        break;
                    default:
                        {
                            // ASCII letters, the two further letter code ranges, and '!' start a
                            // name; any other character reports e102.
                            if (((readChar.dblChar >= 65 && readChar.dblChar <= 90) 
                                || (readChar.dblChar >= 97 && readChar.dblChar <= 122) 
                                || (readChar.dblChar >= 353 && readChar.dblChar <= 378) 
                                || (readChar.dblChar >= 321 && readChar.dblChar <= 346))
                                
                                || (readChar.dblChar == '!'))

                            {
                                b = ReadVariable();
                            }
                            else
                            {
                                b = false;
                                ScannError(EN.e102);                //'undefined symbol
                            }
                            break;
                        }
                } //switch
                // Allows '<' only for the character directly after a member call.
                askParaList = false;
                if (!b)
                {
                    break;
                }
            }
            if (b)
            {
                PutChar(';');
            }
            return b;
        }   //ScannLoop

    } //Scanner class
}
