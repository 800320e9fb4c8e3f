/*
 * Runs one calculation of the grid and then puts the window back for editing. Calculate sets up a
 * fresh Calculator and a BackgroundWorker in NumberTools.bgWorker, but calls the work and
 * completion handlers itself, one after the other, on the calling thread. The completion step
 * shows results through OnTerm unless a cancel is pending, then drops the engine and the worker
 * and clears the busy flag. UserBreak lets the calculation loops poll for a pending cancel.
 * OnTermReset resets status text, work state and mode flags whether or not the run failed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using EvbeTra;

namespace Alravio 
{
    /// <summary>
    /// CalcTools implements some Functions
    /// </summary>
    public static class CalcTools
    {
        public static void Calculate()
        {
            Global.userBreak = false;
            Global.mathEngine = new Calculator();
            NumberTools.bgWorker = new BackgroundWorker();
            NumberTools.bgWorker.Disposed += new System.EventHandler(BgWorker_Disposed);
            NumberTools.bgWorker.WorkerSupportsCancellation = true;
            NumberTools.bgWorker.WorkerReportsProgress = true;
            NumberTools.bgWorker.DoWork += new DoWorkEventHandler(bw_DoWork);
            NumberTools.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            MainWindow.Self.Cursor = Cursors.Wait;
            IsBGWorkerBussy = true;
            // The worker is not started; passing null works because neither handler reads its
            // arguments, so Execute runs to its end before the completion work begins.
            bw_DoWork(null, null);
            bw_RunWorkerCompleted(null, null);
        }

        /// <summary>
        /// True once the user has asked the calculation worker to stop: reports e115 (user break)
        /// and sets Number.IsUserBreak, so the loops of the calculation end.
        /// </summary>
        public static bool UserBreak()
        {
            // bgWorker is null once the completion step has cleared it, so outside a run this
            // returns false without touching Number or Error.
            if (NumberTools.bgWorker != null && NumberTools.bgWorker.CancellationPending)
            {
                Number.IsUserBreak = true;
                Error.UseErrorPos(EN.e115);
                return true;
            }
            return false;
        }

        static private bool _IsBGWorkerBussy = false;
        static public bool IsBGWorkerBussy
        {
            get { return _IsBGWorkerBussy; }
            set
            {
                _IsBGWorkerBussy = value;
                // Makes WPF query the CanExecute of its commands again, so their enabled state
                // follows the busy flag.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private static void BgWorker_Disposed(object sender, System.EventArgs e)
        {
        }

        private static void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // With a cancel pending, neither the results nor OnTermReset's resets run here; only
            // the cleanup below does.
            if (!NumberTools.bgWorker.CancellationPending)
                OnTerm();

            Global.mathEngine = null;
            NumberTools.bgWorker.Dispose();
            NumberTools.bgWorker = null;
            Global.mathEngine = null;
            MainWindow.Self.Cursor = null;
            IsBGWorkerBussy = false;
        }

        private static void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Exceptions from Execute are dropped here, so the completion step still runs and
                // resets the window.
                Global.mathEngine.Execute();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// this method starts the processing
        /// </summary>
        public static void xCalculate()
        {
            // Unlike Calculate, this sets no busy flag or cursor and does not call OnTerm, so it
            // shows no results.
            Global.userBreak = false;
            Global.mathEngine = new Calculator();
            Global.mathEngine.Execute();
            Global.mathEngine = null;
        }

        public static void OnTermReset()
        {
            Mode.undoDisabled = false;
            if (Error.IsError && !Mode.autoCalcActiv)
            {
                MainWindow.StatusText = Error.GetErrorMsg() + "\r";
                System.Console.Beep();
                Error.ShowErrorPosition();
            }
            else
            {
                if (!Mode.autoCalcActiv)
                {
                    // A message set during the run is kept; only an empty status becomes ready.
                    if (MainWindow.StatusText == "")
                        MainWindow.StatusText = "ready";
                }
                else
                {
                    MainWindow.StatusText = "";
                }
            }

            Global.actualWorkState = WorkState.wsEdit;
            Mode.undoDisabled = false;
            ListTools.gridList.FreeNeedless();

            Mode.autoCalcActiv = false;
            IsBGWorkerBussy = false;
            Global.window.StatusVisible = true;
            MainWindow.IsCalulatorBussy = false;
        }

        public static void OnTerm()
        {
            if (!Error.IsError)
            {
                DisplayTools.ShowResults();
                Mode.undoDisabled = false;
                Global.tempResultBoxes = true;
            }

            OnTermReset();
        }

    }
}
