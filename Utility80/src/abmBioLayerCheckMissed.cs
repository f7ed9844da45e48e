/*
 * getPairs turns each line that is not blank into "key - match", taken from the same two column
 * indexes in both files. run counts each answer pair that appears in the output and reports each
 * one that does not. It counts output pairs absent from the answers as wrong, and duplicate lines
 * are counted every time they occur.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Peldador.TransApplet80.Utility80
{
    /// <summary>
    /// Compares the pairs of a match output with those of an answer file and reports the
    /// pairs missed and the accuracy.
    /// </summary>
    internal class abmBioLayerCheckMissed
    {
        internal CheckMatch cm;

        public abmBioLayerCheckMissed(CheckMatch cm1)
        {
            cm = cm1;
        }

        public void run(int keyColumn, string outputFile, string answerFile, int matchColumn)
        {
            List<string> output = getPairs(outputFile, keyColumn, matchColumn);
            List<string> answer = getPairs(answerFile, keyColumn, matchColumn);
            int found = 0;
            foreach (string a in answer)
            {
                if (output.Contains(a))
                    found++;
                else
                    cm.appendText("Missed: " + a + "\n");
            }
            int wrong = 0;
            foreach (string o in output)
            {
                if (!answer.Contains(o))
                    wrong++;
            }
            cm.appendText("Answers: " + answer.Count + ", found: " + found + ", missed: "
                + (answer.Count - found) + ", wrong: " + wrong + "\n");
            // With 2 of 3 answers found this gives 66.67. An empty answer file gives 0 / 0, which
            // is NaN.
            cm.appendText("Accuracy: " + (found * 100.0 / answer.Count).ToString("0.##") + "%\n");
        }

        internal List<string> getPairs(string file, int keyColumn, int matchColumn)
        {
            List<string> pairs = new List<string>();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim() == "")
                    continue;
                string[] s = line.Split('\t');
                // A line with fewer columns than keyColumn or matchColumn needs throws
                // IndexOutOfRangeException.
                pairs.Add(s[keyColumn] + " - " + s[matchColumn]);
            }
            return pairs;
        }
    }
}
