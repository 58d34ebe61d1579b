// Stand-in for the Unity engine: Matrix4x4, a 4x4 transform that acts on column vectors (translation in
// the last column), as built from a position, rotation and scale and used to move points between spaces.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // the four rows; a default matrix is all zeros
        Vector4 row0, row1, row2, row3;

        // scale first, then rotate, then move
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 ax = q * new Vector3(s.x, 0f, 0f), ay = q * new Vector3(0f, s.y, 0f), az = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4
            {
                row0 = new Vector4(ax.x, ay.x, az.x, pos.x),
                row1 = new Vector4(ax.y, ay.y, az.y, pos.y),
                row2 = new Vector4(ax.z, ay.z, az.z, pos.z),
                row3 = new Vector4(0f, 0f, 0f, 1f)
            };
        }

        static float Apply(Vector4 row, Vector3 p) { return row.x * p.x + row.y * p.y + row.z * p.z + row.w; }

        // an affine point transform: the bottom row is taken as (0, 0, 0, 1)
        public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(Apply(row0, p), Apply(row1, p), Apply(row2, p)); }

        // with the perspective divide by the bottom row's result
        public Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 r = MultiplyPoint3x4(p);
            float h = Apply(row3, p);
            return h == 0f || h == 1f ? r : r / h;
        }

        float Get(int i, int j)
        {
            Vector4 row = i == 0 ? row0 : i == 1 ? row1 : i == 2 ? row2 : row3;
            return j == 0 ? row.x : j == 1 ? row.y : j == 2 ? row.z : row.w;
        }

        static Matrix4x4 FromCells(Func<int, int, float> cell)
        {
            Vector4 Row(int i) { return new Vector4(cell(i, 0), cell(i, 1), cell(i, 2), cell(i, 3)); }
            return new Matrix4x4 { row0 = Row(0), row1 = Row(1), row2 = Row(2), row3 = Row(3) };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return FromCells((i, j) => a.Get(i, 0) * b.Get(0, j) + a.Get(i, 1) * b.Get(1, j) + a.Get(i, 2) * b.Get(2, j) + a.Get(i, 3) * b.Get(3, j));
        }

        // Gauss-Jordan elimination with the largest pivot in each column; a singular matrix gives all zeros
        public Matrix4x4 inverse
        {
            get
            {
                double[,] m = new double[4, 8];
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++) m[i, j] = Get(i, j);
                    m[i, 4 + i] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int i = col + 1; i < 4; i++) if (Math.Abs(m[i, col]) > Math.Abs(m[pivot, col])) pivot = i;
                    if (Math.Abs(m[pivot, col]) < 1e-12) return new Matrix4x4();
                    for (int j = 0; j < 8; j++) { double t = m[col, j]; m[col, j] = m[pivot, j]; m[pivot, j] = t; }
                    double p = m[col, col];
                    for (int j = 0; j < 8; j++) m[col, j] /= p;
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == col || m[i, col] == 0.0) continue;
                        double f = m[i, col];
                        for (int j = 0; j < 8; j++) m[i, j] -= f * m[col, j];
                    }
                }
                return FromCells((i, j) => (float)m[i, 4 + j]);
            }
        }
    }
}
