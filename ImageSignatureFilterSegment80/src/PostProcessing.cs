using System;
using System.Collections.Generic;

using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.ImageSignatureFilterSegment80
{
    /// <summary>
    /// Phases 2 and 3 of segmentation: the regions of script.results_1N filtered into rTemp, then
    /// put back with their segment IDs in Key0.
    /// </summary>
    class PostProcessing
    {
        internal ImageSignatureFilterSegmentLayerLow f;
        internal Results_1N rTemp;

        public PostProcessing(ImageSignatureFilterSegmentLayerLow f1)
        {
            f = f1;
        }

        /// <summary>
        /// Leaves out regions without width or height and regions whose image and box were copied
        /// already, as the segmenters of ModelBasedSegments find the same boxes.
        /// </summary>
        public bool Segment_From_Results_to_rTemp()
        {
            Results_1N r = f.script.results_1N;
            if (r == null)
                return false;
            rTemp = new Results_1N();
            HashSet<String> seen = new HashSet<String>();
            for (int i = 0; i < r.getNumberOfMatches(); i++)
            {
                if (int.Parse(r.getW(i)) <= 0 || int.Parse(r.getH(i)) <= 0)
                    continue;
                if (!seen.Add(r.getImagePath(i) + "\t" + r.getImageName(i) + "\t" + r.getX(i) + "\t" + r.getY(i) + "\t" + r.getW(i) + "\t" + r.getH(i)))
                    continue;
                rTemp.addImageID(r.getImageID(i)); rTemp.addImageName(r.getImageName(i)); rTemp.addImagePath(r.getImagePath(i));
                rTemp.addX(r.getX(i)); rTemp.addY(r.getY(i)); rTemp.addW(r.getW(i)); rTemp.addH(r.getH(i));
                rTemp.addScore(r.getScore(i));
            }
            return rTemp.getNumberOfMatches() > 0;
        }

        /// <summary>
        /// A segment ID is the image ID, "_", and the region's number within its image from 0.
        /// </summary>
        public bool Segment1N_NoGenerateTwoFiles_From_rTemp_to_Results()
        {
            Results_1N r = f.script.results_1N;
            Dictionary<String, int> count = new Dictionary<String, int>();
            for (int i = 0; i < f.rTemp.getNumberOfMatches(); i++)
            {
                String id = f.rTemp.getImageID(i);
                int n;
                count.TryGetValue(id, out n);
                count[id] = n + 1;
                r.addImageID(id); r.addImageName(f.rTemp.getImageName(i)); r.addImagePath(f.rTemp.getImagePath(i));
                r.addX(f.rTemp.getX(i)); r.addY(f.rTemp.getY(i)); r.addW(f.rTemp.getW(i)); r.addH(f.rTemp.getH(i));
                r.addScore(f.rTemp.getScore(i));
                r.addKey0(id + "_" + n);
            }
            return r.getNumberOfMatches() > 0;
        }
    }
}
