using System;

namespace Alravio
{
    /// <summary>
    /// Tells the parts that run beside a calculation that the user stopped it.
    /// </summary>
    public static class AlvaDexBasics
    {
        public static event EventHandler StopCalculation;

        public static void OnStopCalculation(object sender, EventArgs e)
        {
            StopCalculation?.Invoke(sender, e);
        }
    }
}
