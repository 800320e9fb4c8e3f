/*
 * Wraps a NamedPipeClient: its task progress messages are shown through MainWindow.StatusText, and
 * each incoming double is answered by writing back three times its value.
 */
using AlvaDexApi;
using System;
using System.ComponentModel;
using System.Windows;

namespace Alravio
{
    public class PipeClientTools
    {
        #region PipeClient

        public NamedPipeClient PipeClient { get; set; }

        public PipeClientTools()
        {

            this.PipeClient = new NamedPipeClient();

            this.PipeClient.Task.ProgressChanged += new ProgressChangedEventHandler(Task_ProgressChanged);

            this.PipeClient.AlvaDexTransfer += new NamedPipeClient.AlvaDexTransferEventHandler(PipeClient_AlvaDexMessage);

        }

        void Task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Overwrites the status rather than appending to it; UserState must be a string or
            // null, otherwise the cast throws.
            MainWindow.StatusText = (string)e.UserState + "\n";


        }

        void PipeClient_AlvaDexMessage(object sender, AlvaDexEventArgs e)
        {

            switch (e.DataType)
            {
                case AlvaDexDataType.Double:

                    // For example, 2.5 is answered with 7.5; other data types get no reply.
                    this.PipeClient.Write((double)e.Data * 3);

                    break;

            }

        }

        #endregion
    }   
}
