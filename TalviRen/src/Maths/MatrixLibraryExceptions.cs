/*
 * Defines the internal exceptions of the matrix code, each an ApplicationException.
 * MatrixLibraryExceptions takes its message from the caller, and the rest carry a fixed message.
 */
using System;

namespace TalviRen.Maths
{
	internal class MatrixLibraryExceptions : ApplicationException
	{
		public MatrixLibraryExceptions(string message):base(message)
		{
		}
	}

	internal class MatrixNullException : ApplicationException
	{
		public MatrixNullException() :base("To do this operation, matrix can not be null")
		{
		}
	}
	
	internal class MatrixDimensionException : ApplicationException
	{
		public MatrixDimensionException() :base("Dimension of the two matrices not suitable for this operation !")
		{
		}
	}
	
	internal class MatrixNotSquare : ApplicationException
	{
		public MatrixNotSquare() :base("To do this operation, matrix must be a square matrix !")
		{
		}
	}
	
	internal class MatrixDeterminentZero : ApplicationException
	{
		public MatrixDeterminentZero() :base("Determinent of matrix equals zero, inverse can't be found !")
		{
		}
	}
	
	internal class VectorDimensionException : ApplicationException
	{
		/// <summary>
		/// The fixed message names [3, 1] as the required shape.
		/// </summary>
		public VectorDimensionException() :base("Dimension of matrix must be [3 , 1] to do this operation !")
		{
		}
	}
	
	internal class MatrixSingularException : ApplicationException
	{
		public MatrixSingularException() :base("Matrix is singular this operation cannot continue !")
		{
		}
	}
}
