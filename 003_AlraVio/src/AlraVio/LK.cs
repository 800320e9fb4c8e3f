namespace Alravio
{
    /// <summary>
    /// The licence check the start page runs first. No licence passes it: Check always reports
    /// 1 (no licence) and no licensee, so CheckValidation keeps the free edition and the start
    /// page goes on to the licence key and trial checks.
    /// </summary>
    public static class LK
    {
        /// <summary>
        /// The name the licence is registered for; empty, as no licence is found.
        /// </summary>
        public static string name = "";

        public static int Check(out string licensee)
        {
            licensee = name;
            return 1;
        }
    }
}
