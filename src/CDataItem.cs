/*
 * Plain record for one data item: name, mapped property, allowed integer range, type codes and
 * indexing fields.
 */
namespace ZalriNex
{
    public class CDataItem
    {
        public int fDataItemID;
        public string fDescription;
        public string fPropertyName;
        public int fMinValue;
        public int fMaxValue;
        public EDataItemType fDataItemTypeID;
        public EPropertyType fPropertyTypeID;
        public int fFlag_Indexed;
        public int fIndexValue;
    }
}
