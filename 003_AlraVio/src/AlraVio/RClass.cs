namespace Alravio
{
    /// <summary>
    /// A user class known by name; FindIdentifier looks a name up in ProCalc.classList.
    /// </summary>
    public class RClass
    {
        public string name;
    }
}
