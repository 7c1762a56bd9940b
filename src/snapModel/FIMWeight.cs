/*
 * Defines the object-layer entity for one weight row: a FIMWeightID key plus SNAPValue, IndexValue
 * and Weight, all non-nullable. CFIMWeights reads these rows sorted by SNAPValue and then
 * IndexValue, and puts each Weight at slot IndexValue of the array for its SNAPValue. A row with
 * SNAPValue 3, IndexValue 2 and Weight 0.5 is then read back as weights[3, 2] = 0.5. Every setter
 * calls ReportPropertyChanging before it stores the value and ReportPropertyChanged after it, and
 * only the key setter returns early on an unchanged value.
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
    [EdmEntityTypeAttribute(NamespaceName="snapModel", Name="FIMWeight")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class FIMWeight : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new FIMWeight object.
        /// </summary>
        /// <param name="fIMWeightID">Initial value of the FIMWeightID property.</param>
        /// <param name="sNAPValue">Initial value of the SNAPValue property.</param>
        /// <param name="indexValue">Initial value of the IndexValue property.</param>
        /// <param name="weight">Initial value of the Weight property.</param>
        public static FIMWeight CreateFIMWeight(global::System.Int32 fIMWeightID, global::System.Int32 sNAPValue, global::System.Int32 indexValue, global::System.Double weight)
        {
            // All four properties are value types, so this factory sets every property the entity
            // declares.
            FIMWeight fIMWeight = new FIMWeight();
            fIMWeight.FIMWeightID = fIMWeightID;
            fIMWeight.SNAPValue = sNAPValue;
            fIMWeight.IndexValue = indexValue;
            fIMWeight.Weight = weight;
            return fIMWeight;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 FIMWeightID
        {
            get
            {
                return _FIMWeightID;
            }
            set
            {
                // Only the key setter compares first, so reassigning the same FIMWeightID fires no
                // events. A new key on an entity the context already tracks makes
                // ReportPropertyChanging throw.
                if (_FIMWeightID != value)
                {
                    OnFIMWeightIDChanging(value);
                    ReportPropertyChanging("FIMWeightID");
                    _FIMWeightID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FIMWeightID");
                    OnFIMWeightIDChanged();
                }
            }
        }
        private global::System.Int32 _FIMWeightID;
        static partial void OnFIMWeightIDChanging(global::System.Int32 value);
        /// <summary>
        /// Partial hooks with no body in this part of the class; the calls to them compile away
        /// unless another part implements them.
        /// </summary>
        static partial void OnFIMWeightIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 SNAPValue
        {
            get
            {
                return _SNAPValue;
            }
            set
            {
                // No equality check: assigning the current SNAPValue still reports a change to a
                // tracking context.
                OnSNAPValueChanging(value);
                ReportPropertyChanging("SNAPValue");
                _SNAPValue = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SNAPValue");
                OnSNAPValueChanged();
            }
        }
        private global::System.Int32 _SNAPValue;
        static partial void OnSNAPValueChanging(global::System.Int32 value);
        static partial void OnSNAPValueChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 IndexValue
        {
            get
            {
                return _IndexValue;
            }
            set
            {
                // Any int is stored here. CFIMWeights uses this value directly as an index into a
                // 13-slot array, so only values from 0 to 12 load without an exception.
                OnIndexValueChanging(value);
                ReportPropertyChanging("IndexValue");
                _IndexValue = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IndexValue");
                OnIndexValueChanged();
            }
        }
        private global::System.Int32 _IndexValue;
        static partial void OnIndexValueChanging(global::System.Int32 value);
        static partial void OnIndexValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Double Weight
        {
            get
            {
                return _Weight;
            }
            set
            {
                // CFIMWeights copies Weight into its own arrays when it is constructed, so
                // changing a Weight later does not show up in an existing CFIMWeights instance.
                OnWeightChanging(value);
                ReportPropertyChanging("Weight");
                _Weight = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Weight");
                OnWeightChanged();
            }
        }
        private global::System.Double _Weight;
        static partial void OnWeightChanging(global::System.Double value);
        static partial void OnWeightChanged();

        #endregion
    }
    #endregion
    
}
