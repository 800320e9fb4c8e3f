using System;
using System.Collections.Generic;

namespace AlraVio
{
    /// <summary>
    /// Shapes and points as class objects, and the distance functions between two points. A shape
    /// is a MathClass whose entries are its measures. GetMfParms reads the given ones, e.g.
    /// Circle("A", 2) gives r = 2 and asks for the area, Cuboid("", 2, 3, 4) gives the whole
    /// object; the missing measures are then derived from the base measures (the first entries
    /// of each shape). Shapes with a single base measure (circle, square, sphere, cube) derive it
    /// from any of their measures. Angles are in the angle mode.
    /// </summary>
    public partial class Token
    {
        #region class object helpers

        /// <summary>
        /// A class object with the given entries. "α|alpha" adds the entry α and alpha as its
        /// alias, as ElectroBasic does for ω/omega.
        /// </summary>
        private static MathClass NewShape(params string[] entries)
        {
            MathClass mc = new MathClass();
            foreach (string e in entries)
            {
                string[] s = e.Split('|');
                NamedNumber nn = new NamedNumber();
                mc.AddName(nn, s[0]);
                for (int i = 1; i < s.Length; i++)
                {
                    NamedNumber al = new NamedNumber();
                    mc.AddName(al, s[i]);
                    al.alias = nn;
                }
            }
            return mc;
        }

        private static bool Has(MathClass mc, string name, out double v)
        {
            NamedNumber nn = mc.names.Find(x => x.name == name);
            v = 0;
            if (nn == null || nn.Value == null) return false;
            v = nn.Value.val;
            return true;
        }

        /// <summary>
        /// Sets a derived measure; a given one keeps the value (and unit) it was given with.
        /// </summary>
        private static void Put(MathClass mc, string name, double v)
        {
            NamedNumber nn = mc.names.Find(x => x.name == name);
            if (nn.Value == null)
            {
                nn.Value = new Number(v);
            }
        }

        /// <summary>
        /// Reads the arguments into mc, derives the missing measures and stores the asked measure,
        /// or the whole object when none is asked. As in ElectroBasic, an asked measure that
        /// cannot be derived leaves the token Nil.
        /// </summary>
        private bool ShapeResult(List<Number> temp, MathClass mc, Action derive)
        {
            SetNil();
            if (!GetMfParms(temp, ref mc.names, ref mc.ask)) return false;
            try
            {
                derive();
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            if (mc.ask != null)
            {
                if (mc.Result() != null)
                {
                    Read(mc.Result());
                }
                else
                {
                    SetNil();
                }
            }
            else
            {
                mathClass = mc;
            }
            return true;
        }

        #endregion

        #region plane shapes

        /// <summary>
        /// Circle: radius r, diameter d, circumference C, area A.
        /// </summary>
        public bool Circle(List<Number> temp)
        {
            MathClass mc = NewShape("r", "d", "C", "A");
            return ShapeResult(temp, mc, () =>
            {
                double r, x;
                if (!Has(mc, "r", out r))
                {
                    if (Has(mc, "d", out x)) r = x / 2.0;
                    else if (Has(mc, "C", out x)) r = x / (2.0 * Math.PI);
                    else if (Has(mc, "A", out x)) r = Math.Sqrt(x / Math.PI);
                    else return;
                }
                Put(mc, "r", r);
                Put(mc, "d", 2.0 * r);
                Put(mc, "C", 2.0 * Math.PI * r);
                Put(mc, "A", Math.PI * r * r);
            });
        }

        /// <summary>
        /// Square: side a, diagonal d, perimeter P, area A.
        /// </summary>
        public bool Square(List<Number> temp)
        {
            MathClass mc = NewShape("a", "d", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double a, x;
                if (!Has(mc, "a", out a))
                {
                    if (Has(mc, "d", out x)) a = x / Math.Sqrt(2.0);
                    else if (Has(mc, "P", out x)) a = x / 4.0;
                    else if (Has(mc, "A", out x)) a = Math.Sqrt(x);
                    else return;
                }
                Put(mc, "a", a);
                Put(mc, "d", a * Math.Sqrt(2.0));
                Put(mc, "P", 4.0 * a);
                Put(mc, "A", a * a);
            });
        }

        /// <summary>
        /// Rectangle: sides a and b, diagonal d, perimeter P, area A.
        /// </summary>
        public bool Rectan(List<Number> temp)
        {
            MathClass mc = NewShape("a", "b", "d", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double a, b;
                if (Has(mc, "a", out a) && Has(mc, "b", out b))
                {
                    Put(mc, "d", Math.Sqrt(a * a + b * b));
                    Put(mc, "P", 2.0 * (a + b));
                    Put(mc, "A", a * b);
                }
            });
        }

        /// <summary>
        /// Rhombus: diagonals e and f, side a, height h, perimeter P, area A. From the diagonals
        /// everything follows; from a and h only P and A.
        /// </summary>
        public bool Rhombus(List<Number> temp)
        {
            MathClass mc = NewShape("e", "f", "a", "h", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double e, f, a, h;
                if (Has(mc, "e", out e) && Has(mc, "f", out f))
                {
                    a = Math.Sqrt(e * e + f * f) / 2.0;
                    Put(mc, "a", a);
                    Put(mc, "h", e * f / (2.0 * a));
                    Put(mc, "P", 4.0 * a);
                    Put(mc, "A", e * f / 2.0);
                }
                else if (Has(mc, "a", out a) && Has(mc, "h", out h))
                {
                    Put(mc, "P", 4.0 * a);
                    Put(mc, "A", a * h);
                }
            });
        }

        /// <summary>
        /// Rhomboid (parallelogram): sides a and b, height h on a, perimeter P, area A.
        /// </summary>
        public bool Rhomboid(List<Number> temp)
        {
            MathClass mc = NewShape("a", "b", "h", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double a, b, h;
                if (Has(mc, "a", out a))
                {
                    if (Has(mc, "b", out b)) Put(mc, "P", 2.0 * (a + b));
                    if (Has(mc, "h", out h)) Put(mc, "A", a * h);
                }
            });
        }

        /// <summary>
        /// Trapezoid: parallel sides a and c, height h, legs b and d, midline m, perimeter P,
        /// area A. m and A need a, c (and h); P needs all four sides.
        /// </summary>
        public bool Trapezoid(List<Number> temp)
        {
            MathClass mc = NewShape("a", "c", "h", "b", "d", "m", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double a, b, c, d, h;
                if (Has(mc, "a", out a) && Has(mc, "c", out c))
                {
                    Put(mc, "m", (a + c) / 2.0);
                    if (Has(mc, "h", out h)) Put(mc, "A", (a + c) / 2.0 * h);
                    if (Has(mc, "b", out b) && Has(mc, "d", out d)) Put(mc, "P", a + b + c + d);
                }
            });
        }

        /// <summary>
        /// Triangle from its sides a, b and c: angles α, β and γ opposite them, perimeter P and
        /// area A (Heron). Sides that cannot form a triangle are e113.
        /// </summary>
        public bool Triangle(List<Number> temp)
        {
            MathClass mc = NewShape("a", "b", "c", "α|alpha", "β|beta", "γ|gamma", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double a, b, c;
                if (Has(mc, "a", out a) && Has(mc, "b", out b) && Has(mc, "c", out c))
                {
                    if (a + b <= c || a + c <= b || b + c <= a)
                    {
                        Error.UseErrorPos(EN.e113);
                        return;
                    }
                    double s = (a + b + c) / 2.0;
                    Put(mc, "α", RadianToTrimode(Math.Acos((b * b + c * c - a * a) / (2.0 * b * c))));
                    Put(mc, "β", RadianToTrimode(Math.Acos((a * a + c * c - b * b) / (2.0 * a * c))));
                    Put(mc, "γ", RadianToTrimode(Math.Acos((a * a + b * b - c * c) / (2.0 * a * b))));
                    Put(mc, "P", a + b + c);
                    Put(mc, "A", Math.Sqrt(s * (s - a) * (s - b) * (s - c)));
                }
            });
        }

        /// <summary>
        /// Circle sector: radius r, angle α, arc length b, perimeter P, area A.
        /// </summary>
        public bool Sector(List<Number> temp)
        {
            MathClass mc = NewShape("r", "α|alpha", "b", "P", "A");
            return ShapeResult(temp, mc, () =>
            {
                double r, alpha;
                if (Has(mc, "r", out r) && Has(mc, "α", out alpha))
                {
                    double b = r * TrimodeToRadian(alpha);
                    Put(mc, "b", b);
                    Put(mc, "P", 2.0 * r + b);
                    Put(mc, "A", b * r / 2.0);
                }
            });
        }

        /// <summary>
        /// Trigonometry names no measures anywhere in the program.
        /// </summary>
        public bool Trigonometry(List<Number> temp)
        {
            return NotAvailable();
        }

        #endregion

        #region solids

        /// <summary>
        /// Sphere: radius r, diameter d, surface A, volume V.
        /// </summary>
        public bool Sphere(List<Number> temp)
        {
            MathClass mc = NewShape("r", "d", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double r, x;
                if (!Has(mc, "r", out r))
                {
                    if (Has(mc, "d", out x)) r = x / 2.0;
                    else if (Has(mc, "A", out x)) r = Math.Sqrt(x / (4.0 * Math.PI));
                    else if (Has(mc, "V", out x)) r = Math.Cbrt(3.0 * x / (4.0 * Math.PI));
                    else return;
                }
                Put(mc, "r", r);
                Put(mc, "d", 2.0 * r);
                Put(mc, "A", 4.0 * Math.PI * r * r);
                Put(mc, "V", 4.0 / 3.0 * Math.PI * r * r * r);
            });
        }

        /// <summary>
        /// Cube: edge a, space diagonal d, surface A, volume V.
        /// </summary>
        public bool Cube(List<Number> temp)
        {
            MathClass mc = NewShape("a", "d", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double a, x;
                if (!Has(mc, "a", out a))
                {
                    if (Has(mc, "d", out x)) a = x / Math.Sqrt(3.0);
                    else if (Has(mc, "A", out x)) a = Math.Sqrt(x / 6.0);
                    else if (Has(mc, "V", out x)) a = Math.Cbrt(x);
                    else return;
                }
                Put(mc, "a", a);
                Put(mc, "d", a * Math.Sqrt(3.0));
                Put(mc, "A", 6.0 * a * a);
                Put(mc, "V", a * a * a);
            });
        }

        /// <summary>
        /// Cuboid: edges a, b and c, space diagonal d, surface A, volume V.
        /// </summary>
        public bool Cuboid(List<Number> temp)
        {
            MathClass mc = NewShape("a", "b", "c", "d", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double a, b, c;
                if (Has(mc, "a", out a) && Has(mc, "b", out b) && Has(mc, "c", out c))
                {
                    Put(mc, "d", Math.Sqrt(a * a + b * b + c * c));
                    Put(mc, "A", 2.0 * (a * b + b * c + a * c));
                    Put(mc, "V", a * b * c);
                }
            });
        }

        /// <summary>
        /// Cylinder: radius r, height h, lateral surface M, surface A, volume V.
        /// </summary>
        public bool Cylinder(List<Number> temp)
        {
            MathClass mc = NewShape("r", "h", "M", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double r, h;
                if (Has(mc, "r", out r) && Has(mc, "h", out h))
                {
                    Put(mc, "M", 2.0 * Math.PI * r * h);
                    Put(mc, "A", 2.0 * Math.PI * r * (r + h));
                    Put(mc, "V", Math.PI * r * r * h);
                }
            });
        }

        /// <summary>
        /// Cone(r, h): radius r, height h, slant height s, lateral surface M, surface A, volume V.
        /// </summary>
        public bool Cone(List<Number> temp)
        {
            MathClass mc = NewShape("r", "h", "s", "M", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double r, h;
                if (Has(mc, "r", out r) && Has(mc, "h", out h))
                {
                    double s = Math.Sqrt(r * r + h * h);
                    Put(mc, "s", s);
                    Put(mc, "M", Math.PI * r * s);
                    Put(mc, "A", Math.PI * r * (r + s));
                    Put(mc, "V", Math.PI * r * r * h / 3.0);
                }
            });
        }

        /// <summary>
        /// Pyramid(a, h, n), a right pyramid on a regular n-gon: base edge a, height h, number of
        /// base edges n (the function window writes 4), base area G, lateral surface M, surface
        /// A, volume V.
        /// </summary>
        public bool Pyramid(List<Number> temp)
        {
            MathClass mc = NewShape("a", "h", "n", "G", "M", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double a, h, n;
                if (Has(mc, "a", out a) && Has(mc, "h", out h) && Has(mc, "n", out n))
                {
                    if (n < 3)
                    {
                        Error.UseErrorPos(EN.e113);
                        return;
                    }
                    double ri = a / (2.0 * Math.Tan(Math.PI / n));
                    double g = n * a * ri / 2.0;
                    double m = n * a * Math.Sqrt(h * h + ri * ri) / 2.0;
                    Put(mc, "G", g);
                    Put(mc, "M", m);
                    Put(mc, "A", g + m);
                    Put(mc, "V", g * h / 3.0);
                }
            });
        }

        /// <summary>
        /// Donut (torus): radius R from the axis to the tube centre, tube radius r, surface A,
        /// volume V.
        /// </summary>
        public bool Doughnut(List<Number> temp)
        {
            MathClass mc = NewShape("R", "r", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double rr, r;
                if (Has(mc, "R", out rr) && Has(mc, "r", out r))
                {
                    Put(mc, "A", 4.0 * Math.PI * Math.PI * rr * r);
                    Put(mc, "V", 2.0 * Math.PI * Math.PI * rr * r * r);
                }
            });
        }

        /// <summary>
        /// Pipe (hollow cylinder): outer radius R, inner radius r, length h, surface A (outside,
        /// inside and both rings), volume V of the wall.
        /// </summary>
        public bool Pipe(List<Number> temp)
        {
            MathClass mc = NewShape("R", "r", "h", "A", "V");
            return ShapeResult(temp, mc, () =>
            {
                double rr, r, h;
                if (Has(mc, "R", out rr) && Has(mc, "r", out r) && Has(mc, "h", out h))
                {
                    Put(mc, "A", 2.0 * Math.PI * (rr + r) * h + 2.0 * Math.PI * (rr * rr - r * r));
                    Put(mc, "V", Math.PI * (rr * rr - r * r) * h);
                }
            });
        }

        #endregion

        #region points and lines

        /// <summary>
        /// Point(x, y): a point with the entries x and y, which the distance functions and
        /// Straight read.
        /// </summary>
        public bool Point(List<Number> temp)
        {
            MathClass mc = new GeometricClasses.Point();
            return ShapeResult(temp, mc, () => { });
        }

        /// <summary>
        /// Straight through the points a and b: length l of the segment, slope m, y-intercept n,
        /// angle α to the x-axis. A vertical line has an Endless slope and no intercept.
        /// </summary>
        public bool Straight(List<Number> temp)
        {
            MathClass mc = new GeometricClasses.Straight();
            return ShapeResult(temp, mc, () =>
            {
                NamedNumber a = mc.names.Find(x => x.name == "a");
                NamedNumber b = mc.names.Find(x => x.name == "b");
                double[] p, q;
                if (a.Value != null && b.Value != null)
                {
                    if (!ReadPoint(a.Value, out p) || !ReadPoint(b.Value, out q)) return;
                    if (p.Length != 2 || q.Length != 2)
                    {
                        Error.UseErrorPos(EN.e230);
                        return;
                    }
                    double dx = q[0] - p[0];
                    double dy = q[1] - p[1];
                    Put(mc, "l", Math.Sqrt(dx * dx + dy * dy));
                    if (dx != 0)
                    {
                        Put(mc, "m", dy / dx);
                        Put(mc, "n", p[1] - dy / dx * p[0]);
                    }
                    else
                    {
                        Number m = new Number();
                        m.SetEndless();
                        mc.names.Find(x => x.name == "m").Value = m;
                    }
                    Put(mc, "α", RadianToTrimode(Math.Atan2(dy, dx)));
                }
            });
        }

        /// <summary>
        /// The coordinates of a Point object, or the values of a flat list. A class object without
        /// x and y is e230.
        /// </summary>
        private static bool ReadPoint(Number n, out double[] v)
        {
            v = null;
            MathClass mc = n.mathClass;
            if (mc != null)
            {
                NamedNumber x = mc.names.Find(e => e.name == "x");
                NamedNumber y = mc.names.Find(e => e.name == "y");
                if (x == null || y == null || x.Value == null || y.Value == null)
                {
                    ReportAt(EN.e230, n);
                    return false;
                }
                v = new double[] { x.Value.val, y.Value.val };
                return true;
            }
            return ReadVector(n, out v);
        }

        /// <summary>
        /// The two points of a vector function: two Points or lists of equal length, or the four
        /// coordinates x1, y1, x2, y2.
        /// </summary>
        private static bool ReadPointPair(List<Number> temp, out double[] p, out double[] q)
        {
            p = null;
            q = null;
            if (!Args(temp, 2, 4)) return false;
            if (temp.Count == 4)
            {
                if (!Scalars(temp)) return false;
                p = new double[] { temp[0].val, temp[1].val };
                q = new double[] { temp[2].val, temp[3].val };
                return true;
            }
            if (temp.Count == 3)
            {
                ReportAt(EN.e154, temp[2]);
                return false;
            }
            if (!ReadPoint(temp[0], out p) || !ReadPoint(temp[1], out q)) return false;
            if (p.Length != q.Length)
            {
                ReportAt(EN.e177, temp[1]);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The Euclidean distance of two points.
        /// </summary>
        public bool Distance(List<Number> temp)
        {
            double[] p, q;
            if (!ReadPointPair(temp, out p, out q)) return false;
            Read(MathNet.Numerics.Distance.Euclidean(p, q));
            return true;
        }

        /// <summary>
        /// Taxicap: the Manhattan distance of two points, the sum of the coordinate differences.
        /// </summary>
        public bool ManDist(List<Number> temp)
        {
            double[] p, q;
            if (!ReadPointPair(temp, out p, out q)) return false;
            Read(MathNet.Numerics.Distance.Manhattan(p, q));
            return true;
        }

        /// <summary>
        /// The position of the second point seen from the first: the list of coordinate
        /// differences.
        /// </summary>
        public bool Position(List<Number> temp)
        {
            double[] p, q;
            if (!ReadPointPair(temp, out p, out q)) return false;
            double[] d = new double[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                d[i] = q[i] - p[i];
            }
            WriteVector(this, d);
            return true;
        }

        /// <summary>
        /// Grad: the slope dy/dx of the line through two points in the plane; Endless for a
        /// vertical line.
        /// </summary>
        public bool Gradient(List<Number> temp)
        {
            double[] p, q;
            if (!ReadPointPair(temp, out p, out q) || !PlanePoints(temp, p)) return false;
            double dx = q[0] - p[0];
            if (dx == 0)
            {
                SetEndless();
            }
            else
            {
                Read((q[1] - p[1]) / dx);
            }
            return true;
        }

        /// <summary>
        /// The angle of the line from the first to the second point against the x-axis, in the
        /// angle mode.
        /// </summary>
        public bool Angular(List<Number> temp)
        {
            double[] p, q;
            if (!ReadPointPair(temp, out p, out q) || !PlanePoints(temp, p)) return false;
            Read(RadianToTrimode(Math.Atan2(q[1] - p[1], q[0] - p[0])));
            return true;
        }

        /// <summary>
        /// Slope and angle need points in the plane; other dimensions are e230.
        /// </summary>
        private static bool PlanePoints(List<Number> temp, double[] p)
        {
            if (p.Length != 2)
            {
                ReportAt(EN.e230, temp[0]);
                return false;
            }
            return true;
        }

        #endregion
    }
}
