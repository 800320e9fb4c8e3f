/*
 * Runs one electrical-formula calculation on a token. Execute builds a fresh list of named
 * quantities in the inherited names field and points the typed fields at its entries. It links
 * each spelled-out name to its Greek-letter record, then passes the arguments and that list to the
 * token's parameter parser. Finally it copies Result() into the token, or leaves the token nil,
 * and raises a warning if triMode is set.
 */
using System.Collections.Generic;
using System;

using AlraVio;

//================================================
//BasicNumber
//数値としての基底ベース
//電験２種向けのベース
//================================================
namespace ClassElectric
{
    /// <summary>
    /// The base class supplies the names list, the ask value and Result(), so the fields below only
    /// hold shortcuts into names once Execute has run.
    /// </summary>
    public class SmartEBasic : MathClass
    {
        //名前付きレコード
        public NamedNumber U = null;       //U
        public NamedNumber I = null;       //I
        public NamedNumber R = null;       //R
        public NamedNumber P = null;       //P:有効電力  , S:皮相電力
        public NamedNumber G = null;       //G
        public NamedNumber Q = null;       //Q
        public NamedNumber t = null;       //t
        public NamedNumber C = null;       //C:コンデンサ C, q:電荷 C
        public NamedNumber W = null;       //W
        public NamedNumber f = null;       //f

        public NamedNumber omega = null;   //ω
        /// <summary>
        /// Holds the record named "omega", whose alias is pointed at the ω record, so both names
        /// refer to one quantity; Tau_, lamda_ and phi_ follow the same pattern.
        /// </summary>
        public NamedNumber omega_ = null;   //aliasω

        public NamedNumber Z = null;       //Z
        public NamedNumber Tau = null;     //Τ
        public NamedNumber Tau_ = null;     //aliasTau

        /// <summary>
        /// Until Execute runs, every field here is null, so reading one before the first call gives
        /// null rather than a record.
        /// </summary>
        public NamedNumber Ut = null;      //U+t : U(t)
        public NamedNumber It = null;      //I+t : I(t)
        public NamedNumber lamda = null;   //λ
        public NamedNumber lamda_ = null;   //aliasλ

        public NamedNumber phi = null;     //ϕ
        public NamedNumber phi_ = null;     //aliasϕ

        public NamedNumber L = null;       //L

        internal bool Execute(AlraVio.Token self, List<AlraVio.Number> args)
        {
            // Clearing first ensures no value from an earlier call survives on the token if the
            // steps below fail or throw.
            self.SetNil();                  //データ破棄

            bool r = true;          //戻り値

            // The list is rebuilt on every call, so values from a previous calculation are dropped
            // and every field is re-pointed to new records.
            names = new List<AlraVio.NamedNumber>
            {
            new NamedNumberElectric_U { name = "U", parent = this }
           ,new NamedNumberElectric_I { name = "I", parent = this }
           ,new NamedNumberElectric_R { name = "R", parent = this }
           ,new NamedNumberElectric_P { name = "P", parent = this }
           ,new NamedNumberElectric_G { name = "G", parent = this }
           ,new NamedNumberElectric_Q { name = "Q", parent = this }
           ,new NamedNumberElectric_t { name = "t", parent = this }
           ,new NamedNumberElectric_C { name = "C", parent = this }
           ,new NamedNumberElectric_W { name = "W", parent = this }
           ,new NamedNumberElectric_f { name = "f", parent = this }
           ,new NamedNumberElectric_Z { name = "Z", parent = this }
           ,new NamedNumberElectric_L { name = "L", parent = this }
           ,new NamedNumberElectric_Ut { name = "Ut", parent = this }
           ,new NamedNumberElectric_It { name = "It", parent = this }
           ,new NamedNumberElectric_Omega { name = "ω", parent = this }
           ,new NamedNumberElectric_Omega { name = "omega", parent = this }
           ,new NamedNumberElectric_Tau { name = "Τ", parent = this }
           ,new NamedNumberElectric_Tau { name = "Tau", parent = this }
           ,new NamedNumberElectric_lamda { name = "λ", parent = this }
           ,new NamedNumberElectric_lamda { name = "lamda", parent = this }
           ,new NamedNumberElectric_phi { name = "ϕ", parent = this }
           ,new NamedNumberElectric_phi { name = "phi", parent = this }

            };

            //このベースが依存する名前付きレコードを取得しておく
            U = names.Find(x => x.name.Equals("U"));
            // Each name appears only once in the list, so each Find returns exactly that entry;
            // string.Equals here is an ordinal, case-sensitive match.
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
            // This must come after both lookups, because setting alias on a null record would
            // throw.
            omega_.alias = omega;        //Read(omega) の意味
            Tau = names.Find(x => x.name.Equals("Τ"));
            Tau_ = names.Find(x => x.name.Equals("Tau"));
            Tau_.alias = Tau;        //Read(Tau) の意味
            lamda = names.Find(x => x.name.Equals("λ"));
            lamda_ = names.Find(x => x.name.Equals("lamda"));
            lamda_.alias = lamda;        //Read(lamda) の意味
            phi = names.Find(x => x.name.Equals("ϕ"));
            phi_ = names.Find(x => x.name.Equals("phi"));
            phi_.alias = phi;        //Read(phi) の意味

            //引数の処理
            r = self.GetMfParms(args, ref names, ref ask);               //機能拡張メンバパラメータ入力処理

            //結果の格納
            if (Result() != null)
            {
                // Result() is called twice, once for the null check and once here, so it is
                // expected to give the same value both times.
                self.Read(Result());
            }
            else
            {
                self.SetNil();
            }

            if (Mode.triMode != 0)
            {
                // The warning only adds a message; the stored result and the return value stay as
                // they are.
                Warning.message = Warnings.RadMode;
            }

            return r;
        }
    }
}
