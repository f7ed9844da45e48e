/*
 * run reads the match file line by line and shows one pair of images per line that is not blank.
 * For each pair it writes the two file names and the rest of the line to CheckMatch's text, loads
 * both images from cm.path and then sleeps cm.delay. stop sets a volatile flag that run checks
 * before each line, so a running show ends after the current pair's sleep. setImage puts the
 * picture in its box through Invoke when it is called off the box's thread.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Peldador.TransApplet80.Utility80
{
    /// <summary>
    /// Shows each pair of images named in a match file in CheckMatch's two picture boxes.
    /// </summary>
    internal class abmBioLayerCheck
    {
        internal CheckMatch cm;
        internal volatile bool stopped = false;

        public abmBioLayerCheck(CheckMatch cm1)
        {
            cm = cm1;
        }

        public void run(string matchFile)
        {
            int n = 0;
            string line;
            StreamReader sr = new StreamReader(matchFile);
            while (!stopped && (line = sr.ReadLine()) != null)
            {
                if (line.Trim() == "")
                    continue;
                string[] s = line.Split('\t');
                // "a.png\tb.png\t0.9" becomes "a.png - b.png\t0.9"; the substring keeps the tab
                // before the third column. A line with a single column throws
                // IndexOutOfRangeException on s[1].
                cm.appendText(s[0] + " - " + s[1] + line.Substring(s[0].Length + 1 + s[1].Length) + "\n");
                // The folder and the file name are joined by plain concatenation.
                setImage(cm.p1, cm.path + s[0]);
                setImage(cm.p2, cm.path + s[1]);
                n++;
                Thread.Sleep(cm.delay);
            }
            sr.Close();
            cm.appendText("Pairs shown: " + n + "\n");
        }

        public bool stop()
        {
            stopped = true;
            return true;
        }

        delegate void setImageDelegate(PictureBox p, Image img);

        internal void setImage(PictureBox p, string file)
        {
            Image img = null;
            if (File.Exists(file))
            {
                // The image is copied into a new Bitmap, and the first image and the stream are
                // then closed, so the file is not held open while the copy is shown.
                FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                Image im = Image.FromStream(fs);
                img = new Bitmap(im);
                im.Dispose();
                fs.Close();
            }
            else
                cm.appendText("Image not found: " + file + "\n");
            // A file that is not found leaves img null, which empties the box.
            if (p.InvokeRequired)
                p.Invoke(new setImageDelegate(showImage), new object[] { p, img });
            else
                showImage(p, img);
        }

        internal void showImage(PictureBox p, Image img)
        {
            p.Image = img;
        }
    }
}
