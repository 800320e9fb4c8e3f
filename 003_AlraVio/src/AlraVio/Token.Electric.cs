using System;
using System.Collections.Generic;

namespace AlraVio
{
    /// <summary>
    /// Electric functions and the functions whose meaning the program does not define. Those
    /// report e428 "Missing implementation" at the function name and leave the token Nil
    /// (NotAvailable): the function window only writes their argument count, and no text, comment
    /// or class in the program states what they compute or in which order they take their
    /// arguments. The RC curves are those of ElectroBasic (U(t) and I(t) with τ = R·C).
    /// </summary>
    public partial class Token
    {
        /// <summary>
        /// Electro(ask, ...): the electric circuit class ElectroBasic (U, I, R, P, ...), read by
        /// GetMfParms.
        /// </summary>
        public bool Electro(List<Number> temp)
        {
            return new ClassElectric.ElectroBasic().Execute(this, temp);
        }

        public bool ElectroLC(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool ElectroAC(List<Number> temp)
        {
            return NotAvailable();
        }

        /// <summary>
        /// RCTime(R, C): the time constant τ = R·C of an RC circuit.
        /// </summary>
        public bool RCTime(List<Number> temp)
        {
            if (!Args(temp, 2, 2)) return false;
            Mul(temp[0], temp[1]);
            return true;
        }

        /// <summary>
        /// RCLoad(U, R, C, t): the voltage of a capacitor charging through R, U·(1 − e^(−t/RC)).
        /// </summary>
        public bool RCLoad(List<Number> temp)
        {
            if (!Args(temp, 4, 4)) return false;
            Number x = RCDecay(temp);
            x.Sub(new Number(1), x);
            Mul(temp[0], x);
            return true;
        }

        /// <summary>
        /// RCUnload(U, R, C, t): the voltage of a capacitor discharging through R, U·e^(−t/RC).
        /// </summary>
        public bool RCUnload(List<Number> temp)
        {
            if (!Args(temp, 4, 4)) return false;
            Mul(temp[0], RCDecay(temp));
            return true;
        }

        /// <summary>
        /// e^(−t/RC) of the arguments (U, R, C, t).
        /// </summary>
        private static Number RCDecay(List<Number> temp)
        {
            Number x = new Number();
            x.Mul(temp[1], temp[2]);
            x.Slash(temp[3], x);
            x.Sub(new Number(), x);
            x.Exp(x);
            return x;
        }

        /// <summary>
        /// Capa(f, C): the reactance of a capacitor, 1/(2πfC).
        /// </summary>
        public bool Capa(List<Number> temp)
        {
            if (!Args(temp, 2, 2)) return false;
            Number x = new Number();
            x.Mul(temp[0], temp[1]);
            x.Mul(x, new Number(2.0 * Math.PI));
            Slash(new Number(1), x);
            return true;
        }

        /// <summary>
        /// Coil, Coilz and Coilf (kind 1, 0 and 2). Coil(f, L) is the reactance of a coil, 2πfL;
        /// what the z and f forms compute is stated nowhere in the program.
        /// </summary>
        public bool Coil(List<Number> temp, int kind)
        {
            if (kind != 1) return NotAvailable();
            if (!Args(temp, 2, 2)) return false;
            Mul(temp[0], temp[1]);
            Mul(this, new Number(2.0 * Math.PI));
            return true;
        }

        /// <summary>
        /// Lineres(ρ, l, A): the resistance of a line of resistivity ρ, length l and cross section
        /// A, ρ·l/A.
        /// </summary>
        public bool Lineres(List<Number> temp)
        {
            if (!Args(temp, 3, 3)) return false;
            Mul(temp[0], temp[1]);
            Slash(this, temp[2]);
            return true;
        }

        public bool Rectify1(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool Rectify2(List<Number> temp)
        {
            return NotAvailable();
        }

        /// <summary>
        /// Xcon(value, pipe, "command"): the client on pipe number pipe (default 0) gets value and
        /// command (default "") and its answer is the result. A term of an asynchronous task
        /// (MathBox.SyncExternTask) only sends in the first pass of Calculator.Execute; after
        /// WaitClients the second pass takes the answer. Any other term sends and waits.
        /// Pipes not started are e236, a pipe number out of range e235, no answer e236.
        /// </summary>
        public bool Extern(List<Number> temp)
        {
            if (!Args(temp, 1, 3)) return false;
            int nr = temp.Count > 1 ? (int)temp[1].val : 0;
            if (!MainWindow.PipesRunning)
            {
                ReportAt(EN.e236, temp[0]);
                return false;
            }
            if (nr < 0 || nr >= PipeTools.PipeCount)
            {
                ReportAt(EN.e235, temp[1]);
                return false;
            }
            bool task = box is MathBox && (box as MathBox).SyncExternTask;
            if (!task || PipeTools.BGTasks[nr] == null)
            {
                PipeTools.Send(nr, temp[0], temp.Count > 2 ? temp[2].text : "");
                if (task)
                {
                    // The first pass's result is not kept, so the argument stands in until the
                    // answer is there; the term's other operators then calculate as usual.
                    Read(temp[0]);
                    return true;
                }
                PipeTools.WaitClients();
            }
            if (PipeTools.Result[nr] == null)
            {
                ReportAt(EN.e236, temp[0]);
                return false;
            }
            Read(PipeTools.Result[nr]);
            return true;
        }

        public bool Func3D(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool RedTest(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool Color(List<Number> temp)
        {
            return NotAvailable();
        }

        public bool Length(List<Number> temp)
        {
            return NotAvailable();
        }
    }
}
