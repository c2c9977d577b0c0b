/*
 * A form that raises ReceivedWndMsg for each message reaching default processing. Handlers set
 * IsHandled to skip base handling.
 */
using System;
using System.Windows.Forms;

namespace PrireRa.ImageControl
{
    public class ReceiveWinMsgForm : Form
    {
        public event EventHandler<WnProcEventArgs> ReceivedWndMsg;

        protected override void DefWndProc(ref Message m)
        {
            WnProcEventArgs e = new WnProcEventArgs(m);
            ReceivedWndMsg?.Invoke(this, e);
            if (!e.IsHandled)
            {
                base.DefWndProc(ref m);
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Sets WS_EX_NOACTIVATE so the form's windows do not take activation or focus.
                cp.ExStyle |= 0x08000000;
                return cp;
            }
        }

    }
}
