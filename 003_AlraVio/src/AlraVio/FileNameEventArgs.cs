using System;

namespace AlraVio
{
    /// <summary>
    /// ファイル名が変更された際のイベント引数
    /// </summary>
    public class FileNameEventArgs : EventArgs
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string Name;

    }
}
