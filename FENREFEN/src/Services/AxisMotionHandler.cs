/*
 * Holds an optional stepped script for one axis motion type; a null script marks an empty handler,
 * and Step advances the script.
 */
namespace FENREFEN.Services
{
    using System;
    using System.Collections;
    using TalviRen.Scripting;

    internal class AxisMotionHandler
    {
        public AxisMotionHandler(AxisMotionType motionType, Func<YieldScript, IEnumerator> motionHandlerScript)
        {
            MotionType = motionType;
            // A null script function leaves the handler empty, so IsNone reports true.
            _motionHandler = (motionHandlerScript == null) ? null : new YieldScript(motionHandlerScript);
        }

        public AxisMotionHandler(AxisMotionType motionType, YieldScript motionHandlerScript)
        {
            MotionType = motionType;
            _motionHandler = motionHandlerScript;
        }

        public AxisMotionType MotionType { get; set; }

        public void Step()
        {
            // Passing the field by reference lets YieldScript.Step replace or clear it.
            YieldScript.Step(ref _motionHandler);
        }

        public bool IsNone => _motionHandler == null;

        public static AxisMotionHandler None()
        {
            return _noMotion;
        }

        private YieldScript _motionHandler;
        /// <summary>
        /// Shared empty instance returned by None; the cast is needed because a bare null would
        /// match both constructors.
        /// </summary>
        private static AxisMotionHandler _noMotion = new AxisMotionHandler(AxisMotionType.None, (YieldScript)null);
    }
}
