/*
 * Checks a folder, a match file and two picture boxes, then runs an abmBioLayerCheck over the
 * match file, or an abmBioLayerCheckMissed over an output file and an answer file. Status lines go
 * to a MessageWindow built on the given RichTextBox. The three check entry points each keep their
 * abmBioLayerCheck in a shared field for the length of its run, which is how stop reaches a check
 * already in progress. getStatus can be called first to report which prerequisite is absent.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Peldador.TransApplet80.Helper80;

namespace Peldador.TransApplet80.Utility80
{
    public class CheckMatch
    {
        internal MessageWindow msg;
        public PictureBox p1, p2;
        private abmBioLayerCheck abms2c;
        /// <summary>
        /// The constructor gives this a trailing backslash, so "C:\img" becomes "C:\img\" and a
        /// file name can be appended directly.
        /// </summary>
        public string path = "";
        public string matchDotTextFile = "match.txt";        
        public int delay = 1000;

        public CheckMatch(RichTextBox display3a, PictureBox p1a, PictureBox p2a, string path1, string fileName1)
        {
            msg = new MessageWindow(display3a);
            p1 = p1a;
            p2 = p2a;
            path = path1;
            if (!path.EndsWith("\\"))
                path += "\\";
            // The file name is stored as given and not joined with path, so a relative name is
            // resolved against the process working directory rather than the image folder.
            matchDotTextFile = fileName1;
        }

        public int DelayTime
        {
            get {return delay;}
            set {delay = value;}
        }

        
        /// <summary>
        /// Check that the folder, match file and picture boxes exist
        /// </summary>
        public bool getStatus()
        {
            // Checks run in a fixed order (folder, match file, box 1, box 2), and the first one
            // that fails appends its message and returns, so only one problem is reported per
            // call.
            bool fe = Directory.Exists(path);
            if (!fe)
            {
                appendText("Image folder does not exist!\n");
                return false;
            }
            fe = File.Exists(matchDotTextFile);
            if (!fe)
            {
                appendText("Matching file does not exist:\n " + matchDotTextFile + "\n");
                return false;
            }
            if (p1 == null)
            {
                appendText("Picutre Box 1 does not exist!\n");
                return false;
            }
            if (p2 == null)
            {
                appendText("Picutre Box 2 does not exist!\n");
                return false;
            }
            return true;
        }

        public bool stop()
        {
            // Returns false when no check is running, because abms2c holds an instance only while
            // matchDotTextCheck, check or threadStart is inside run.
            if (abms2c == null)
                return false;
            return abms2c.stop();
        }


        public bool matchDotTextCheck()
        {
            if (!File.Exists(matchDotTextFile))
            {
                setText("Invalid file: " + matchDotTextFile + "\n");
                return false;
            }
            setText("Checking " + matchDotTextFile + "...\n");
            // The instance is kept in the field before run is called so that stop, called from
            // another thread, can reach it, and it is cleared once run returns.
            abms2c = new abmBioLayerCheck(this);
            abms2c.run(matchDotTextFile);
            abms2c = null;
            return true;
        }


        /// <summary>
        /// Start check
        /// </summary>
        public void check()
        {
            if (!File.Exists(matchDotTextFile))
            
            {
                setText("Invalid file: " + matchDotTextFile + "\n");
                return;
            }
            setText("Checking " + matchDotTextFile + "...\n");
            abms2c = new abmBioLayerCheck(this);
            abms2c.run(matchDotTextFile);
            abms2c = null;
            
            
        }

        /// <summary>
        /// Thread entry point for checking the match file
        /// </summary>
        public void threadStart(object oNotUsed)
        {
            if (!File.Exists(matchDotTextFile))
            {
                setText("Invalid file: " + matchDotTextFile + "\n");
                return;
            }
            setText("Checking " + matchDotTextFile + "...\n");
            abms2c = new abmBioLayerCheck(this);
            abms2c.run(matchDotTextFile);
            abms2c = null;
        }


        /// <summary>
        /// Compare the results from match file to the answer file to check accuracy
        /// </summary>
        /// <param name="outputFile"></param>
        /// <param name="answerFile"></param>
        public bool getThreshold(
            string outputFile, string answerFile)
        {
            
            if (!File.Exists(outputFile))
            {
                setText("Invalid file: " + outputFile + "\n");
                return false;
            }
            
            if (!File.Exists(answerFile))
            {
                setText("Invalid file: " + answerFile + "\n");
                return false;
            }
           
            setText("Checking Template Matching Results!\n");
            // This checker is held only in a local variable, so stop cannot reach it while it
            // runs.
            abmBioLayerCheckMissed abms2cm = new abmBioLayerCheckMissed(this);
            abms2cm.run(0, outputFile , answerFile, 1);
            return true;
        }


        internal void appendText(string s)
        {
            msg.appendText(s);
        }

        internal void setText(string s)
        {
            msg.setText(s);
        }
    }
}
