using System;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Numerics;
using System.Text;
using System.Threading;

namespace AlvaDexApi
{
    /// <summary>
    /// The client end of the first AlvaDex pipe ("AlvaDexPipe0", served by PipeTools in another
    /// instance of the program). Its background Task connects, reads the server's records (command
    /// string, type code, data, as PipeTools writes them) and raises AlvaDexTransfer for each one
    /// on the task's thread; the task reports its state as a string through ProgressChanged.
    /// CancelAsync on the Task stops it, also while it waits for a server or for data.
    /// </summary>
    public class NamedPipeClient
    {
        private const string PipeName = "AlvaDexPipe0";
        // How long a wait for the server or for data lasts before the task checks for a cancel.
        private const int PollMilliseconds = 250;

        private NamedPipeClientStream pipe;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public BackgroundWorker Task { get; set; }

        public event EventHandler<AlvaDexEventArgs> AlvaDexTransfer;

        /// <summary>
        /// Starts the task at once. Its progress reports reach the thread that created the client,
        /// so handlers attached right after construction see all of them.
        /// </summary>
        public NamedPipeClient()
        {
            Task = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            Task.DoWork += Task_DoWork;
            Task.RunWorkerAsync();
        }

        /// <summary>
        /// Sends a double back to the server as one record with an empty command, in the record
        /// layout of PipeTools. Only valid once the task is connected.
        /// </summary>
        public void Write(double d)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write("");
            bw.Write((int)AlvaDexDataType.ValueDouble);
            bw.Write(d);
            // One write, so a message-mode server gets the record as one message.
            pipe.Write(ms.ToArray(), 0, (int)ms.Length);
            pipe.Flush();
        }

        private void Task_DoWork(object sender, DoWorkEventArgs e)
        {
            using (pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                Task.ReportProgress(0, "Pipe client: waiting for " + PipeName);
                while (!pipe.IsConnected)
                {
                    if (Task.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    try
                    {
                        pipe.Connect(PollMilliseconds);
                    }
                    catch (TimeoutException)
                    {
                    }
                }
                Task.ReportProgress(0, "Pipe client: connected to " + PipeName);

                try
                {
                    while (true)
                    {
                        string command = ReadString();
                        AlvaDexDataType dataType = (AlvaDexDataType)ReadInt32();
                        object data = ReadData(dataType);
                        Task.ReportProgress(0, "Pipe client: " + command + " (" + dataType.ToString() + ")");
                        AlvaDexTransfer?.Invoke(this, new AlvaDexEventArgs() { DataType = dataType, Data = data });
                    }
                }
                catch (OperationCanceledException)
                {
                    e.Cancel = true;
                }
                catch (EndOfStreamException)
                {
                    Task.ReportProgress(0, "Pipe client: " + PipeName + " was closed by the server");
                }
            }
        }

        private object ReadData(AlvaDexDataType dataType)
        {
            switch (dataType)
            {
                case AlvaDexDataType.Ready:
                    return null;
                case AlvaDexDataType.ValueDouble:
                    return ReadDouble();
                case AlvaDexDataType.ValueDecimal:
                    return ReadDecimal();
                case AlvaDexDataType.ValueComplex:
                    return ReadComplex();
                case AlvaDexDataType.ValueString:
                    return ReadString();
                case AlvaDexDataType.VectorDouble:
                    return ReadVector(ReadDouble);
                case AlvaDexDataType.VectorDecimal:
                    return ReadVector(ReadDecimal);
                case AlvaDexDataType.VectorComplex:
                    return ReadVector(ReadComplex);
                case AlvaDexDataType.VectorString:
                    return ReadVector(ReadString);
                case AlvaDexDataType.MatrixDouble:
                    return ReadMatrix(ReadDouble);
                case AlvaDexDataType.MatrixDecimal:
                    return ReadMatrix(ReadDecimal);
                case AlvaDexDataType.MatrixComplex:
                    return ReadMatrix(ReadComplex);
                case AlvaDexDataType.MatrixString:
                    return ReadMatrix(ReadString);
                default:
                    // The data length of an unknown type is unknown, so the stream cannot be read on.
                    throw new InvalidDataException("Unknown record type " + ((int)dataType).ToString() + " on " + PipeName);
            }
        }

        /// <summary>
        /// An int32 length, then the elements.
        /// </summary>
        private T[] ReadVector<T>(Func<T> readElement)
        {
            T[] vector = new T[ReadInt32()];
            for (int i = 0; i < vector.Length; i++)
            {
                vector[i] = readElement();
            }
            return vector;
        }

        /// <summary>
        /// Rows and columns as int32, then the elements row by row.
        /// </summary>
        private T[,] ReadMatrix<T>(Func<T> readElement)
        {
            int rows = ReadInt32();
            int cols = ReadInt32();
            T[,] matrix = new T[rows, cols];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    matrix[r, c] = readElement();
                }
            }
            return matrix;
        }

        private int ReadInt32()
        {
            return Field(4).ReadInt32();
        }

        private double ReadDouble()
        {
            return Field(8).ReadDouble();
        }

        private decimal ReadDecimal()
        {
            return Field(16).ReadDecimal();
        }

        /// <summary>
        /// Two doubles, real part first.
        /// </summary>
        private Complex ReadComplex()
        {
            double real = ReadDouble();
            return new Complex(real, ReadDouble());
        }

        /// <summary>
        /// A BinaryWriter string: the byte length in 7-bit groups (low group first, high bit set
        /// while more follow), then the UTF-8 bytes.
        /// </summary>
        private string ReadString()
        {
            int length = 0;
            int shift = 0;
            byte b;
            do
            {
                b = ReadBytes(1)[0];
                length |= (b & 0x7F) << shift;
                shift += 7;
            }
            while ((b & 0x80) != 0);
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

        private BinaryReader Field(int byteCount)
        {
            return new BinaryReader(new MemoryStream(ReadBytes(byteCount)));
        }

        /// <summary>
        /// Reads exactly count bytes. Between waits of PollMilliseconds it checks for a cancel of
        /// the task, which aborts the pending read. The end of the stream before count bytes
        /// throws EndOfStreamException.
        /// </summary>
        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                var pending = pipe.ReadAsync(buffer, read, count - read, cancel.Token);
                while (!pending.Wait(PollMilliseconds))
                {
                    if (Task.CancellationPending)
                    {
                        cancel.Cancel();
                        throw new OperationCanceledException();
                    }
                }
                if (pending.Result == 0)
                {
                    throw new EndOfStreamException();
                }
                read += pending.Result;
            }
            return buffer;
        }
    }
}
