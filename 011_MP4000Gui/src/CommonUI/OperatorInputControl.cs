/*
 * Pairs a single-line operator name box with a multiline comment box and exposes their text as
 * OperatorName and OperatorComment; reading or writing a property goes straight to its box, with
 * no checks.
 */
using System.Windows.Forms;

namespace CommonUI
{
    /// <summary>
    /// The operator's name and comment for the test report.
    /// </summary>
    public class OperatorInputControl : UserControl
    {
        private Label lblOperatorName;
        private TextBox txtOperatorName;
        private Label lblOperatorComment;
        private TextBox txtOperatorComment;

        public OperatorInputControl()
        {
            InitializeComponent();
        }

        public string OperatorName
        {
            get { return txtOperatorName.Text; }
            set { txtOperatorName.Text = value; }
        }

        public string OperatorComment
        {
            get { return txtOperatorComment.Text; }
            set { txtOperatorComment.Text = value; }
        }

        private void InitializeComponent()
        {
            this.lblOperatorName = new System.Windows.Forms.Label();
            this.txtOperatorName = new System.Windows.Forms.TextBox();
            this.lblOperatorComment = new System.Windows.Forms.Label();
            this.txtOperatorComment = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblOperatorName
            // 
            this.lblOperatorName.Location = new System.Drawing.Point(5, 5);
            this.lblOperatorName.Name = "lblOperatorName";
            this.lblOperatorName.Size = new System.Drawing.Size(230, 20);
            this.lblOperatorName.Text = "Operator name:";
            // 
            // txtOperatorName
            // 
            this.txtOperatorName.Location = new System.Drawing.Point(5, 25);
            this.txtOperatorName.Name = "txtOperatorName";
            this.txtOperatorName.Size = new System.Drawing.Size(230, 21);
            this.txtOperatorName.TabIndex = 0;
            // 
            // lblOperatorComment
            // 
            this.lblOperatorComment.Location = new System.Drawing.Point(5, 60);
            this.lblOperatorComment.Name = "lblOperatorComment";
            this.lblOperatorComment.Size = new System.Drawing.Size(230, 20);
            this.lblOperatorComment.Text = "Comment:";
            // 
            // txtOperatorComment
            // 
            this.txtOperatorComment.Location = new System.Drawing.Point(5, 80);
            this.txtOperatorComment.Multiline = true;
            this.txtOperatorComment.Name = "txtOperatorComment";
            this.txtOperatorComment.Size = new System.Drawing.Size(230, 110);
            this.txtOperatorComment.TabIndex = 1;
            // 
            // OperatorInputControl
            // 
            this.Controls.Add(this.lblOperatorName);
            this.Controls.Add(this.txtOperatorName);
            this.Controls.Add(this.lblOperatorComment);
            this.Controls.Add(this.txtOperatorComment);
            this.Name = "OperatorInputControl";
            this.Size = new System.Drawing.Size(240, 200);
            this.ResumeLayout(false);
        }
    }
}
