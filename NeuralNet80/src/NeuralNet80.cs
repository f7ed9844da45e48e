/*
 * Neither find method returns a list until setSignatureFilter2 has given a generator and train has
 * stored a key; until then both return null. The private add method scores each image with the
 * filter chosen last, so one of the three filter setters is called before a find method. For each
 * image that passes, add records a box covering the whole image from 0,0. findMatch1N opens and
 * disposes each file in turn and returns the list sorted by score.
 */
using Peldador.PolyApplet80;
using Peldador.TransApplet80.BioFilter80;
using Peldador.TransApplet80.NeuralFilter80;
using Peldador.TransApplet80.Results_1N80;
using Peldador.TransApplet80.UnsupervisedFilter80;
using System.Drawing;

namespace Peldador.TransApplet80.NeuralNet80
{
    /// <summary>
    /// Keeps the signature of a key image and matches images against it with the filter set last;
    /// an image that scores 80 or more is a match.
    /// </summary>
    public class NeuralNet80
    {
        internal NNSignatureGenerator80 sigGen;
        internal UnsupervisedFilter filter;
        internal int[] key;
        internal Helper80.Helper80 h80 = new Helper80.Helper80(null);

        public bool setSignatureFilter2(NNSignatureGenerator80 g)
        {
            if (g == null) return false;
            sigGen = g;
            return true;
        }

        public bool setUnsupervisedFilter2(UnsupervisedFilter f)
        {
            return setFilter(f);
        }

        public bool setBioFilter2(BioFilter f)
        {
            return setFilter(f);
        }

        public bool setNeuralFilter2(NeuralFilter f)
        {
            return setFilter(f);
        }

        /// <summary>
        /// The three public filter setters share this method; a null filter returns false and keeps
        /// the filter set before.
        /// </summary>
        private bool setFilter(UnsupervisedFilter f)
        {
            if (f == null) return false;
            filter = f;
            return true;
        }

        public bool train(Bitmap img)
        {
            if (sigGen == null || img == null) return false;
            // Each call replaces the key, so only the last trained image counts. This does not
            // train a NeuralFilter; that class's own train method adds its signatures.
            key = sigGen.getSignature(img);
            return true;
        }

        public Results_1N findMatch1N(string[] fileList, int fCode)
        {
            if (sigGen == null || key == null) return null;
            Results_1N r = new Results_1N();
            foreach (string f in fileList)
            {
                using (Bitmap b = new Bitmap(f))
                {
                    string name = h80.getFileName(f);
                    add(r, b, h80.getIDFromFileName(name), name, h80.getDirectory(f));
                }
            }
            // sort builds a new list, highest score first, and equal scores keep the order of
            // fileList.
            return r.sort();
        }

        public Results_1N findMatch11(Bitmap img1, int fCode)
        {
            if (sigGen == null || key == null) return null;
            Results_1N r = new Results_1N();
            // ID, name and folder are left empty. An image scoring under 80 gives an empty list,
            // not null.
            add(r, img1, "", "", "");
            return r;
        }

        private void add(Results_1N r, Bitmap b, string id, string name, string folder)
        {
            // The cast truncates, so a score of 79.9 becomes 79 and the image is dropped.
            int score = (int)filter.getScore(key, sigGen.getSignature(b));
            if (score < 80) return;
            r.addImageID(id);
            r.addImageName(name);
            r.addImagePath(folder);
            r.addScore("" + score);
            r.addX("0");
            r.addY("0");
            r.addW("" + b.Width);
            r.addH("" + b.Height);
            // R is filled too, so every field has an entry at the index of this match.
            r.addR("0");
        }
    }
}
