/*
 * Gives each derived form a logger named for its own runtime type and turns keys into button
 * presses: OnKeyDown searches the control tree depth first and clicks the first enabled, visible
 * CustomButtonCtrl whose Shortcut equals the key.
 */
using System.Windows.Forms;
using SELTEVIA.Util.Logging;

namespace CommonUI
{
    /// <summary>
    /// The base of every tester screen: a key pressed on the form presses the enabled, visible
    /// CustomButtonCtrl whose Shortcut it is.
    /// </summary>
    public class BaseForm : Form
    {
        protected readonly ILog m_log;

        public BaseForm()
        {
            m_log = LogManager.GetLogger(GetType());
            // Lets the form see each key before the focused control does, so shortcuts work
            // wherever focus sits.
            KeyPreview = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Buttons without a shortcut hold Shortcuts.None, whose value is Keys.None, so
            // skipping None keeps them from ever matching; keys already handled are left alone.
            if (e.Handled || (e.KeyCode == Keys.None))
            {
                return;
            }

            CustomButtonCtrl button = FindShortcut(this, e.KeyCode);
            if (button != null)
            {
                e.Handled = true;
                button.PerformClick();
            }
        }

        private static CustomButtonCtrl FindShortcut(Control parent, Keys key)
        {
            foreach (Control control in parent.Controls)
            {
                CustomButtonCtrl button = control as CustomButtonCtrl;
                if ((button != null) && ((Keys)button.Shortcut == key) && button.Enabled && button.Visible)
                {
                    return button;
                }

                button = FindShortcut(control, key);
                if (button != null)
                {
                    return button;
                }
            }
            return null;
        }
    }
}
