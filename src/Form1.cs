using System.Windows.Forms;

namespace SMARTONEB
{
    /// <summary>
    /// The plain form that dfuProgrammingDialog builds on.
    /// </summary>
    public class Form1 : Form
    {
    }
}
