/*
 * Signature for one term: maps an input array to a double.
 */
namespace TalviRen.Maths {
	public delegate double LeastSquaresTerm(double[] inputs);
}
