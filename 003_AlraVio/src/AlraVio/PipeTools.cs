/*
 * Serves a set of named pipes through which the calculator sends values to external clients and
 * gets their answers. InitPorts creates one server per index and waits for connections
 * asynchronously, and ServersCallback marks a server connected. The Write overloads send a record
 * of command, type code and payload; Send starts a background task per server that writes an
 * argument and reads the client's answer into Result, keeping WaitForAnswer set meanwhile.
 * WaitClients polls those flags until all are clear, and ClearClientResults resets the answers
 * before a run. Per-server state lives in parallel static arrays indexed by server number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Numerics;
using System.Threading;
using System.Windows;
using AlvaDexApi;
using EvbeTra;
using TelvoVio;


namespace Alravio
{
	/// <summary>
	/// Carries the server number, argument and command to a pipe task, and the answer it read back.
	/// </summary>
	public class PipeServerEventArgs : EventArgs
	{
		public int ServerNr
		{
			get;
			set;
		}

		public Number Argument
		{
			get;
			set;
		}

		public Token Result
		{
			get;
			set;
		}

		public string Command
		{
			get;
			set;
		}
	}

	public class PipeTools
    {

        /// <summary>
        /// Filled by InitPorts; the arrays below stay null until then, which CancelAll, WaitClients
        /// and ClearClientResults check for.
        /// </summary>
        public static List<string> ServerNames = new List<string>();
        /// <summary>
        /// The count is kept in PipeMonitorBase, so the monitor and these arrays use the same
        /// number of servers.
        /// </summary>
        public static int PipeCount { get => PipeMonitorBase.PipeCount; set => PipeMonitorBase.PipeCount = value; }
        public static NamedPipeServerStream[] Servers { get; set; }
        public static IAsyncResult[] AsyncResult { get; set; }

		public static bool[] IsConnected { get; set; }
		public static bool[] WaitForAnswer { get; set; }
		public static BackgroundWorker[] BGTasks { get; set; }
		public static Token[] Result { get; set; }

		#region init/close
		/// <summary>
		/// For example, count 3 creates pipes "AlvaDexPipe0" to "AlvaDexPipe2". Each pipe allows
		/// one client instance and uses message mode with asynchronous I/O.
		/// </summary>
		public static void InitPorts(int count)
		{
			PipeCount = count;
			Servers = new NamedPipeServerStream[PipeCount];
			AsyncResult = new IAsyncResult[PipeCount];
			IsConnected = new bool[PipeCount];
			WaitForAnswer = new bool[PipeCount];
			BGTasks = new BackgroundWorker[PipeCount];
			Result = new Token[PipeCount];

			// The status array is sized with the others, so SetStatus can address every server
			// index.
			PipeMonitorBase.Status = new PipeStatus[PipeCount];
			ServerNames.Clear();
			for (int i = 0; i < PipeCount; i++)
			{
				ServerNames.Add("AlvaDexPipe" + i.ToString());
				IsConnected[i] = false;
				WaitForAnswer[i] = false;
				Servers[i] = new NamedPipeServerStream(ServerNames[i], PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
				// The server index is passed as state and comes back as AsyncState in
				// ServersCallback.
				AsyncResult[i] = Servers[i].BeginWaitForConnection(ServersCallback, i);
				PipeMonitorBase.SetStatus(i, PipeStatus.Waiting);
			}
		}

        public static void ClosePorts()
        {
            // Sends a Ready record to each server; that overload catches its own exceptions, so an
            // unconnected or broken pipe does not stop the loop.
            if (MainWindow.PipesRunning)
            {
                for(int i = 0; i < PipeCount; i++)
                {
                    Write(i, AlvaDexDataType.Ready, "Default");
                }
            }

        }

		/// <summary>
		/// Clearing the flags lets a WaitClients loop on another thread return without the
		/// remaining answers; running tasks are not stopped.
		/// </summary>
		public static void CancelAll()
		{
			if (WaitForAnswer != null)
			{
				for (int i = 0; i < PipeCount; i++)
				{
					WaitForAnswer[i] = false;
				}
			}
		}

		public static void Terminate()
        {
            ClosePorts();
			
			// An exception while disposing a server skips its status change and goes on with the
			// next.
			for (int i = 0; i < Servers.Length; i++)
            {
                try
                {
                    Servers[i].Dispose();
					PipeMonitorBase.SetStatus(i, PipeStatus.Down);
				}
                catch (Exception)
                {
                    continue;
                }
            }
        }
		#endregion init/close

		public static void WaitClients()
		{
			if (WaitForAnswer != null)
			{
				// Polls every 10 ms and returns only once all flags are clear, set so by each
				// task's finally block or by CancelAll.
				while (true)
				{
					bool Waiting = false;
					for (int i = 0; i < PipeCount; i++)
					{
						if (WaitForAnswer[i])
							Waiting = true;
					}

					if (!Waiting)
						break;

					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// reset result tokens and tasks, so that an asynchronous Xcon of this run sends anew
		/// </summary>
		public static void ClearClientResults()
        {
            // Result is null only before InitPorts; BGTasks is allocated with it at the same
            // length, so both are cleared together.
            if (Result != null)
            {
                for (int i = 0; i < PipeCount; i++)
                {
                    Result[i] = null;
                    BGTasks[i] = null;
                }
            }
        }

		/// <param name="data"></param>
		public static void ServersCallback(object data)
        {

            // When pipes are not running, the connection wait is left unfinished and the server
            // stays unconnected.
            if (!MainWindow.PipesRunning)
                return;
			
			IAsyncResult ar = data as IAsyncResult;
            // Only a readable server ends the wait and is marked connected.
            if (Servers[(int)ar.AsyncState].CanRead) 
			{
				Servers[(int)ar.AsyncState].EndWaitForConnection(ar);
                IsConnected[(int)ar.AsyncState] = true;
				PipeMonitorBase.SetStatus((int)ar.AsyncState, PipeStatus.Connected);
			}
		}

		#region write AlvaDex->pipe
		public static void Write(int serverNr, AlvaDexDataType data, string command)
        {
            // Only this overload catches exceptions; the others pass them on to the caller, such
            // as a pipe task.
            try
            {
                // Each field is written straight to the pipe, and WaitForPipeDrain then blocks
                // until the client has read all of it.
                BinaryWriter bw = new BinaryWriter(Servers[serverNr]);
                bw.Write(command);
                bw.Write((int)data);
                Servers[serverNr].WaitForPipeDrain();
            }
            catch (Exception)
            {

            }
        }
        public static void Write(int serverNr, double d, string command)
        {
            BinaryWriter bw = new BinaryWriter(Servers[serverNr]);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.ValueDouble);
            bw.Write(d);
            Servers[serverNr].WaitForPipeDrain();
        }

        public static void Write(int serverNr, decimal d, string command)
        {
            BinaryWriter bw = new BinaryWriter(Servers[serverNr]);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.ValueDecimal);
            bw.Write(d);
            Servers[serverNr].WaitForPipeDrain();
        }
        public static void Write(int serverNr, Complex d, string command)
        {
            BinaryWriter bw = new BinaryWriter(Servers[serverNr]);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.ValueComplex);
            bw.Write(d.Real);
            bw.Write(d.Imaginary);
            Servers[serverNr].WaitForPipeDrain();
        }
        public static void Write(int serverNr, string d, string command)
        {
            BinaryWriter bw = new BinaryWriter(Servers[serverNr]);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.ValueString);
            bw.Write(d);
            Servers[serverNr].WaitForPipeDrain();
        }
        public static void Write(int serverNr, double[] d, string command)
        {
            // The record is built in memory first and copied to the pipe in buffer-sized blocks
            // rather than per element. Example: command "x" and {1.5, 2.5} take 2 bytes for the
            // string, 4 for the type, 4 for the length and 16 for the values, 26 bytes in all.
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.VectorDouble);           // 3: Type
            bw.Write(d.Length);                             // 4: Laenge des Vektors
            foreach (double db in d)
            {
                bw.Write(db);
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }

        public static void Write(int serverNr, decimal[] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.VectorDecimal);           // 3: Type
            bw.Write(d.Length);                             // 4: Laenge des Vektors
            foreach (decimal db in d)
            {
                bw.Write(db);
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }
        /// <summary>
        /// Each complex element is written as its real part, then its imaginary part, 16 bytes per
        /// element.
        /// </summary>
        public static void Write(int serverNr, Complex[] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.VectorComplex);           // 3: Type
            bw.Write(d.Length);                             // 4: Laenge des Vektors
            foreach (Complex c in d)
            {
                bw.Write(c.Real);
                bw.Write(c.Imaginary);
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }
        public static void Write(int serverNr, string[] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.VectorString);           // 3: Type
            bw.Write(d.Length);                             // 4: Laenge des Vektors
            foreach (string db in d)
            {
                bw.Write(db);
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }

        /// <summary>
        /// After the type come the row and column counts, then the values row by row: for 2 by 3,
        /// d[0,0], d[0,1], d[0,2], d[1,0] and so on.
        /// </summary>
        public static void Write(int serverNr, double[,] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            int nRows = d.GetLength(0);
            int nCols = d.GetLength(1);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.MatrixDouble);           // 3: Type
            bw.Write(nRows);                                // 4.1+2 : Matrixdaten
            bw.Write(nCols);
            for (int r = 0; r < nRows; r++)
            {
                for (int c = 0; c < nCols; c++)
                {
                    bw.Write(d[r, c]);
                }
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }
        public static void Write(int serverNr, decimal[,] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            int nRows = d.GetLength(0);
            int nCols = d.GetLength(1);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.MatrixDecimal);           // 3: Type
            bw.Write(nRows);                              // 4.1+2 : Matrixdaten
            bw.Write(nCols);
            for (int r = 0; r < nRows; r++)
            {
                for (int c = 0; c < nCols; c++)
                {
                    bw.Write(d[r, c]);
                }
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }
        public static void Write(int serverNr, Complex[,] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            int nRows = d.GetLength(0);
            int nCols = d.GetLength(1);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.MatrixComplex);           // 3: Type
            bw.Write(nRows);                                // 4.1+2 : Matrixdaten
            bw.Write(nCols);
            for (int r = 0; r < nRows; r++)
            {
                for (int c = 0; c < nCols; c++)
                {
                    bw.Write(d[r, c].Real);
                    bw.Write(d[r, c].Imaginary);
                }
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }

        public static void Write(int serverNr, string[,] d, string command)
        {
            Stream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            int nRows = d.GetLength(0);
            int nCols = d.GetLength(1);
            bw.Write(command);
            bw.Write((int)AlvaDexDataType.MatrixString);           // 3: Type
            bw.Write(nRows);                                // 4.1+2 : Matrixdaten
            bw.Write(nCols);
            for (int r = 0; r < nRows; r++)
            {
                for (int c = 0; c < nCols; c++)
                {
                    bw.Write(d[r, c]);
                }
            }
            ms.Position = 0;
            ms.CopyTo(Servers[serverNr]);
            Servers[serverNr].WaitForPipeDrain();
        }
		#endregion write

		#region call AlvaDex->client->AlvaDex
		/// <summary>
		/// Xcon's call: the server's task writes the argument (as a double, the type the clients
		/// answer) and the command to the client and reads its answer into Result. WaitForAnswer
		/// stays set until the task ends, with or without an answer, so WaitClients returns then.
		/// </summary>
		public static void Send(int serverNr, Number argument, string command)
		{
			// Clears the old answer and sets the flag before the task starts, so a WaitClients
			// call right after sees this server as waiting.
			Result[serverNr] = null;
			WaitForAnswer[serverNr] = true;
			// A new BackgroundWorker is created for each call, and only its DoWork handler is
			// attached.
			BGTasks[serverNr] = new BackgroundWorker();
			BGTasks[serverNr].DoWork += BGTask_DoWork;
			BGTasks[serverNr].RunWorkerAsync(new PipeServerEventArgs() { ServerNr = serverNr, Argument = argument, Command = command });
		}

		/// <summary>
		/// An exception (client gone, pipes stopped) ends the task without an answer; the
		/// BackgroundWorker keeps it.
		/// </summary>
		private static void BGTask_DoWork(object sender, DoWorkEventArgs e)
		{
			PipeServerEventArgs args = e.Argument as PipeServerEventArgs;
			try
			{
				// The monitor status follows the steps: Send before writing, WaitResponse while
				// Read blocks on the client's answer, Read once the answer is stored.
				PipeMonitorBase.SetStatus(args.ServerNr, PipeStatus.Send);
				Write(args.ServerNr, args.Argument.val, args.Command);
				PipeMonitorBase.SetStatus(args.ServerNr, PipeStatus.WaitResponse);
				args.Result = Read(Servers[args.ServerNr]);
				// The answer is stored before the finally clears the flag, so WaitClients returns
				// only after Result holds it.
				Result[args.ServerNr] = args.Result;
				PipeMonitorBase.SetStatus(args.ServerNr, PipeStatus.Read);
			}
			finally
			{
				WaitForAnswer[args.ServerNr] = false;
			}
		}

		/// <summary>
		/// Reads one record in the layout Write sends (command, int32 type code, payload), as a
		/// client answers, into a token. The command is not used. Only single values become a
		/// token; any other type code throws InvalidDataException.
		/// </summary>
		private static Token Read(Stream stream)
		{
			// Not disposed, because disposing it would also close the pipe stream.
			BinaryReader br = new BinaryReader(stream);
			Token t = new Token();
			br.ReadString();
			AlvaDexDataType type = (AlvaDexDataType)br.ReadInt32();
			switch (type)
			{
				case AlvaDexDataType.ValueDouble: t.Read(br.ReadDouble()); break;
				case AlvaDexDataType.ValueDecimal: t.Read(br.ReadDecimal()); break;
				// C# evaluates arguments left to right, so the first double read is the real part,
				// as Write(Complex) sends it.
				case AlvaDexDataType.ValueComplex: t.Read(new Complex(br.ReadDouble(), br.ReadDouble())); break;
				case AlvaDexDataType.ValueString: t.Read(br.ReadString()); break;
				default: throw new InvalidDataException("Unknown answer type " + ((int)type).ToString());
			}
			return t;
		}
		#endregion call
	}
}
