/*
 * Shows log messages in a text box by adding its own NLog target and rule to the active logging
 * configuration when the form loads. Messages may arrive on any thread; they are queued under a
 * lock and flushed to the text box on the UI thread. The Pause box holds messages in the queue,
 * and unchecking it flushes them. The Trace and Debug boxes switch those levels on the form's rule
 * only, so other targets keep their own levels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NLog.Config;
using NLog;

namespace TalviRen.Forms
{
    using LogLevel = NLog.LogLevel;

    public class NLogForm : SingleInstanceForm
    {
        private NLogFormTarget _nlogFormTarget;
        private LoggingRule _loggingRule;
        /// <summary>
        /// Shared between the logging threads that enqueue and the UI thread that drains; every
        /// access holds _logMessageQueueLocker.
        /// </summary>
        Queue<string> _logMessageQueue;
        object _logMessageQueueLocker = new object();

        private Button buttonClearLog;
        private LinkLabel linkOpenLogFolder;
        private Panel panelBottom;
        private CheckBox checkBoxTrace;
        private CheckBox checkBoxDebug;
        private TextBox textBoxLog;
        private CheckBox checkBoxPause;
        private System.ComponentModel.IContainer components = null;

        /// <summary>The folder that the "Open log folder" link opens.</summary>
        public string LogFolderPath { get; set; } = Paths.ZenbeTroHomeDir;

        public NLogForm()
        {
            InitializeComponent();
            // ConnectToNLog only runs from the Load handler, so the queue exists before any
            // message can arrive.
            _logMessageQueue = new Queue<string>();
        }

        void ConnectToNLog()
        {
            _nlogFormTarget = new NLogFormTarget();
            _nlogFormTarget.MessageLogged += _textBoxTarget_MessageLogged;
            // Each line reads as timestamp, message, upper-case level, then logger name.
            _nlogFormTarget.Layout = "${longdate} ${message} [${level:uppercase=true}] [${logger}]";

            LoggingConfiguration config = LogUtil.GetActiveLoggerConfiguration();
            // The rule accepts every logger from Trace upward; the Trace and Debug check boxes
            // remove or restore those single levels on this rule only.
            _loggingRule = new LoggingRule("*", LogLevel.Trace, _nlogFormTarget);
            config.LoggingRules.Add(_loggingRule);
            // Reassigning the configuration makes NLog apply the added rule to loggers that
            // already exist.
            LogManager.Configuration = config;
        }

        /// <summary>
        /// NLog may call this from any thread, so the message is only queued under the lock and the
        /// text box is updated on the UI thread through BeginInvoke.
        /// </summary>
        void _textBoxTarget_MessageLogged(string message)
        {
            lock (_logMessageQueueLocker)
            {
                _logMessageQueue.Enqueue(message);
            }

            // Each message posts its own flush, so a flush that finds the queue already drained by
            // an earlier one appends an empty string.
            BeginInvoke(new MethodInvoker(WriteQueueToTextbox));
        }

        void WriteQueueToTextbox()
        {
            // While paused, messages stay in the queue; unchecking Pause flushes everything
            // collected meanwhile.
            if (checkBoxPause.Checked)
            {
                // The flush posted when Pause is unchecked, or the next message, writes these
                // queued messages.
                return;
            }

            StringBuilder sb = new StringBuilder();

            // The whole queue is drained into one string so the text box gets one append per flush
            // rather than one per message.
            lock (_logMessageQueueLocker)
            {
                while (_logMessageQueue.Count > 0)
                {
                    var message = _logMessageQueue.Dequeue();
                    sb.AppendLine(message);
                }
            }

            textBoxLog.AppendText(sb.ToString());
        }

        private void linkOpenLogFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(LogFolderPath);
        }

        /// <summary>
        /// Only this form's rule changes, so other targets keep logging at their own levels.
        /// </summary>
        void EnableDisableLevel(LogLevel level, bool isEnabled)
        {
            if (isEnabled)
            {
                _loggingRule.EnableLoggingForLevel(level);
            }
            else
            {
                _loggingRule.DisableLoggingForLevel(level);
            }

            // Loggers that already exist do not pick up the level change unless they are
            // reconfigured.
            LogManager.ReconfigExistingLoggers();
        }

        private void NLogForm_Load(object sender, EventArgs e)
        {
            ConnectToNLog();
        }

        /// <summary>
        /// Checked is set in InitializeComponent before this handler is attached, so it runs only
        /// on later changes, after Load has created _loggingRule.
        /// </summary>
        private void checkBoxTrace_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableLevel(LogLevel.Trace, checkBoxTrace.Checked);
        }

        private void checkBoxDebug_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableLevel(LogLevel.Debug, checkBoxDebug.Checked);
        }

        private void buttonClearLog_Click(object sender, EventArgs e)
        {
            // Only the displayed text is cleared; messages queued while paused remain and appear
            // when Pause is unchecked.
            textBoxLog.Clear();
        }

        private void checkBoxPause_CheckedChanged(object sender, EventArgs e)
        {
            // Checking Pause needs no action, because each later flush checks the box and returns
            // early.
            if (!checkBoxPause.Checked)
            {
                WriteQueueToTextbox();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The bottom panel is anchored to the bottom edge and the log box to all four edges, so
        /// resizing the form gives the extra space to the log. Trace and Debug start checked to
        /// match the rule, which accepts Trace and up.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBottom = new Panel();
            this.checkBoxPause = new CheckBox();
            this.checkBoxDebug = new CheckBox();
            this.checkBoxTrace = new CheckBox();
            this.linkOpenLogFolder = new LinkLabel();
            this.buttonClearLog = new Button();
            this.textBoxLog = new TextBox();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelBottom.Controls.Add(this.checkBoxPause);
            this.panelBottom.Controls.Add(this.checkBoxDebug);
            this.panelBottom.Controls.Add(this.checkBoxTrace);
            this.panelBottom.Controls.Add(this.linkOpenLogFolder);
            this.panelBottom.Controls.Add(this.buttonClearLog);
            this.panelBottom.Location = new Point(0, 335);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(541, 30);
            this.panelBottom.TabIndex = 1;
            // 
            // checkBoxPause
            // 
            this.checkBoxPause.AutoSize = true;
            this.checkBoxPause.Location = new Point(399, 7);
            this.checkBoxPause.Name = "checkBoxPause";
            this.checkBoxPause.Size = new Size(56, 17);
            this.checkBoxPause.TabIndex = 3;
            this.checkBoxPause.Text = "Pause";
            this.checkBoxPause.UseVisualStyleBackColor = true;
            this.checkBoxPause.CheckedChanged += new EventHandler(this.checkBoxPause_CheckedChanged);
            // 
            // checkBoxDebug
            // 
            this.checkBoxDebug.AutoSize = true;
            this.checkBoxDebug.Checked = true;
            this.checkBoxDebug.CheckState = CheckState.Checked;
            this.checkBoxDebug.Location = new Point(162, 7);
            this.checkBoxDebug.Name = "checkBoxDebug";
            this.checkBoxDebug.Size = new Size(58, 17);
            this.checkBoxDebug.TabIndex = 3;
            this.checkBoxDebug.Text = "Debug";
            this.checkBoxDebug.UseVisualStyleBackColor = true;
            this.checkBoxDebug.CheckedChanged += new EventHandler(this.checkBoxDebug_CheckedChanged);
            // 
            // checkBoxTrace
            // 
            this.checkBoxTrace.AutoSize = true;
            this.checkBoxTrace.Checked = true;
            this.checkBoxTrace.CheckState = CheckState.Checked;
            this.checkBoxTrace.Location = new Point(102, 7);
            this.checkBoxTrace.Name = "checkBoxTrace";
            this.checkBoxTrace.Size = new Size(54, 17);
            this.checkBoxTrace.TabIndex = 3;
            this.checkBoxTrace.Text = "Trace";
            this.checkBoxTrace.UseVisualStyleBackColor = true;
            this.checkBoxTrace.CheckedChanged += new EventHandler(this.checkBoxTrace_CheckedChanged);
            // 
            // linkOpenLogFolder
            // 
            this.linkOpenLogFolder.AutoSize = true;
            this.linkOpenLogFolder.Location = new Point(3, 8);
            this.linkOpenLogFolder.Name = "linkOpenLogFolder";
            this.linkOpenLogFolder.Size = new Size(88, 13);
            this.linkOpenLogFolder.TabIndex = 1;
            this.linkOpenLogFolder.TabStop = true;
            this.linkOpenLogFolder.Text = "Open log folder...";
            this.linkOpenLogFolder.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkOpenLogFolder_LinkClicked);
            // 
            // buttonClearLog
            // 
            this.buttonClearLog.Anchor = AnchorStyles.Right;
            this.buttonClearLog.Location = new Point(463, 3);
            this.buttonClearLog.Name = "buttonClearLog";
            this.buttonClearLog.Size = new Size(75, 23);
            this.buttonClearLog.TabIndex = 0;
            this.buttonClearLog.Text = "Clear";
            this.buttonClearLog.UseVisualStyleBackColor = true;
            this.buttonClearLog.Click += new EventHandler(this.buttonClearLog_Click);
            // 
            // textBoxLog
            // 
            this.textBoxLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxLog.Location = new Point(0, 1);
            this.textBoxLog.Margin = new Padding(0);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ScrollBars = ScrollBars.Both;
            this.textBoxLog.Size = new Size(538, 331);
            this.textBoxLog.TabIndex = 3;
            this.textBoxLog.WordWrap = false;
            // 
            // NLogForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(541, 365);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.panelBottom);
            this.Name = "NLogForm";
            this.Text = "Log";
            this.Load += new EventHandler(this.NLogForm_Load);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
