/*
 * Sets up a table of electrical quantities in which any value left unknown is worked out from the
 * ones that are known. ElectroBasic.Execute registers one NamedNumber subclass per symbol and
 * caches each entry in a field so the formulas can reach their siblings. It then hands the
 * argument list to GetMfParms, and either returns the result for the requested name or attaches
 * itself to the calling token. Each subclass overrides GetNumber: when no value is held yet, it
 * tries a fixed list of formulas over sibling Value members, and the first branch whose inputs are
 * all non-null wins.
 */
using System;
using System.Collections.Generic;

namespace ClassElectric
{
    /// <summary>
    /// Container for the electrical symbol set; the names list and ask member it fills and reads
    /// come from MathClass.
    /// </summary>
    public class ElectroBasic : AlraVio.MathClass
    {
        /// <summary>
        /// Direct handles to the registered entries, filled by Execute through lookups in names;
        /// each stays null until Execute has run, so GetNumber overrides that dereference them need
        /// Execute to have completed first.
        /// </summary>
        public AlraVio.NamedNumber U = null;
        public AlraVio.NamedNumber I = null;
        public AlraVio.NamedNumber R = null;
        public AlraVio.NamedNumber P = null;
        public AlraVio.NamedNumber G = null;
        public AlraVio.NamedNumber Q = null;
        public AlraVio.NamedNumber t = null;
        public AlraVio.NamedNumber C = null;
        public AlraVio.NamedNumber W = null;
        public AlraVio.NamedNumber f = null;
        public AlraVio.NamedNumber omega = null;
        /// <summary>
        /// Second handle for each symbol that has both a Greek-letter name and an ASCII spelling;
        /// the un-suffixed field points at the Greek-named entry, which is the one the formulas
        /// read.
        /// </summary>
        public AlraVio.NamedNumber omega_ = null;
        public AlraVio.NamedNumber Z = null;
        public AlraVio.NamedNumber Tau = null;
        public AlraVio.NamedNumber Tau_ = null;
        public AlraVio.NamedNumber Ut = null;
        public AlraVio.NamedNumber It = null;
        public AlraVio.NamedNumber lamda = null;
        public AlraVio.NamedNumber lamda_ = null;
        public AlraVio.NamedNumber phi = null;
        public AlraVio.NamedNumber phi_ = null;
        public AlraVio.NamedNumber L = null;

        /// <summary>
        /// Builds the symbol table, binds the cached fields, then parses args; returns false only
        /// when GetMfParms rejects the arguments, and true otherwise.
        /// </summary>
        internal bool Execute(AlraVio.Token self, List<AlraVio.Number> args)
        {
            // The token starts as nil so that every path that does not explicitly read a result
            // into it leaves it nil.
            self.SetNil();

            // The order of registration does not affect the formulas, since every entry is later
            // fetched by name rather than by position.
            AddName(new NamedNumberElectric_U(), "U");
            AddName(new NamedNumberElectric_I(), "I");
            AddName(new NamedNumberElectric_R(), "R");
            AddName(new NamedNumberElectric_P(), "P");
            AddName(new NamedNumberElectric_G(), "G");
            AddName(new NamedNumberElectric_Q(), "Q");
            AddName(new NamedNumberElectric_t(), "t");
            AddName(new NamedNumberElectric_C(), "C");
            AddName(new NamedNumberElectric_W(), "W");
            AddName(new NamedNumberElectric_f(), "f");
            AddName(new NamedNumberElectric_Z(), "Z");
            AddName(new NamedNumberElectric_L(), "L");
            AddName(new NamedNumberElectric_Ut(), "Ut");
            AddName(new NamedNumberElectric_It(), "It");
            // Each two-spelling symbol gets two separate instances of the same subclass, one per
            // name, rather than one object listed twice.
            AddName(new NamedNumberElectric_Omega(), "ω");
            AddName(new NamedNumberElectric_Omega(), "omega");
            AddName(new NamedNumberElectric_Tau(), "Τ");
            AddName(new NamedNumberElectric_Tau(), "Tau");
            AddName(new NamedNumberElectric_lamda(), "λ");
            AddName(new NamedNumberElectric_lamda(), "lamda");
            AddName(new NamedNumberElectric_phi(), "ϕ");
            AddName(new NamedNumberElectric_phi(), "phi");

            // List.Find returns the first entry whose name matches, or null; each name is added
            // just above, so these lookups find the entries created in this call.
            U = names.Find(x => x.name.Equals("U"));
            I = names.Find(x => x.name.Equals("I"));
            R = names.Find(x => x.name.Equals("R"));
            P = names.Find(x => x.name.Equals("P"));
            G = names.Find(x => x.name.Equals("G"));
            Q = names.Find(x => x.name.Equals("Q"));
            t = names.Find(x => x.name.Equals("t"));
            C = names.Find(x => x.name.Equals("C"));
            W = names.Find(x => x.name.Equals("W"));
            f = names.Find(x => x.name.Equals("f"));
            Z = names.Find(x => x.name.Equals("Z"));
            L = names.Find(x => x.name.Equals("L"));
            Ut = names.Find(x => x.name.Equals("Ut"));
            It = names.Find(x => x.name.Equals("It"));
            omega = names.Find(x => x.name.Equals("ω"));
            omega_ = names.Find(x => x.name.Equals("omega"));
            // Links the ASCII-named entry to the Greek-named one; the formulas read only the field
            // that holds the Greek-named entry.
            omega_.alias = omega;
            Tau = names.Find(x => x.name.Equals("Τ"));
            Tau_ = names.Find(x => x.name.Equals("Tau"));
            Tau_.alias = Tau;
            lamda = names.Find(x => x.name.Equals("λ"));
            lamda_ = names.Find(x => x.name.Equals("lamda"));
            lamda_.alias = lamda;
            phi = names.Find(x => x.name.Equals("ϕ"));
            phi_ = names.Find(x => x.name.Equals("phi"));
            phi_.alias = phi;

            // GetMfParms receives names and ask by reference, so it can change both; the branch
            // taken below depends on whether ask is set after the call.
            if (self.GetMfParms(args, ref names, ref ask))
            {
                // A non-null ask means one particular name was requested: its computed result is
                // read into the token, and the token is set to nil when Result gives null.
                if (ask != null)
                {
                    if (Result() != null)
                        self.Read(Result());
                    else
                        self.SetNil();
                }
                else
                {
                    // With no specific request, the token keeps a reference to this whole table,
                    // so later code can go on using the entries.
                    self.mathClass = this;
                }
                // Both the ask and no-ask paths count as success.
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// U is derived from the first available pair, tried in this order: P and I, then R and I, then
    /// R and P, then C and Q, then C and W.
    /// </summary>
    public class NamedNumberElectric_U : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            // A value that is already held is returned through the base as it is, so a given or
            // earlier-derived U is never overwritten.
            if (Value != null)
                return base.GetNumber();

            // These read the siblings' Value members directly rather than calling their GetNumber,
            // and each becomes null when that sibling holds nothing.
            AlraVio.Number P = (parent as ElectroBasic).P.Value;
            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number R = (parent as ElectroBasic).R.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;
            AlraVio.Number Q = (parent as ElectroBasic).Q.Value;
            AlraVio.Number W = (parent as ElectroBasic).W.Value;
            
            if (I != null && P != null)
            {
                Value = new AlraVio.Number();
                Value.Slash(P, I);
            }
            else if (R != null && I != null)
            {
                Value = new AlraVio.Number();
                Value.Mul(R, I);
            }
            else if (R != null && P != null)
            {
                // R × P is computed into Value first and then replaced by its own square root; for
                // example, R = 25 and P = 100 give √2500 = 50.
                Value = new AlraVio.Number();
                Value.Mul(R, P);
                Value.Sqrt(Value);
            }
            else if (C != null && Q != null)
            {
                Value = new AlraVio.Number();
                Value.Slash(Q, C);
            }
            else if (C != null && W != null)
            {
                // Computes √(2W / C); for example, W = 2 and C = 1 give 2 × 2 = 4, then 4 / 1 = 4,
                // then √4 = 2.
                Value = new AlraVio.Number();
                Value.Mul(W, new AlraVio.Number(2));
                Value.Slash(Value, C);
                Value.Sqrt(Value);
            }

            // When no pair matched, Value is not assigned here, and the base method decides what
            // to return.
            return base.GetNumber();
        }
    }

    public class NamedNumberElectric_I : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (Value != null)
                return base.GetNumber();

            AlraVio.Number P = (parent as ElectroBasic).P.Value;
            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number R = (parent as ElectroBasic).R.Value;
            AlraVio.Number Q = (parent as ElectroBasic).Q.Value;
            AlraVio.Number t = (parent as ElectroBasic).t.Value;

            // Example: P = 100 and U = 50 give I = 100 / 50 = 2.
            if (U != null && P != null)
            {
                AlraVio.Number number = new AlraVio.Number(); 
                number.Slash(P, U); 
                Value = number;
            }
            else if (U != null && R != null)
            {
                AlraVio.Number number = new AlraVio.Number(); 
                number.Slash(U, R); 
                Value = number;
            }
            else if (P != null && R != null)
            {
                // Square root of P / R; for example, P = 100 and R = 25 give √4 = 2.
                AlraVio.Number number = new AlraVio.Number(); 
                number.Slash(P, R); 
                number.Sqrt(number); 
                Value = number;
            }
            else if (Q != null && t != null)
            {
                // Q / t, the last fallback, is reached only when no U-based or P-based pair is
                // complete.
                AlraVio.Number number = new AlraVio.Number(); 
                number.Slash(Q, t); 
                Value = number;
            }


            return base.GetNumber();
        }
    }

    /// <summary>
    /// R is derived from U and I, then P and I, then P and U, and finally from G alone.
    /// </summary>
    public class NamedNumberElectric_R : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (Value != null)
                return base.GetNumber();

            AlraVio.Number P = (parent as ElectroBasic).P.Value;
            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number G = (parent as ElectroBasic).G.Value;

            if (U != null && I != null)
            {
                AlraVio.Number number = new AlraVio.Number(); 
                number.Slash(U, I); 
                Value = number;
            }
            else if (P != null && I != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(I, I);
                number.Slash(P, number);
                Value = number;
            }
            else if (P != null && U != null)
            {
                // Squares U and then divides by P; for example, U = 50 and P = 100 give 2500 / 100
                // = 25.
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(U, U);
                number.Slash(number, P);
                Value = number;
            }
            else if (G != null)
            {
                // The reciprocal of G is used only when no pair above is complete; for example, G
                // = 0.04 gives R = 25.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);

                number.Slash(one, G);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    public class NamedNumberElectric_P : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (Value != null)
                return base.GetNumber();

            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number R = (parent as ElectroBasic).R.Value;

            if (I != null && U != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(U, I);
                Value = number;
            }
            else if (I != null && R != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(I, I);
                number.Mul(number, R);
                Value = number;
            }
            else if (U != null && R != null)
            {
                // U squared over R; for example, U = 50 and R = 25 give 2500 / 25 = 100.
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(U, U);
                number.Slash(number, R);
                Value = number;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// G is the reciprocal of R and has no other source; for example, R = 4 gives 1 / 4 = 0.25.
    /// </summary>
    public class NamedNumberElectric_G : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (Value != null)
                return base.GetNumber();

            AlraVio.Number R = (parent as ElectroBasic).R.Value;

            if (R != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                
                number.Slash(one, R);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// Q has a single source, the product I × t; for example, I = 2 and t = 3 give 6.
    /// </summary>
    public class NamedNumberElectric_Q : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (Value != null)
                return base.GetNumber();

            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number t = (parent as ElectroBasic).t.Value;

            if (I != null && t != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(I, t);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// t has a single source, Q / I; for example, Q = 6 and I = 2 give 3.
    /// </summary>
    public class NamedNumberElectric_t : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (Value != null)
                return base.GetNumber();

            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number Q = (parent as ElectroBasic).Q.Value;

            if (I != null && Q != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Slash(Q, I);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// C has the most alternatives here, tried in order: Q/U, then Z with omega, then Tau with R,
    /// then R, phi and omega, then U with W, then L with omega.
    /// </summary>
    public class NamedNumberElectric_C : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            // From this class on, the early exit tests IsValid instead of checking Value for null.
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number Q = (parent as ElectroBasic).Q.Value;
            AlraVio.Number Z = (parent as ElectroBasic).Z.Value;
            AlraVio.Number omega = (parent as ElectroBasic).omega.Value;
            AlraVio.Number R = (parent as ElectroBasic).R.Value;
            AlraVio.Number Tau = (parent as ElectroBasic).Tau.Value;
            AlraVio.Number phi = (parent as ElectroBasic).phi.Value;
            AlraVio.Number W = (parent as ElectroBasic).W.Value;
            AlraVio.Number L = (parent as ElectroBasic).L.Value;
                        
            // Example: Q = 6 and U = 2 give C = 6 / 2 = 3.
            if (U != null && Q != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Slash(Q, U);
                Value = number;
            }
            else if (omega != null && Z != null)
            {
                // Forms 1 / (Z × omega); for example, Z = 10 and omega = 100 give 1 / 1000 =
                // 0.001.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);

                number.Mul(Z, omega);
                number.Slash(one, number);
                Value = number;
            }
            else if (R != null && Tau != null)
            {
                // Tau / R; for example, Tau = 1 and R = 1000 give 0.001.
                AlraVio.Number number = new AlraVio.Number();
                number.Slash(Tau, R);
                Value = number;
            }
            else if (R != null && phi != null && omega != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);

                // Builds tan(phi) × R × omega in number and then inverts it; for example, phi with
                // tan = 1, R = 1 and omega = 1 give C = 1.
                number.Tan(phi);
                number.Mul(R, number);
                number.Mul(number, omega);
                number.Slash(one, number);
                Value = number;
            }
            else if (U != null && W != null)
            {
                // The 2 × W product is built in two, U squared is built in number, and then number
                // = 2W / U²; for example, W = 2 and U = 2 give 4 / 4 = 1.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number two = new AlraVio.Number(2);
                number.Mul(U, U);
                two.Mul(two, W);
                number.Slash(two, number);
                Value = number;
            }
            else if (L != null && omega != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                // Computes 1 / (omega² × L); for example, omega = 100 and L = 1 give 1 / 10000.
                number.Sqr(omega);
                number.Mul(number, L);
                number.Slash(one, number);
                Value = number;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// W has a single source, U squared times C, halved; it is the inverse of the U-from-C-and-W
    /// branch above.
    /// </summary>
    public class NamedNumberElectric_W : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;

            if (U != null && C != null)
            {
                // Example: U = 2 and C = 1 give 4 × 1 / 2 = 2, which the U formula maps back to 2.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number two = new AlraVio.Number(2);
                number.Mul(U, U);
                number.Mul(number, C);
                number.Slash(number, two);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// f is derived from omega alone, then from lamda alone, then from L and C together, in that
    /// order.
    /// </summary>
    public class NamedNumberElectric_f : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number omega = (parent as ElectroBasic).omega.Value;
            AlraVio.Number lamda = (parent as ElectroBasic).lamda.Value;
            AlraVio.Number L = (parent as ElectroBasic).L.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;

            if (omega != null)
            {
                // Divides omega by 2 × PI; for example, omega = 2π × 50 gives f = 50.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number pi = new AlraVio.Number(AlraVio.BigNumber.PI);
                AlraVio.Number two = new AlraVio.Number(2);
                number.Mul(two, pi);
                number.Slash(omega, number);
                Value = number;
            }
            else if (lamda != null)
            {
                // Divides BigNumber.c by lamda; the lamda class uses the same constant divided by
                // f, so the two entries invert each other.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number c = new AlraVio.Number(AlraVio.BigNumber.c);
                number.Slash(c, lamda);
                Value = number;
            }
            else if (L != null && C != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                AlraVio.Number two = new AlraVio.Number(2);
                // Computes 1 / (2 × PI × √(L × C)); here PI is passed to Mul as the BigNumber
                // itself rather than wrapped in a Number first.
                number.Mul(L, C);
                number.Sqrt(number);
                number.Mul(number, AlraVio.BigNumber.PI);
                number.Mul(number, two);
                number.Slash(one, number);
                Value = number;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// The omega subclass is used for both the Greek and the ASCII names; it derives from f first,
    /// and from C, R and phi only when f is missing.
    /// </summary>
    public class NamedNumberElectric_Omega : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number f = (parent as ElectroBasic).f.Value;
            AlraVio.Number R = (parent as ElectroBasic).R.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;
            AlraVio.Number phi = (parent as ElectroBasic).phi.Value;

            if (f != null)
            {
                // 2 × PI × f; for example, f = 50 gives about 314.16.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number two = new AlraVio.Number(2);
                AlraVio.Number pi = new AlraVio.Number(AlraVio.BigNumber.PI);
                number.Mul(two, pi);
                number.Mul(number, f);
                Value = number;
            }
            else if (C != null && R != null && phi != null)
            {
                // Computes 1 / (C × R × tan(phi)), the same relation the C and phi classes solve
                // for their own symbols.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                number.Tan(phi);
                number.Mul(R, number);
                number.Mul(C, number);
                number.Slash(one, number);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    public class NamedNumberElectric_Z : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number omega = (parent as ElectroBasic).omega.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;
            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number phi = (parent as ElectroBasic).phi.Value;

            if (omega != null && C != null)
            {
                // Forms 1 / (C × omega); for example, C = 0.001 and omega = 100 give 1 / 0.1 = 10.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                number.Mul(C, omega);
                number.Slash(one, number);
                Value = number;
            }
            else if (U != null && I != null && phi != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                // sin(phi) is computed first into number, then scaled by U and divided by I; the
                // phi class inverts this with ArcSin(Z × I / U).
                number.Sin(phi);
                number.Mul(number, U);
                number.Slash(number, I);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// Tau has a single source, the product C × R; for example, C = 0.001 and R = 1000 give 1.
    /// </summary>
    public class NamedNumberElectric_Tau : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number R = (parent as ElectroBasic).R.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;

            if (R != null && C != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(C, R);
                Value = number;
            }
            return base.GetNumber();
        }
    }
        
    /// <summary>
    /// Ut tries three branches in order; the one needing Tau comes first, so a known Tau takes
    /// precedence over the cosine forms.
    /// </summary>
    public class NamedNumberElectric_Ut : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number t = (parent as ElectroBasic).t.Value;
            AlraVio.Number Tau = (parent as ElectroBasic).Tau.Value;
            AlraVio.Number U = (parent as ElectroBasic).U.Value;
            AlraVio.Number omega = (parent as ElectroBasic).omega.Value;
            AlraVio.Number phi = (parent as ElectroBasic).phi.Value;
            
            if (t != null && U != null && Tau != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                AlraVio.Number two = new AlraVio.Number();
                AlraVio.Number e = new AlraVio.Number(AlraVio.BigNumber.e);
                number.Slash(t, Tau);
                number.Sub(two, number);
                number.Power(e, number);
                number.Sub(one, number);
                number.Mul(number, U);

                Value = number;
            }
            else if (omega != null && t != null && phi != null)
            {
                // Computes cos(omega × t + phi), multiplied by U only when U is known; without U
                // the bare cosine is stored.
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(omega, t);
                number.Add(number, phi);
                number.Cos(number);
                if (U != null)
                    number.Mul(number, U);

                Value = number;
            }
            else if (omega != null && t != null)
            {
                // Same as the previous branch with no phase term; it is reached only when phi is
                // missing, because the branch with phi is tested first.
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(omega, t);
                number.Cos(number);
                if (U != null)
                    number.Mul(number, U);

                Value = number;
            }
            return base.GetNumber();
        }
    }
    
    public class NamedNumberElectric_It : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number t = (parent as ElectroBasic).t.Value;
            AlraVio.Number Tau = (parent as ElectroBasic).Tau.Value;
            AlraVio.Number I = (parent as ElectroBasic).I.Value;

            if (t != null && I != null && Tau != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                AlraVio.Number two = new AlraVio.Number();
                AlraVio.Number e = new AlraVio.Number(AlraVio.BigNumber.e);
                number.Slash(t, Tau);
                number.Sub(two, number);
                number.Power(e, number);
                number.Mul(number, I);

                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// lamda has a single source, BigNumber.c divided by f, and mirrors the f-from-lamda branch.
    /// </summary>
    public class NamedNumberElectric_lamda : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number f = (parent as ElectroBasic).f.Value;
            
            if (f != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number c = new AlraVio.Number(AlraVio.BigNumber.c);
                number.Slash(c, f);
                Value = number;
            }

            return base.GetNumber();
        }
    }

    public class NamedNumberElectric_phi : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number omega = (parent as ElectroBasic).omega.Value;
            AlraVio.Number R = (parent as ElectroBasic).R.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;
            AlraVio.Number Z = (parent as ElectroBasic).Z.Value;
            AlraVio.Number I = (parent as ElectroBasic).I.Value;
            AlraVio.Number U = (parent as ElectroBasic).U.Value;

            if (R != null && C != null && omega != null)
            {
                // Computes arctan(1 / (R × C × omega)); for example, R = 1, C = 1 and omega = 1
                // give arctan(1), which is PI / 4.
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                number.Mul(R, C);
                number.Mul(number, omega);
                number.Slash(one, number);
                number.ArcTan(number);
                Value = number;
            }
            else if (Z != null && I != null && U != null)
            {
                // ArcSin of Z × I / U; for example, Z = 10, I = 1 and U = 20 give arcsin(0.5),
                // which is PI / 6.
                AlraVio.Number number = new AlraVio.Number();
                number.Mul(Z, I);
                number.Slash(number, U);
                number.ArcSin(number);
                Value = number;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// L has a single source, 1 / (omega² × C), the same relation the C class uses with L and
    /// omega; for example, omega = 100 and C = 0.0001 give 1 / 1 = 1.
    /// </summary>
    public class NamedNumberElectric_L : AlraVio.NamedNumber
    {
        public override AlraVio.Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            AlraVio.Number omega = (parent as ElectroBasic).omega.Value;
            AlraVio.Number C = (parent as ElectroBasic).C.Value;
           

            if (C != null && omega != null)
            {
                AlraVio.Number number = new AlraVio.Number();
                AlraVio.Number one = new AlraVio.Number(1);
                number.Sqr(omega);
                number.Mul(number, C);
                number.Slash(one, number);
                Value = number;
            }
            return base.GetNumber();
        }
    }
}
