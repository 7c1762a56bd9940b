/*
 * Defines the object-layer entity for one value in a code set. It has an integer key, a nullable
 * CodeSetID, a required Description and two doubles, CodeSet_Value and SNAPValue.
 * CreateCodeSetValue fills the four non-nullable properties and leaves CodeSetID null. Every
 * setter calls ReportPropertyChanging before it stores the value and ReportPropertyChanged after
 * it, so a tracking context sees each edit. Only the key setter skips an unchanged value.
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
    [EdmEntityTypeAttribute(NamespaceName="snapModel", Name="CodeSetValue")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class CodeSetValue : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new CodeSetValue object.
        /// </summary>
        /// <param name="codeSetValueID">Initial value of the CodeSetValueID property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="codeSet_Value">Initial value of the CodeSet_Value property.</param>
        /// <param name="sNAPValue">Initial value of the SNAPValue property.</param>
        public static CodeSetValue CreateCodeSetValue(global::System.Int32 codeSetValueID, global::System.String description, global::System.Double codeSet_Value, global::System.Double sNAPValue)
        {
            // CodeSetID is not a factory parameter, so an instance made here starts with CodeSetID
            // null until it is set.
            CodeSetValue codeSetValue = new CodeSetValue();
            codeSetValue.CodeSetValueID = codeSetValueID;
            codeSetValue.Description = description;
            codeSetValue.CodeSet_Value = codeSet_Value;
            codeSetValue.SNAPValue = sNAPValue;
            return codeSetValue;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 CodeSetValueID
        {
            get
            {
                return _CodeSetValueID;
            }
            set
            {
                // The same key returns early with no events. A new key on an entity the context
                // already tracks makes ReportPropertyChanging throw.
                if (_CodeSetValueID != value)
                {
                    OnCodeSetValueIDChanging(value);
                    ReportPropertyChanging("CodeSetValueID");
                    _CodeSetValueID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CodeSetValueID");
                    OnCodeSetValueIDChanged();
                }
            }
        }
        /// <summary>
        /// Partial hooks with no body here; each hook call in the setter compiles away unless
        /// another part of the class defines it.
        /// </summary>
        private global::System.Int32 _CodeSetValueID;
        static partial void OnCodeSetValueIDChanging(global::System.Int32 value);
        static partial void OnCodeSetValueIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> CodeSetID
        {
            get
            {
                return _CodeSetID;
            }
            // No equality check here. Assigning null or the current CodeSetID still raises both
            // notifications.
            set
            {
                OnCodeSetIDChanging(value);
                ReportPropertyChanging("CodeSetID");
                // The nullable overload accepts null, so CodeSetID can be cleared back to no
                // value.
                _CodeSetID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CodeSetID");
                OnCodeSetIDChanged();
            }
        }
        /// <summary>
        /// Starts as null on a new instance, which is how CreateCodeSetValue leaves it.
        /// </summary>
        private Nullable<global::System.Int32> _CodeSetID;
        static partial void OnCodeSetIDChanging(Nullable<global::System.Int32> value);
        static partial void OnCodeSetIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                // Runs on every assignment, including one that repeats the current text.
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                // False makes null invalid: a null Description throws ConstraintException and
                // leaves the old text in place.
                _Description = StructuralObject.SetValidValue(value, false);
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
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Double CodeSet_Value
        {
            get
            {
                return _CodeSet_Value;
            }
            set
            {
                // A double with no equality check, so setting 2.5 when the value is already 2.5
                // still reports a change.
                OnCodeSet_ValueChanging(value);
                ReportPropertyChanging("CodeSet_Value");
                _CodeSet_Value = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CodeSet_Value");
                OnCodeSet_ValueChanged();
            }
        }
        private global::System.Double _CodeSet_Value;
        static partial void OnCodeSet_ValueChanging(global::System.Double value);
        static partial void OnCodeSet_ValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Double SNAPValue
        {
            // SNAPValue is a double here, but FIMWeight.SNAPValue and the keys of the CFIMWeights
            // dictionary are ints. Matching a CodeSetValue to a weight row therefore needs a
            // conversion, and a fractional value such as 3.5 has no exact int match.
            get
            {
                return _SNAPValue;
            }
            set
            {
                // No equality check: every assignment raises the change events, even when the
                // value does not change.
                OnSNAPValueChanging(value);
                ReportPropertyChanging("SNAPValue");
                _SNAPValue = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SNAPValue");
                OnSNAPValueChanged();
            }
        }
        private global::System.Double _SNAPValue;
        static partial void OnSNAPValueChanging(global::System.Double value);
        static partial void OnSNAPValueChanged();
    
        #endregion
    }
    #endregion
    
}
