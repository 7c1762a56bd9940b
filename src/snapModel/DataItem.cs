/*
 * Defines the object-layer entity for a data item. Its attributes make seven int properties
 * together form the entity key: DataItemID, MinValue, MaxValue, DataItemTypeID, Flag_Indexed,
 * IndexValue and PropertyTypeID. Two items with the same DataItemID that differ in any of the
 * other six parts are therefore separate entities. Description and PropertyName are the only
 * properties outside the key, and both accept null. CreateDataItem sets the seven key parts and
 * leaves both strings null. Every setter calls ReportPropertyChanging before it stores the value
 * and ReportPropertyChanged after it, and the key setters first return if the value is unchanged.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace ZalriNex.snapModel
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="snapModel", Name="DataItem")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class DataItem : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DataItem object.
        /// </summary>
        /// <param name="dataItemID">Initial value of the DataItemID property.</param>
        /// <param name="minValue">Initial value of the MinValue property.</param>
        /// <param name="maxValue">Initial value of the MaxValue property.</param>
        /// <param name="dataItemTypeID">Initial value of the DataItemTypeID property.</param>
        /// <param name="flag_Indexed">Initial value of the Flag_Indexed property.</param>
        /// <param name="indexValue">Initial value of the IndexValue property.</param>
        /// <param name="propertyTypeID">Initial value of the PropertyTypeID property.</param>
        public static DataItem CreateDataItem(global::System.Int32 dataItemID, global::System.Int32 minValue, global::System.Int32 maxValue, global::System.Int32 dataItemTypeID, global::System.Int32 flag_Indexed, global::System.Int32 indexValue, global::System.Int32 propertyTypeID)
        {
            // Each assignment goes through its setter. Because a fresh object holds 0 in every
            // int, passing 0 for any key part fires no events for that part, since the setter sees
            // no change.
            DataItem dataItem = new DataItem();
            dataItem.DataItemID = dataItemID;
            dataItem.MinValue = minValue;
            dataItem.MaxValue = maxValue;
            dataItem.DataItemTypeID = dataItemTypeID;
            dataItem.Flag_Indexed = flag_Indexed;
            dataItem.IndexValue = indexValue;
            // The two string properties are not factory parameters, so they stay null until they
            // are set.
            dataItem.PropertyTypeID = propertyTypeID;
            return dataItem;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 DataItemID
        {
            get
            {
                return _DataItemID;
            }
            set
            {
                // Every key setter follows this pattern. An equal value returns at once, and a
                // different value on an entity the context already tracks makes
                // ReportPropertyChanging throw, because tracked key values cannot change.
                if (_DataItemID != value)
                {
                    OnDataItemIDChanging(value);
                    ReportPropertyChanging("DataItemID");
                    _DataItemID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DataItemID");
                    OnDataItemIDChanged();
                }
            }
        }
        private global::System.Int32 _DataItemID;
        /// <summary>
        /// Partial hooks with no body in this part of the class. The hook calls in each setter
        /// compile to nothing unless some part of the class implements them.
        /// </summary>
        static partial void OnDataItemIDChanging(global::System.Int32 value);
        static partial void OnDataItemIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                // Description is outside the key and has no equality check, so every assignment
                // raises both change events, even with the same text.
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                // Passing true allows null, so a null Description is stored without error.
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        private global::System.String _Description;
        static partial void OnDescriptionChanging(global::System.String value);
        static partial void OnDescriptionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 MinValue
        {
            get
            {
                return _MinValue;
            }
            set
            {
                // Any int is accepted. No ordering between MinValue and MaxValue is enforced here,
                // so a MinValue of 10 with a MaxValue of 5 is stored as given.
                if (_MinValue != value)
                {
                    OnMinValueChanging(value);
                    ReportPropertyChanging("MinValue");
                    _MinValue = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MinValue");
                    OnMinValueChanged();
                }
            }
        }
        private global::System.Int32 _MinValue;
        static partial void OnMinValueChanging(global::System.Int32 value);
        static partial void OnMinValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 MaxValue
        {
            get
            {
                return _MaxValue;
            }
            set
            {
                // MaxValue is a key part like MinValue, so changing either one gives a different
                // entity identity, not just an edit to the same row.
                if (_MaxValue != value)
                {
                    OnMaxValueChanging(value);
                    ReportPropertyChanging("MaxValue");
                    _MaxValue = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MaxValue");
                    OnMaxValueChanged();
                }
            }
        }
        private global::System.Int32 _MaxValue;
        static partial void OnMaxValueChanging(global::System.Int32 value);
        static partial void OnMaxValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 DataItemTypeID
        {
            get
            {
                return _DataItemTypeID;
            }
            set
            {
                // DataItemTypeID is a key part. Two rows that differ only in this value are
                // separate entities.
                if (_DataItemTypeID != value)
                {
                    OnDataItemTypeIDChanging(value);
                    ReportPropertyChanging("DataItemTypeID");
                    _DataItemTypeID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DataItemTypeID");
                    OnDataItemTypeIDChanged();
                }
            }
        }
        private global::System.Int32 _DataItemTypeID;
        static partial void OnDataItemTypeIDChanging(global::System.Int32 value);
        static partial void OnDataItemTypeIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Flag_Indexed
        {
            get
            {
                return _Flag_Indexed;
            }
            set
            {
                // Flag_Indexed is an int, not a bool, so any int is stored. As a key part, a value
                // of 0 and a value of 1 mark otherwise equal rows as separate entities.
                if (_Flag_Indexed != value)
                {
                    OnFlag_IndexedChanging(value);
                    ReportPropertyChanging("Flag_Indexed");
                    _Flag_Indexed = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Flag_Indexed");
                    OnFlag_IndexedChanged();
                }
            }
        }
        private global::System.Int32 _Flag_Indexed;
        static partial void OnFlag_IndexedChanging(global::System.Int32 value);
        static partial void OnFlag_IndexedChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 IndexValue
        {
            get
            {
                return _IndexValue;
            }
            set
            {
                // IndexValue takes any int. Being a key part, it can tell apart several rows that
                // share a DataItemID, such as indexes 0, 1 and 2.
                if (_IndexValue != value)
                {
                    OnIndexValueChanging(value);
                    ReportPropertyChanging("IndexValue");
                    _IndexValue = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IndexValue");
                    OnIndexValueChanged();
                }
            }
        }
        private global::System.Int32 _IndexValue;
        static partial void OnIndexValueChanging(global::System.Int32 value);
        static partial void OnIndexValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                // PropertyName is the second non-key string. It has no equality check, so
                // assigning the current name still reports a change.
                OnPropertyNameChanging(value);
                ReportPropertyChanging("PropertyName");
                // True lets null through, the same as Description, so an item can have no
                // PropertyName.
                _PropertyName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PropertyName");
                OnPropertyNameChanged();
            }
        }
        private global::System.String _PropertyName;
        static partial void OnPropertyNameChanging(global::System.String value);
        static partial void OnPropertyNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 PropertyTypeID
        {
            get
            {
                return _PropertyTypeID;
            }
            set
            {
                // PropertyTypeID is the last of the seven key parts. It is set by CreateDataItem,
                // while PropertyName is not.
                if (_PropertyTypeID != value)
                {
                    OnPropertyTypeIDChanging(value);
                    ReportPropertyChanging("PropertyTypeID");
                    _PropertyTypeID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PropertyTypeID");
                    OnPropertyTypeIDChanged();
                }
            }
        }
        private global::System.Int32 _PropertyTypeID;
        static partial void OnPropertyTypeIDChanging(global::System.Int32 value);
        static partial void OnPropertyTypeIDChanged();

        #endregion
    }
    #endregion
    
}
