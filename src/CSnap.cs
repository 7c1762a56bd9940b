/*
 * Holds one input record as a set of properties and parses a comma-separated line into them. Each
 * property starts at a sentinel: -5 for missing, -1 for invalid, or Undefined and
 * DateTime.MinValue. Columns must be assigned first, because its setter builds the per-column
 * data-item descriptors that ConvertLineToSnap reads by position. Each cell is parsed according to
 * its descriptor's type, range-checked, and written to the named property by reflection. The
 * Derive* methods then compute values such as the FIM total, length of stay, age and mapped
 * code-set values from those properties. Initialise_Base resets everything for the next record,
 * and problems collect in fErrorList, with an optional decision-path log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ZalriNex
{
    public abstract class CSnap
    {
        #region Public Properties

        /// <summary>
        /// Set only by the two DeriveLongTerm methods and never exposed through a property, so a
        /// subclass reads it directly.
        /// </summary>
        protected bool          fFlag_LongTerm;
        /// <summary>
        /// Length-of-stay cut-off for the long-term flag; a stay counts as long term when it is at
        /// or above this value. At the default of 0, any non-negative stay counts.
        /// </summary>
        protected int           fLengthOfStay_Threshold = 0;
        protected string        fSnapClass;
        protected bool          fClassifySuccess;

        protected EEpisodeType   fEpisodeType = EEpisodeType.Undefined;
        /// <summary>
        /// Exposed as int so that reflection writes from WriteProperty can pass a boxed int. The
        /// setter casts any integer into the enum without a range check.
        /// </summary>
        public int EpisodeType       { get { return (int)fEpisodeType; }   set { fEpisodeType = (EEpisodeType)value; } }

        protected int    fLengthOfStay = -5;
        public int LengthOfStay      { get { return fLengthOfStay; }  set{ fLengthOfStay = value; } }

        protected int    fAge = -5;
        public int Age               { get { return fAge; }           set { fAge = value; } }
        
        protected int    fFlag_AssessmentOnly = -5;
        public int Flag_AssessmentOnly          { get { return fFlag_AssessmentOnly; }          set { fFlag_AssessmentOnly = value; } }

        protected EPhaseType fPhaseType = EPhaseType.Undefined;
        public int PhaseType         { get { return (int)fPhaseType; }      set { fPhaseType = (EPhaseType)value; } }
        
        protected int    fRUG_ADL = -5;
        public int RUG_ADL           { get { return fRUG_ADL; }       set { fRUG_ADL = value; } }
        
        protected int    fPCPSS = -5;
        public int PCPSS             { get { return fPCPSS; }         set { fPCPSS = value; } }
        
        /// <summary>
        /// Stored as double, so the -5 and -1 sentinels here are compared as exact doubles in
        /// DeriveImpairmentCodeGroup.
        /// </summary>
        protected double fImpairmentCode = -5;
        public double ImpairmentCode    { get { return fImpairmentCode; } set { fImpairmentCode = value; } }

        /// <summary>
        /// Has no public property; it is set only by DeriveImpairmentCodeGroup.
        /// </summary>
        protected EImpairmentCodeGroup fImpairmentCodeGroup = EImpairmentCodeGroup.Undefined;
        #region FIM
        protected int    fFIM_Motor = -5;
        public int FIM_Motor        { get { return fFIM_Motor; }     set { fFIM_Motor = value; } }
        protected int    fFIM_Cognition = -5;
        public int FIM_Cognition    { get { return fFIM_Cognition; } set { fFIM_Cognition = value; } }
        /// <summary>
        /// Filled only by DeriveFIM_FromSubscales.
        /// </summary>
        protected int    fFIM_Total = -5;

        /// <summary>
        /// Sized from the item-count constant, with every slot starting at -5.
        /// </summary>
        protected CIndexedItems fFIM_Items = new CIndexedItems(CConstants.kNumFimItems);
        public CIndexedItems FIM_Items  { get { return fFIM_Items; } set { fFIM_Items = value; } }
        #endregion

        #region HoNOS
        protected CIndexedItems fHoNOS_Items = new CIndexedItems(CConstants.kNumHoNOSItems);
        public CIndexedItems HoNOS_Items  { get { return fHoNOS_Items; } set { fHoNOS_Items = value; } }
        
        protected int    fHoNOS_OveractiveBehaviour = -5;
        public int HoNOS_OveractiveBehaviour        { get { return fHoNOS_OveractiveBehaviour; } set { fHoNOS_OveractiveBehaviour = value; } }
        
        protected int    fHoNOS_ADL = -5;
        public int HoNOS_ADL                        { get { return fHoNOS_ADL; }                 set { fHoNOS_ADL = value; } }
        
        protected int    fHoNOS_Total = -5;
        public int HoNOS_Total                      { get { return fHoNOS_Total; }               set { fHoNOS_Total = value; } }
        #endregion

        protected EFocusOfCare   fFocusOfCare = EFocusOfCare.Undefined;
        public int FocusOfCare       { get { return (int)fFocusOfCare; }    set { fFocusOfCare = (EFocusOfCare)value; } }

        protected string fRecordIdentifier = "";
        public string RecordIdentifier { get { return fRecordIdentifier; } set { fRecordIdentifier = value; } }

        protected int    fFlag_AssessmentOnly_DSS = -5;
        public int Flag_AssessmentOnly_DSS              { get { return fFlag_AssessmentOnly_DSS; }       set { fFlag_AssessmentOnly_DSS = value; } }
        
        protected int    fPhaseType_DRS = -5;
        public int PhaseType_DRS                        { get { return fPhaseType_DRS; }                 set { fPhaseType_DRS = value; } }
        
        protected DateTime fDateOfBirth = DateTime.MinValue;
        public DateTime DateOfBirth                     { get { return fDateOfBirth; }                   set { fDateOfBirth = value; } }
        
        protected DateTime fDateStart = DateTime.MinValue;
        public DateTime DateStart                       { get { return fDateStart; }                     set { fDateStart = value; } }
        
        protected DateTime fDateEnd = DateTime.MinValue;
        public DateTime DateEnd                         { get { return fDateEnd; }                       set { fDateEnd = value; } }
        
        protected EDataItemValid fDateOfBirth_Valid = EDataItemValid.Undefined;
        /// <summary>
        /// The date *_Valid properties are int-typed because validateAndWriteDate writes 1 or -1 to
        /// "&lt;DateProperty&gt;_Valid" by reflection. So every date data item needs a matching
        /// property with that exact suffix.
        /// </summary>
        public int DateOfBirth_Valid                    { get { return (int)fDateOfBirth_Valid; }              set { fDateOfBirth_Valid = (EDataItemValid)value; } }
        
        protected EDataItemValid fDateStart_Valid = EDataItemValid.Undefined;
        public int DateStart_Valid                      { get { return (int)fDateStart_Valid; }                set { fDateStart_Valid = (EDataItemValid)value; } }
        
        protected EDataItemValid fDateEnd_Valid = EDataItemValid.Undefined;
        public int DateEnd_Valid                        { get { return (int)fDateEnd_Valid; }                  set { fDateEnd_Valid = (EDataItemValid)value; } }
        
        protected DateTime fDatePhaseStart = DateTime.MinValue;
        public DateTime DatePhaseStart                  { get { return fDatePhaseStart; }               set { fDatePhaseStart = value; } }
        
        protected DateTime fDatePhaseEnd = DateTime.MinValue;
        public DateTime DatePhaseEnd                    { get { return fDatePhaseEnd; }                 set { fDatePhaseEnd = value; } }
        
        protected EDataItemValid fDatePhaseStart_Valid = EDataItemValid.Undefined;
        public int DatePhaseStart_Valid                 { get { return (int)fDatePhaseStart_Valid; }    set { fDatePhaseStart_Valid = (EDataItemValid)value; } }
        
        protected EDataItemValid fDatePhaseEnd_Valid = EDataItemValid.Undefined;
        public int DatePhaseEnd_Valid                   { get { return (int)fDatePhaseEnd_Valid; }      set { fDatePhaseEnd_Valid = (EDataItemValid)value; } }
        
        protected int    fLeaveDays = -5;
        public int LeaveDays                            { get { return fLeaveDays; }                    set { fLeaveDays = value; } }
        
        protected int    fHoNOS_OveractiveBehaviour_65 = -5;
        public int HoNOS_OveractiveBehaviour_65         { get { return fHoNOS_OveractiveBehaviour_65; } set { fHoNOS_OveractiveBehaviour_65 = value; } }
        
        protected int    fHoNOS_ADL_65 = -5;
        public int HoNOS_ADL_65                         { get { return fHoNOS_ADL_65; }                 set { fHoNOS_ADL_65 = value; } }
        
        protected int    fHoNOS_Total_65 = -5;
        public int HoNOS_Total_65                       { get { return fHoNOS_Total_65; }               set { fHoNOS_Total_65 = value; } }

        public string SnapClass         { get { return fSnapClass; } }
        public bool ClassifySuccess     { get { return fClassifySuccess; } }
        /// <summary>
        /// Stays empty unless LogDecisionPath was true while the append methods ran.
        /// </summary>
        public string DecisionPath      { get { return fDecisionPath.ToString(); } }
        public bool LogDecisionPath     { get { return fLogDecisionPath; } set { fLogDecisionPath = value; } }

        //The below two properties have handling to trigger initialisation of other objects when they are changed. 

        protected EFileFormat fFileFormat = EFileFormat.SnapNative_V3;
        /// <summary>
        /// Every assignment reruns InitialiseColumns, even when the value does not change.
        /// </summary>
        public EFileFormat FileFormat { get { return fFileFormat; } set { fFileFormat = value; InitialiseColumns(); } }
        
        public string[] Columns
        {
            get { return fColumns; }
            // Reassigning the column list always rebuilds fDataItems, so the two arrays stay
            // parallel.
            set { fColumns = value; prepareDataItems(); }
        }
        /// <summary>
        /// Builds one descriptor per column in the same order as fColumns, which lets
        /// ConvertLineToSnap pair cell i with descriptor i. A null fColumns throws here.
        /// </summary>
        protected void prepareDataItems()
        {
            int i = 0;

            fDataItems = new CDataItem[fColumns.Length];

            foreach (string lColumn in fColumns)
            {
                fDataItems[i] = fDataItemManager.getDataItem(lColumn);
                i++;
            }
        }
        protected abstract void InitialiseColumns();
        protected abstract void DeriveDataItems();

        #endregion

        protected StringBuilder fDecisionPath = new StringBuilder();
        protected List<string> fErrorList = new List<string>();

        protected bool fLogDecisionPath = false;
        protected CDataItem[] fDataItems;
        protected string[] fColumns;

        #region CodeSetValueMaps
        /// <summary>
        /// Only fCSVM_ImpairmentCode is created in the constructor. The other two lists must be
        /// assigned before DeriveSNAPValue is asked to map a real value through them.
        /// </summary>
        protected CCodeSetValueList fCSVM_ImpairmentCode;
        protected CCodeSetValueList fCSVM_AssessmentOnly_DSS;
        protected CCodeSetValueList fCSVM_PhaseType_DRS;
        #endregion

        /// <summary>
        /// Resolves column or property names to CDataItem descriptors for prepareDataItems,
        /// ReadDataItem and WritePropertyWithValidation.
        /// </summary>
        protected CDataItemList fDataItemManager;

        #region Constructors
        public CSnap()
        {
            fCSVM_ImpairmentCode = new CCodeSetValueList(CConstants.kCSImpairmentCode);
            fDataItemManager = new CDataItemList();
        }
        #endregion

        /// <summary>
        /// Resets every per-record input and derived field to its sentinel and clears errors and
        /// the decision path, so one instance can be reused line after line. Columns, file format,
        /// the code-set lists, fFlag_LongTerm, fSnapClass and fLengthOfStay_Threshold are left as
        /// they are. fClassifySuccess starts as true here.
        /// </summary>
        protected void Initialise_Base()
        {
            fErrorList.Clear();
            fDecisionPath.Clear();

            fClassifySuccess = true;

            fEpisodeType = EEpisodeType.Undefined;

            fFlag_AssessmentOnly = -5;
            fLengthOfStay = -5;
            fAge = -5;
            fPhaseType = EPhaseType.Undefined;
            fRUG_ADL = -5;

            fPCPSS = -5;

            fImpairmentCode = -5;
            fImpairmentCodeGroup = EImpairmentCodeGroup.Undefined;

            fFIM_Motor = -5;
            fFIM_Cognition = -5;
            fFIM_Total = -5;

            fHoNOS_OveractiveBehaviour = -5;
            fHoNOS_ADL = -5;
            fHoNOS_Total = -5;

            fFocusOfCare = EFocusOfCare.Undefined;

            fDateOfBirth = DateTime.MinValue;
            fDateStart = DateTime.MinValue;
            fDateEnd = DateTime.MinValue;

            fDatePhaseStart = DateTime.MinValue;
            fDatePhaseEnd = DateTime.MinValue;

            fRecordIdentifier = "";
            fFlag_AssessmentOnly_DSS = -5;
            fPhaseType_DRS = -5;

            fDateOfBirth_Valid = EDataItemValid.Undefined;
            fDateStart_Valid = EDataItemValid.Undefined;
            fDateEnd_Valid = EDataItemValid.Undefined;
            fDatePhaseStart_Valid = EDataItemValid.Undefined;
            fDatePhaseEnd_Valid = EDataItemValid.Undefined;

            fLeaveDays = -5;
            fHoNOS_OveractiveBehaviour_65 = -5;
            fHoNOS_ADL_65 = -5;
            fHoNOS_Total_65 = -5;

            // The item arrays are refilled with -5 in place rather than replaced, so references
            // taken through FIM_Items or HoNOS_Items stay live.
            fFIM_Items.Initialise();
            fHoNOS_Items.Initialise();
        }

        /// <summary>
        /// A missing subscale (-5) also gives -1, so the total never reports as missing. For
        /// example, motor 50 and cognition 20 give 70, while motor -5 gives -1.
        /// </summary>
        protected void DeriveFIM_FromSubscales()
        {
            //clinical: If both subscales are valid, total is equal to the sums
            if (fFIM_Motor >= 0 && fFIM_Cognition >= 0)
                fFIM_Total = fFIM_Motor + fFIM_Cognition;
            else
                fFIM_Total = -1;
        }

        protected void DeriveLongTerm_FromLengthOfStay()
        {
            // Uses LengthOfStay exactly as supplied, including sentinels. With the default
            // threshold of 0, -5 and -1 give false, while a stay of 0 gives true.
            fFlag_LongTerm = (fLengthOfStay >= fLengthOfStay_Threshold);

        }
        /// <summary>
        /// Computes length of stay as whole days between the dates minus leave days, and then the
        /// long-term flag. It needs both dates Valid and LeaveDays non-negative. When dates and
        /// leave are all unsupplied, the stay becomes missing (-5). Any other mix, such as one date
        /// valid and one undefined, gives invalid (-1).
        /// </summary>
        protected void DeriveLongTerm_FromDates(EDataItemValid pDateStart_Valid, EDataItemValid pDateEnd_Valid, DateTime pDateStart, DateTime pDateEnd)
        { 
            if (pDateStart_Valid == EDataItemValid.Valid && pDateEnd_Valid == EDataItemValid.Valid && fLeaveDays >= 0) 
            { 
                // A reversed date pair is a logic error rather than a negative stay.
                if (pDateStart > pDateEnd) 
                {
                    raiseError_Logic("DateStart is after DateEnd"); 
                    fLengthOfStay = -1;
                } 
                else
                { 
                    // TimeSpan.Days keeps only whole days. For example, a ten-day span with 3
                    // leave days gives 7.
                    fLengthOfStay = (pDateEnd - pDateStart).Days; 
                    
                    // Leave longer than the span, such as 12 leave days in a 10-day span, is an
                    // error and sets -1.
                    if (fLengthOfStay < fLeaveDays) 
                    { 
                        raiseError_Logic("'LeaveDays' exceeds the difference between Start and End dates."); 
                        fLengthOfStay = -1; 
                    } 
                    else 
                    { 
                        fLengthOfStay = fLengthOfStay - fLeaveDays; 
                    } 
                    
                    // A zero result, from a same-day stay or from leave exactly equal to the span,
                    // is counted as one day. A -1 from the branch above is not affected.
                    if (fLengthOfStay == 0 ) 
                    { 
                        fLengthOfStay = 1; 
                    } 
                } 
                
                // Also runs after the -1 error paths; at a threshold of 0 that gives false.
                fFlag_LongTerm = (fLengthOfStay >= fLengthOfStay_Threshold); 
            } 
            else if (pDateStart_Valid == EDataItemValid.Undefined && pDateEnd_Valid == EDataItemValid.Undefined && fLeaveDays == -5) 
            { 
                fLengthOfStay = -5; 
                fFlag_LongTerm = false; 
            } 
            else 
            { 
                fLengthOfStay = -1; 
                fFlag_LongTerm = false; 
            } 
        }
        /// <summary>
        /// Derives age in whole years at pDateStart from DateOfBirth, but only when Age is still
        /// -5. A supplied Age cell therefore takes precedence, and Initialise_Base resets it to -5
        /// for each record. When both dates are Undefined the age stays missing; any other validity
        /// mix gives -1.
        /// </summary>
        protected void DeriveAge(EDataItemValid pDateStart_Valid, DateTime pDateStart)
        {
            if (fAge != -5) return; //Only derive AGE if it not already provided. 

            if (pDateStart_Valid == EDataItemValid.Valid && fDateOfBirth_Valid == EDataItemValid.Valid)
            {
                if (fDateOfBirth > pDateStart) { raiseError_Logic("DateOfBirth is after DateStart"); fAge = -1; }
                else
                {
                    // The year difference overshoots by one before the birthday. For example, a
                    // June birthday with a March start twenty calendar years later gives 20.
                    // AddYears(20) then lands in June, after the start, so the age becomes 19.
                    fAge = pDateStart.Year - fDateOfBirth.Year;
                    if (fDateOfBirth.AddYears(fAge) > pDateStart) fAge--; //age adjust if not had birthday yet this year

                    // Ages above the configured maximum are treated as invalid rather than
                    // clamped.
                    if (fAge > CConstants.kAgeMaximum) fAge = -1;
                }
            }
            else if (pDateStart_Valid == EDataItemValid.Undefined && fDateOfBirth_Valid == EDataItemValid.Undefined)
            {
                fAge = -5;
            }
            else
            {
                fAge = -1;
            }

        }
        /// <summary>
        /// Maps ImpairmentCode to its group through the impairment code set. A missing code (-5)
        /// leaves the group untouched, with no error. A mapping miss records an error but also
        /// leaves the previous group in place.
        /// </summary>
        protected void DeriveImpairmentCodeGroup()
        {
            if (fImpairmentCode != -5 && fImpairmentCode != -1)
            {
                int vImpairmentCodeGroup = fCSVM_ImpairmentCode.GetSNAPValue(fImpairmentCode);

                if (vImpairmentCodeGroup != -1)
                {
                    fImpairmentCodeGroup = (EImpairmentCodeGroup)vImpairmentCodeGroup;
                }
                else
                { 
                    raiseError_Logic("ImpairmentCode does not map to a valid ImpairmentCode Group.");
                }
            }
            else if (fImpairmentCode == -1)
            {
                // An invalid code marks the group Invalid so that later validation reports it.
                raiseError_Logic("ImpairmentCodeGroup could not be derived due to an invalid or missing ImpairmentCode.");
                fImpairmentCodeGroup = EImpairmentCodeGroup.Invalid;
            }
        }

        #region Initialise Function (Must be overriden)
        public abstract void Initialise();
        #endregion

        #region CodeSetValueMaps

        /// <summary>
        /// Maps the two external codes into internal values. A missing (-5) or invalid (-1) input
        /// both become -1 here. This replaces any Flag_AssessmentOnly or PhaseType read directly
        /// from the line.
        /// </summary>
        protected void DeriveDSSCodeSets_Base()
        {
            fFlag_AssessmentOnly = DeriveSNAPValue(fFlag_AssessmentOnly_DSS, fCSVM_AssessmentOnly_DSS, "Assessment Only (DSS)");
            fPhaseType = (EPhaseType)DeriveSNAPValue(fPhaseType_DRS, fCSVM_PhaseType_DRS, "Phase Type (DRS)");

        }

        /// <summary>
        /// Returns the code set's value for pValue, or -1. Sentinel inputs skip the lookup and add
        /// no error, so a missing item is reported as invalid by later validateDataItem calls.
        /// </summary>
        protected int DeriveSNAPValue(int pValue, CCodeSetValueList pCodeSetValueList, string pDataItemName)
        {
            int vSnapValue = -1;

            if (pValue != -1 && pValue != -5)
            {
                vSnapValue = pCodeSetValueList.GetSNAPValue(pValue);

                if (vSnapValue == -1) raiseError_Property("Mapping, Does not map to a valid SNAP value, " + pDataItemName + ", " + pValue);
            }

            return vSnapValue;
        }
        #endregion

        #region Set & Retrieve Values
        /// <summary>
        /// Splits on every comma with no quoting, so a cell cannot contain a comma. For example,
        /// with three columns, "a,b" fails the count check. Cells map to columns by position, and
        /// blank or whitespace-only cells are skipped, leaving the sentinel from Initialise_Base.
        /// Per-cell parse or range failures go only to the error list; the return value reflects
        /// only the column count.
        /// </summary>
        public bool ConvertLineToSnap(string pLine)
        {
            int vColumn = 0;
            bool vValid = true;

            string[] vValues = pLine.Split(',');

            // fColumns must have been assigned, because it and fDataItems are both read here.
            if (vValues.Length != fColumns.Length)
            {
                raiseError_Property("Line contained " + vValues.Length + " columns when " + fColumns.Length + " columns were required.");

                return false;
            }
            else
            {
                //iterate through each column value specified. 

                foreach (string vColumnName in fColumns)
                {
                    string vValue = vValues[vColumn].Trim();

                    CDataItem vDataItem = fDataItems[vColumn];


                    //write the data. 

                    if (!string.IsNullOrEmpty(vValue)) 
                    {
                        
                        WritePropertyWithValidation_DataItem(vDataItem, vValue); 
                        
                    } 

                    vColumn++;
                }
            }

            return vValid;
        }

        /* Property Read and Write logic */
        public object ReadProperty(string propertyName, EPropertyType lPropertyType = EPropertyType.Property, int? pIndex = null)
        {
            switch (lPropertyType)
            {
                case EPropertyType.Property:
                    // Reflects on the runtime type, so subclass properties are reachable. A name
                    // with no matching public property makes GetProperty return null and the call
                    // throw.
                    return this.GetType().GetProperty(propertyName).GetValue(this, null);
                case EPropertyType.FimItem:
                    // Item reads need pIndex; a null index throws on .Value.
                    return this.FIM_Items[pIndex.Value];
                case EPropertyType.HoNOSItem:
                    return this.HoNOS_Items[pIndex.Value];
                default:
                    return null;
            }
        }
        /// <summary>
        /// Writes by reflection, so propertyValue must already be the property's exact type: a
        /// boxed double for ImpairmentCode, an int for the int-typed properties. For FIM and HoNOS
        /// items the value is unboxed as int, which throws for a boxed double.
        /// </summary>
        protected void WriteProperty(string propertyName, object propertyValue, EPropertyType lPropertyType = EPropertyType.Property, int? pIndex = null)
        {
            switch (lPropertyType)
            {
                case EPropertyType.Property:
                    this.GetType().GetProperty(propertyName).SetValue(this, propertyValue, null);
                    break;
                case EPropertyType.FimItem:
                    this.FIM_Items[pIndex.Value] = (int)propertyValue;
                    break;
                case EPropertyType.HoNOSItem:
                    this.HoNOS_Items[pIndex.Value] = (int)propertyValue;
                    break;
                default:
                    break;
            }
        }

        /* Data-item methods */
        public object ReadDataItem(string pPropertyName)
        {
            // The descriptor supplies the real property name and type. Its own index is used for
            // indexed items, so one named data item can address a single FIM or HoNOS slot.
            CDataItem lDataItem = fDataItemManager.getDataItem(pPropertyName);
            int? lIndex = null;
            if (lDataItem.fFlag_Indexed == 1) { lIndex = lDataItem.fIndexValue; }
            return this.ReadProperty(lDataItem.fPropertyName, lDataItem.fPropertyTypeID, lIndex);
        }

        /// <summary>
        /// Public entry for setting one value by data-item name outside ConvertLineToSnap. Here a
        /// cell could contain commas, which the invariant-culture double parse accepts as thousands
        /// separators.
        /// </summary>
        public bool WritePropertyWithValidation(string pPropertyName, string pPropertyValue, int? pIndex = null)
        {
            //get the data item details

            CDataItem lDataItem = fDataItemManager.getDataItem(pPropertyName);

            return WritePropertyWithValidation_DataItem(lDataItem, pPropertyValue,pIndex); 
        }

        protected bool WritePropertyWithValidation_DataItem(CDataItem pDataItem, string pPropertyValue, int? pIndex = null)
        {
            bool vSuccess = false;

            int? lIndex;
            // The descriptor's index wins over the caller's for indexed items; pIndex matters only
            // for non-indexed descriptors.
            if (pDataItem.fFlag_Indexed == 1) { lIndex = pDataItem.fIndexValue; }
            else { lIndex = pIndex; }

            // An empty value returns false with no write and no error, unlike a malformed value.
            if (!string.IsNullOrEmpty(pPropertyValue))
            {
                switch (pDataItem.fDataItemTypeID)
                {
                    case EDataItemType.Double:
                        vSuccess = validateAndWriteDouble(pDataItem, pPropertyValue, lIndex);
                        break;
                    case EDataItemType.Integer:
                        vSuccess = validateAndWriteInt(pDataItem, pPropertyValue, lIndex);
                        break;
                    case EDataItemType.Date:
                        vSuccess = validateAndWriteDate(pDataItem, pPropertyValue, lIndex);
                        break;
                    case EDataItemType.String:
                        // Strings skip validation and are written exactly as trimmed by the
                        // caller.
                        this.WriteProperty(pDataItem.fPropertyName, pPropertyValue, pDataItem.fPropertyTypeID, lIndex);
                        vSuccess = true;
                        break;
                    // An unrecognised type writes nothing, records no error and returns false.
                    default:
                        break;
                }
            }

            return vSuccess;
        }

        /// <summary>
        /// Parses with the invariant culture, so "." is always the decimal point. On a parse or
        /// range failure it writes -1 as the invalid sentinel, logs an error and returns false.
        /// </summary>
        public bool validateAndWriteDouble(CDataItem pDataItem, string pPropertyValue, int? pIndex = null)
        {
            StringBuilder vErrors = new StringBuilder();

            bool vIsNumeric;
            bool vValidInRange;

            string vPropertyName = pDataItem.fPropertyName;

            double vOut;
            vIsNumeric = double.TryParse(pPropertyValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out vOut);
            
            if (vIsNumeric)
            {
                // A bound of -1 means no bound on that side. With bounds 0 to 100, "150" fails,
                // writes -1d and logs "Property,Not in the range of correct values for this data
                // item (0 to 100),<name>, 150".
                vValidInRange = (pDataItem.fMinValue == -1 || vOut >= pDataItem.fMinValue) && (pDataItem.fMaxValue == -1 || vOut <= pDataItem.fMaxValue);

                if (vValidInRange)
                {
                    WriteProperty(vPropertyName, vOut , pDataItem.fPropertyTypeID, pIndex);
                }
                else
                {
                    vValidInRange = false;
                    vErrors.Append("Property,").Append("Not in the range of correct values for this data item (")
                        .Append(pDataItem.fMinValue).Append(" to ").Append(pDataItem.fMaxValue).Append("),")
                        .Append(vPropertyName).Append(", ").Append(pPropertyValue);
                    this.WriteProperty(vPropertyName, -1d, pDataItem.fPropertyTypeID, pIndex);
                }
            }
            else
            {
                vValidInRange = false;
                vErrors.Append("Property,").Append("Not a valid number,").Append(vPropertyName).Append(", ").Append(pPropertyValue);
                this.WriteProperty(vPropertyName, -1d, pDataItem.fPropertyTypeID, pIndex);
            }


            if (!vValidInRange) raiseError_Property(vErrors.ToString());

            return vValidInRange;


        }

        /// <summary>
        /// Same flow as validateAndWriteDouble, but int.TryParse uses the current culture and
        /// integer style. Text such as "12.0" is therefore "Not a valid number" and stored as -1.
        /// </summary>
        public bool validateAndWriteInt(CDataItem pDataItem, string pPropertyValue, int? pIndex = null)
        {
            StringBuilder vErrors = new StringBuilder();

            bool vIsNumeric;
            bool vValidInRange;

            string vPropertyName = pDataItem.fPropertyName;

            int vOut;
            vIsNumeric = int.TryParse(pPropertyValue, out vOut);

            if (vIsNumeric)
            {
                vValidInRange = (pDataItem.fMinValue == -1 || vOut >= pDataItem.fMinValue) && (pDataItem.fMaxValue == -1 || vOut <= pDataItem.fMaxValue);

                if (vValidInRange)
                {
                    WriteProperty(vPropertyName, vOut , pDataItem.fPropertyTypeID, pIndex);
                }
                else
                {
                    vValidInRange = false;
                    vErrors.Append("Property,").Append("Not in the range of correct values for this data item (")
                        .Append(pDataItem.fMinValue).Append(" to ").Append(pDataItem.fMaxValue).Append("),")
                        .Append(vPropertyName).Append(", ").Append(pPropertyValue);
                    this.WriteProperty(vPropertyName, -1, pDataItem.fPropertyTypeID, pIndex);
                }
            }
            else
            {
                vValidInRange = false;
                vErrors.Append("Property,").Append("Not a valid number,").Append(vPropertyName).Append(", ").Append(pPropertyValue);
                this.WriteProperty(vPropertyName, -1, pDataItem.fPropertyTypeID, pIndex);
            }


            if (!vValidInRange) raiseError_Property(vErrors.ToString());

            return vValidInRange;
        }

        /// <summary>
        /// Parses with the current culture. On success it writes the date and sets
        /// "&lt;name&gt;_Valid" to 1. On failure the date keeps its earlier value and only the flag
        /// is set to -1. The index passed to the flag write is ignored because it targets a plain
        /// property.
        /// </summary>
        public bool validateAndWriteDate(CDataItem pDataItem, string pPropertyValue, int? pIndex = null)
        {
            StringBuilder vErrors = new StringBuilder();

            bool vIsDate;
            bool vValidInRange;

            string vPropertyName = pDataItem.fPropertyName;

            DateTime vOut;
            vIsDate = DateTime.TryParse(pPropertyValue, out vOut);

            if (vIsDate)
            {
                vValidInRange = true;

                /* Write the Date */
                WriteProperty(vPropertyName, vOut , pDataItem.fPropertyTypeID, pIndex);

                /* Write the 'valid' flag for the Date */    
                WriteProperty(vPropertyName + "_Valid", 1, EPropertyType.Property, pIndex);
            }
            else
            {
                vValidInRange = false;
                vErrors.Append("Property,").Append("Not a valid Date,").Append(vPropertyName).Append(", ").Append(pPropertyValue);

                /* Write the 'valid' flag for the Date */    
                WriteProperty(vPropertyName + "_Valid", -1, EPropertyType.Property, pIndex);
            }


            if (!vValidInRange) raiseError_Property(vErrors.ToString());

            return vValidInRange;
        }

        #endregion

        #region Decision Path Logging
        /// <summary>
        /// Appends only while LogDecisionPath is true, with no separators added, so callers include
        /// their own punctuation.
        /// </summary>
        protected void appendDecisionPath(string pDecision)
        {
            if (this.fLogDecisionPath) fDecisionPath.Append(pDecision);
        }

        protected void appendDecisionPath(string pStr1, string pStr2, string pStr3, int pInt4)
        {
            if (this.fLogDecisionPath) { fDecisionPath.Append(pStr1).Append(pStr2).Append(pStr3).Append(pInt4); }
        }

        protected void appendDecisionPath(string pStr1, int pInt2, string pStr3, string pStr4, string pStr5, int pInt6)
        {
            if (this.fLogDecisionPath) { fDecisionPath.Append(pStr1).Append(pInt2).Append(pStr3).Append(pStr4).Append(pStr5).Append(pInt6); }
        }

        #endregion


        #region Error Handling

        /// <summary>
        /// Checks a validity flag. Valid and any other value not listed pass. Unknown is reported
        /// as an invalid error rather than an unknown one.
        /// </summary>
        protected bool validateDataItem(EDataItemValid pDataItemValid, string pDataItemName)
        {
            bool vSuccess = true;

            switch (pDataItemValid)
            {
                case EDataItemValid.Invalid:
                    raiseError_Invalid(pDataItemName);
                    vSuccess = false;
                    break;

                case EDataItemValid.Undefined:
                    raiseError_Missing(pDataItemName);
                    vSuccess = false;
                    break;

                case EDataItemValid.Unknown:
                    raiseError_Invalid(pDataItemName);
                    vSuccess = false;
                    break;

                default:
                    break;
            }

            return vSuccess;

        }

        /// <summary>
        /// Maps the shared sentinels to errors: -1 invalid, -5 missing, -3 unknown. Any other value
        /// passes, including other negatives.
        /// </summary>
        protected bool validateDataItem(int pDataItemValue, string pDataItemName)
        {
            if (pDataItemValue == -1)
            {
                raiseError_Invalid(pDataItemName);
                return false;
            }
            else if (pDataItemValue == -5)
            {
                raiseError_Missing(pDataItemName);
                return false;
            }
            else if (pDataItemValue == -3)
            {
                raiseError_Unknown(pDataItemName);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// The double twin of the int check, used for values such as ImpairmentCode. The
        /// comparisons are exact, so only exactly -1.0, -5.0 or -3.0 fail.
        /// </summary>
        protected bool validateDataItem(double pDataItemValue, string pDataItemName)
        {
            if (pDataItemValue == -1)
            {
                raiseError_Invalid(pDataItemName);
                return false;
            }
            else if (pDataItemValue == -5)
            {
                raiseError_Missing(pDataItemName);
                return false;
            }
            else if (pDataItemValue == -3)
            {
                raiseError_Unknown(pDataItemName);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Each error is stored as comma-separated fields (category, message, item), which
        /// ErrorList_ToString emits as CSV-style rows.
        /// </summary>
        protected void raiseError_Missing(string pDataItem)
        {
            fErrorList.Add("Missing,Required data item not supplied," + pDataItem);
        }

        protected void raiseError_Invalid(string pDataItem)
        {
            fErrorList.Add("Invalid,Required data item was invalid," + pDataItem);
        }

        protected void raiseError_Unknown(string pDataItem)
        {
            fErrorList.Add("Unknown,Required data item mapped to a SNAP value of 'Unknown'," + pDataItem);
        }
        protected void raiseError_Logic(string pError)
        {
            fErrorList.Add("Logic," + pError);
        }
        /// <summary>
        /// Stores the text exactly as built by the caller, which already includes its own leading
        /// category field.
        /// </summary>
        protected void raiseError_Property(string pError)
        {
            fErrorList.Add(pError);
        }
        public int ErrorCount
        {
            get { return fErrorList.Count; }
        }
        public string ErrorList_ToString(int pLineNumber = -1)
        {
            StringBuilder lSB = new StringBuilder();

            foreach (String s in fErrorList)
            {
                if (pLineNumber != -1) lSB.Append(pLineNumber).Append(",");
                lSB.Append(s).Append("\r\n");
            }
                

            return lSB.ToString();
        }
        #endregion


        #region Classification

        public abstract bool Classify();
        #endregion

        #region Classes
        /// <summary>
        /// A fixed-length int array with every slot starting at -5. The indexer does no checks of
        /// its own, so out-of-range indexes throw from the array.
        /// </summary>
        public class CIndexedItems
        {
            int[] fIndexItems;
            int fNumItems;

            public CIndexedItems(int pNumItems)
            {
                fNumItems = pNumItems;
                fIndexItems = new int[pNumItems];
                // Fills the fresh array with -5, replacing the default of 0, so unread slots count
                // as missing rather than as a zero score.
                Initialise();
            }

            public void Initialise()
            {
                for (int i = 0; i < fNumItems; i++)
                {
                    fIndexItems[i] = -5;
                }
            }

            public int this[int index]
            {
                get
                {
                    return fIndexItems[index];
                }
                set
                {
                    fIndexItems[index] = value;
                }
            }
        }

        #endregion
    }
}
