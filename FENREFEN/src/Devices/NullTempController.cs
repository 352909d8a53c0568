/*
 * Temperature controller with no fans or sensors: each query returns an empty array and SetPower
 * is ignored.
 */
using FENREFEN;

namespace FENREFEN.Devices
{
	internal class NullTempController : IUglyTempController
	{
		public string[] GetFanNames(){
			return new string[] { };
		}

		public bool[] GetFanStatus(){
			return new bool[] { };
		}

		public double[] GetTemperatures(){
			return new double[] { };
		}

		public void SetPower(int index, bool on){
			// Nothing
		}
	}
}
