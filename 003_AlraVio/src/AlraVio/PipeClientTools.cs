/*
 * Wraps a named-pipe client. The constructor creates the client and hooks its events: progress
 * messages overwrite the main window's status text, and each incoming double is written back
 * tripled; all other data types are ignored.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AlvaDexApi;

namespace Alravio
{
  public class PipeClientTools
    {
        public NamedPipeClient PipeClient {get;set;}

        public PipeClientTools()
        {
            PipeClient = new NamedPipeClient();
            PipeClient.Task.ProgressChanged += new ProgressChangedEventHandler(Task_ProgressChanged);
            PipeClient.AlvaDexTransfer += PipeClient_AlvaDexMessage;
        }

        void Task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
             MainWindow.StatusText = (string)(e.UserState) + "\n";
        }

        void PipeClient_AlvaDexMessage(object sender, AlvaDexEventArgs e)
        {
            switch (e.DataType)
            {
                case AlvaDexDataType.Double:
                    // The payload is unboxed straight to double; for example, 2.5 arrives and 7.5
                    // is written back.
                    PipeClient.Write(((double)e.Data) * 3);
                    break;
                default:
                    break;
            }
        } 
    }
}
