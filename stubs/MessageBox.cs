// Stand-in for System.Windows.Forms.MessageBox, which needs a display that this program's runs and tests do not have:
// the message goes to standard error and the box's only button, OK, is the answer.
using System;

namespace System.Windows.Forms
{
    public static class MessageBox
    {
        public static DialogResult Show(string Texto)
        {
            Console.Error.WriteLine(Texto);
            return DialogResult.OK;
        }
    }
}
