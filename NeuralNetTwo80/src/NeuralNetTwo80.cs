/*
 * Wraps a NeuralNet80 matcher so that each 1:N or 1:1 search first re-attaches the signature
 * generator and then one filter chosen by fCode, and only then hands the search to nn80_2. Both
 * find methods follow the same order: signature generator, fCode sign check, filter selection (1
 * unsupervised, 2 bio, 3 neural, 0 and anything above 3 unsupervised), then the delegated call. A
 * missing component, an untrained bio or neural filter, or a false return from any setter ends the
 * call with null instead of a result. The layer classes built in the constructor only keep a
 * reference back to this owner.
 */
using Peldador.PolyApplet80;
using Peldador.TransApplet80.Helper80;
using Peldador.TransApplet80.UnsupervisedFilter80;
using Peldador.TransApplet80.BioFilter80;
using Peldador.TransApplet80.NeuralFilter80;
using Peldador.TransApplet80.NeuralNet80;
using Peldador.TransApplet80.Results_1N80;
using System;
using System.Drawing;

namespace Peldador.TransApplet80.NeuralNetTwo80
{
	/// <summary><font face="Helvetica" size="2">
	/// NeuralNet Fingerprint Transformer Version 2A,added filter processing:  
	/// 1. support NNSignatureGenerator80 (poly80) thru setSignatureFilter2()
    /// 2. support all other filters (ufs80,bio80,nff80)
	/// </font></summary>
    public class NeuralNetTwo80
    {
        /// <summary>
        /// Built in the constructor with this instance as owner; the layer chain stores only that
        /// reference.
        /// </summary>
        private NeuralNetTwoLayer myLayer;
        /// <summary>
        /// Not assigned in this class; findMatch11 writes to it only when fCode is 3 and the neural
        /// filter is missing or untrained.
        /// </summary>
        public MessageWindow msg;
        public NNSignatureGenerator80 sigGen80_2;
        public UnsupervisedFilter80.UnsupervisedFilter uf80_2;
        public BioFilter80.BioFilter bf80_2;
        public NeuralFilter80.NeuralFilter nf80_2;
        public NeuralNet80.NeuralNet80 nn80_2;
        /// <summary>
        /// Stores the components as passed; sigGen80_2 and the filters are checked for null on each
        /// find call, not here.
        /// </summary>
        public NeuralNetTwo80(NNSignatureGenerator80 sigGen80_2a
            , UnsupervisedFilter80.UnsupervisedFilter uf80_2a
            , BioFilter80.BioFilter bf80_2a
            , NeuralFilter80.NeuralFilter nf80_2a
            , NeuralNet80.NeuralNet80 nn80_2a
            )
        {
            sigGen80_2 = sigGen80_2a;
            uf80_2 = uf80_2a;
            bf80_2 = bf80_2a;
            nf80_2 = nf80_2a;
            nn80_2 = nn80_2a;
            // 初始化相关
            myLayer = new NeuralNetTwoLayer(this);
        }
        /// <summary>
        /// Returns whatever nn80_2.findMatch1N returns once the signature generator and the
        /// fCode-selected filter are installed; for example, fCode 2 with an untrained bio filter
        /// returns null without calling setBioFilter2.
        /// </summary>
        public Results_1N80.Results_1N findMatch1N(string[] fileList, int fCode)
        {
            if (sigGen80_2 == null) return null; // NNSignatureGenerator -- poly80
            // 1. set back again
            bool flag1 = nn80_2.setSignatureFilter2(sigGen80_2);
            if (!flag1) return null;
            // 3. processing based on fCode
            if (fCode < 0) return null;
            if (fCode == 1)
            {
                if (uf80_2 == null) return null;
                flag1 = nn80_2.setUnsupervisedFilter2(uf80_2);
                if (!flag1) return null;
            }
            else if (fCode == 2)
            {
                if (bf80_2 == null) return null;
                if (!bf80_2.isTrained()) return null;
                flag1 = nn80_2.setBioFilter2(bf80_2);
                if (!flag1) return null;
            }
            else if (fCode == 3)
            {
                if (nf80_2 == null) return null;
                if (!nf80_2.isTrained()) return null;
                flag1 = nn80_2.setNeuralFilter2(nf80_2);
                if (!flag1) return null;
            }
            else // case 0 and others
            {
                if (uf80_2 == null) return null;
                flag1 = nn80_2.setUnsupervisedFilter2(uf80_2);
                if (!flag1) return null;
            }
            // 5. do the main work
            Results_1N80.Results_1N r1N = nn80_2.findMatch1N(fileList, fCode);
            return r1N;
        }
        /// <summary>
        /// Same setup sequence as findMatch1N for one Bitmap; the only difference is that the fCode
        /// 3 failures also write a message to msg before returning null.
        /// </summary>
        public Results_1N80.Results_1N findMatch11(Bitmap img1, int fCode)
        {
            if (sigGen80_2 == null) return null; // NNSignatureGenerator -- poly80
            // 1. set back again
            bool flag1 = nn80_2.setSignatureFilter2(sigGen80_2);
            if (!flag1) return null;
            // 3. processing based on fCode
            if (fCode < 0) return null;
            if (fCode == 1)
            {
                if (uf80_2 == null) return null;
                flag1 = nn80_2.setUnsupervisedFilter2(uf80_2);
                if (!flag1) return null;
            }
            else if (fCode == 2)
            {
                if (bf80_2 == null) return null;
                if (!bf80_2.isTrained()) return null;
                flag1 = nn80_2.setBioFilter2(bf80_2);
                if (!flag1) return null;
            }
            else if (fCode == 3)
            {
                if (nf80_2 == null)
                {
                    msg.appendText("No Neural Net Filter!\n");
                    return null;
                }
                if (!nf80_2.isTrained())
                {
                    msg.appendText("Please train Neural Net Filter!\n");
                    return null;
                }
                flag1 = nn80_2.setNeuralFilter2(nf80_2);
                if (!flag1) return null;
            }
            else // case 0 and others
            {
                if (uf80_2 == null) return null;
                flag1 = nn80_2.setUnsupervisedFilter2(uf80_2);
                if (!flag1) return null;
            }
            // 5. do the main work
            Results_1N80.Results_1N r1N = nn80_2.findMatch11(img1, fCode);
            return r1N;
        }
	}
    //-----------------------------------------
    internal class NeuralNetTwoLayerData
    {
	    private NeuralNetTwo80 owner;
        internal NeuralNetTwoLayerData(NeuralNetTwo80 owner1)
        {
            owner = owner1;
        }
    }
    //-----------------------------------------
    //-----------------------------------------
    internal class NeuralNetTwoLayerLow : NeuralNetTwoLayerData
    {
        /// <summary>
        /// Passes the owner up to NeuralNetTwoLayerData, which stores it.
        /// </summary>
        internal NeuralNetTwoLayerLow(NeuralNetTwo80 owner1) : base(owner1)
        {
        }
    }
    //-----------------------------------------
    internal class NeuralNetTwoLayer : NeuralNetTwoLayerLow
    {
        internal NeuralNetTwoLayer(NeuralNetTwo80 owner1) : base(owner1)
        {
        }
    }
}
