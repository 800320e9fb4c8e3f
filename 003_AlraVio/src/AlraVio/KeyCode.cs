namespace Alravio
{
    /// <summary>
    /// One keyboard shortcut of MathKeyboard: the character, the virtual key code and the
    /// modifiers it needs. A struct, so the static fields are filled in place.
    /// </summary>
    public struct KeyCode
    {
        public byte ch;
        public byte keyCode;
        public bool shift;
        public bool control;
    }
}
