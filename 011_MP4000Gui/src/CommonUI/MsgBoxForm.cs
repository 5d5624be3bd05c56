/*
 * Shows a modal, maximised message whose buttons depend on the type. Show sets the caption and
 * text, shows either OK or Yes and No, resets the result and blocks in ShowDialog until a button
 * handler stores its answer and closes the form. Closing the form any other way returns None.
 */
using System;
using Resources;
using Util;

namespace CommonUI
{
    /// <summary>
    /// The tester's message box: the text with OK for Info and Error, Yes and No for YesNo.
    /// </summary>
    public class MsgBoxForm : BaseForm
    {
        private System.Windows.Forms.Label lblText;
        private CustomButtonCtrl btnOK;
        private CustomButtonCtrl btnYes;
        private CustomButtonCtrl btnNo;
        private MsgBoxResult m_result;

        public MsgBoxForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message modally and returns the answer.
        /// </summary>
        public MsgBoxResult Show(MsgBoxEventArgs e)
        {
            bool yesNo = e.Type == MsgBoxEventArgs.MsgBoxType.YesNo;
            // A YesNo box is captioned Question; the other types are captioned with their enum
            // name.
            Text = yesNo ? "Question" : e.Type.ToString();
            lblText.Text = e.Text;
            btnOK.Visible = !yesNo;
            btnYes.Visible = yesNo;
            btnNo.Visible = yesNo;

            // Reset before each showing, so a form shown again never returns the previous answer.
            m_result = MsgBoxResult.None;
            ShowDialog();
            return m_result;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Answer(MsgBoxResult.OK);
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            Answer(MsgBoxResult.Yes);
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            Answer(MsgBoxResult.No);
        }

        private void Answer(MsgBoxResult result)
        {
            m_result = result;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblText = new System.Windows.Forms.Label();
            this.btnOK = new CommonUI.CustomButtonCtrl();
            this.btnYes = new CommonUI.CustomButtonCtrl();
            this.btnNo = new CommonUI.CustomButtonCtrl();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(5, 10);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(230, 255);
            this.lblText.Text = "lblText";
            // 
            // btnOK
            // 
            this.btnOK.Image = ButtonImages.Metal;
            this.btnOK.Location = new System.Drawing.Point(71, 277);
            this.btnOK.Name = "btnOK";
            this.btnOK.Shortcut = Shortcuts.None;
            this.btnOK.Size = new System.Drawing.Size(98, 40);
            this.btnOK.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnYes
            // 
            this.btnYes.Image = ButtonImages.IconA;
            this.btnYes.Location = new System.Drawing.Point(3, 277);
            this.btnYes.Name = "btnYes";
            this.btnYes.Shortcut = Shortcuts.None;
            this.btnYes.Size = new System.Drawing.Size(115, 40);
            this.btnYes.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnYes.Text = "Yes";
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Image = ButtonImages.IconNo;
            this.btnNo.Location = new System.Drawing.Point(122, 277);
            this.btnNo.Name = "btnNo";
            this.btnNo.Shortcut = Shortcuts.None;
            this.btnNo.Size = new System.Drawing.Size(115, 40);
            this.btnNo.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnNo.Text = "No";
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // MsgBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "MsgBoxForm";
            this.Text = "Message";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
    }
}
