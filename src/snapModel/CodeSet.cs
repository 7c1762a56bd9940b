/*
 * Defines the object-layer entity for a code set: an integer key, CodeSetID, and a required
 * Description. Each setter calls ReportPropertyChanging before it stores the value and
 * ReportPropertyChanged after it, so a context that tracks the object records the edit. The static
 * partial hooks around those calls compile to nothing unless another part of the class gives them
 * a body. CreateCodeSet sets both required values in one call and returns an untracked instance.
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
    [EdmEntityTypeAttribute(NamespaceName="snapModel", Name="CodeSet")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class CodeSet : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new CodeSet object.
        /// </summary>
        /// <param name="codeSetID">Initial value of the CodeSetID property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        public static CodeSet CreateCodeSet(global::System.Int32 codeSetID, global::System.String description)
        {
            CodeSet codeSet = new CodeSet();
            codeSet.CodeSetID = codeSetID;
            codeSet.Description = description;
            return codeSet;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 CodeSetID
        {
            get
            {
                return _CodeSetID;
            }
            set
            {
                // An unchanged key returns early, so assigning the same CodeSetID fires no events.
                // Changing the key of an entity a context already tracks makes
                // ReportPropertyChanging throw, because Entity Framework does not let tracked key
                // values change.
                if (_CodeSetID != value)
                {
                    OnCodeSetIDChanging(value);
                    ReportPropertyChanging("CodeSetID");
                    // For an int, SetValidValue returns the value as given.
                    _CodeSetID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CodeSetID");
                    OnCodeSetIDChanged();
                }
            }
        }
        private global::System.Int32 _CodeSetID;
        /// <summary>
        /// Partial declarations with no body here, so the calls to them in the setter are removed
        /// at compile time.
        /// </summary>
        static partial void OnCodeSetIDChanging(global::System.Int32 value);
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
                // Unlike the key setter, this one has no equality check, so assigning the same
                // text still raises both change notifications.
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                // Passing false marks Description as non-nullable, so assigning null throws
                // ConstraintException and the field keeps its old value.
                _Description = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        private global::System.String _Description;
        static partial void OnDescriptionChanging(global::System.String value);
        static partial void OnDescriptionChanged();

        #endregion
    }
    #endregion
    
}
