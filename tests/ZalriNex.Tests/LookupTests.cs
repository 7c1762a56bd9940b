/*
 * Reads the impairment code set and the data item list from the default test database, and checks
 * the code order, the description with its code appended, SNAP value lookup and a data item's
 * range.
 */
using System.Linq;
using Xunit;

namespace ZalriNex.Tests
{
    public class LookupTests
    {
        [Fact]
        public void CodeSetAndDataItemListsReadTheDatabase()
        {
            TestData.UseDatabase();
            CCodeSetValueList lImpairments = new CCodeSetValueList(CConstants.kCSImpairmentCode);
            double[] lCodes = lImpairments.CodeSetValues.Select(c => c.Code).ToArray();

            Assert.Equal(lCodes.OrderBy(c => c), lCodes);
            Assert.Equal("Stroke (1.11)", lImpairments.CodeSetValues[0].DescriptionWithCode);
            Assert.Equal(10, lImpairments.GetSNAPValue(1.11));
            // 1.11 maps to SNAP value 10, while 1.15 gives -1.
            Assert.Equal(-1, lImpairments.GetSNAPValue(1.15));

            CDataItemList lDataItems = new CDataItemList();
            // 18 is the top of RUG_ADL's range and 19 is just past it.
            Assert.True(lDataItems.ValidateDataItem("RUG_ADL", 18));
            Assert.False(lDataItems.ValidateDataItem("RUG_ADL", 19));
        }
    }
}
