using System;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 矩阵工具(罗盘校准的球面拟合用)
    /// </summary>
    public static class MatrixUtil2
    {
        /// <summary>
        /// n阶方阵求逆(高斯-约当消元, 列主元)
        /// </summary>
        public static double[,] InverseMatrix(double[,] matrix, int n)
        {
            var a = (double[,])matrix.Clone();
            var inv = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                inv[i, i] = 1;
            }
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < n; row++)
                {
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = row;
                    }
                }
                for (int k = 0; k < n; k++)
                {
                    double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
                    t = inv[col, k]; inv[col, k] = inv[pivot, k]; inv[pivot, k] = t;
                }
                double d = a[col, col];
                for (int k = 0; k < n; k++)
                {
                    a[col, k] /= d;
                    inv[col, k] /= d;
                }
                for (int row = 0; row < n; row++)
                {
                    if (row != col)
                    {
                        double f = a[row, col];
                        for (int k = 0; k < n; k++)
                        {
                            a[row, k] -= f * a[col, k];
                            inv[row, k] -= f * inv[col, k];
                        }
                    }
                }
            }
            return inv;
        }
    }
}
