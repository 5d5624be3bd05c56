/*
 * Places an Apply button and a Close button, pressed by Escape through BaseForm's shortcut search,
 * at the foot of a 240 by 320 screen.
 */
using System.Windows.Forms;
using Resources;

namespace CommonUI
{
    /// <summary>
    /// A settings screen with Apply and Close buttons at its foot, which the form wires itself.
    /// </summary>
    public class BaseApplyCloseForm : BaseForm
    {
        protected CustomButtonCtrl btnApply;
        protected CustomButtonCtrl btnClose;

        public BaseApplyCloseForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btnApply = new CommonUI.CustomButtonCtrl();
            this.btnClose = new CommonUI.CustomButtonCtrl();
            this.SuspendLayout();
            // 
            // btnApply
            // 
            this.btnApply.Image = ButtonImages.Metal;
            this.btnApply.Location = new System.Drawing.Point(137, 277);
            this.btnApply.Name = "btnApply";
            this.btnApply.Shortcut = Shortcuts.None;
            this.btnApply.Size = new System.Drawing.Size(98, 40);
            this.btnApply.State = CommonUI.CustomButtonCtrl.ButtonState.Normal;
            this.btnApply.Text = "Apply";
            // 
            // btnClose
            // 
            this.btnClose.Image = ButtonImages.BackArrow;
            this.btnClose.Location = new System.Drawing.Point(3, 277);
            this.btnClose.Name = "btnClose";
            this.btnClose.Shortcut = Shortcuts.Escape;
            this.btnClose.Size = new System.Drawing.Size(128, 40);
            this.btnClose.State = CommonUI.CustomButtonCtrl.ButtonState.Normal;
            this.btnClose.Text = "Close";
            // 
            // BaseApplyCloseForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.Name = "BaseApplyCloseForm";
            this.ResumeLayout(false);
        }
    }
}
