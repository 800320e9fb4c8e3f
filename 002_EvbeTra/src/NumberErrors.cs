namespace EvbeTra
{
    /// <summary>
    /// The engine's way to report an error without naming a WPF type: each call raises an event,
    /// and MainWindow's handlers pass it on to Error, which records it and shows it. Without a
    /// handler (MainWindow not yet started) the error is not recorded.
    /// </summary>
    public static class NumberErrors
    {
        public delegate void ChangeErrorPositionEventHandler(object sender, ErrorEventArgs e);
        public delegate void SetErrorMessageEventHandler(object sender, ErrorEventArgs e);
        public delegate void UseErrorPositionEventHandler(ErrorEventArgs e);
        public delegate void UseErrorTextPositionEventHandler(ErrorEventArgs e);

        public static event ChangeErrorPositionEventHandler ChangeErrorPosition;
        public static event SetErrorMessageEventHandler SetErrorMessage;
        public static event UseErrorPositionEventHandler UseErrorPosition;
        public static event UseErrorTextPositionEventHandler UseErrorTextPosition;

        /// <summary>
        /// Reports error ern at the position set before; the handler calls Error.UseErrorPos.
        /// </summary>
        public static void UseErrorPos(EN ern)
        {
            UseErrorPosition?.Invoke(new ErrorEventArgs { errorNumber = ern });
        }

        /// <summary>
        /// Reports a free error text, e.g. an exception message; the handler calls
        /// Error.UseErrorTextPos.
        /// </summary>
        public static void UseErrorTextPos(string s)
        {
            UseErrorTextPosition?.Invoke(new ErrorEventArgs { Msg = s });
        }
    }
}
