using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using TalviRen.Net;

namespace TalviRen.ZenbeTroCom
{
    /// <summary>
    /// The ZenbeTro.AutoFocus object that will be implemented as a COM object to allow
    /// ZenbeTro's autofocus procedure to be invoked from Sequence Generator Pro.
    /// The general idea is that SGP should call StartAutofocus() on this object, and then wait for
    /// the IsBusy property to become false before continuing with the next action in the
    /// imaging script it is running.
    /// 
    /// Here's an AutoHotkey script that will test this COM component from the command line:
    ///		AutofocusObj := ComObjCreate("ZenbeTro.AutoFocus")
    ///		AutofocusObj.Initialize()
    ///		
    ///		MsgBox, % AutofocusObj.AutofocusIsRunning
    ///		AutofocusObj.StartAutofocus()
    ///		while AutofocusObj.AutofocusIsRunning {
    /// 		Sleep, 100
    ///		}
    ///		MsgBox, % AutofocusObj.AutofocusIsRunning
    ///
    ///		MsgBox, % AutofocusObj.NextLogMessage
    ///		
    /// </summary>
    [Guid("210EB79D-E47B-45C2-A921-D734D96BC03F")]
    [ProgId("ZenbeTro.AutoFocus")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class Autofocus
    {
        // When things go wrong, we can't write to console.  So we'll collect messages here
        // and then make them available to our client.  It may poll the object for error messages.
        private Queue<string> _logMessages;

        /// <summary>
        /// COM clients need a public parameterless constructor to create this object by its ProgId.
        /// </summary>
        public Autofocus()
        {
            _logMessages = new Queue<string>();
        }

        public void Initialize()
        {
            
        }

        /// <summary>
        /// Cause ZenbeTro's Autofocus procedure to execute.
        /// </summary>
        public void StartAutofocus()
        {
            try
            {
                // The response body is discarded; only a thrown exception matters, and a failure
                // within the 10*1000 ms timeout is queued for the client instead of escaping
                // through COM.
                string s = WebUtils.HttpGetString("http://127.0.0.1:55555/?cmd=startautofocus", 10*1000);
            }
            catch (System.Exception ex)
            {
                // Messages pile up until the client drains them through NextLogMessage; nothing
                // caps the queue length.
                _logMessages.Enqueue("Error starting ZenbeTro Autofocus: " + ex.Message);
            }
        }

        /// <summary>
        /// Abort autofocus efforts.
        /// </summary>
        public void StopAutofocus()
        {
            // Unlike StartAutofocus, errors here are not caught, so a failed request reaches the
            // COM caller as an exception.
            WebClient wc = new WebClient();
            wc.DownloadString("http://localhost:55555/?cmd=stopautofocus");
        }

        /// <summary>
        /// Ask the autofocus engine if it is currently running.
        /// </summary>
        public bool AutofocusIsRunning
        {
            get
            {
                WebClient wc = new WebClient();
                // Polls the service root with no timeout of its own; any failure propagates to the
                // caller.
                string xml = wc.DownloadString("http://localhost:55555/");
                // Plain substring match, so only this exact casing and spacing counts as busy; any
                // other body, including a malformed one, reads as not running.
                if (xml.Contains("<auto_focus_busy>True</auto_focus_busy>"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The next message to be logged.
        /// </summary>
        public string NextLogMessage
        {
            get
            {
                // Returns null once the queue is empty, so a client loops until it gets null to
                // read every message.
                if (_logMessages.Count > 0)
                {
                    return _logMessages.Dequeue();
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
