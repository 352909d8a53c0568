namespace FENREFEN.Services
{
    internal abstract class MotionControllerServiceBase : ServiceBase
    {
        public MotionControllerServiceBase() : base()
        {
        }

        /// <summary>
        /// Gets the collection of axes.
        /// </summary>
        public IAxisCollection<MotionControllerAxis> Axis { get; protected set; }

        /// <summary>
        /// Gets the motion operational target the controller is currently following.
        /// </summary>
        public MotionControllerTarget CurrentTarget { get; protected set; }

        /// <summary>
        /// Gets an indication whether the motion controller is currently following a motion target.
        /// </summary>
        public bool IsFollowingTarget { get; private set; }

        /// <summary>
        /// Gets or sets the path time constant for generating smooth motion.
        /// </summary>
        public double PathTimeConstant { get; set; }

        /// <summary>
        /// Resets internal state following a connection, disconnection or reboot.
        /// </summary>
        protected void ResetState()
        {
            // Clearing the target as well as the flag stops a stale target from being reported
            // after a reconnect.
            IsFollowingTarget = false;
            CurrentTarget = null;
        }

        public void SetTarget(MotionControllerTarget target)
        {
            // The target is stored before the flag is raised, so a reader that sees the flag set
            // also finds a target.
            CurrentTarget = target;
            IsFollowingTarget = true;
        }

        public void Stop()
        {
            // CurrentTarget is kept after stopping; only ResetState clears it.
            IsFollowingTarget = false;
            OnStop();
        }

        protected virtual void OnStop()
        {
        }
    }
}
