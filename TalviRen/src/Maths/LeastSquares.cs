/*
 * Fits a weighted sum of caller-supplied basis terms to data rows, then reports the coefficients,
 * residuals and RMS error. Add the terms first, either directly or through the polynomial
 * factories, and then the rows through AddData. Solve builds a matrix with one row per data row
 * and one column per term. The results can be read from the properties only after Solve, and
 * Evaluate expects the coefficients in the order the terms were added.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Maths
{
    public class LeastSquares
    {
        double[] _residuals;
        double _rmsError;
        /// <summary>
        /// Null until Solve runs; index i belongs to the i-th added term.
        /// </summary>
        double[] _termCoefficients;
        List<LeastSquaresTerm> _terms;
        /// <summary>
        /// Each row holds the inputs that the terms read, with the target value as its last
        /// element.
        /// </summary>
        List<double[]> _data;

        public static LeastSquares LineFitter()
        {
            return PolynomialFitter(1);            
        }
        public static LeastSquares QuadraticFitter() 
        {
            return PolynomialFitter(2);            
        }

        /// <summary>
        /// Order n adds the powers 0 to n in that order, so coefficient 0 is the constant; e.g.
        /// QuadraticFitter fits c0 + c1·x + c2·x².
        /// </summary>
        public static LeastSquares PolynomialFitter(int order)
        {
            var result = new LeastSquares();
            for( int i = 0; i <= order; ++i)
            {
                result.AddTerm(MakePolynomialTerm(i));
            }
            return result;
        }

        public LeastSquares()
        {
            _terms = new List<LeastSquaresTerm>();
            _data = new List<double[]>();
        }

        public void AddTerm(LeastSquaresTerm term)
        {
            _terms.Add(term);
        }

        /// <summary>
        /// The array is stored by reference, so changing it later changes the row that Solve uses.
        /// </summary>
        public void AddData(params double[] data)
        {
            _data.Add(data);
        }

        public double Evaluate(double x, double[] coeffs)
        {
            return Evaluate(new[] { x }, coeffs);
        }

        /// <summary>
        /// coeffs needs at least as many entries as there are terms; any extra entries are ignored.
        /// </summary>
        public double Evaluate(double[] xs, double[] coeffs)
        {
            double result = 0.0;
            for( int i = 0; i < _terms.Count; ++i)
            {
                var term = _terms[i];
                var coeff = coeffs[i]; 
                result += coeff * term(xs);
            }
            return result;
        }

        public void Solve()
        {
            LorneNor A = new LorneNor(_data.Count, _terms.Count);
            LorneNor b = new LorneNor(_data.Count, 1);
            int dataIdx = 0;
            foreach( var data in _data)
            {
                int termIdx = 0;
                foreach (var term in _terms)
                {
                    A[dataIdx, termIdx] = term(data);
                    ++termIdx;
                }

                // The last element is the target; each term gets the whole row, so a polynomial
                // term reads element 0 and a row (x, y) serves a one-input fit.
                b[dataIdx, 0] = data[data.GetUpperBound(0)];
                ++dataIdx;
            }

            // x has one row per term, and its values are copied out as the coefficients in term
            // order.
            LorneNor x = A.PINV()*b;
            _termCoefficients = new double[x.NumRows];
            for( dataIdx = 0; dataIdx < x.NumRows; ++dataIdx)
            {
                _termCoefficients[dataIdx] = x[dataIdx, 0];
            }

            // Each residual is the fitted value minus the target for one row, in AddData order.
            LorneNor err = A*x - b;
            _residuals = new double[err.NumRows];
            for( dataIdx = 0; dataIdx < _residuals.Length; ++dataIdx)
            {
                _residuals[dataIdx] = err[dataIdx, 0];
            }

            // The error is divided by the row count, not by the rows minus the terms.
            _rmsError = Math.Sqrt(err.DotProduct(err) / err.NumRows);
        }

        static LeastSquaresTerm MakePolynomialTerm(int power)
        {
            // Each lambda captures its own power; Math.Pow(x, 0) is 1 even at x = 0, which makes
            // power 0 the constant column.
            return new LeastSquaresTerm( x => Math.Pow(x[0], power));
        }

        public int NumTerms {
            get { return _terms.Count;  }
        }

        public double[] Residuals
        {
            get { return _residuals; }
        }

        public double RmsError
        {
            get { return _rmsError; }
        }


        public double[] TermCoefficients
        {
            get { return _termCoefficients; }
        }

    }
}
