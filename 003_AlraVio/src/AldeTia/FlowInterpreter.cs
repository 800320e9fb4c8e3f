/*
 * Turns the flow diagrams of every FlowBox into a flat token list, the box's XString, where each
 * token is one or more TChar entries closed by a ';' entry. ScannFlow clears each box's XString
 * and passes its panel's item list to ScanLoop, which visits the items in grid-row order and
 * dispatches on each item's Key to a handler. Handlers emit fixed keyword tokens (an 'ÿ' char
 * tagged with a SymbolIdent) and pass panel text to ReadText or ScanExpression, which split it
 * into number, hex, binary, octal, string, identifier and operator tokens. Function and While
 * handlers call ScanLoop again for their nested item lists, so body tokens land between their
 * header and End tokens. Errors go into the shared Error state, whose IsError flag ends
 * ScanExpression early.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlraVio;
using EvbeTra;
using TelvoVio;

namespace AldeTia
{
    public class FlowInterpreter
    {
        /// <summary>
        /// Shorthand for appending an untagged character, with SymbolIdent.Null.
        /// </summary>
        private static void AppendXString(FlowBox b, TextBox textBox, char ch, int sourcePos)
        {
            AppendXString(b, textBox, ch, sourcePos, SymbolIdent.Null);
        }

        /// <summary>
        /// Core appender for character input: each entry gets flags cfModul, its source column, the
        /// owning box and the TextBox it was read from; that TextBox is null for entries the
        /// handlers create themselves.
        /// </summary>
        private static void AppendXString(FlowBox b, TextBox textBox, char ch, int sourcePos, SymbolIdent si)
        {
            b.XString.Add(new TChar { baseChar = ch, col = sourcePos, symbol = si, flags = CharFlagSet.cfModul, programBox = b, FlowTextBox = textBox });
        }

        /// <summary>
        /// Appends a copy of a prebuilt TChar, taking dblChar, col and flags from it;
        /// ScanExpression uses it for a source ';', which is stored as dblChar XChar.Semicolon
        /// rather than as a baseChar ';' like the token terminators.
        /// </summary>
        private static void AppendXString(FlowBox b, TextBox textBox, TChar ch, int sourcePos)
        {
            b.XString.Add(new TChar { programBox = b, FlowTextBox = textBox, dblChar = ch.dblChar, col = ch.col, flags = ch.flags });
        }


        /// <summary>
        /// Tags every char of s with the same SymbolIdent and column; no terminator is added, so
        /// callers append the ';' themselves.
        /// </summary>
        private static void AppendXString(FlowBox b, TextBox textBox, string s, int sourcePos, SymbolIdent si)
        {
            foreach (char c in s)
            {
                AppendXString(b, textBox, c, sourcePos, si);
            }
        }

        /// <summary>
        /// Reads a run of letters, digits (char.IsLetterOrDigit, so non-ASCII letters count too)
        /// and '_' starting at idx, then closes it with ';', leaving idx on the first char after
        /// the run. Example "abc+1" from 0: 'a','b','c',';' and idx ends at 3. If text[idx] cannot
        /// start a run, only the ';' is emitted.
        /// </summary>
        public static void ReadText(FlowBox box, TextBox textBox, string text, ref int idx)
        {
            while (idx < text.Length && (char.IsLetterOrDigit(text[idx]) || text[idx] == '_'))
            {
                AppendXString(box, textBox, text[idx], idx++);
            }
            AppendXString(box, textBox, ';', idx);
        }



        /// <summary>
        /// The dot is accepted so that ReadDec can take a decimal point inside a number.
        /// </summary>
        public static bool IsDec(char ch)
        {
            return ch >= '0' && ch <= '9' || ch == '.';
        }



        /// <summary>
        /// Copies a decimal literal char by char and closes it with ';'. Example "3.14 " from 0:
        /// '3','.','1','4',';' with i left at 4 on the space.
        /// </summary>
        private static void ReadDec(FlowBox flowBox, TextBox textBox, string text, ref int i)
        {
            bool hasDot = false;
            try
            {
                while (i < text.Length && IsDec(text[i]))
                {
                    // Two dots end the number before the first of them; ScanExpression then turns
                    // the pair into a single '¼' token. Example "1..5": '1',';', then '¼',';',
                    // then '5',';'.
                    if ((text[i] == '.') && (i + 1 < text.Length) && (text[i + 1] == '.'))
                    {
                        break; //Two dots are delimiter in arguments
                    }
                    // A second dot within one number is reported at the position of that dot.
                    if ((text[i] == '.') && hasDot)
                    {
                        Error.SetErrorPos(i, flowBox, textBox);
                        RealTools.ArgError("Punkt ist hier nicht erlaubt", "Wrong dot position");
                    }
                    if ((text[i] == '.') && (!hasDot))
                    {
                        hasDot = true;
                    }

                    AppendXString(flowBox, textBox, text[i], i);
                    i++;
                }
                AppendXString(flowBox, textBox, ';', i);
                // A CX.Complex character right after the digits is consumed here as its own
                // Complex token, before ScanExpression's switch ever sees it.
                if (i < text.Length && text[i] == CX.Complex)   //#
                {
                    AppendXString(flowBox, textBox, 'ÿ', i, SymbolIdent.Complex);//# opr
                    AppendXString(flowBox, textBox, ';', i);
                    i++;
                }
            }
            catch (Exception e)
            {
                Error.SetErrorPos(i, flowBox, textBox);
                Error.SetErrorText(3035.ToString("# Read decimal: ") + e.Message);
            }
        }

        /// <summary>
        /// Entered with i on '$'. Hex digits are gathered into a long, and the value is then
        /// emitted as decimal text, with every char at the '$' column, followed by ';'. Example
        /// "$1F": 1, then 1*16+15 = 31, emitted as '3','1',';'.
        /// </summary>
        private static void ReadHex(FlowBox box, TextBox textBox, string text, ref int i)
        {
            long lx = 0;
            string s = "";
            int iSpos = i;
            i++;
            while (i < text.Length)
            {
                if (char.IsDigit(text[i]))
                {
                    // Subtracting 48, the code of '0', gives the digit value; for letters,
                    // subtracting 65 ('A') and adding 10 maps A..F to 10..15.
                    lx = lx * 0x10 + (byte)text[i] - 48;
                }
                else if (char.ToUpper(text[i]) >= 'A' && char.ToUpper(text[i]) <= 'F')
                {
                    lx = (lx * 0x10) + (byte)(char.ToUpper(text[i])) - 65 + 10;
                }
                else if (char.ToUpper(text[i]) == 'I')
                {
                    // In "$BIN…", the 'B' has made lx exactly 0xb, so the 'I' hands over to
                    // ReadBin with i on the 'I'. A prefix such as "$0BIN" also lands here, because
                    // the leading zeros leave lx at 0xb.
                    if (lx == 0xb)
                    {
                        ReadBin(box, textBox, text, ref i);
                        return;
                    }
                    else
                    {
                        Error.SetErrorPos(i, box, textBox);
                        RealTools.ArgError("Ungültiges Symbol in der Hexadezimal Zeichenkette", "Invalid symbol in hexadecimal string");
                    }
                }
                else if (char.ToUpper(text[i]) == 'O')
                {
                    // In "$OCT…", the 'O' comes while lx is still 0, so control passes to
                    // ReadOctal with i on the 'O'.
                    if (lx == 0)
                    {
                        ReadOctal(box, textBox, text, ref i);
                        return;
                    }
                    else
                    {
                        Error.SetErrorPos(i, box, textBox);
                        RealTools.ArgError("Ungültiges Symbol in der Hexadezimal Zeichenkette", "Invalid symbol in hexadecimal string");
                    }
                }
                else if (char.IsLetter(text[i]))
                {
                    Error.SetErrorPos(i, box, textBox);
                    RealTools.ArgError("Ungültiges Symbol in der Hexadezimal Zeichenkette", "Invalid symbol in hexadecimal string");
                }
                else
                {
                    break;
                }
                i++;
            }

            s = lx.ToString();
            for (int k = 0; k < s.Length; k++) { AppendXString(box, textBox, s[k], iSpos); }
            AppendXString(box, textBox, ';', i);
        }

        /// <summary>
        /// Entered with i on the 'I' of "$BIN". It requires an 'N' next, then shifts in 0/1 digits.
        /// Example "$BIN101": 1, then binary 10 = 2, then binary 101 = 5, emitted as '5',';'. The
        /// emitted chars carry the column of the 'I', not of the '$'.
        /// </summary>
        private static void ReadBin(FlowBox box, TextBox textBox, string text, ref int i)
        {
            long lx = 0;
            int iSpos = i;
            string s = "";
            i++;
            if (i < text.Length && char.ToUpper(text[i]) == 'N')
            {
                i++;
                while (i < text.Length)
                {
                    if (text[i] == '0' || text[i] == '1')
                    {
                        lx = (lx << 1) + (byte)text[i] - 48;
                    }
                    else if (char.IsLetterOrDigit(text[i]))
                    {
                        Error.SetErrorPos(i, box, textBox);
                        RealTools.ArgError("Ungültiges Symbol in der binären Zeichenkette", "Invalid symbol in binary string");
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
                s = lx.ToString();
                for (int k = 0; k < s.Length; k++) { AppendXString(box, textBox, s[k], iSpos); }

                AppendXString(box, textBox, ';', i);
            }
            else
            {
                Error.SetErrorPos(i, box, textBox);
                RealTools.ArgError("Ungültiges Symbol in der binären Zeichenkette", "Invalid symbol in binary string");
            }
        }

        /// <summary>
        /// Entered with i on 'O'. Skipping two chars lands on the 'T' of "OCT", and the check looks
        /// back one char for the 'C'; text.Length &gt; i keeps that 'T' index in range. Example
        /// "$OCT17": 1, then 1*8+7 = 15, emitted as '1','5',';'.
        /// </summary>
        private static void ReadOctal(FlowBox box, TextBox textBox, string text, ref int i)
        {
            long lx = 0;
            string s = "";
            int iSpos = i;
            i += 2;
            if (text.Length > i && char.ToUpper(text[(i) - 1]) == 'C' && char.ToUpper(text[i]) == 'T')
            {
                i++;
                while (i < text.Length)
                {
                    if (text[i] >= '0' && text[i] <= '7')
                    {
                        lx = lx * 8 + (text[i] - 48);
                    }
                    else if (char.IsLetterOrDigit(text[i]))
                    {
                        Error.SetErrorPos(i, box, textBox);
                        RealTools.ArgError("Ungültiges Symbol in der oktalen Zeichenkette", "Invalid symbol in binary string");
                    }
                    else
                    {
                        break;
                    }
                    i++;
                }
                s = lx.ToString();
                for (int k = 0; k < s.Length; k++) { AppendXString(box, textBox, s[k], iSpos); }

                AppendXString(box, textBox, ';', i);
            }
            else
            {
                Error.SetErrorPos(i, box, textBox);
                RealTools.ArgError("Ungültiges Symbol in der oktalen Zeichenkette", "Invalid symbol in binary string");
            }
        }

        /// <summary>
        /// Entered on the opening quote. It emits '"' tagged String plus ';', then every content
        /// char tagged String, then a single ';', so the whole content forms one token. Example
        /// "\"ab\"": '"',';','a','b',';'. i ends one past the closing quote.
        /// </summary>
        private static void ReadString(FlowBox box, TextBox textBox, string text, ref int i)
        {
            AppendXString(box, textBox, '"', i, SymbolIdent.String);
            AppendXString(box, textBox, ';', i, SymbolIdent.String);
            i++;
            while (i < text.Length && text[i] != '"')
            {
                // A line feed inside the string is reported as a missing closing quote, at the
                // position of that line feed.
                if ((i >= text.Length) || (text[i] == '\n'))
                {
                    Error.SetErrorPos(i, box, textBox);
                    RealTools.ArgError("Abschliessendes >\"< erwartet", " closing >\"< expected ", "");
                }
                else
                {
                    AppendXString(box, textBox, text[i], i, SymbolIdent.String);
                }

                i++;
            }
            AppendXString(box, textBox, ';', i);
            i++;
        }

        /// <summary>
        /// Splits an expression into tokens appended to box.XString. It dispatches on the current
        /// char, and each branch or reader advances i itself. Returns false once Error.IsError is
        /// set after a token, and true otherwise, including for empty text.
        /// </summary>
        public static bool ScanExpression(FlowBox box, TextBox textBox, string text)
        {
            int i;
            bool flag = true;
            for (i = 0; i < text.Length;)
            {
                // A digit starts a decimal literal. ASCII letters (via ToUpper) or '_' start an
                // identifier, which ReadText then extends with any letter or digit.
                if (text[i] >= '0' && text[i] <= '9')
                {
                    ReadDec(box, textBox, text, ref i);
                }
                else if (char.ToUpper(text[i]) >= 'A' && char.ToUpper(text[i]) <= 'Z' || text[i] == '_')
                {
                    ReadText(box, textBox, text, ref i);
                }
                else
                {
                    switch (text[i])
                    {
                        // Single-char operators are copied unchanged, each followed by its own
                        // terminator.
                        case '&':
                        case '\'':
                        case '(':
                        case ')':
                        case '*':
                        case '+':
                        case '-':
                        case '[':
                        case ']':
                        case '^':
                        case '|':
                            {
                                AppendXString(box, textBox, text[i], i);
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        case '$':
                            {
                                ReadHex(box, textBox, text, ref i);
                                break;
                            }
                        case '"':
                            {
                                ReadString(box, textBox, text, ref i);
                                break;
                            }
                        case ',':
                            {
                                AppendXString(box, textBox, text[i], i);
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        // A source ';' is stored through dblChar, with no baseChar, and then
                        // terminated like any other token.
                        case ';':
                            {
                                TChar ch = new TChar { dblChar = XChar.Semicolon };
                                AppendXString(box, textBox, ch, i);
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        // A lone '#' becomes the same NotEqual token that "<>" produces.
                        case '#':
                            {
                                AppendXString(box, textBox, 'ÿ', i, SymbolIdent.NotEqual);
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        case '/':
                            {
                                AppendXString(box, textBox, text[i], i);
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        case '=':
                            {
                                // "==" consumes both chars as one Equal token. A single '=' stays
                                // a plain, untagged '=' char, unlike the Assign-tagged '=' that
                                // the handlers emit.
                                if (text.Length > i + 1 && text[i + 1] == '=')
                                {
                                    AppendXString(box, textBox, 'ÿ', i, SymbolIdent.Equal);
                                    i++;
                                }
                                else
                                {
                                    AppendXString(box, textBox, text[i], i);
                                }
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        case '<':
                            {
                                // Example "a<>b": 'a',';', then NotEqual,';', then 'b',';'. A '<'
                                // on its own becomes a tagged Less token, not a raw '<'.
                                if (text.Length > i + 1 && text[i + 1] == '=')
                                {
                                    AppendXString(box, textBox, 'ÿ', i, SymbolIdent.LessEqual);
                                    i++;
                                }
                                else if (text.Length > i + 1 && text[i + 1] == '>')
                                {
                                    AppendXString(box, textBox, 'ÿ', i, SymbolIdent.NotEqual);
                                    i++;
                                }
                                else
                                {
                                    AppendXString(box, textBox, 'ÿ', i, SymbolIdent.Less);
                                }
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        case '>':
                            {
                                if (text.Length > i + 1 && text[i + 1] == '=')
                                {
                                    AppendXString(box, textBox, 'ÿ', i, SymbolIdent.GreaterEqual);
                                    i++;
                                }
                                else
                                {
                                    AppendXString(box, textBox, 'ÿ', i, SymbolIdent.Greater);
                                }
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        case '.':
                            {
                                // ".." becomes one '¼' char, while a lone '.' is kept as '.'.
                                if ((i + 1 < text.Length) && text[i + 1] == '.')
                                {
                                    AppendXString(box, textBox, '¼', i);
                                    i++;
                                }
                                else
                                {
                                    AppendXString(box, textBox, '.', i);
                                }
                                AppendXString(box, textBox, ';', i);
                                i++;
                                break;
                            }
                        // Only '\0', '\r', space and tab are skipped; a line feed is not listed,
                        // so it reaches the default branch.
                        case '\0':
                        case '\r':
                        case ' ':
                            {
                                i++;
                                break;
                            }
                        case '\t':
                            {
                                i++;
                                break;
                            }

                        // Any other character is reported at its own position.
                        default:
                            {
                                Error.SetErrorPos(i, box, textBox);
                                RealTools.ArgError("Unbekante Bezeichnung oder Symbol gefunden", "Unknow identifier or symbol");
                                break;
                            }
                    }
                }

                // Error.IsError is shared state read after every token, so a flag already set
                // before this call stops the scan after its first token.
                if (Error.IsError)
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        public static void WriteExpression(FlowBox b, string s, int sourcePos)
        {
        }
        /// <summary>
        /// A line-break token with no source TextBox and column 0.
        /// </summary>
        private static void NewLine(FlowBox b)
        {
            AppendXString(b, null, '\n', 0, SymbolIdent.Null);
            AppendXString(b, null, ';', 0);
        }


        /// <summary>
        /// Emits the Program keyword, then the module name with each char tagged Name, then a line
        /// break. The TextBox comes from the viewer's module-name row.
        /// </summary>
        private static void ProgramHandler(FlowBox b)
        {
            TextBox textBox = b.Viewer.FlowModuleName.IdTextBox;
            AppendXString(b, textBox, 'ÿ', 0, SymbolIdent.Program);
            AppendXString(b, textBox, ';', 0);
            AppendXString(b, textBox, b.ModulName, 0, SymbolIdent.Name);
            AppendXString(b, textBox, ';', 0);
            NewLine(b);
        }

        /// <summary>
        /// Token order: Function, name, '(' argument tokens ')', the nested body, End, line break.
        /// </summary>
        private static void FunctionHandler(FlowBox b, FlowFunction panel)
        {
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.Function);
            AppendXString(b, null, ';', 0);
            int i = 0;
            // Reading from 0 takes only the leading identifier run of FunctionName.
            ReadText(b, panel.HeaderPanel.IdTextBox, panel.FunctionName, ref i);
            AppendXString(b, null, '(', 0, SymbolIdent.BracketL);
            AppendXString(b, null, ';', 0);
            i = 0;
            ScanExpression(b, panel.HeaderPanel.ArgsTextBox, panel.Args);
            AppendXString(b, null, ')', 0, SymbolIdent.BracketR);
            AppendXString(b, null, ';', 0);
            List<FlowItem> l = panel.FlowList;
            // The nested list is scanned in place, so its tokens fall between the ')' and End
            // tokens.
            ScanLoop(b, l);
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.End);
            AppendXString(b, null, ';', 0);
            NewLine(b);
        }

        /// <summary>
        /// Token order: While, the header identifier, the header expression, Do, line break, body,
        /// End, line break.
        /// </summary>
        private static void WhileHandler(FlowBox b, FlowWhile panel)
        {
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.While);
            AppendXString(b, null, ';', 0);
            int i = 0;
            ReadText(b, panel.Args.IdTextBox, panel.HeaderIdText, ref i);
            ScanExpression(b, panel.Args.ArgsTextBox, panel.HeaderArgsText);
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.Do);
            AppendXString(b, null, ';', 0);
            NewLine(b);
            List<FlowItem> l = panel.FlowList;
            ScanLoop(b, l);
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.End);
            AppendXString(b, null, ';', 0);
            NewLine(b);
        }

        /// <summary>
        /// Assign is emitted before the expression. Example IdText "1": Result,';', '=',';',
        /// '1',';', then the line break.
        /// </summary>
        private static void ResultHandler(FlowBox b, FlowResult panel)
        {
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.Result);
            AppendXString(b, null, ';', 0);
            AppendXString(b, null, '=', 0, SymbolIdent.Assign);
            AppendXString(b, null, ';', 0);
            ScanExpression(b, panel.IdTextBox, panel.IdText);
            NewLine(b);
        }

        /// <summary>
        /// Token order: Let, target expression, Assign, value expression, line break.
        /// </summary>
        private static void LetHandler(FlowBox b, FlowLet panel)
        {
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.Let);
            AppendXString(b, null, ';', 0);
            ScanExpression(b, panel.IdTextBox, panel.IdText);
            AppendXString(b, null, '=', 0, SymbolIdent.Assign);
            AppendXString(b, null, ';', 0);
            ScanExpression(b, panel.ArgsTextBox, panel.ArgsText);
            NewLine(b);
        }

        private static void NextHandler(FlowBox b, FlowNext panel)
        {
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.Next);
            AppendXString(b, null, ';', 0);
            ScanExpression(b, panel.IdTextBox, panel.IdText);
            // The '=' and the value are added only when ArgsText is non-empty; otherwise only Next
            // and the target are emitted.
            if (panel.ArgsText != "")
            {
                AppendXString(b, null, '=', 0, SymbolIdent.Assign);
                AppendXString(b, null, ';', 0);
                ScanExpression(b, panel.ArgsTextBox, panel.ArgsText);
            }
            NewLine(b);
        }

        /// <summary>
        /// Same token layout as Let, headed by Define instead.
        /// </summary>
        private static void DefineHandler(FlowBox b, FlowDefine panel)
        {
            AppendXString(b, null, 'ÿ', 0, SymbolIdent.Define);
            AppendXString(b, null, ';', 0);
            ScanExpression(b, panel.IdTextBox, panel.IdText);
            AppendXString(b, null, '=', 0, SymbolIdent.Assign);
            AppendXString(b, null, ';', 0);
            ScanExpression(b, panel.ArgsTextBox, panel.ArgsText);
            NewLine(b);
        }


        /// <summary>
        /// Visits items by grid row: j walks rows 0 to Count-1, and the inner loop finds the items
        /// placed in row j. Example: rows [2,0,1] are visited as items 1, 2, 0. Only items whose
        /// row is below list.Count are reached, and items sharing a row come in list order. Keys
        /// with no case, such as "Space", "Space4" or "FunctionHeader", add no tokens.
        /// </summary>
        public static bool ScanLoop(FlowBox b, List<FlowItem> list)
        {
            for (int j = 0; j < list.Count; j++)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (Grid.GetRow(list[i].Panel) == j)
                    {
                        FlowItem fi = list[i];
                        {
                            switch (fi.Key)
                            {
                                case "Program":
                                    {
                                        ProgramHandler(b);
                                        break;
                                    }

                                case "Function":
                                    {
                                        FunctionHandler(b, fi.Panel as FlowFunction);
                                        break;
                                    }

                                case "While":
                                    {
                                        WhileHandler(b, fi.Panel as FlowWhile);
                                        break;
                                    }

                                case "Result":
                                    {
                                        ResultHandler(b, fi.Panel as FlowResult);
                                        break;
                                    }

                                case "Let":
                                    {
                                        LetHandler(b, fi.Panel as FlowLet);
                                        break;
                                    }

                                case "Next":
                                    {
                                        NextHandler(b, fi.Panel as FlowNext);
                                        break;
                                    }

                                case "Define":
                                    {
                                        DefineHandler(b, fi.Panel as FlowDefine);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Walks the global Box list and scans every FlowBox, stopping after the first box for
        /// which ScanLoop returns false.
        /// </summary>
        public static bool ScannFlow()
        {
            bool ok = true;
            for (Box box = Box.BoxList; (box != null) && ok; box = box.next)
            {
                if (box is FlowBox)
                {
                    FlowBox b = box as FlowBox;
                    // A fresh list is needed here, because the appenders only ever add to XString.
                    b.XString = new List<TChar>();
                    // Ties any error raised during this scan to this box and its SpaceName.
                    Error.SetErrorPage(box, b.SpaceName);
                    ok = FlowInterpreter.ScanLoop(box as FlowBox, (b.Viewer.Content as FlowPanel).FlowList);
                }
            }
            return ok;
        }
    }


}
