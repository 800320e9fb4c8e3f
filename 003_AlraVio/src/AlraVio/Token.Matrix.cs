using System;
using System.Collections.Generic;
using DMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;
using DVector = MathNet.Numerics.LinearAlgebra.Vector<double>;

namespace AlraVio
{
    /// <summary>
    /// Matrix functions. A matrix is a list of row lists; the numeric work is done by
    /// MathNet.Numerics on Matrix&lt;double&gt;. Decompositions give a list of their factors whose
    /// product in order is the argument again, which is what Reconstruct computes.
    /// </summary>
    public partial class Token
    {
        /// <summary>
        /// Runs f on the matrix argument a and reports an exception of MathNet (not square, not
        /// positive definite, ...) as the error text.
        /// </summary>
        private bool OnMatrix(Number a, Func<DMatrix, bool> f)
        {
            DMatrix m;
            if (!ReadMatrix(a, out m)) return false;
            try
            {
                return f(m);
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
        }

        private static Number MatrixValue(DMatrix m)
        {
            Number n = new Number();
            WriteMatrix(n, m);
            return n;
        }

        /// <summary>
        /// Makes this a list of the given matrices.
        /// </summary>
        private void WriteFactors(params DMatrix[] factors)
        {
            CreateList(factors.Length);
            for (int i = 0; i < factors.Length; i++)
            {
                list[i] = MatrixValue(factors[i]);
            }
        }

        #region construction

        /// <summary>
        /// Matrix(n) is an n×n matrix of zeros, Matrix(n, v) one filled with v, Matrix(rows, cols,
        /// v) a rows×cols matrix filled with v.
        /// </summary>
        public bool Matrix(List<Number> temp)
        {
            if (!Args(temp, 1, 3) || !Scalars(temp)) return false;
            int rows = (int)temp[0].nat;
            int cols = temp.Count == 3 ? (int)temp[1].nat : rows;
            double v = temp.Count > 1 ? temp[temp.Count - 1].val : 0.0;
            try
            {
                WriteMatrix(this, DMatrix.Build.Dense(rows, cols, v));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Diag(list) puts the list on the diagonal of a square matrix. Diag(n) is the n×n
        /// identity, Diag(n, v) an n×n matrix with v on the diagonal, Diag(rows, cols, v) the same
        /// for rows×cols.
        /// </summary>
        public bool Diag(List<Number> temp)
        {
            if (!Args(temp, 1, 3)) return false;
            try
            {
                if (temp.Count == 1 && temp[0].list != null)
                {
                    double[] d;
                    if (!ReadVector(temp[0], out d)) return false;
                    WriteMatrix(this, DMatrix.Build.DenseOfDiagonalArray(d));
                    return true;
                }
                if (!Scalars(temp)) return false;
                int rows = (int)temp[0].nat;
                if (temp.Count == 1)
                {
                    WriteMatrix(this, DMatrix.Build.DenseIdentity(rows));
                }
                else if (temp.Count == 2)
                {
                    WriteMatrix(this, DMatrix.Build.DenseDiagonal(rows, temp[1].val));
                }
                else
                {
                    WriteMatrix(this, DMatrix.Build.DenseDiagonal(rows, (int)temp[1].nat, temp[2].val));
                }
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// YawPR(yaw, pitch, roll): the 3×3 rotation matrix Rz(yaw)·Ry(pitch)·Rx(roll), with the
        /// angles in the angle mode.
        /// </summary>
        public bool YawPitchRoll(List<Number> temp)
        {
            if (!Args(temp, 3, 3) || !Scalars(temp)) return false;
            double y = TrimodeToRadian(temp[0].val);
            double p = TrimodeToRadian(temp[1].val);
            double r = TrimodeToRadian(temp[2].val);
            double cy = Math.Cos(y), sy = Math.Sin(y);
            double cp = Math.Cos(p), sp = Math.Sin(p);
            double cr = Math.Cos(r), sr = Math.Sin(r);
            double[,] d =
            {
                { cy * cp, cy * sp * sr - sy * cr, cy * sp * cr + sy * sr },
                { sy * cp, sy * sp * sr + cy * cr, sy * sp * cr - cy * sr },
                { -sp, cp * sr, cp * cr }
            };
            WriteMatrix(this, DMatrix.Build.DenseOfArray(d));
            return true;
        }

        #endregion

        #region parts

        public bool LowerTriangle(List<Number> temp)
        {
            if (!Args(temp, 1, 1)) return false;
            return OnMatrix(temp[0], m => { WriteMatrix(this, m.LowerTriangle()); return true; });
        }

        public bool UpperTriangle(List<Number> temp)
        {
            if (!Args(temp, 1, 1)) return false;
            return OnMatrix(temp[0], m => { WriteMatrix(this, m.UpperTriangle()); return true; });
        }

        public void GetDiag(Number a)
        {
            if (this == a) a = new Number(this);
            OnMatrix(a, m => { WriteVector(this, m.Diagonal()); return true; });
        }

        public void ColSums(Number a)
        {
            if (this == a) a = new Number(this);
            OnMatrix(a, m => { WriteVector(this, m.ColumnSums()); return true; });
        }

        public void RowSums(Number a)
        {
            if (this == a) a = new Number(this);
            OnMatrix(a, m => { WriteVector(this, m.RowSums()); return true; });
        }

        /// <summary>
        /// Norm1 of a matrix is its largest column sum of absolute values, of a flat list the sum
        /// of absolute values.
        /// </summary>
        public void Norm1(Number a)
        {
            Norm(a, m => m.L1Norm(), v => v.L1Norm());
        }

        /// <summary>
        /// Norm2 of a matrix is its largest singular value, of a flat list its Euclidean length.
        /// </summary>
        public void Norm2(Number a)
        {
            Norm(a, m => m.L2Norm(), v => v.L2Norm());
        }

        private void Norm(Number a, Func<DMatrix, double> fm, Func<DVector, double> fv)
        {
            if (this == a) a = new Number(this);
            if (a.list != null && a.list.Count > 0 && a.list[0].list == null)
            {
                double[] d;
                if (ReadVector(a, out d))
                {
                    Read(fv(DVector.Build.DenseOfArray(d)));
                }
            }
            else
            {
                OnMatrix(a, m => { Read(fm(m)); return true; });
            }
        }

        #endregion

        #region products

        /// <summary>
        /// MTimes(a, b): matrix product. A flat list on the right is a column vector, on the left
        /// a row vector, and the result is then a flat list. Inner sizes that differ are e188, as
        /// in Number.MatrixMul.
        /// </summary>
        public bool MTimes(List<Number> temp)
        {
            if (!Args(temp, 2, 2)) return false;
            Number a = temp[0];
            Number b = temp[1];
            bool aFlat = a.list != null && a.list.Count > 0 && a.list[0].list == null;
            bool bFlat = b.list != null && b.list.Count > 0 && b.list[0].list == null;
            double[] v;
            DMatrix m, n;
            try
            {
                if (aFlat && bFlat)
                {
                    ReportAt(EN.e188, b);
                    return false;
                }
                if (bFlat)
                {
                    if (!ReadMatrix(a, out m) || !ReadVector(b, out v)) return false;
                    if (m.ColumnCount != v.Length)
                    {
                        ReportAt(EN.e188, b);
                        return false;
                    }
                    WriteVector(this, m * DVector.Build.DenseOfArray(v));
                }
                else if (aFlat)
                {
                    if (!ReadVector(a, out v) || !ReadMatrix(b, out n)) return false;
                    if (v.Length != n.RowCount)
                    {
                        ReportAt(EN.e188, b);
                        return false;
                    }
                    WriteVector(this, DVector.Build.DenseOfArray(v) * n);
                }
                else
                {
                    if (!ReadMatrix(a, out m) || !ReadMatrix(b, out n)) return false;
                    if (m.ColumnCount != n.RowCount)
                    {
                        ReportAt(EN.e188, b);
                        return false;
                    }
                    WriteMatrix(this, m * n);
                }
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// MPower(m, k): the square matrix m multiplied k times with itself.
        /// </summary>
        public bool MPower(List<Number> temp)
        {
            if (!Args(temp, 2, 2) || !Scalar(temp[1])) return false;
            int k = (int)temp[1].nat;
            return OnMatrix(temp[0], m => { WriteMatrix(this, m.Power(k)); return true; });
        }

        /// <summary>
        /// The product of the matrices in the list a, in order: Reconstruct(LU(m)), QR(m) or
        /// SVD(m) gives m again. A single matrix is its own product.
        /// </summary>
        public void Reconstruct(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null && a.list.Count > 0 && a.list[0].list != null && a.list[0].list.Count > 0
                && a.list[0].list[0].list != null)
            {
                DMatrix p = null;
                DMatrix m;
                try
                {
                    foreach (Number f in a.list)
                    {
                        if (!ReadMatrix(f, out m)) return;
                        if (p != null && p.ColumnCount != m.RowCount)
                        {
                            ReportAt(EN.e188, a);
                            return;
                        }
                        p = p == null ? m : p * m;
                    }
                    WriteMatrix(this, p);
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
            else
            {
                OnMatrix(a, m => { WriteMatrix(this, m); return true; });
            }
        }

        #endregion

        #region decompositions

        /// <summary>
        /// Cholesky(m) is the lower triangular L with L·Lᵀ = m; Cholesky(m, 1) gives the upper
        /// factor Lᵀ instead. m must be symmetric and positive definite.
        /// </summary>
        public bool Cholesky(List<Number> temp)
        {
            if (!Args(temp, 1, 2)) return false;
            bool upper = false;
            if (temp.Count == 2)
            {
                if (!Scalar(temp[1])) return false;
                upper = temp[1].val != 0;
            }
            return OnMatrix(temp[0], m =>
            {
                DMatrix l = m.Cholesky().Factor;
                WriteMatrix(this, upper ? l.Transpose() : l);
                return true;
            });
        }

        /// <summary>
        /// LU(m) gives [P, L, U] with m = P·L·U: P a permutation matrix, L lower triangular with
        /// ones on the diagonal, U upper triangular.
        /// </summary>
        public bool LU(List<Number> temp)
        {
            if (!Args(temp, 1, 1)) return false;
            return OnMatrix(temp[0], m =>
            {
                var lu = m.LU();
                // MathNet's pivots give p·m = L·U, so m = pᵀ·L·U.
                DMatrix p = DMatrix.Build.DenseIdentity(m.RowCount);
                p.PermuteRows(lu.P);
                WriteFactors(p.Transpose(), lu.L, lu.U);
                return true;
            });
        }

        /// <summary>
        /// QR(m) gives [Q, R] with m = Q·R, Q orthogonal and R upper triangular.
        /// </summary>
        public bool QR(List<Number> temp)
        {
            if (!Args(temp, 1, 1)) return false;
            return OnMatrix(temp[0], m =>
            {
                var qr = m.QR();
                WriteFactors(qr.Q, qr.R);
                return true;
            });
        }

        /// <summary>
        /// SVD(m) gives [U, S, Vᵀ] with m = U·S·Vᵀ, S holding the singular values on its diagonal.
        /// </summary>
        public bool SVD(List<Number> temp)
        {
            if (!Args(temp, 1, 1)) return false;
            return OnMatrix(temp[0], m =>
            {
                var svd = m.Svd(true);
                WriteFactors(svd.U, svd.W, svd.VT);
                return true;
            });
        }

        #endregion
    }
}
