/*
 * Reads the whole DataItems table into CDataItem objects once, at construction. Callers then find
 * an item by its Description and check a value against that item's inclusive MinValue to MaxValue
 * range, all from this in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriNex.snapModel;

namespace ZalriNex
{
    public class CDataItemList
    {
        private snapEntities fSnapEntities;
        private List<CDataItem> fDataItems;

        public CDataItemList ()
        {
            fSnapEntities = new snapEntities ();

            prepareDataItems ();
        }

        private void prepareDataItems ()
        {
            fDataItems = new List<CDataItem> ();

            var lDataItems = from lDataItem in fSnapEntities.DataItems
                             select lDataItem;

            CDataItem lCDataItem;

            foreach (DataItem lDataItem in lDataItems)
                {
                    lCDataItem = new CDataItem ();
                    lCDataItem.fDataItemID = lDataItem.DataItemID;
                    lCDataItem.fDescription = lDataItem.Description;
                    lCDataItem.fMinValue = lDataItem.MinValue;
                    lCDataItem.fMaxValue = lDataItem.MaxValue;
                    // The stored numeric IDs are cast straight to the enums, and a number with no
                    // matching member still casts without error.
                    lCDataItem.fDataItemTypeID = (EDataItemType) lDataItem.DataItemTypeID;
                    lCDataItem.fFlag_Indexed = lDataItem.Flag_Indexed;
                    lCDataItem.fIndexValue = lDataItem.IndexValue;
                    lCDataItem.fPropertyName = lDataItem.PropertyName;
                    lCDataItem.fPropertyTypeID = (EPropertyType) lDataItem.PropertyTypeID;

                    fDataItems.Add (lCDataItem);
                }
        }

        public CDataItem getDataItem (string pDataItemName)
        {
            // Matching is on fDescription, not fPropertyName, and is exact and case-sensitive.
            // With duplicate descriptions the first loaded item wins, and no match gives null.
            var result = fDataItems.Where(lDataItem => lDataItem.fDescription == pDataItemName);

            return result.FirstOrDefault();
        }

        public bool ValidateDataItem (string pDataItemName, int pValue)
        {
            CDataItem lDataItem = getDataItem (pDataItemName);

            // Both bounds are inclusive: with MinValue 0 and MaxValue 9, the values 0 and 9 pass
            // and 10 fails. pDataItemName must match a loaded item.
            if (pValue >= lDataItem.fMinValue && pValue <= lDataItem.fMaxValue)
                return true;

            return false;
        }

        public bool ValidateDataItem(string pDataItemName, double pValue)
        {
            CDataItem lDataItem = getDataItem(pDataItemName);

            // The cast truncates toward zero, so 9.7 becomes 9 and passes a maximum of 9, and -0.5
            // becomes 0.
            Int32 lValue = (Int32)pValue;

            if (lValue >= lDataItem.fMinValue && lValue <= lDataItem.fMaxValue)
                return true;

            return false;
        }
    }
}
