/*
 * Wraps a MessageWindow on the caller's text box for messages, and offers file saving and
 * splitting of paths, where either slash counts as a separator.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Peldador.TransApplet80.Helper80
{
    /// <summary>
    /// Messages to the caller's text box, file saving and the parts of a file path.
    /// </summary>
    public class Helper80
    {
        internal MessageWindow msg;

        public Helper80(RichTextBox display)
        {
            msg = new MessageWindow(display);
        }

        public void appendText(string s)
        {
            msg.appendText(s);
        }

        public void setText(string s)
        {
            msg.setText(s);
        }

        /// <summary>
        /// Writes the text to the file, creating its folder when it is missing.
        /// </summary>
        public bool saveFile(string fileName, string text)
        {
            // Any failure in creating the folder or writing is reported to the text box and
            // returns false instead of throwing. A name without a separator has directory "" and
            // is written relative to the current directory with no folder created. An existing
            // file is overwritten.
            try
            {
                string dir = getDirectory(fileName);
                if (dir != "" && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                StreamWriter sw = new StreamWriter(fileName);
                sw.Write(text);
                sw.Close();
            }
            catch (Exception e)
            {
                appendText(e.ToString() + "\n");
                return false;
            }
            return true;
        }

        private int lastSeparator(string path)
        {
            // The later of the two separators, or -1 when neither is present. Then getFileName
            // returns the whole path and getDirectory returns "".
            return Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
        }

        public string getFileName(string path)
        {
            return path.Substring(lastSeparator(path) + 1);
        }

        public string getIDFromFileName(string fileName)
        {
            // Cuts at the last dot only, so "a.b.jpg" gives "a.b"; with no dot the name comes back
            // unchanged.
            int dot = fileName.LastIndexOf('.');
            if (dot < 0)
            {
                return fileName;
            }
            return fileName.Substring(0, dot);
        }

        public string getDirectory(string path)
        {
            int i = lastSeparator(path);
            if (i < 0)
            {
                return "";
            }
            return path.Substring(0, i);
        }
    }
}
