using System.Windows.Forms;

namespace CommonUI
{
    /// <summary>
    /// The key that presses a CustomButtonCtrl on its form; each value is that key's code.
    /// </summary>
    public enum Shortcuts
    {
        None = Keys.None,
        F12 = Keys.F12,
        Escape = Keys.Escape,
        a = Keys.A,
        Key0 = Keys.D0,
        Key1 = Keys.D1,
        Key2 = Keys.D2,
        Key3 = Keys.D3
    }
}
