/*
 * Holds one coded value with its description and mapped SNAPValue, and builds a display label from
 * them. Prepare must run after Code and Description are set, because DescriptionWithCode stays
 * null until then and the setters do not refresh it.
 */
using ZalriNex.snapModel;

namespace ZalriNex
{
    public class CCodeSetValue
    {
        private double fCode;
        private string fDescription;
        private int fSNAPValue;
        private string fDescriptionWithCode;

        public double Code
        {
            get { return fCode; }
            set { fCode = value; }
        }

        public int SNAPValue
        {
            get { return fSNAPValue; }
            set { fSNAPValue = value; }
        }

        public string Description
        {
            get { return fDescription; }
            set { fDescription = value; }
        }

        public string DescriptionWithCode
        {
            get { return fDescriptionWithCode; }
        }

        public void Prepare()
        {
            // The code -5 is 'invalid', so we don't bother to show the code for this code.

            if (fCode != -5)
            {
                // For Code 2 and Description "Home" this gives "Home (2)"; the number is formatted
                // with the current culture.
                fDescriptionWithCode = fDescription + " (" + fCode.ToString() + ")";
            }
            else
            {
                fDescriptionWithCode = fDescription;
            }
        }
    }
}
