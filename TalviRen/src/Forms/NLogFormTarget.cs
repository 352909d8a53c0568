using System;
using System.Windows.Forms;
using NLog;
using NLog.Targets;

namespace TalviRen.Forms
{
    /// <summary>
    /// NLog target that captures output and passes each rendered message on through the <see cref="MessageLogged"/> event.
    /// </summary>
    public class NLogFormTarget : TargetWithLayout
    {
        public event Action<string> MessageLogged;
        
        public NLogFormTarget()
        {
        }

        /// <summary>
        /// Renders with this target's Layout; with no subscriber the message is dropped.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            string message = this.Layout.Render(logEvent);
            if (MessageLogged != null)
            {
                MessageLogged(message);
            }
        }
    }
}
