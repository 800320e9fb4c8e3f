using System.Collections.Generic;

namespace AlraVio
{
    /// <summary>
    /// A calculator object made of named quantities (e.g. ClassElectric.ElectroBasic). A Number
    /// holds it as its mathClass; Display lists its names and values, and "obj.name" reads one.
    /// </summary>
    public class MathClass
    {
        public List<NamedNumber> names = new List<NamedNumber>();
        /// <summary>
        /// The quantity a call asks for; null when the call asks for the whole object. Token's
        /// GetMfParms sets it while reading the arguments.
        /// </summary>
        public NamedNumber ask;

        /// <summary>
        /// Adds nn to names under the given name, with this object as its parent.
        /// </summary>
        public void AddName(NamedNumber nn, string name)
        {
            nn.name = name;
            nn.parent = this;
            names.Add(nn);
        }

        /// <summary>
        /// The value of the asked quantity, derived from the given ones; null when nothing is asked
        /// or it cannot be derived.
        /// </summary>
        public Number Result()
        {
            if (ask == null) return null;
            return ask.GetNumber();
        }
    }
}
