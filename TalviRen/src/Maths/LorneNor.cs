using System;

namespace TalviRen.Maths
{
	/// <summary>
	/// A dense matrix of doubles with the products, differences and the pseudo-inverse that the
	/// least-squares fit needs. Errors are the exceptions of MatrixLibraryExceptions.cs.
	/// </summary>
	public class LorneNor
	{
		private readonly double[,] _m;

		public LorneNor(int rows, int cols)
		{
			_m = new double[rows, cols];
		}

		public int NumRows => _m.GetLength(0);
		public int NumCols => _m.GetLength(1);

		public double this[int row, int col]
		{
			get => _m[row, col];
			set => _m[row, col] = value;
		}

		public static LorneNor operator *(LorneNor a, LorneNor b)
		{
			if (a.NumCols != b.NumRows) throw new MatrixDimensionException();
			var r = new LorneNor(a.NumRows, b.NumCols);
			for (int i = 0; i < a.NumRows; i++)
				for (int j = 0; j < b.NumCols; j++)
					for (int k = 0; k < a.NumCols; k++)
						r[i, j] += a[i, k] * b[k, j];
			return r;
		}

		public static LorneNor operator -(LorneNor a, LorneNor b)
		{
			if (a.NumRows != b.NumRows || a.NumCols != b.NumCols) throw new MatrixDimensionException();
			var r = new LorneNor(a.NumRows, a.NumCols);
			for (int i = 0; i < a.NumRows; i++)
				for (int j = 0; j < a.NumCols; j++)
					r[i, j] = a[i, j] - b[i, j];
			return r;
		}

		public LorneNor Transpose()
		{
			var r = new LorneNor(NumCols, NumRows);
			for (int i = 0; i < NumRows; i++)
				for (int j = 0; j < NumCols; j++)
					r[j, i] = this[i, j];
			return r;
		}

		/// <summary>Sum of the element-wise products (the dot product of two vectors).</summary>
		public double DotProduct(LorneNor other)
		{
			if (NumRows != other.NumRows || NumCols != other.NumCols) throw new MatrixDimensionException();
			double sum = 0;
			for (int i = 0; i < NumRows; i++)
				for (int j = 0; j < NumCols; j++)
					sum += this[i, j] * other[i, j];
			return sum;
		}

		/// <summary>Inverse by Gauss-Jordan elimination with partial pivoting.</summary>
		public LorneNor Inverse()
		{
			int n = NumRows;
			if (n != NumCols) throw new MatrixNotSquare();
			// Works on a copy, so this matrix is left unchanged.
			var a = (double[,])_m.Clone();
			var inv = new LorneNor(n, n);
			for (int i = 0; i < n; i++) inv[i, i] = 1;
			for (int col = 0; col < n; col++)
			{
				int pivot = col;
				// Partial pivoting: the row with the largest magnitude in this column becomes the
				// pivot, keeping the divisor as large as possible.
				for (int r = col + 1; r < n; r++)
					if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
				// A pivot this near zero means the matrix is singular, so the exception is thrown
				// instead of dividing.
				if (Math.Abs(a[pivot, col]) < 1e-300) throw new MatrixDeterminentZero();
				// Every row swap, scaling and subtraction is applied to both a and inv, so inv is
				// the inverse once a has become the identity.
				for (int c = 0; c < n; c++)
				{
					(a[col, c], a[pivot, c]) = (a[pivot, c], a[col, c]);
					(inv[col, c], inv[pivot, c]) = (inv[pivot, c], inv[col, c]);
				}
				double p = a[col, col];
				for (int c = 0; c < n; c++)
				{
					a[col, c] /= p;
					inv[col, c] /= p;
				}
				for (int r = 0; r < n; r++)
				{
					if (r == col) continue;
					double f = a[r, col];
					for (int c = 0; c < n; c++)
					{
						a[r, c] -= f * a[col, c];
						inv[r, c] -= f * inv[col, c];
					}
				}
			}
			return inv;
		}

		/// <summary>Moore-Penrose pseudo-inverse, (AᵀA)⁻¹Aᵀ (A of full column rank).</summary>
		public LorneNor PINV()
		{
			var t = Transpose();
			// For A of m×n, Aᵀ is n×m, AᵀA is n×n and the result is n×m, e.g. 5×3 gives 3×3 then
			// 3×5. A singular AᵀA throws MatrixDeterminentZero.
			return (t * this).Inverse() * t;
		}
	}
}
