using System;
using System.Windows.Forms;

namespace ToKMLConversion
{
    static class Program
    {
        /// <summary>
        /// In command-line mode Form1's constructor converts and then closes, which disposes the
        /// form before it was shown; the message loop runs only for a form that is still alive.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form1 form = new Form1();
            if (!form.IsDisposed)
            {
                Application.Run(form);
            }
        }
    }
}
