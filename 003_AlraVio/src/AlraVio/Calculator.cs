/*
 * Evaluates the grid's terms for one calculation run. Execute first copies the current slider and
 * microphone values into their tokens, then walks the term list after the first term three times.
 * A first pass evaluates the terms whose MathBox is marked SyncExternTask; PipeTools.WaitClients
 * then blocks until no pipe client task is still waiting, and a second pass evaluates those terms
 * again from a raw state and stores their values. A last pass evaluates every term not flagged for
 * distance calculation whose typeFlag is still 0 or Nil. An exception records an error text and
 * ends Execute; a false result stops the remaining loops.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TelvoVio;
using EvbeTra;

namespace Alravio 
{
    /// <summary>
    /// this class contains all mehods to process the whole grid-term
    /// internal it calles the processelements of the math-lib
    /// </summary>
    public class Calculator : ProCalc
    {
        #region slider
        /// <summary>
        /// Walks the linked box list and, for each slider that names a reference, looks the name up
        /// in the grid and copies the value, one element or a selected range, into the slider's
        /// token. A name that cannot be found sets a slider error and ends the walk, and the false
        /// result keeps Execute from evaluating any term.
        /// </summary>
        private bool SetSliderValues()
        {
            Box box = Box.BoxList;
            TChar[] name = new TChar[32];
            Token tk;
            int index;
            double sStart, sEnd;
            bool res = true;

            while (box != null && res)
            {
                if (BoxType.Slider == box.boxType && (box as WpfSliderBox).referenceName != null)
                {
                    tk = new Token();
                    tk.name = ListTools.XToStr((box as WpfSliderBox).referenceName);
                    tk.box = box;
                    res = FindIdentifier(null, ListTools.gridList, ref tk, false);
                    if (res)
                    {
                        if ((tk.typeFlag & NumTypeFlagSet.Indexable) != 0)
                        {
                            // Positions beyond the list end are clamped to this last index.
                            // Example: with 10 elements and a slider position of 14, element 9 is
                            // read.
                            index = (int)(tk.list.Count - 1);

                            if (!(box as WpfSliderBox).RedSlider.select)
                            {
                                (box as WpfSliderBox).token.Read(tk.list[(int)Math.Min((box as WpfSliderBox).RedSlider.aPos, index)]);
                            }
                            else
                            {
                                // Example: 10 elements and a selection from 3 to 12: sEnd becomes
                                // 9, so a 7-element list is made and elements 3 to 9 land at
                                // positions 0 to 6.
                                sStart = Math.Min((box as WpfSliderBox).RedSlider.selStart, index);
                                sEnd = Math.Min((box as WpfSliderBox).RedSlider.selEnd, index);
                                (box as WpfSliderBox).token.CreateList((long)(sEnd - sStart + 1));
                                for (int i = (int)sStart; i <= (int)sEnd; i++)
                                {
                                    (box as WpfSliderBox).token.list[i - (int)sStart].Read(tk.list[i]);
                                }
                            }
                            (box as WpfSliderBox).ResizeTrackRange(tk);
                        }
                        else
                        {
                            (box as WpfSliderBox).token.Read(tk);
                        }
                    }
                    else
                    {
                        Error.SetSliderError((box as WpfSliderBox).sliderName);
                    }
                    tk = null;
                }
                box = box.next;
            }
            return res;
        }
        #endregion slider
        #region microphone
        /// <summary>
        /// Copies each microphone box's current number into its token; boxes without a token are
        /// skipped.
        /// </summary>
        private void SetMicrophoneValue()
        {
            Box box = Box.BoxList;
            while (box != null)
            {
                if (BoxType.Microphone == box.boxType)
                {
                    if ((box as MicrophoneBox).token != null)
                    {
                        (box as MicrophoneBox).token.Read((box as MicrophoneBox).number);
                    }
                }
                box = box.next;
            }

        }
        #endregion microphone

        /// <summary>
        /// from now all combinations of nested pipes(calulations and/or graphes) are allowed
		/// </summary>
        bool TestParallelPipes(Token tk)
        {
			Token tAct = tk.subList;

			return false;
        }

        public void Execute()
        {
            Token tk, rt;
            bool res = true;
            // Every pass runs on the thread that calls Execute, at lowest priority.
            System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Lowest;
            NumberTools.newDimension = false;
            try
            {
                res = SetSliderValues();
                SetMicrophoneValue();

                tk = ListTools.gridList.GetFirstTerm().next;

				// Clears stored client answers and tasks before the first pass, so answers from an
				// earlier run are not reused; between the passes they are left as collected.
				PipeTools.ClearClientResults();
                while (tk != null && res)
                {
                    if (tk.box is MathBox && (tk.box as MathBox).SyncExternTask)
                    {
						// test kind of pipe(section : 'c = pipe(init, pipe(calcPipe(cText), cres))')
						if(TestParallelPipes(tk))
						{
							Error.UseErrorTextPos("Pipe in Pipe expects synchronized communication");
							return;
						}

                        // Marks the term as a parallel task; only terms with typeFlag 0 are
                        // evaluated, and the value rt computed in this pass is not stored in the
                        // term.
                        tk.flags |= TokenFlagSet.ParallelTask;
                        if (tk.typeFlag == 0)
                        {
                            rt = new Token();
                            if ((tk.flags & TokenFlagSet.NewDim) != 0)
                                NumberTools.newDimension = true;
                            if (tk.subList != null)
                            {
                                try
                                {
                                    res = Calc(ListTools.gridList, tk.subList, ref rt, false);
                                }
                                catch (Exception ex)
                                {
                                    // 3038.ToString("#: ") yields "3038: ", placed before the
                                    // exception text; returning skips the wait and both later
                                    // passes.
                                    Error.UseErrorTextPos("Runtime error : " + 3038.ToString("#: ") + ex.Message);
                                    return;
                                }
                            }
                        }
                    }
                    tk = tk.next;
                }

				// Blocks until no pipe task still has its WaitForAnswer flag set.
				PipeTools.WaitClients();
                
				tk = ListTools.gridList.GetFirstTerm().next;
                while (tk != null && res)
                {
                    if (tk.box is MathBox && (tk.box as MathBox).SyncExternTask)
                    {
                        tk.flags |= TokenFlagSet.ParallelTask;
                        if (tk.typeFlag == 0)
                        {
                            rt = new Token();
                            if ((tk.flags & TokenFlagSet.NewDim) != 0)
                                NumberTools.newDimension = true;
                            if (tk.subList != null)
                            {
                                try
                                {
									// Sets every token in the sub list back to csRaw before this
									// second evaluation, so the state left by the first pass is
									// not kept.
									for (Token t = tk.subList; t != null; t = t.next)
									{
										t.done = CalcState.csRaw;
									}
									res = Calc(ListTools.gridList, tk.subList, ref rt, false);
                                }
                                catch (Exception ex)
                                {
                                    Error.UseErrorTextPos("Runtime error : " + 3038.ToString("#: ") + ex.Message);
                                    return;
                                }
                            }

                            // Stores the result in the term and ends the new-dimension mode that a
                            // NewDim flag switched on for this evaluation.
                            tk.Read(rt);
                            NumberTools.newDimension = false;
                        }
                    }
                    tk = tk.next;
                }

                tk = ListTools.gridList.GetFirstTerm().next;
                while (tk != null && res)
                {
                    // Terms flagged for distance calculation are left out of this last pass.
                    if ((TokenFlagSet.DistanceCalc & tk.flags) == 0)
                    {
                        // A definition no formula has used yet is still Nil.
                        if (tk.typeFlag == 0 || tk.typeFlag == NumTypeFlagSet.Nil)
                        {
                            rt = new Token();
                            if ((tk.flags & TokenFlagSet.NewDim) != 0)
                                NumberTools.newDimension = true;
                            if (tk.subList != null)
                            {
                                try
                                {
                                    res = Calc(ListTools.gridList, tk.subList, ref rt, false);
                                }
                                catch (Exception ex)
                                {
                                    Error.UseErrorTextPos(ex.Message);
                                    return;
                                }
                            }

                            tk.Read(rt);
                            NumberTools.newDimension = false;
                        }
                    }
                    tk = tk.next;
                }
            }
            catch (Exception ex)
            {
                // 3027.ToString("#:") yields "3027:", put directly before the exception text.
                Error.UseErrorTextPos(3027.ToString("#:") + ex.Message);
                return;
            }
            rt = null;
        }

    }
}
