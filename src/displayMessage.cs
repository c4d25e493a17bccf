/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.Windows.Forms;

namespace SMARTONEB
{
    class displayMessage
    {
        public displayMessage() { }
    }
}
