namespace AlraVio
{
    /// <summary>
    /// One named quantity of a MathClass, e.g. U of an electric circuit. An entry with an alias
    /// (omega for ω) stores and reads its value in the alias entry, so both names are the same
    /// quantity. Subclasses override GetNumber to derive a value that was not given.
    /// </summary>
    public class NamedNumber
    {
        public string name;
        public MathClass parent;
        public NamedNumber alias;

        private Number _Value;
        /// <summary>
        /// The given or derived value; null while it is unknown.
        /// </summary>
        public Number Value
        {
            get { return alias != null ? alias.Value : _Value; }
            set
            {
                if (alias != null) alias.Value = value;
                else _Value = value;
            }
        }

        /// <summary>
        /// True once the entry holds a value.
        /// </summary>
        public bool IsValid
        {
            get { return Value != null; }
        }

        /// <summary>
        /// The value as far as it is known; the base gives Value, overrides derive it first.
        /// </summary>
        public virtual Number GetNumber()
        {
            return Value;
        }
    }
}
