/*
 * Loads the code-set value rows for one code-set ID from a new snapEntities context once, at
 * construction, and wraps each row in a prepared CCodeSetValue. After that, GetSNAPValue answers
 * every lookup from this in-memory list without going back to the database, returning -1 when no
 * code matches.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriNex.snapModel;

namespace ZalriNex
{
    public class CCodeSetValueList
    {
        private snapEntities fSnapEntities;
        private List<CCodeSetValue> fCodeSetValues;
        private int fCodeSetID;

        public List<CCodeSetValue> CodeSetValues
        {
            get { return fCodeSetValues; }
        }

        public CCodeSetValueList(int pCodeSetID)
        {
            fSnapEntities = new snapEntities();
            fCodeSetID = pCodeSetID;

            PrepareCodes();
        }

        private void PrepareCodes()
        {
            fCodeSetValues = new List<CCodeSetValue>();

            // Only rows of this code set are read, and the ordering leaves CodeSetValues sorted
            // ascending by code.
            var lCodeSetValues = from lCodeSetValue in fSnapEntities.CodeSetValues
                                 where lCodeSetValue.CodeSetID == fCodeSetID
                                 orderby lCodeSetValue.CodeSet_Value
                                 select lCodeSetValue;

            CCodeSetValue lCodeSetValue_CCodeSetValue;

            foreach (CodeSetValue lCodeSetValue_CodeSetValue in lCodeSetValues)
            {
                lCodeSetValue_CCodeSetValue = new CCodeSetValue();
                lCodeSetValue_CCodeSetValue.Code = lCodeSetValue_CodeSetValue.CodeSet_Value;
                lCodeSetValue_CCodeSetValue.Description = lCodeSetValue_CodeSetValue.Description;
                // The stored SNAP value is a double; the cast drops any fraction.
                lCodeSetValue_CCodeSetValue.SNAPValue = (int)lCodeSetValue_CodeSetValue.SNAPValue;
                // Prepare runs once here, after Code and Description are set, so
                // DescriptionWithCode is ready for callers.
                lCodeSetValue_CCodeSetValue.Prepare();

                fCodeSetValues.Add(lCodeSetValue_CCodeSetValue);
            }

        }

        public int GetSNAPValue(double pInputValue)
        {
            // Matching uses exact double equality, so 2.0 matches a stored code of 2 but 2.0001
            // does not; with duplicate codes the earliest in the list wins.
            var lCode = fCodeSetValues.Where(c => c.Code == pInputValue);

            List<CCodeSetValue> ldata = lCode.ToList();

            if (ldata.Count > 0)
            {
                return ldata.First().SNAPValue;
            }

            return -1;
        }

        public int GetSNAPValue(int pInputValue)
        {
            // The int is widened to double for the comparison, so input 3 matches a stored code of
            // 3.0.
            var lCode = fCodeSetValues.Where(c => c.Code == pInputValue);

            List<CCodeSetValue> ldata = lCode.ToList();

            if (ldata.Count > 0)
            {
                return ldata.First().SNAPValue;
            }

            return -1;
        }
    }
}
