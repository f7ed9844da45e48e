using System.Windows.Forms;

namespace Peldador.TransApplet80.Helper80
{
    /// <summary>
    /// Writes messages to the caller's text box, through the box's own thread when called from
    /// another one.
    /// </summary>
    public class MessageWindow
    {
        internal RichTextBox display;

        public MessageWindow(RichTextBox display1)
        {
            display = display1;
        }

        delegate void setTextDelegate(string s);

        public void appendText(string s)
        {
            if (display.InvokeRequired)
            {
                display.Invoke(new setTextDelegate(appendText), new object[] { s });
                return;
            }
            display.AppendText(s);
        }

        public void setText(string s)
        {
            if (display.InvokeRequired)
            {
                display.Invoke(new setTextDelegate(setText), new object[] { s });
                return;
            }
            display.Text = s;
        }
    }
}
