/*
 * Asks for a password and records whether it matched. PasswordOK stays false unless OK is pressed
 * with text equal to a fixed string, and Back closes the form without changing it.
 */
using System.Windows.Forms;
using CommonUI;

namespace MP_4000Gui
{
    public partial class PasswordForm : BaseForm
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public PasswordForm()
        {
            // Designer initialise
            InitializeComponent();
        }
        #endregion

        #region Methods

        private void btnBack_Click_1(object sender, System.EventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The comparison is exact and case-sensitive, so an empty box or a different case
            // gives false.
            PasswordOK = txtPassword.Text=="benchforme";
            Close();
        }

        #endregion

        #region Properties

        private bool _passwordOk = false;

        public bool PasswordOK
        {
            get { return _passwordOk; }
            private set { _passwordOk = value; }
        }

        #endregion
    }
}
