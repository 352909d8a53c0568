/*
 * Rotator with no hardware behind it: every command does nothing, the jog limit is 0, and
 * GotoMechPos returns 0.
 */
using FENREFEN;

namespace FENREFEN.Devices
{
	internal class NullRotator : IUglyRotator
	{
		public bool HasOwnConnection { get { return false; } }

		public int MaxJogVelocityDegsPerSec { get { return 0; } }

		public void Connect()
		{
		}

		public void Disconnect()
		{
		}

		public void EnableDisableDrive(bool enable)
		{
			// Nothing
		}

		public void FindHome()
		{
			// Nothing
		}

		public UglyRotatorStatus GetStatus()
		{
			// Exists and IsConnected are both false, so callers see a rotator that does not exist
			// rather than a disconnected one.
			return UglyRotatorStatus.DoesNotExist();
		}

		public long GotoMechPos(double posDegs)
		{
			return 0;
		}

		public void Jog(double degsPerSec)
		{
			// Nothing
		}

		public void RequestStatusUpdate()
		{
			// Nothing
		}

		public void Stop()
		{
			// Nothing
		}
	}
}
