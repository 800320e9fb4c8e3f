using System;

namespace AlraVio
{
    /// <summary>
    /// 置値が変更された際のイベント引数
    /// </summary>
    public class BoxChangeValueEventArgs : EventArgs
    {
        /// <summary>
        /// 入力ボックスにフォーカスがあるかどうか
        /// </summary>
        public bool focused;

    }
}
