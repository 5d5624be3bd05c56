using System;
using System.Drawing;
using System.Windows.Forms;
using Resources;

namespace CommonUI
{
    /// <summary>
    /// The tester's button: its ButtonImages picture from ImageMgr on the left, its text beside it,
    /// and a Shortcut key that presses it on its form.
    /// </summary>
    public class CustomButtonCtrl : Control
    {
        /// <summary>
        /// Normal buttons are drawn light, Common ones (the form's usual actions) in the caption colour.
        /// </summary>
        public enum ButtonState
        {
            Normal,
            Common
        }

        private ButtonImages m_image = ButtonImages.None;
        private Shortcuts m_shortcut = Shortcuts.None;
        private ButtonState m_state = ButtonState.Normal;

        public CustomButtonCtrl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public ButtonImages Image
        {
            get { return m_image; }
            set { m_image = value; Invalidate(); }
        }

        public Shortcuts Shortcut
        {
            get { return m_shortcut; }
            set { m_shortcut = value; }
        }

        public ButtonState State
        {
            get { return m_state; }
            set { m_state = value; Invalidate(); }
        }

        /// <summary>
        /// Raises Click as a press does, when the button is enabled.
        /// </summary>
        public void PerformClick()
        {
            if (Enabled)
            {
                OnClick(EventArgs.Empty);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            e.Graphics.FillRectangle(m_state == ButtonState.Common ? SystemBrushes.GradientActiveCaption : SystemBrushes.Control, bounds);
            e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, bounds);

            int textLeft = 4;
            Bitmap image = ImageMgr.GetInstance().GetButtonImage(m_image);
            if (image != null)
            {
                e.Graphics.DrawImage(image, 4, (Height - image.Height) / 2);
                textLeft += image.Width + 4;
            }

            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(textLeft, 0, Width - textLeft - 4, Height),
                Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
            base.OnPaint(e);
        }
    }
}
