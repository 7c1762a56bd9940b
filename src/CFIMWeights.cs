/*
 * Reads every FIMWeight row once, when the object is built, into a dictionary that maps each
 * SNAPValue to a 13-slot array of weights placed by IndexValue. The indexer only reads that cache,
 * and a SNAPValue that was not loaded throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriNex.snapModel;

namespace ZalriNex
{
    public class CFIMWeights
    {
        #region Functions and Subs
        private snapEntities fSnapEntities;

        public double this[int pSNAPValue, int pIndex]
        {
            get { return fFIM_Weights[pSNAPValue][pIndex]; }
        }

        private Dictionary<int, double[]> fFIM_Weights = new Dictionary<int, double[]>();

        public CFIMWeights()
        {
            fSnapEntities = new snapEntities();
            prepareFimWeights();
        }

        private void prepareFimWeights()
        {
            int loc_SNAPValue = -1;
            double[] loc_Weight = null;

            /* Clear the weights before loading them */
            fFIM_Weights.Clear();

            // Sorting by SNAPValue keeps each value's rows together, so each key is added only
            // once. The -1 start value marks that no group is open yet.
            var loc_FIMWeights = from f in fSnapEntities.FIMWeights orderby f.SNAPValue, f.IndexValue select f;

            foreach (FIMWeight fimWeight in loc_FIMWeights.ToList())
            {
                /* A new SNAPValue starts a new weight array */
                if (loc_SNAPValue != fimWeight.SNAPValue)
                {
                    // IndexValue must be 0 to 12, or storing the weight throws
                    // IndexOutOfRangeException. Slots that get no row stay 0.
                    loc_Weight = new double[13];

                    loc_SNAPValue = fimWeight.SNAPValue;

                    fFIM_Weights.Add(loc_SNAPValue, loc_Weight);
                }

                /* Store the weight */
                loc_Weight[fimWeight.IndexValue] = fimWeight.Weight;
            }
        }
        #endregion
    }
}
