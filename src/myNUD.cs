using System.Windows.Forms;

namespace SMARTONEB
{
    /// <summary>
    /// The numeric up-down control of the forms; it adds nothing to NumericUpDown.
    /// </summary>
    public class myNUD : NumericUpDown
    {
    }
}
