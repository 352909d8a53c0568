/*
 * Alternates a control's back colour between BlinkColor and its default on each WinForms timer
 * tick, so a full blink takes two intervals: by default one second coloured, then one second
 * normal.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TalviRen;

namespace AltaNix {
    // blink a control to attract the users attention to it
    public class ControlBlinker {
        public Color BlinkColor { get; set; }
        public int BlinkMilliseconds {
            get { return(_timer.Interval); }
            set { _timer.Interval = value; }
        }

        Control _control;
        Timer _timer;

        public ControlBlinker(Control control) {
            _control = control;
            _timer = new Timer();
            _timer.Tick += _timer_Tick;
            BlinkMilliseconds = 1000;
            BlinkColor = Color.Red;
        }

        bool isBlinkColor = false;
        void _timer_Tick(object sender, EventArgs e) {
            if (isBlinkColor) {
                _control.ResetBackColor();
            } else {
                _control.BackColor = BlinkColor;
            }
            isBlinkColor = !isBlinkColor;
        }

        public void Start() {
            Enabled = true;
        }

        public void Stop() {
            Enabled = false;
        }

        /// <summary>
        /// Every change resets the colour and the phase, so stopping leaves the default colour.
        /// Starting calls the tick handler at once, so the first blink shows without waiting one
        /// interval.
        /// </summary>
        public bool Enabled {
            get {
                return(_timer.Enabled);
            }
            set {
                _timer.Enabled = value;
                _control.ResetBackColor();
                isBlinkColor = false;
                if (value) {
                    _timer_Tick(null, null);
                }
            }
        }
    }
}
