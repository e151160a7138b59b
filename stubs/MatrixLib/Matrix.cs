// Sustituto de la DLL MatrixLib, que ningún registro sirve: solo lo que llama Homograf, y el
// cálculo lo hace MathNet.Numerics.
using MathNet.Numerics.LinearAlgebra;

namespace MatrixLib
{
    public class Matrix
    {
        readonly Matrix<double> m;

        Matrix(Matrix<double> m)
        {
            this.m = m;
        }

        public Matrix(double[,] valores) : this(Matrix<double>.Build.DenseOfArray(valores))
        {
        }

        public static Matrix Inverse(Matrix a)
        {
            return new Matrix(a.m.Inverse());
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(a.m * b.m);
        }

        public double this[int i, int j]
        {
            get { return m[i, j]; }
        }

        public double[,] toArray
        {
            get { return m.ToArray(); }
        }
    }
}
