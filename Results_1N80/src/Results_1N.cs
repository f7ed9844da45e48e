/*
 * Each field is its own list and grows only through its add call. The number of matches is the
 * length of the score list, so a match counts once addScore is called, whatever the other lists
 * hold. Reading past the end of a shorter list gives "". sort copies every field into a new object
 * through getFields, and toStringNN writes one tab-separated line per match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Peldador.TransApplet80.Results_1N80
{
    /// <summary>
    /// The result list of every part: one list of strings per field, a match being the entries at
    /// one index. A field that was not filled for a match reads as "".
    /// </summary>
    public class Results_1N
    {
        internal List<string> imageID = new List<string>();
        internal List<string> imageName = new List<string>();
        internal List<string> imagePath = new List<string>();
        internal List<string> x = new List<string>();
        internal List<string> y = new List<string>();
        internal List<string> w = new List<string>();
        internal List<string> h = new List<string>();
        internal List<string> r = new List<string>();
        internal List<string> score = new List<string>();
        /// <summary>
        /// Key0 to Key9 live in this array, and the constructor creates every list, so no add or
        /// get ever meets a null list.
        /// </summary>
        internal List<string>[] key = new List<string>[10];

        public Results_1N()
        {
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = new List<string>();
            }
        }

        /// <summary>
        /// The order is the nine named fields, then the ten keys. sort relies on two objects giving
        /// the same order, so that index k names the same field in both.
        /// </summary>
        private List<string>[] getFields()
        {
            return new List<string>[] { imageID, imageName, imagePath, x, y, w, h, r, score }.Concat(key).ToArray();
        }

        /// <summary>
        /// A negative index or one past the end gives "" instead of throwing.
        /// </summary>
        private string get(List<string> list, int i)
        {
            if (i < 0 || i >= list.Count)
            {
                return "";
            }
            return list[i];
        }

        public void addImageID(string s) { imageID.Add(s); }
        public void addImageName(string s) { imageName.Add(s); }
        public void addImagePath(string s) { imagePath.Add(s); }
        public void addX(string s) { x.Add(s); }
        public void addY(string s) { y.Add(s); }
        public void addW(string s) { w.Add(s); }
        public void addH(string s) { h.Add(s); }
        public void addR(string s) { r.Add(s); }
        public void addScore(string s) { score.Add(s); }
        public void addKey0(string s) { key[0].Add(s); }
        public void addKey1(string s) { key[1].Add(s); }
        public void addKey2(string s) { key[2].Add(s); }
        public void addKey3(string s) { key[3].Add(s); }
        public void addKey4(string s) { key[4].Add(s); }
        public void addKey5(string s) { key[5].Add(s); }
        public void addKey6(string s) { key[6].Add(s); }
        public void addKey7(string s) { key[7].Add(s); }
        public void addKey8(string s) { key[8].Add(s); }
        public void addKey9(string s) { key[9].Add(s); }

        public string getImageID(int i) { return get(imageID, i); }
        public string getImageName(int i) { return get(imageName, i); }
        public string getImagePath(int i) { return get(imagePath, i); }
        public string getX(int i) { return get(x, i); }
        public string getY(int i) { return get(y, i); }
        public string getW(int i) { return get(w, i); }
        public string getH(int i) { return get(h, i); }
        public string getR(int i) { return get(r, i); }
        public string getScore(int i) { return get(score, i); }
        public string getKey0(int i) { return get(key[0], i); }
        public string getKey1(int i) { return get(key[1], i); }
        public string getKey2(int i) { return get(key[2], i); }
        public string getKey3(int i) { return get(key[3], i); }
        public string getKey4(int i) { return get(key[4], i); }
        public string getKey5(int i) { return get(key[5], i); }
        public string getKey6(int i) { return get(key[6], i); }
        public string getKey7(int i) { return get(key[7], i); }
        public string getKey8(int i) { return get(key[8], i); }
        public string getKey9(int i) { return get(key[9], i); }

        /// <summary>
        /// Only the score list is counted. An entry in another field beyond this count can still be
        /// read by its getter, but sort and toStringNN leave it out.
        /// </summary>
        public int getNumberOfMatches()
        {
            return score.Count;
        }

        public bool getStatus()
        {
            return getNumberOfMatches() > 0;
        }

        /// <summary>
        /// A new list with every field of every match, highest score first; equal scores keep
        /// their order.
        /// </summary>
        public Results_1N sort()
        {
            Results_1N sorted = new Results_1N();
            // Every score must parse as an integer; "" or "0.5" throws FormatException.
            // OrderByDescending is stable: scores 90, 95 and 90 give the order 1, 0, 2.
            int[] order = Enumerable.Range(0, getNumberOfMatches()).OrderByDescending(i => int.Parse(getScore(i))).ToArray();
            List<string>[] from = getFields();
            List<string>[] to = sorted.getFields();
            for (int k = 0; k < from.Length; k++)
            {
                foreach (int i in order)
                {
                    // A missing entry is copied as "", so every list in the sorted copy has
                    // exactly one entry per match.
                    to[k].Add(get(from[k], i));
                }
            }
            return sorted;
        }

        public string toStringNN()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < getNumberOfMatches(); i++)
            {
                // The columns are index, ID, name, path, score, X, Y, W and H; R and the keys are
                // not written.
                sb.Append(i + "\t" + getImageID(i) + "\t" + getImageName(i) + "\t" + getImagePath(i) + "\t" + getScore(i)
                    + "\t" + getX(i) + "\t" + getY(i) + "\t" + getW(i) + "\t" + getH(i) + "\n");
            }
            return sb.ToString();
        }
    }
}
