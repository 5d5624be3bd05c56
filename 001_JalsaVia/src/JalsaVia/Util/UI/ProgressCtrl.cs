/*
 * Shows a message label above a progress bar and mirrors the progress reported by the
 * ProgressManager instance. Subscribe attaches handlers to the manager's Created, Changed and
 * Disposed events. Created resets and enables the control, Changed updates the text and the bar,
 * and Disposed clears and disables it. A handler raised off the UI thread re-posts itself there
 * with BeginInvoke. Unsubscribe, also run from Dispose, detaches the handlers so the manager stops
 * holding a reference to this control.
 */
#region USING STATEMENTS

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalsaVia.Util.UI;
#endregion USING STATEMENTS

namespace JalsaVia.Util.UI
{

    public class ProgressCtrl : UserControl
    {
        #region Members

        readonly ProgressManager m_progressManager;
        /// <summary>
        /// Guards Subscribe and Unsubscribe so the handlers are attached at most once and detached
        /// only if attached. Without it, a second Subscribe would add duplicate handlers and each
        /// event would run twice.
        /// </summary>
        bool m_subscribed;

        IContainer components;
        Label lblMessage;
        Panel pnlText;
        ProgressBarCtrl progressBar;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressCtrl"/> class.
        /// </summary>
        public ProgressCtrl()
        {
            InitializeComponent();
            // Kept in a field so that Unsubscribe removes the handlers from the same instance that
            // Subscribe added them to.
            m_progressManager = ProgressManager.GetInstance();
            lblMessage.Text = "";
        }

        #endregion Constructors

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Subscribes this instance.
        /// </summary>
        public void Subscribe()
        {
            if (m_subscribed) return;

            lblMessage.Text = String.Empty;
            progressBar.PercentMode = true;
            progressBar.Percent = 0;
            // The control stays disabled until the manager raises Created.
            Enabled = false;

            m_progressManager.Created += m_progressManager_Created;
            m_progressManager.Changed += m_progressManager_Changed;
            m_progressManager.Disposed += m_progressManager_Disposed;

            m_subscribed = true;
        }

        /// <summary>
        /// Unsubscribes this instance.
        /// </summary>
        public void Unsubscribe()
        {
            if (!m_subscribed) return;

            m_progressManager.Created -= m_progressManager_Created;
            m_progressManager.Changed -= m_progressManager_Changed;
            m_progressManager.Disposed -= m_progressManager_Disposed;

            Enabled = false;
            lblMessage.Text = String.Empty;
            m_subscribed = false;
        }

        #endregion PUBLIC

        #region PRIVATE

        /// <summary>
        /// Handles the Created event of the m_progressManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        private void m_progressManager_Created(object sender, ProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                // Queues the same handler on the UI thread without blocking the thread that raised
                // the event. The return keeps the controls from being touched off that thread.
                BeginInvoke(
                   new EventHandler<ProgressEventArgs>(m_progressManager_Created),
                   new object[] { sender, e });

                return;
            }

            lblMessage.Text = String.Empty;
            progressBar.PercentMode = true;
            progressBar.Percent = 0;
            Enabled = true;
        }

        /// <summary>
        /// Handles the Changed event of the m_progressManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        private void m_progressManager_Changed(object sender, ProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(
                   new EventHandler<ProgressEventArgs>(m_progressManager_Changed),
                   new object[] { sender, e });
                return;
            }

            // Only assigns when the text differs, so repeated updates with the same message do not
            // reset the label.
            if (!lblMessage.Text.Equals(e.Message))
                lblMessage.Text = e.Message;

            // In percent mode the bar takes e.Percent, for example 40 for 40%. Otherwise e.Percent
            // is ignored and IndicateProgress is called once for each Changed event.
            if (e.PercentMode)
                progressBar.Percent = e.Percent;
            else
                progressBar.IndicateProgress();
        }

        /// <summary>
        /// Handles the Disposed event of the m_progressManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        private void m_progressManager_Disposed(object sender, ProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(
                   new EventHandler<ProgressEventArgs>(m_progressManager_Disposed),
                   new object[] { sender, e });

                return;
            }

            lblMessage.Text = String.Empty;
            Enabled = false;
        }

        #endregion PRIVATE

        #endregion Methods

        private void ProgressCtrl_Resize(object sender, EventArgs e)
        {
            // Forces the whole control to repaint after a size change.
            Invalidate();
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            // Child components are released first, then the event handlers are detached. Because
            // Unsubscribe returns early when not subscribed, disposing a control that never
            // subscribed does nothing extra.
            if (disposing && components != null)
                components.Dispose();
            // The shared manager outlives this control.
            if (disposing)
                Unsubscribe();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Two 20-pixel strips fill the 40-pixel control: the message panel is docked at the top
        /// and the bar at the bottom. Scaling follows DPI relative to 96.
        /// </summary>
        private void InitializeComponent()
        {
            lblMessage = new Label();
            pnlText = new Panel();
            progressBar = new ProgressBarCtrl();
            pnlText.SuspendLayout();
            SuspendLayout();
            //
            // lblMessage
            //
            lblMessage.BackColor = SystemColors.Control;
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.Location = new Point(0, 0);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(716, 20);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "lblMessage";
            //
            // pnlText
            //
            pnlText.BackColor = Color.Transparent;
            pnlText.Controls.Add(lblMessage);
            pnlText.Dock = DockStyle.Top;
            pnlText.Location = new Point(0, 0);
            pnlText.Margin = new Padding(0);
            pnlText.Name = "pnlText";
            pnlText.Size = new Size(716, 20);
            pnlText.TabIndex = 2;
            //
            // progressBar
            //
            progressBar.BackColor = SystemColors.Control;
            progressBar.Dock = DockStyle.Bottom;
            progressBar.Location = new Point(0, 20);
            progressBar.Name = "progressBar";
            progressBar.Percent = 0;
            progressBar.PercentMode = true;
            progressBar.Size = new Size(716, 20);
            progressBar.TabIndex = 1;
            //
            // ProgressCtrl
            //
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.Control;
            Controls.Add(progressBar);
            Controls.Add(pnlText);
            DoubleBuffered = true;
            Name = "ProgressCtrl";
            Size = new Size(716, 40);
            Resize += ProgressCtrl_Resize;
            pnlText.ResumeLayout(false);
            ResumeLayout(false);
        }

    }


}
