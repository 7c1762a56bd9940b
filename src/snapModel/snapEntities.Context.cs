using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.EntityClient;

namespace ZalriNex.snapModel 
{
    
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class snapEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new snapEntities object using the connection string found in the 'snapEntities' section of the application configuration file.
        /// </summary>
        public snapEntities() : base("name=snapEntities", "snapEntities") 
        {
            // Lazy loading is on, so navigation properties may query the database when first read.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new snapEntities object.
        /// </summary>
        public snapEntities(string connectionString) : base(connectionString, "snapEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new snapEntities object.
        /// </summary>
        public snapEntities(EntityConnection connection) : base(connection, "snapEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
        #endregion
    
        #region ObjectSet Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CodeSet> CodeSets
        {
            // The object set is created on first access and then cached for the life of this
            // context.
            get
            {
                if ((_CodeSets == null))
                {
                    _CodeSets = base.CreateObjectSet<CodeSet>("CodeSets");
                }
                return _CodeSets;
            }
        }
        private ObjectSet<CodeSet> _CodeSets;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CodeSetValue> CodeSetValues
        {
            get
            {
                if ((_CodeSetValues == null))
                {
                    _CodeSetValues = base.CreateObjectSet<CodeSetValue>("CodeSetValues");
                }
                return _CodeSetValues;
            }
        }
        private ObjectSet<CodeSetValue> _CodeSetValues;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<FIMWeight> FIMWeights
        {
            get
            {
                if ((_FIMWeights == null))
                {
                    _FIMWeights = base.CreateObjectSet<FIMWeight>("FIMWeights");
                }
                return _FIMWeights;
            }
        }
        private ObjectSet<FIMWeight> _FIMWeights;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<DataItem> DataItems
        {
            get
            {
                if ((_DataItems == null))
                {
                    _DataItems = base.CreateObjectSet<DataItem>("DataItems");
                }
                return _DataItems;
            }
        }
        private ObjectSet<DataItem> _DataItems;
        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the CodeSets EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCodeSets(CodeSet codeSet)
        {
            // Only queues the object in the context; nothing is written until SaveChanges is
            // called.
            base.AddObject("CodeSets", codeSet);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the CodeSetValues EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCodeSetValues(CodeSetValue codeSetValue)
        {
            base.AddObject("CodeSetValues", codeSetValue);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the FIMWeights EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToFIMWeights(FIMWeight fIMWeight)
        {
            base.AddObject("FIMWeights", fIMWeight);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the DataItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDataItems(DataItem dataItem)
        {
            base.AddObject("DataItems", dataItem);
        }
        #endregion

        #region Connection
        
        /// <summary>
        /// Runs from every constructor, so the connection string passed in is always replaced by
        /// CConstants.ConnectionString.
        /// </summary>
        private void OnContextCreated()
        {
            // This makes every context open the same per-user compact database file, whatever the
            // caller supplied.
            ((EntityConnection)this.Connection).StoreConnection.ConnectionString = new EntityConnectionStringBuilder(CConstants.ConnectionString).ProviderConnectionString;
        }
        #endregion
    }
    #endregion
}
