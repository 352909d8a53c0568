/*
 * Wraps an unregister callback given at construction; Unregister invokes that callback each time
 * it is called.
 */
using System;

namespace TalviRen.Config
{
    public class SettingChangedTracker
    {
        Action _unregisterAction = null;

        public SettingChangedTracker(Action unregisterAction)
        {
            _unregisterAction = unregisterAction;
        }

        public void Unregister()
        {
            _unregisterAction();
        }
    }
}
