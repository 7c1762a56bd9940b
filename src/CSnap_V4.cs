/*
 * Assigns a version-4 AN-SNAP class to one record held in the inherited CSnap state.
 * InitialiseColumns picks a column layout for the file format and, for the DSS-compatible format,
 * builds its code-set lookups. Initialise clears per-record values. Classify then calls
 * DeriveDataItems to compute totals, the weighted FIM motor score, age, age type and flags,
 * validates case type, episode type and age type, and walks a decision tree keyed on episode type,
 * age and case type. Each branch sets a one-letter prefix and a two-character suffix and appends
 * to the decision path; the class becomes "4" + prefix + suffix, or a "9" fallback when a branch
 * fails.
 */
using System;
using System.Linq;

namespace ZalriNex
{
    /// <summary>
    /// Adds the version-4 inputs, derived flags and classification branches to the shared CSnap
    /// record. Most input and derived values live in protected base fields that the classifiers
    /// read directly.
    /// </summary>
    public class CSnap_V4 : CSnap
    {
        #region "----- OVERRIDDEN FIELDS -----"

        /// <summary>
        /// Raw case-type code from DSS-compatible input. DeriveDSSCodeSets_V4 maps it through
        /// fCSVM_CaseType_DSS_V4 into fCaseType_V4, and Initialise resets it to -5.
        /// </summary>
        protected int fCaseType_DSS_V4;
        protected string fPalliativeCareLinkingKey;
        /// <summary>
        /// Fixed-width text of diagnosis codes. Each slot is 8 characters, of which at most the
        /// first 3 are read. One leading numeric character, when present, shifts every slot right
        /// by one.
        /// </summary>
        protected string fDiagnosisArray;
        /// <summary>
        /// Holds the split codes from fDiagnosisArray. It is allocated with kNumDiagnosisCodes
        /// entries only when InitialiseColumns runs for the DSS-compatible format, which is also
        /// the only format whose derivation splits the array.
        /// </summary>
        protected string[] fDiagnosisCodes;
        /// <summary>
        /// The linking key joined with the episode start date as yyyy-MM-dd. The same key with a
        /// different start date therefore counts as a different episode.
        /// </summary>
        protected string fPalliativeCareLinkingKey_Derived;
        /// <summary>
        /// The derived key of an earlier record, compared with the current one to decide whether
        /// this phase opens an episode. Inside this class only Initialise writes it, clearing it to
        /// "", so an earlier key reaches here only through its public property.
        /// </summary>
        protected string fPalliativeCareLinkingKey_Derived_Previous;
        /// <summary>
        /// Set to 1 when a new derived key arrives with a phase start date that differs from the
        /// episode start date. It is read only to choose the error message in overnight adult
        /// palliative care.
        /// </summary>
        protected int fPalliativeCareLinkingKey_DirectError;
        /// <summary>
        /// Set together with the direct error. It is then kept for later records that share the
        /// same derived key, turning their first-phase flag into -1; a new derived key with
        /// matching dates clears it.
        /// </summary>
        protected int fPalliativeCareLinkingKey_InheritError;
        /// <summary>
        /// Weight table indexed by [impairment code group, FIM item]. DeriveFIM_FromItems_V4 uses
        /// it for the 13 motor items only.
        /// </summary>
        protected CFIMWeights fFIM_Weights;
        /// <summary>
        /// Lookup list for mapping fCaseType_DSS_V4. It exists only after InitialiseColumns has run
        /// for the DSS-compatible format.
        /// </summary>
        protected CCodeSetValueList fCSVM_CaseType_DSS_V4;

        /// <summary>
        /// The enum-backed inputs start as Undefined, and Initialise puts them back to Undefined
        /// for each record.
        /// </summary>
        protected ECaseType_V4 fCaseType_V4 = ECaseType_V4.Undefined;
        protected ERehabProgramType fRehabProgramType = ERehabProgramType.Undefined;
        protected EGemClinicType fGemClinicType = EGemClinicType.Undefined;
        protected EAgeType fAgeType_V4 = EAgeType.Undefined;

        /// <summary>
        /// First-phase flag: 1 when the phase starts on the episode start date, 0 for a later phase
        /// under the same derived key, and -1 when it cannot be settled. -5 is the starting value,
        /// which Initialise also restores.
        /// </summary>
        protected int fFlag_FirstPhaseInEpisode = -5;
        /// <summary>
        /// Set to 0 or 1 by Derive_Flag_DeleriumOrDementia_V4 in the DSS format. Other formats keep
        /// whatever was assigned through Flag_DeleriumOrDementia, or -5.
        /// </summary>
        protected int fFlag_DeleriumOrDementia = -5;

        /// <summary>
        /// Rounded weighted sum of the motor FIM items. It is -1 when any motor item is negative or
        /// when the impairment code group is not above zero.
        /// </summary>
        protected int fFIM_Motor_Weighted = -5;

        /// <summary>
        /// Class letter and two-character suffix, joined as "4" + prefix + suffix at the end of
        /// Classify. Each sub-classifier sets the prefix before checking its data, so the failure
        /// fallback can keep that letter.
        /// </summary>
        protected string fSnapClass_Prefix = "";
        protected string fSnapClass_Suffix = "";

        #endregion

        #region "----- PUBLIC PROPERTIES -----"

        /// <summary>
        /// The enum-backed properties take and return plain ints. The cast in each setter does not
        /// check range, so any int is stored; a value matching no enum member reaches the error or
        /// default branches of the classifiers.
        /// </summary>
        public int CaseType_V4 {
            get { return (int)fCaseType_V4; }
            set { fCaseType_V4 = (ECaseType_V4)value; }
        }
        public int RehabProgramType {
            get { return (int)fRehabProgramType; }
            set { fRehabProgramType = (ERehabProgramType)value; }
        }
        public int Flag_FirstPhaseInEpisode {
            get { return fFlag_FirstPhaseInEpisode; }
            set { fFlag_FirstPhaseInEpisode = value; }
        }
        public int Flag_DeleriumOrDementia {
            get { return fFlag_DeleriumOrDementia; }
            set { fFlag_DeleriumOrDementia = value; }
        }
        public int GemClinicType {
            get { return (int)fGemClinicType; }
            set { fGemClinicType = (EGemClinicType)value; }
        }
        /// <summary>
        /// An empty key makes Derive_Flag_FirstPhase_V4 return without touching the first-phase
        /// flag.
        /// </summary>
        public string PalliativeCareLinkingKey {
            get { return fPalliativeCareLinkingKey; }
            set { fPalliativeCareLinkingKey = value; }
        }
        /// <summary>
        /// Expected in the fixed 8-character slot layout that Derive_Flag_DeleriumOrDementia_V4
        /// slices; Initialise sets it to "", which yields a flag of 0.
        /// </summary>
        public string DiagnosisArray {
            get { return fDiagnosisArray; }
            set { fDiagnosisArray = value; }
        }
        public int AgeType_V4 {
            get { return (int)fAgeType_V4; }
            set { fAgeType_V4 = (EAgeType)value; }
        }
        /// <summary>
        /// The only way an earlier record's derived key can be fed back in for the first-phase
        /// comparison.
        /// </summary>
        public string PalliativeCareLinkingKey_Derived_Previous {
            get { return fPalliativeCareLinkingKey_Derived_Previous; }
            set { fPalliativeCareLinkingKey_Derived_Previous = value; }
        }
        public string PalliativeCareLinkingKey_Derived {
            get { return fPalliativeCareLinkingKey_Derived; }
            set { fPalliativeCareLinkingKey_Derived = value; }
        }
        /// <summary>
        /// Exposed so the inherited error state can be carried alongside the previous derived key;
        /// Initialise clears it to 0.
        /// </summary>
        public int PalliativeCareLinkingKey_InheritError {
            get { return fPalliativeCareLinkingKey_InheritError; }
            set { fPalliativeCareLinkingKey_InheritError = value; }
        }
        public int CaseType_DSS_V4 {
            get { return fCaseType_DSS_V4; }
            set { fCaseType_DSS_V4 = value; }
        }
        #endregion
        #region "----- CONSTRUCTORS -----"

        /// <summary>
        /// Starts with the FIM-detail layout and a fresh weight table, and sets the inherited
        /// length-of-stay threshold to 92 for this variant.
        /// </summary>
        public CSnap_V4()
        {
            fColumns = CSNAPColumns.kColumnsSnapNative_V4_FIMDetail;
            fFIM_Weights = new CFIMWeights();
            fLengthOfStay_Threshold = 92; 
        }
        /// <summary>
        /// Chooses the column layout for fFileFormat and then calls prepareDataItems, which must
        /// come after fColumns is set. The AROC and PCOC extract formats leave fColumns as it was,
        /// which is the FIM-detail layout from the constructor.
        /// </summary>
        protected override void InitialiseColumns()
        {
            switch (fFileFormat)
            {
                case EFileFormat.SnapNative_V4_FimDetail:
                    fColumns = CSNAPColumns.kColumnsSnapNative_V4_FIMDetail;
                    prepareDataItems();
                    break;
                case EFileFormat.SnapNative_V4_FimSummary:
                    fColumns = CSNAPColumns.kColumnsSnapNative_V4_FIMSummary;
                    prepareDataItems();
                    break;
                case EFileFormat.SnapNative_V4_Detail:
                    fColumns = CSNAPColumns.kColumnsSnapNative_V4_Detail;
                    prepareDataItems();
                    break;
                case EFileFormat.SnapDSSCompatible_V4:
                    fColumns = CSNAPColumns.kColumnsDSSCompatible_V4;
                    prepareDataItems();
                    // The three code-set lists and the diagnosis-code array are created only in
                    // this branch. DeriveDataItems relies on them only in its matching
                    // DSS-compatible branch.
                    fCSVM_CaseType_DSS_V4 = new CCodeSetValueList(CConstants.kCSCaseType_DSS_V4);
                    fCSVM_AssessmentOnly_DSS = new CCodeSetValueList(CConstants.kCSAssessmentOnly_DSS);
                    fCSVM_PhaseType_DRS = new CCodeSetValueList(CConstants.kCSPhaseType_DRS);
                    fDiagnosisCodes = new string[CConstants.kNumDiagnosisCodes];
                    break;
                case EFileFormat.AROCExtract:
                    break;
                case EFileFormat.PCOCExtract:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Clears every per-record value after the base reset, so nothing leaks from the previous
        /// record into derivation or classification. fFIM_Weights and fDiagnosisCodes are not
        /// reset; the codes are overwritten slot by slot up to the point where splitting stops.
        /// </summary>
        public override void Initialise()
        {
            Initialise_Base();
            fCaseType_V4 = ECaseType_V4.Undefined;
            fRehabProgramType = ERehabProgramType.Undefined;
            fGemClinicType = EGemClinicType.Undefined;
            fFlag_FirstPhaseInEpisode = -5;
            fFlag_DeleriumOrDementia = -5;
            fAgeType_V4 = EAgeType.Undefined;
            fCaseType_DSS_V4 = -5;
            fDiagnosisArray = "";
            fPalliativeCareLinkingKey = "";
            fPalliativeCareLinkingKey_Derived = "";
            fPalliativeCareLinkingKey_Derived_Previous = "";
            fPalliativeCareLinkingKey_DirectError = 0;
            fPalliativeCareLinkingKey_InheritError = 0;
            fFIM_Motor_Weighted = -5;
            fSnapClass_Prefix = "";
            fSnapClass_Suffix = "";
        }

        /// <summary>
        /// Returns whether a real class was found, and sets fSnapClass in every case, including
        /// failure.
        /// </summary>
        public override bool Classify()
        {
            bool myValid = true;
            // Derivation runs first because it sets the case type (from the DSS code set) and the
            // age type that the checks below need.
            DeriveDataItems();            //Calculates the FIM_Motor, FIM_Cognition, HoNOS_Total, FIM_Motor_Weighted, Age etc.

            //Validate required fields: Case Type (V4), Episode Type (V4), Age Type (V4)
            myValid = validateDataItem((int)fCaseType_V4, "Case Type (V4)");
            // Each check runs only if the previous one passed, so only the first missing item
            // raises its validation error.
            if (myValid) {
                myValid = validateDataItem((int)fEpisodeType, "Episode Type (V4)");
            }
            if (myValid) {
                myValid = validateDataItem((int)fAgeType_V4, "Age Type");
            }

            // Preset before branching: a failure before any branch sets a prefix ends up as class
            // "4999" through the fallback below.
            fSnapClass_Prefix = "9";
            fSnapClass_Suffix = "99";

            if (myValid) {
                switch (fEpisodeType) {
                    case EEpisodeType.Overnight:
                        // The overnight branch splits on the age type, given or derived, while the
                        // same-day and non-admitted branches split on fAge >= 18.
                        if (fAgeType_V4 == EAgeType.Adult) {
                            if (fCaseType_V4 == ECaseType_V4.Rehabilitation) fClassifySuccess = Classify_Adult_Overnight_Rehabilitation();
                            else if (fCaseType_V4 == ECaseType_V4.PalliativeCare) fClassifySuccess = Classify_Adult_Overnight_PalliativeCare();
                            else if (fCaseType_V4 == ECaseType_V4.GeriatricEvaluationAndManagement) fClassifySuccess = Classify_Adult_Overnight_GEM();
                            else if (fCaseType_V4 == ECaseType_V4.Psychogeriatric) fClassifySuccess = Classify_Adult_Overnight_Psychogeriatric();
                            else if (fCaseType_V4 == ECaseType_V4.NonAcute) fClassifySuccess = Classify_Admitted_NonAcute();
                            else {
                                raiseError_Logic("Admitted Adult: Only Rehab, Palliative Care, GEM, Psychogeriatric and Non-Acute have AN-SNAP classes.");
                                fClassifySuccess = false;
                            }
                        }
                        else {  /* Paediatric */
                            if (fCaseType_V4 == ECaseType_V4.Rehabilitation) fClassifySuccess = Classify_Paed_Overnight_Rehabilitation();
                            else if (fCaseType_V4 == ECaseType_V4.PalliativeCare) fClassifySuccess = Classify_Paed_Overnight_PalliativeCare();
                            else if (fCaseType_V4 == ECaseType_V4.NonAcute) fClassifySuccess = Classify_Admitted_NonAcute();
                            else {
                                raiseError_Logic("Admitted Paediatric: Only Rehab, Palliative Care and Non-Acute have AN-SNAP classes.");
                                fClassifySuccess = false;
                            }
                        }
                        break;
                    // Same-day care succeeds unless the case type has no class. It takes suffix
                    // "01" and a letter by case type, so an adult rehabilitation record becomes
                    // "4J01". Non-acute instead runs the full non-acute tree, which replaces both
                    // prefix and suffix.
                    case EEpisodeType.SameDay:
                        fClassifySuccess = true;
                        fSnapClass_Suffix = "01";
                        if (fAge >= 18) {
                            if (fCaseType_V4 == ECaseType_V4.Rehabilitation) fSnapClass_Prefix = "J";
                            else if (fCaseType_V4 == ECaseType_V4.PalliativeCare) fSnapClass_Prefix = "K";
                            else if (fCaseType_V4 == ECaseType_V4.GeriatricEvaluationAndManagement) fSnapClass_Prefix = "L";
                            else if (fCaseType_V4 == ECaseType_V4.Psychogeriatric) fSnapClass_Prefix = "M";
                            else if (fCaseType_V4 == ECaseType_V4.NonAcute) fClassifySuccess = Classify_Admitted_NonAcute();
                            else
                            {
                                raiseError_Logic("Same Day Adult: Only Rehab, Palliative Care, GEM and Psychogeriatric have AN-SNAP classes.");
                                fClassifySuccess = false;
                            }
                        }
                        else {  //Paediatric
                            // A paediatric same-day record with a non-acute case type also reaches
                            // the error below.
                            if (fCaseType_V4 == ECaseType_V4.Rehabilitation) fSnapClass_Prefix = "O";
                            else if (fCaseType_V4 == ECaseType_V4.PalliativeCare) fSnapClass_Prefix = "P";
                            else
                            {
                                raiseError_Logic("Same Day Paediatric: Only Rehab and Palliative Care have AN-SNAP classes.");
                                fClassifySuccess = false;
                            }
                        }
                        break;
                    // Covers every episode type other than Overnight and SameDay.
                    default:   //NonAdmitted
                        if (fAge >= 18)
                        {  //Adult
                            if (fCaseType_V4 == ECaseType_V4.Rehabilitation) fClassifySuccess = Classify_Adult_NonAdmitted_Rehabilitation();
                            else if (fCaseType_V4 == ECaseType_V4.PalliativeCare) fClassifySuccess = Classify_Adult_NonAdmitted_PalliativeCare();
                            else if (fCaseType_V4 == ECaseType_V4.GeriatricEvaluationAndManagement) fClassifySuccess = Classify_Adult_NonAdmitted_GEM();
                            else if (fCaseType_V4 == ECaseType_V4.Psychogeriatric) fClassifySuccess = Classify_Adult_NonAdmitted_Psychogeriatric();
                            else
                            {
                                raiseError_Logic("Non-Admitted Adult: Only Rehab, Palliative Care, GEM and Psychogeriatric have AN-SNAP classes.");
                                fClassifySuccess = false;
                            }
                        }
                        else
                        {  /* Paediatric */
                            if (fCaseType_V4 == ECaseType_V4.Rehabilitation) fClassifySuccess = Classify_Paed_NonAdmitted_Rehabilitation();
                            else if (fCaseType_V4 == ECaseType_V4.PalliativeCare) fClassifySuccess = Classify_Paed_NonAdmitted_PalliativeCare();
                            else
                            {
                                raiseError_Logic("Non-Admitted Paediatric: Only Rehab and Palliative Care have AN-SNAP classes.");
                                fClassifySuccess = false;
                            }
                        }
                        break;
                }
            }
            else {
                raiseError_Logic("Case Type, Episode Type and Age are required to determine AN-SNAP class.");
                fClassifySuccess = false;
            }
            
            //Fall back to the undefined class in case of error.
            if (!fClassifySuccess) {
                // The prefix moves into the suffix behind a "9". For example, overnight adult
                // rehabilitation that fails after setting prefix "A" gives suffix "9A", prefix "9"
                // and class "499A". A record that failed the initial checks keeps "9"/"99" and
                // becomes "4999".
                fSnapClass_Suffix = "9" + fSnapClass_Prefix;
                fSnapClass_Prefix = "9";
            }
            // On success, prefix "A" with suffix "B6" gives "4AB6".
            fSnapClass = "4" + fSnapClass_Prefix + fSnapClass_Suffix;

            return fClassifySuccess;
        }

        /// <summary>
        /// The weighted FIM motor score, impairment code group, FIM cognition and age pick the
        /// suffix; prefix "A" is set first so that a failure falls back to "499A".
        /// </summary>
        private bool Classify_Adult_Overnight_Rehabilitation()
        {
            bool myTestResult = false;
            const string thisPathSegment = ", Fim Motor (Weighted)";
            appendDecisionPath("Overnight Admitted, Adult, Rehabilitation");

            fSnapClass_Prefix = "A";
            if (!validateDataItem(fFIM_Motor_Weighted, "Fim Motor (Weighted)")) return false;
            // Below 19 weighted points, the impairment group only decides where age is split; from
            // 19 upwards, each group has its own tree.
            if (fFIM_Motor_Weighted < 19) {
                appendDecisionPath(thisPathSegment + ":13-18 [");
                appendDecisionPath(fFIM_Motor_Weighted.ToString());
                appendDecisionPath("]");
                if (!validateDataItem(fImpairmentCode, "Impairment Code")) return false;
                if (!validateDataItem((int)fImpairmentCodeGroup, "Impairment Code Group")) return false;
                //Age Split is 49 for: 1. Brain dysfunction, 2. Spinal cord dysfunction, 3. Major multiple trauma
                //... age 65 for all other
                if (fImpairmentCodeGroup == EImpairmentCodeGroup.BrainDysfunction
                    || fImpairmentCodeGroup == EImpairmentCodeGroup.SpinalCordDysfunction
                    || fImpairmentCodeGroup == EImpairmentCodeGroup.MajorMultipleTrauma) {
                    appendDecisionPath(", IC:BrainDysfunction,SpinalCordDysfunction,MMT");
                    // The threshold is inclusive: age 49 gives "Z1" and age 48 gives "Z2". Other
                    // groups split at 65 into "Z3" and "Z4".
                    myTestResult = evaluateTwoWay("Age", fAge, 49, "Z1", "Z2");
                }
                else
                {   //All other impairment codes
                    appendDecisionPath(", IC:AllOtherImpair");
                    myTestResult = evaluateTwoWay("Age", fAge, 65, "Z3", "Z4");
                }
            }
            else { //Fim Motor (Weighted) 19 or more
                appendDecisionPath(thisPathSegment + ">=19 [");
                appendDecisionPath(fFIM_Motor_Weighted.ToString());
                appendDecisionPath("]");
                if (!validateDataItem(fImpairmentCode, "Impairment Code")) return false;
                if (!validateDataItem((int)fImpairmentCodeGroup, "Impairment Code Group")) return false;
                // The weighted score was already validated above; the repeated checks in some
                // cases do not change the outcome.
                switch (fImpairmentCodeGroup) {
                    case EImpairmentCodeGroup.Stroke:
                        appendDecisionPath(", IC:Stroke");
                        if (!validateDataItem(fFIM_Motor_Weighted, "Fim Motor (Weighted)")) return false;
                        // Stroke example: weighted 45 falls in the ">=36" band, and age 70 is at
                        // least 68, so the suffix is "A4" and the class "4AA4". At 51 or more,
                        // cognition 29+ gives "A1", 19 to 28 gives "A2", and below 19 gives "A3".
                        if (fFIM_Motor_Weighted >= 51)
                        {
                            appendDecisionPath(thisPathSegment + ">=51");
                            myTestResult = evaluateThreeWay("Fim Cognition", fFIM_Cognition, 29, 19, "A1", "A2", "A3");
                        }
                        else if (fFIM_Motor_Weighted >= 36)
                        {
                            appendDecisionPath(thisPathSegment + ">=36");
                            myTestResult = evaluateTwoWay("Age", fAge, 68, "A4", "A5");
                        }
                        else
                        {
                            appendDecisionPath(thisPathSegment + "<36");
                            myTestResult = evaluateTwoWay("Age", fAge, 68, "A6", "A7");
                        }
                        break;
                    case EImpairmentCodeGroup.BrainDysfunction:
                        appendDecisionPath(", IC:BrainDysfunction");
                        if (!validateDataItem(fFIM_Motor_Weighted, "Fim Motor (Weighted)")) return false;
                        // Brain dysfunction bands: 71+ splits on cognition at 26, 41 to 70 splits
                        // three ways on cognition at 26 and 17, 29 to 40 is "B6", and below 29 is
                        // "B7".
                        if (fFIM_Motor_Weighted >= 71) {
                            appendDecisionPath(thisPathSegment + ">=71");
                            myTestResult = evaluateTwoWay("Fim Cognition", fFIM_Cognition, 26, "B1", "B2");
                        }
                        else if (fFIM_Motor_Weighted >= 41) {
                            appendDecisionPath(thisPathSegment + ">=41");
                            myTestResult = evaluateThreeWay("Fim Cognition", fFIM_Cognition, 26, 17, "B3", "B4", "B5");
                        }
                        else if (fFIM_Motor_Weighted >= 29) {
                            appendDecisionPath(thisPathSegment + ">=29");
                            fSnapClass_Suffix = "B6";
                            myTestResult = true;
                        }
                        else {
                            appendDecisionPath(thisPathSegment + "<29");
                            fSnapClass_Suffix = "B7";
                            myTestResult = true;
                        }
                        break;
                    case EImpairmentCodeGroup.Neurological:
                        appendDecisionPath(", IC:Neurological");
                        // Weighted 62 or more gives "C1", 43 to 61 gives "C2", and below 43 gives
                        // "C3".
                        myTestResult = evaluateThreeWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 62, 43, "C1", "C2", "C3");
                        break;
                    case EImpairmentCodeGroup.SpinalCordDysfunction:
                        appendDecisionPath(", IC:SpinalCordDysfunction");
                        if (!validateDataItem(fAge, "Age")) return false;
                        // Age decides which weighted-FIM threshold applies: 42 for age 50 and over
                        // ("D1"/"D2"), and 34 below that ("D3"/"D4").
                        if (fAge >= 50) {
                            appendDecisionPath(", Age>=50");
                            myTestResult = evaluateTwoWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 42, "D1", "D2");
                        }
                        else {
                            appendDecisionPath(", Age<50");
                            myTestResult = evaluateTwoWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 34, "D3", "D4");
                        }
                        break;
                    case EImpairmentCodeGroup.Amputation:
                        appendDecisionPath(", IC:Amputation");
                        if (!validateDataItem(fAge, "Age")) return false;
                        // From age 54, the weighted score is split at 68 and 31 into "E1" to "E3";
                        // younger patients get "E4" without looking at FIM.
                        if (fAge >= 54) {
                            appendDecisionPath(", Age>=54");
                            myTestResult = evaluateThreeWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 68, 31, "E1", "E2", "E3");
                        }
                        else {
                            appendDecisionPath(", Age<54");
                            fSnapClass_Suffix = "E4";
                            myTestResult = true;
                        }
                        break;
                    case EImpairmentCodeGroup.OrthopaedicConditions_Fractures:
                        appendDecisionPath(", IC:OrthopaedicConditions_Fractures");
                        if (!validateDataItem(fFIM_Motor_Weighted, "Weighted Fim Motor")) return false;
                        // Fractures: 49+ splits on cognition at 33 into "H1"/"H2", 38 to 48 is
                        // "H3", and below 38 is "H4".
                        if (fFIM_Motor_Weighted >= 49) {
                            appendDecisionPath(", Fim Motor (Weighted)>=49");
                            myTestResult = evaluateTwoWay("Fim Cognition", fFIM_Cognition, 33, "H1", "H2");
                        }
                        else if (fFIM_Motor_Weighted >= 38) {
                            appendDecisionPath(", Fim Motor (Weighted)>=38");
                            fSnapClass_Suffix = "H3";
                            myTestResult = true;
                        }
                        else {
                            appendDecisionPath(", Fim Motor (Weighted)<38");
                            fSnapClass_Suffix = "H4";
                            myTestResult = true;
                        }
                        break;
                    case EImpairmentCodeGroup.MajorMultipleTrauma:
                        appendDecisionPath(", IC:MajorMultipleTrauma");
                        // Major multiple trauma at 19 or more has a single class and reads no
                        // further data.
                        fSnapClass_Suffix = "P1";
                        myTestResult = true;
                        break;
                    case EImpairmentCodeGroup.Reconditioning:
                        appendDecisionPath(", IC:Reconditioning");
                        if (!validateDataItem(fFIM_Motor_Weighted, "Fim Motor (Weighted)")) return false;
                        // Reconditioning: 67+ is "R1", 50 to 66 splits on cognition at 26, 34 to
                        // 49 splits on cognition at 31, and below 34 is "R6".
                        if (fFIM_Motor_Weighted >= 67) {
                            appendDecisionPath(", Fim Motor (Weighted)>=67");
                            fSnapClass_Suffix = "R1";
                            myTestResult = true;
                        }
                        else if (fFIM_Motor_Weighted >= 50) {
                            appendDecisionPath(", Fim Motor (Weighted)>=50");
                            myTestResult = evaluateTwoWay("Fim Cognition", fFIM_Cognition, 26, "R2", "R3");
                        }
                        else if (fFIM_Motor_Weighted >= 34) {
                            appendDecisionPath(", Fim Motor (Weighted)>=34");
                            myTestResult = evaluateTwoWay("Fim Cognition", fFIM_Cognition, 31, "R4", "R5");
                        }
                        else {
                            appendDecisionPath(", Fim Motor (Weighted)<34");
                            fSnapClass_Suffix = "R6";
                            myTestResult = true;
                        }
                        break;
                    default:
                        // Groups not listed above land here. Example: an orthopaedic replacement
                        // with weighted 60 is below 68 but at least 50, so the suffix is "22" and
                        // the class "4A22".
                        if (fImpairmentCodeGroup == EImpairmentCodeGroup.OrthopaedicConditions_Replacement
                            || fImpairmentCodeGroup == EImpairmentCodeGroup.OrthopaedicConditions_AllOther) {
                            appendDecisionPath(", IC:OrthoAllOther");
                            myTestResult = evaluateThreeWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 68, 50, "21", "22", "23");
                        }
                        else if (fImpairmentCodeGroup == EImpairmentCodeGroup.Cardiac
                            || fImpairmentCodeGroup == EImpairmentCodeGroup.Pulmonary
                            || fImpairmentCodeGroup == EImpairmentCodeGroup.PainSyndromes) {
                            appendDecisionPath(", IC:Cardian,Pulmonary,PainSyndromes");
                            // Four bands at 72, 55 and 34. For example, weighted 40 is below 55
                            // but at least 34, so the suffix is "33".
                            myTestResult = evaluateFourWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 72, 55, 34, "31", "32", "33", "34");
                        }
                        else{
                            appendDecisionPath(", IC:AllOtherImpair");
                            // Every remaining group splits at 55 and 33 into "91", "92" and "93".
                            myTestResult = evaluateThreeWay("Fim Motor (Weighted)", fFIM_Motor_Weighted, 55, 33, "91", "92", "93");
                        }
                        break;
                }
            }
            return myTestResult;
        }
        /// <summary>
        /// Returns false only when a required item fails validation; otherwise every path sets a
        /// suffix under prefix "S" and returns true.
        /// </summary>
        private bool Classify_Adult_NonAdmitted_Rehabilitation()
        {
            appendDecisionPath("Non-Admitted, Adult, Rehabilitation");

            fSnapClass_Prefix = "S";
            if (!validateDataItem(fFlag_AssessmentOnly, "Assessment Only (Flag)")) return false;
            // Assessment-only episodes take "Y1" whatever the rehab program, so the program type
            // is not validated for them.
            if (fFlag_AssessmentOnly == 1) {
                appendDecisionPath(", Flag_AssessmentOnly=true");
                fSnapClass_Suffix = "Y1";
            }
            else {
                appendDecisionPath(", Flag_AssessmentOnly=false");
                if (!validateDataItem((int)fRehabProgramType, "Rehab Program Type")) return false;
                // Each listed program has a fixed suffix, and any other validated program type
                // falls to "91", for example class "4S91".
                switch (fRehabProgramType) {
                    case ERehabProgramType.StrokeProrgam:
                        appendDecisionPath(", RP:Stroke");
                        fSnapClass_Suffix = "A1";
                        break;
                    case ERehabProgramType.BrainDysfunctionProgram:
                        appendDecisionPath(", RP:BrainDysfunction");
                        fSnapClass_Suffix = "B1";
                        break;
                    case ERehabProgramType.SpinalCordDysfunctionProgram:
                        appendDecisionPath(", RP:SpinalCordDysfunction");
                        fSnapClass_Suffix = "D1";
                        break;
                    case ERehabProgramType.PainSyndromesProgram:
                        appendDecisionPath(", RP:PainSyndromes");
                        fSnapClass_Suffix = "G1";
                        break;
                    case ERehabProgramType.CardiacProgram:
                        appendDecisionPath(", RP:Cardiac");
                        fSnapClass_Suffix = "K1";
                        break;
                    case ERehabProgramType.OrthopaedicConditionsProgram:
                        appendDecisionPath(", RP:OrthopaedicConditions");
                        fSnapClass_Suffix = "11";
                        break;
                    default:  //All other impairment
                        appendDecisionPath(", RP:AllOtherImpair");
                        fSnapClass_Suffix = "91";
                        break;
                }
            }

            return true;
        }
        /// <summary>
        /// Sets the overnight paediatric letter "F" before the shared paediatric rehabilitation
        /// tree.
        /// </summary>
        private bool Classify_Paed_Overnight_Rehabilitation()
        {
            appendDecisionPath("Overnight Admitted, Paediatric, Rehabiliation");
            fSnapClass_Prefix = "F";
            return Classify_Paed_Rehabilitation();
        }
        /// <summary>
        /// Sets the non-admitted paediatric letter "X" before the same shared tree.
        /// </summary>
        private bool Classify_Paed_NonAdmitted_Rehabilitation()
        {
            appendDecisionPath("Non-Admitted, Paediatric, Rehabiliation");
            fSnapClass_Prefix = "X";
            return Classify_Paed_Rehabilitation();
        }
        /// <summary>
        /// Shared by both paediatric rehabilitation settings; the caller has already set the prefix
        /// and the opening decision-path text.
        /// </summary>
        private bool Classify_Paed_Rehabilitation()
        {
            // Children under 4 get "01" without any impairment check; from 4, the impairment group
            // picks "02" to "05".
            if (fAge < 4) {
                appendDecisionPath(", Age:0-3");
                fSnapClass_Suffix = "01";
            }
            else {
                appendDecisionPath(", Age>=4");
                if (!validateDataItem(fImpairmentCode, "ImpairmentCode")) return false;
                if (!validateDataItem((int)fImpairmentCodeGroup, "Impairment Code Group")) return false;
                switch (fImpairmentCodeGroup) {
                    case EImpairmentCodeGroup.SpinalCordDysfunction:
                        appendDecisionPath(", IC: SpinalCordDysfunction");
                        fSnapClass_Suffix = "02";
                        break;
                    case EImpairmentCodeGroup.BrainDysfunction:
                        appendDecisionPath(", IC: BrainDysfunction");
                        fSnapClass_Suffix = "03";
                        break;
                    case EImpairmentCodeGroup.Neurological:
                        appendDecisionPath(", IC: NeurologicalConditions");
                        fSnapClass_Suffix = "04";
                        break;
                    default:   //All other impairment codes
                        appendDecisionPath(", IC: AllOther");
                        fSnapClass_Suffix = "05";
                        break;
                }
            }

            return true;
        }
        /// <summary>
        /// Phase type drives the tree; the RUG-ADL score, the first-phase flag and age refine it. A
        /// failed required item returns false, so the fallback becomes "499B".
        /// </summary>
        private bool Classify_Adult_Overnight_PalliativeCare()
        {
            bool myTestResult = true;
            appendDecisionPath("Overnight Admitted, Adult, Palliative Care");
            fSnapClass_Prefix = "B";

            if (!validateDataItem((int)fPhaseType, "Phase Type")) return false;
            switch (fPhaseType) {
                case EPhaseType.Stable:
                    appendDecisionPath(", Phase:Stable");
                    // The upper band is the first result: RUG-ADL 18 gives "S3", 10 gives "S2",
                    // and 4 gives "S1".
                    myTestResult = evaluateThreeWay("RUG-ADL", fRUG_ADL, 17, 6, "S3", "S2", "S1");
                    break;
                case EPhaseType.Unstable:
                    appendDecisionPath(", Phase:Unstable");
                    // The first-phase flag is derived only for DSS-compatible palliative records;
                    // other formats must supply it through Flag_FirstPhaseInEpisode.
                    myTestResult = validateDataItem(fFlag_FirstPhaseInEpisode, "First Phase In Episode (Flag)");
                    if (myTestResult) {
                        // The first phase splits RUG-ADL at 14 (15 gives "U2", 13 gives "U1"); a
                        // later phase splits at 6.
                        if (fFlag_FirstPhaseInEpisode == 1) {  //This is the Phase Start Date = Episode Start Date
                            appendDecisionPath(", First Phase in Episode (Flag):1");
                            myTestResult = evaluateTwoWay("RUG-ADL", fRUG_ADL, 14, "U2", "U1");
                        }
                        else {
                            appendDecisionPath(", First Phase in Episode (Flag):0");
                            myTestResult = evaluateTwoWay("RUG-ADL", fRUG_ADL, 6, "U4", "U3");
                        }
                    }
                    else {   //More specific logic errors
                        // A flag of -1 usually comes from the linking-key errors, and these
                        // messages name that cause on top of the validation error already raised.
                        if (fPalliativeCareLinkingKey_DirectError == 1) {
                            raiseError_Logic("This is the first phase enoucntered in the file with a Palliative Care Linking Key of '" 
                                + fPalliativeCareLinkingKey + "' and Phase Start Date did not match Episode Start Date.");
                        }
                        else if (fPalliativeCareLinkingKey_InheritError == 1) {
                            raiseError_Logic("Cannot determine 'Flag_FirstPhaseInEpisode' for this Phase because Phase Start Date did not match Episode Start Date for the first phase enoucntered in this file with a Palliative Care Linking Key of '" 
                                + fPalliativeCareLinkingKey + "'");
                        }
                    }
                    break;
                case EPhaseType.Deteriorating:
                    appendDecisionPath(", Phase:Deteriorating");
                    myTestResult = validateDataItem(fRUG_ADL, "RUG-ADL");
                    if (myTestResult)
                    {
                        // RUG-ADL 15 or more splits on age at 75 and 55 into "D2", "D3" and "D4";
                        // a lower score is "D1".
                        if (fRUG_ADL >= 15)
                        {
                            appendDecisionPath(", RUG_ADL>=15");
                            myTestResult = evaluateThreeWay("Age", fAge, 75, 55, "D2", "D3", "D4");
                        }
                        else
                        {
                            appendDecisionPath(", RUG_ADL:4-14");
                            fSnapClass_Suffix = "D1";
                            myTestResult = true;
                        }
                    }
                    break;
                case EPhaseType.Terminal:
                    appendDecisionPath(", Phase:Terminal");
                    fSnapClass_Suffix = "T1";
                    myTestResult = true;
                    break;
                // Any phase type other than the four handled ones reaches here and fails the
                // classification.
                default:   //Bereavemant code
                    raiseError_Property("Phase Type:Bereavement Not valid");
                    myTestResult = false;
                    break;
            }

            return myTestResult;
        }
        /// <summary>
        /// Same phase-driven structure under prefix "T", but the non-admitted splits also use
        /// PCPSS.
        /// </summary>
        private bool Classify_Adult_NonAdmitted_PalliativeCare()
        {
            bool myTestResult = true;
            appendDecisionPath("Non-Admitted, Adult, Palliative Care");
            fSnapClass_Prefix = "T";
            if (!validateDataItem((int)fPhaseType, "Phase Type")) return false;
            switch (fPhaseType) {
                case EPhaseType.Stable:
                    appendDecisionPath(", Phase:Stable");
                    fSnapClass_Suffix = "S1";
                    myTestResult = true;
                    break;
                case EPhaseType.Unstable:
                    appendDecisionPath(", Phase:Unstable");
                    myTestResult = validateDataItem(fRUG_ADL, "RUG-ADL");
                    if (myTestResult)
                    {
                        // Only a RUG-ADL of exactly 4 goes on to PCPSS: 8 or more gives "U2", less
                        // gives "U1". Every other validated RUG-ADL gives "U3".
                        if (fRUG_ADL == 4)
                        {
                            appendDecisionPath(", RUG_ADL:4");
                            myTestResult = evaluateTwoWay("PCPSS", fPCPSS, 8, "U2", "U1");
                        }
                        else
                        {
                            appendDecisionPath(", RUG_ADL>=5");
                            fSnapClass_Suffix = "U3";
                            myTestResult = true;
                        }
                    }
                    break;
                case EPhaseType.Deteriorating:
                    appendDecisionPath(", Phase:Deteriorating");
                    myTestResult = validateDataItem(fPCPSS, "PCPSS");
                    if (myTestResult)
                    {
                        // PCPSS 0 to 6 is "D1"; from 7, RUG-ADL 11 or more gives "D3" and lower
                        // gives "D2".
                        if (fPCPSS <= 6)
                        {
                            appendDecisionPath(", PCPSS:0-6");
                            fSnapClass_Suffix = "D1";
                            myTestResult = true;
                        }
                        else
                        {
                            appendDecisionPath(", PCPSS>=7");
                            myTestResult = evaluateTwoWay("RUG-ADL", fRUG_ADL, 11, "D3", "D2");
                        }
                    }
                    break;
                case EPhaseType.Terminal:
                    appendDecisionPath(", Phase:Terminal");
                    fSnapClass_Suffix = "T1";
                    myTestResult = true;
                    break;
                default:   //Bereavement code in 'Phase'
                    raiseError_Property("Phase Type:Bereavement Not valid");
                    myTestResult = false;
                    break;
            }

            return myTestResult;
        }
        /// <summary>
        /// Sets the overnight paediatric palliative letter "G" before the shared tree.
        /// </summary>
        private bool Classify_Paed_Overnight_PalliativeCare()
        {
            appendDecisionPath("Overnight Admitted, Paediatric, Palliative Care");
            fSnapClass_Prefix = "G";
            return Classify_Paed_PalliativeCare();
        }
        /// <summary>
        /// Sets the non-admitted paediatric palliative letter "Y" before the shared tree.
        /// </summary>
        private bool Classify_Paed_NonAdmitted_PalliativeCare()
        {
            appendDecisionPath("Non-Admitted, Paediatric, Palliative Care");
            fSnapClass_Prefix = "Y";
            return Classify_Paed_PalliativeCare();
        }
        /// <summary>
        /// Shared by both paediatric palliative settings. It fails only when the phase type is
        /// invalid; otherwise it always sets a suffix.
        /// </summary>
        private bool Classify_Paed_PalliativeCare()
        {
            if (!validateDataItem((int)fPhaseType, "Phase Type")) return false;
            // Terminal phase gives "04" at any age. Other phases give "01" under age 1, "02" for
            // stable, and "03" for any other phase type.
            if (fPhaseType == EPhaseType.Terminal) {
                appendDecisionPath(", Phase Type: Terminal");
                fSnapClass_Suffix = "04";
            }
            else {
                appendDecisionPath(", Phase Type: NOT TerminaL");
                if (fAge >= 1) {
                    appendDecisionPath(", Age>=1");
                    if (fPhaseType == EPhaseType.Stable) {
                        appendDecisionPath(", Phase Type: Stable");
                        fSnapClass_Suffix = "02";
                    }
                    else {
                        appendDecisionPath(", Phase Type: Complex");
                        fSnapClass_Suffix = "03";
                    }
                }
                else {
                    appendDecisionPath(", Age<1");
                    fSnapClass_Suffix = "01";
                }
            }

            return true;
        }
        /// <summary>
        /// Uses the long-term flag and HoNOS scores under prefix "D". Length of stay is validated
        /// first, so a record without it fails before the long-term branch.
        /// </summary>
        private bool Classify_Adult_Overnight_Psychogeriatric()
        {
            bool myTestResult = true;
            appendDecisionPath("Overnight Admitted, Adult, Psychogeriatric");

            fSnapClass_Prefix = "D";
            if (!validateDataItem(fLengthOfStay, "LOS")) return false;
            if (!fFlag_LongTerm)
            {
                appendDecisionPath(", Flag_LongTerm=false");
                if (!validateDataItem(fHoNOS_OveractiveBehaviour, "HoNOS Overactive Behaviour")) return false;
                // Example: overactive behaviour 2 with HoNOS ADL 3 falls below the threshold of 4,
                // giving "S3" and class "4DS3". Overactive 3 or more is "S1" without other scores.
                if (fHoNOS_OveractiveBehaviour >= 3)
                {
                    appendDecisionPath(", HoNOS_Overactive>=3");
                    fSnapClass_Suffix = "S1";
                    myTestResult = true;
                }
                else if (fHoNOS_OveractiveBehaviour >= 1)
                {
                    appendDecisionPath(", HoNOS_Overactive>=1");
                    myTestResult = evaluateTwoWay("HoNOS ADL", fHoNOS_ADL, 4, "S2", "S3");
                }
                else
                {
                    appendDecisionPath(", HoNOS_Overactive=0");
                    myTestResult = evaluateTwoWay("HoNOS Total", fHoNOS_Total, 18, "S4", "S5");
                }
            }
            else
            {
                appendDecisionPath(", Flag_LongTerm=true");
                fSnapClass_Suffix = "L1";
                myTestResult = true;
            }
            return myTestResult;
        }
        /// <summary>
        /// Assessment-only episodes take "Y1"; otherwise the focus of care and HoNOS scores decide,
        /// under prefix "V".
        /// </summary>
        private bool Classify_Adult_NonAdmitted_Psychogeriatric()
        {
            appendDecisionPath("Non-Admitted, Adult, Psychogeriatric");

            fSnapClass_Prefix = "V";
            bool myTestResult = true;
            if (!validateDataItem(fFlag_AssessmentOnly, "Assessment Only (Flag)")) return false;
            if (fFlag_AssessmentOnly == 1) {
                appendDecisionPath(", Flag_AssessmentOnly=true");
                fSnapClass_Suffix = "Y1";
                myTestResult = true;
            }
            else {
                appendDecisionPath(", Flag_AssessmentOnly=false");
                if (!validateDataItem((int)fFocusOfCare, "Focus of Care")) return false;
                if (fFocusOfCare == EFocusOfCare.Acute) {
                    appendDecisionPath(", FocusOfCare:Acute");
                    fSnapClass_Suffix = "A1";
                    myTestResult = true;
                }
                else { //Not acute case: then go by HoNOS Total and Overactive Behaviour
                    appendDecisionPath(", FocusOfCare:Not Acute");
                    myTestResult = validateDataItem(fHoNOS_Total, "HoNOS TOtal");
                    if (myTestResult)
                    {
                        // A HoNOS total of 14 or more splits on overactive behaviour at 2 into
                        // "N4"/"N3"; 9 to 13 is "N2", and below 9 is "N1".
                        if (fHoNOS_Total >= 14)
                        {
                            appendDecisionPath(", HoNOS_Total>=14");
                            myTestResult = evaluateTwoWay("HoNOS Overactive Beahaviour", fHoNOS_OveractiveBehaviour, 2, "N4", "N3");
                        }
                        else if (fHoNOS_Total >= 9)
                        {
                            appendDecisionPath(", HoNOS_Total>=9");
                            fSnapClass_Suffix = "N2";
                            myTestResult = true;
                        }
                        else
                        {
                            appendDecisionPath(", HoNOS_Total<9");
                            fSnapClass_Suffix = "N1";
                            myTestResult = true;
                        }
                    }
                }
            }
            return myTestResult;
        }
        /// <summary>
        /// Builds the suffix from two parts: a band letter from the unweighted FIM motor score and
        /// a digit from the delirium or dementia flag. Both are validated before either is used.
        /// </summary>
        private bool Classify_Adult_Overnight_GEM()
        {
            appendDecisionPath("Overnight Admitted, Adult, GEM");

            fSnapClass_Prefix = "C";
            bool myTestResult = validateDataItem(fFIM_Motor, "Fim Motor");
            if (myTestResult) myTestResult = validateDataItem(fFlag_DeleriumOrDementia, "Delerium or Dementia (Flag)");
            if (myTestResult)
            {
                // Example: FIM motor 40 is in the 18 to 56 band, giving "M"; a flag of 0 appends
                // "2", giving class "4CM2".
                if (fFIM_Motor >= 57) {
                    appendDecisionPath(", FIM_Motor>=57");
                    fSnapClass_Suffix = "H";
                }
                else if (fFIM_Motor >= 18) {
                    appendDecisionPath(", FIM_Motor>=18");
                    fSnapClass_Suffix = "M";
                }
                else {
                    appendDecisionPath(", FIM_Motor<18");
                    fSnapClass_Suffix = "L";
                }
                if (fFlag_DeleriumOrDementia == 1) {
                    appendDecisionPath(", Flag_DeliriumOrDementia=true");
                    fSnapClass_Suffix += "1";
                }
                else {
                    appendDecisionPath(", Flag_DeliriumOrDementia=false");
                    fSnapClass_Suffix += "2";
                }
            }
            return myTestResult;
        }
        /// <summary>
        /// Maps each of the four listed clinic types to a fixed suffix "C1" to "C4" under prefix
        /// "U".
        /// </summary>
        private bool Classify_Adult_NonAdmitted_GEM()
        {
            appendDecisionPath("Non-Admitted, Adult, GEM");

            fSnapClass_Prefix = "U";
            if (!validateDataItem((int)fGemClinicType, "Gem Clinic Type")) return false;
            switch (fGemClinicType) {
                case EGemClinicType.SingleDayOfCare:
                    appendDecisionPath(", GemClinicType:SingleDayOfCare");
                    fSnapClass_Suffix = "C1";
                    break;
                case EGemClinicType.FallsClinic:
                    appendDecisionPath(", GemClinicType:FallsClinic");
                    fSnapClass_Suffix = "C2";
                    break;
                case EGemClinicType.MemoryClinic:
                    appendDecisionPath(", GemClinicType:MemoryClinic");
                    fSnapClass_Suffix = "C3";
                    break;
                case EGemClinicType.OtherClinic:
                    appendDecisionPath(", GemClinicType:OtherClinic");
                    fSnapClass_Suffix = "C4";
                    break;
            }

            return true;
        }
        /// <summary>
        /// Used by overnight and same-day non-acute care for adults and children alike, under
        /// prefix "E". Long-term stays take "L1".
        /// </summary>
        private bool Classify_Admitted_NonAcute()
        {
            bool myTestResult = true;
            appendDecisionPath("Admitted, Non-Acute");
            fSnapClass_Prefix = "E";
            if (!validateDataItem(fLengthOfStay, "LOS")) return false;
            if (!fFlag_LongTerm) {
                appendDecisionPath(", Flag_LongTerm:false");
                if (!validateDataItem(fAge, "Age")) return false;
                // Age 60 or more splits RUG-ADL at 16 and 12 into "S3", "S2" and "S1"; 18 to 59 is
                // "S4", and under 18 is "S5".
                if (fAge >= 60) {
                    appendDecisionPath(", Age>=60");
                    myTestResult = evaluateThreeWay("RUG-ADL", fRUG_ADL, 16, 12, "S3", "S2", "S1");
                }
                else if (fAge >= 18) {
                    appendDecisionPath(", Age>=18");
                    fSnapClass_Suffix = "S4";
                    myTestResult = true;
                }
                else {
                    appendDecisionPath(", Age<18");
                    fSnapClass_Suffix = "S5";
                    myTestResult = true;
                }
            }
            else {
                appendDecisionPath(", Flag_LongTerm:true");
                fSnapClass_Suffix = "L1";
                myTestResult = true;
            }
            return myTestResult;
        }

        /// <summary>
        /// Computes the motor, weighted motor, cognition and total FIM scores from fFIM_Items. It
        /// needs fImpairmentCodeGroup derived beforehand, because the group selects the weight row.
        /// </summary>
        protected void DeriveFIM_FromItems_V4()
        {
            double myWeightedSum = 0.0;
            bool myUseWeighting = true;
            fFIM_Motor = 0;

            //Derive weighted and simple sums simultaneously.
            if (fImpairmentCodeGroup <= 0) {
                myUseWeighting = false;
                myWeightedSum = -1;
            }
            // Items 0 to 12 are the motor items. The first negative item sets both motor scores to
            // -1 and stops the sum.
            for (int i = 0; i < 13; i++) {
                if (fFIM_Items[i] < 0) {
                    myWeightedSum = -1;
                    fFIM_Motor = -1;
                    break;
                }
                else {  //Ok to add it in
                    fFIM_Motor += fFIM_Items[i];
                    if (myUseWeighting) myWeightedSum += fFIM_Items[i] * fFIM_Weights[(int)fImpairmentCodeGroup, i];
                }
            }
            // Rounds away from zero, so a weighted sum of 40.5 becomes 41 rather than 40, and a
            // sum of -1 stays -1.
            fFIM_Motor_Weighted = Convert.ToInt32(Math.Round(myWeightedSum, MidpointRounding.AwayFromZero));

            fFIM_Cognition = 0;
            // Items from 13 up to kNumFimItems are the cognition items; any negative item makes
            // cognition -1.
            for (int i = 13; i < CConstants.kNumFimItems; i++) {
                if (fFIM_Items[i] < 0) {
                    fFIM_Cognition = -1;
                    break;
                }
                else {
                    fFIM_Cognition += fFIM_Items[i];
                }
            }
            //Derive FIM_Total
            if (fFIM_Motor >= 0 && fFIM_Cognition >= 0)
                fFIM_Total = fFIM_Motor + fFIM_Cognition;
            else
                fFIM_Total = -1;

        }
        /// <summary>
        /// Sums the 12 HoNOS items into a total, which becomes -1 if any item is negative, and
        /// copies out the two single items the psychogeriatric tree uses.
        /// </summary>
        protected void DeriveHoNOS_FromItems_V4()
        {
            const int thisMaxHoNOS = 12;
            fHoNOS_Total = 0;

            for (int i = 0; i < thisMaxHoNOS; i++) {
                if (fHoNOS_Items[i] < 0)  //Defensive programming: Should be no negative numbers at this point 
                {
                    fHoNOS_Total = -1;
                    break;
                }
                else {
                    fHoNOS_Total += fHoNOS_Items[i];
                }
            }
            // Items 0 and 9 are copied even when the total is -1, so these two scores do not
            // depend on the other items being present.
            fHoNOS_OveractiveBehaviour = fHoNOS_Items[0];
            fHoNOS_ADL = fHoNOS_Items[9];
        }
        /// <summary>
        /// The case type is mapped from its DSS code before the base code sets, and DeriveDataItems
        /// calls this before anything that tests fCaseType_V4.
        /// </summary>
        protected void DeriveDSSCodeSets_V4()
        {
            fCaseType_V4 = (ECaseType_V4)DeriveSNAPValue(fCaseType_DSS_V4, fCSVM_CaseType_DSS_V4, "Case Type (DSS)");
            DeriveDSSCodeSets_Base();
        }
        /// <summary>
        /// Sets fFlag_DeleriumOrDementia to 1 when any split diagnosis code is in kDementiaCodes,
        /// and to 0 otherwise. The codes found are stored in fDiagnosisCodes along the way.
        /// </summary>
        protected void Derive_Flag_DeleriumOrDementia_V4()
        {
            const int thisMaxDiagnosisCodesPerItem = 8;
            const int thisMaxCodeSize = 3;
            //Determine the number of codes in the array.. and then split it.
            int myNumberOfCodes = fDiagnosisArray.Length / thisMaxDiagnosisCodesPerItem;
            // Slot count is the length divided by 8, rounded up: a length of 20 gives 2 full slots
            // plus a remainder of 4, so 3 slots.
            int myRemainder = fDiagnosisArray.Length % thisMaxDiagnosisCodesPerItem;
            if (myRemainder > 0) myNumberOfCodes++;
            // Reset to 0 before the early return, so an empty array still yields a definite flag.
            fFlag_DeleriumOrDementia = 0;
            // An empty array returns here, before Substring(0, 1) below, which needs at least one
            // character.
            if (myNumberOfCodes < 1) return;

            int i = 0;
            int myArrayStart = 0;
            int myArrayLen = thisMaxDiagnosisCodesPerItem - 1;
            int myCodeLen = 0;
            bool myKeepGoing = true;
            //Does the string start with the number of diagnosis? - Then need to shift the whole string start right 1 char
            string myTestString = fDiagnosisArray.Substring(0, 1);
            // A leading digit moves every slot one character to the right.
            if (myTestString.All(char.IsNumber)) myArrayStart = 1;
            do {
                myCodeLen = myArrayLen;
                // The last, partial slot is shortened to whatever remains after the shift. With
                // length 20 and a shift of 1, it is 4 - 1 = 3 characters starting at index 17.
                if (i == myNumberOfCodes - 1 && myRemainder != 0) myCodeLen = myRemainder - myArrayStart;
                //This could be a problem if the the code is longer than 3 chars, but only defensive programming
                if (myCodeLen > thisMaxCodeSize) myCodeLen = thisMaxCodeSize;
                // Slot i starts at i * 8 plus the shift and is at most 3 characters long; for
                // example, slot 1 with a shift of 1 is read from index 9.
                fDiagnosisCodes[i] = DiagnosisArray.Substring(i * thisMaxDiagnosisCodesPerItem + myArrayStart, myCodeLen).Trim();
                //Check for usage in the snap classification
                if (fDiagnosisCodes[i].Length == 0) {
                    myKeepGoing = false;
                }
                else if (CConstants.kDementiaCodes.Contains(fDiagnosisCodes[i])) {
                    fFlag_DeleriumOrDementia = 1;
                    myKeepGoing = false;
                }
                i++;
                if (i == myNumberOfCodes) {
                    myKeepGoing = false;
                }
            } while (myKeepGoing);
        }
        /// <summary>
        /// Decides whether this palliative phase is the first of its episode by comparing its
        /// derived key with the previous record's. Depends on the start dates being loaded before
        /// it runs.
        /// </summary>
        protected void Derive_Flag_FirstPhase_V4()
        {
            // An empty linking key leaves the derived key, the flag and both error markers
            // unchanged.
            if (fPalliativeCareLinkingKey == "") return;
            //Derive the 'Palliative Care Linking Key'
            fPalliativeCareLinkingKey_Derived = fPalliativeCareLinkingKey + fDateStart.ToString("yyyy-MM-dd");
            // A new derived key means this record is the first one seen for the episode. Its phase
            // must start on the episode start date, or the whole key is marked as failed.
            if (fPalliativeCareLinkingKey_Derived != fPalliativeCareLinkingKey_Derived_Previous) {
                //Test to see whether or not the episode started on the 'phase start date'.
                if (fDatePhaseStart == fDateStart) {
                    fFlag_FirstPhaseInEpisode = 1;
                    fPalliativeCareLinkingKey_InheritError = 0;
                }
                else {
                    fFlag_FirstPhaseInEpisode = -1;
                    fPalliativeCareLinkingKey_DirectError = 1;
                    fPalliativeCareLinkingKey_InheritError = 1;
                }
            }
            else {
                // For a repeated key, the flag is 0 unless the key's first record failed, in which
                // case it is -1; the error markers are not changed here.
                if (fPalliativeCareLinkingKey_InheritError == 1) fFlag_FirstPhaseInEpisode = -1;
                else fFlag_FirstPhaseInEpisode = 0;
                //No updating on direct or inheritance errors
            }
        }
        /// <summary>
        /// Checks a given age type against the age, or derives one from the age, storing Invalid
        /// when neither works so that Classify's age-type check can reject it.
        /// </summary>
        protected void Derive_AgeType_V4()
        {
            //Check to see whether or not the 'derived' Age Type matches the input Age Type
            bool myAgeIsValid = validateDataItem(fAge, "Age");
            // A given age type is kept unless a valid age contradicts it; with no valid age, the
            // given type stands.
            if (fAgeType_V4 == EAgeType.Paediatric) {
                if (myAgeIsValid && fAge > CConstants.kAgeMax_AgeTypePaediatric) {
                    raiseError_Logic("Age Type is 'Paediatric' but age is > 19");
                    fAgeType_V4 = EAgeType.Invalid;
                }
            }
            else if (fAgeType_V4 == EAgeType.Adult) {
                if (myAgeIsValid && fAge < CConstants.kAgeMin_AgeTypeAdult) {
                    raiseError_Logic("Age Type is 'Adult' but age is < 16");
                    fAgeType_V4 = EAgeType.Invalid;
                }
            }
            else {  //No user-input age type - then derive age type from age
                if (myAgeIsValid) {
                    // Derivation splits at 18: age 17 with no given type becomes Paediatric, and
                    // age 18 becomes Adult.
                    if (fAge >= 18) fAgeType_V4 = EAgeType.Adult;
                    else fAgeType_V4 = EAgeType.Paediatric;
                }
                else {
                    //No user-input age type, and no valid age to derive age type from age. 
                    fAgeType_V4 = EAgeType.Invalid;
                }
            }
        }
        /// <summary>
        /// Runs the derivation steps for the current format, in dependency order: impairment group
        /// before FIM weighting, case type before the palliative date choice, and age before age
        /// type.
        /// </summary>
        protected override void DeriveDataItems()
        {
            switch (fFileFormat) {
                case EFileFormat.SnapNative_V4_FimDetail:
                    DeriveImpairmentCodeGroup();  //1990 Impairment Category Codes
                    DeriveFIM_FromItems_V4();
                    if (fCaseType_V4 == ECaseType_V4.PalliativeCare)
                    {
                        // Palliative care measures the long-term stay over the phase dates; every
                        // other case type uses the episode dates.
                        DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
                    }
                    else
                    {
                        DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
                    }
                    DeriveAge(fDateStart_Valid, fDateStart);
                    Derive_AgeType_V4();
                    break;
                case EFileFormat.SnapNative_V4_FimSummary:
                    DeriveImpairmentCodeGroup();
                    // The summary format takes FIM from subscale totals, so the weighted motor
                    // score is not computed by this class and keeps its reset value of -5.
                    DeriveFIM_FromSubscales();
                    if (fCaseType_V4 == ECaseType_V4.PalliativeCare)
                    {
                        DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
                    }
                    else
                    {
                        DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
                    }
                    DeriveAge(fDateStart_Valid, fDateStart);
                    Derive_AgeType_V4();
                    break;
                case EFileFormat.SnapNative_V4_Detail:
                    DeriveImpairmentCodeGroup();
                    DeriveFIM_FromItems_V4();
                    DeriveHoNOS_FromItems_V4();
                    if (fCaseType_V4 == ECaseType_V4.PalliativeCare)
                    {
                        DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
                    }
                    else
                    {
                        DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
                    }
                    DeriveAge(fDateStart_Valid, fDateStart);
                    Derive_AgeType_V4();
                    break;
                case EFileFormat.SnapDSSCompatible_V4:
                    // The DSS case type must be mapped first, because the palliative test below
                    // and Classify both read fCaseType_V4.
                    DeriveDSSCodeSets_V4();       // DSS Code sets 
                    DeriveImpairmentCodeGroup();   // 3M Impairment Category Codes
                    DeriveFIM_FromItems_V4();
                    DeriveHoNOS_FromItems_V4();
                    if (fCaseType_V4 == ECaseType_V4.PalliativeCare)
                    {
                        DeriveLongTerm_FromDates(fDatePhaseStart_Valid, fDatePhaseEnd_Valid, fDatePhaseStart, fDatePhaseEnd);
                        // The first-phase flag is derived only for DSS-compatible palliative
                        // records.
                        Derive_Flag_FirstPhase_V4();
                    }
                    else
                    {
                        DeriveLongTerm_FromDates(fDateStart_Valid, fDateEnd_Valid, fDateStart, fDateEnd);
                    }
                    DeriveAge(fDateStart_Valid, fDateStart);
                    Derive_AgeType_V4();
                    // Runs only in this format, where InitialiseColumns has allocated
                    // fDiagnosisCodes; other formats leave the flag as set through its property.
                    Derive_Flag_DeleriumOrDementia_V4();
                    break;
                case EFileFormat.AROCExtract:
                    break;
                case EFileFormat.PCOCExtract:
                    break;
            }
        }

        /// <summary>
        /// Validates the value and, if it is usable, picks the upper result when the value is at or
        /// above the threshold. On a failed validation it returns false and leaves the suffix
        /// unchanged.
        /// </summary>
        private bool evaluateTwoWay(string pDataItemName, int pValue, int pThreshold, string pUpperResult, string pLowerResult)
        {
            if (!validateDataItem(pValue, pDataItemName)) return false;
            if (pValue >= pThreshold) {
                appendDecisionPath(", ", pDataItemName, ">=", pThreshold);
                fSnapClass_Suffix = pUpperResult;
            }
            else {
                appendDecisionPath(", ", pDataItemName, "<", pThreshold);
                fSnapClass_Suffix = pLowerResult;
            }
            return true;
        }
        /// <summary>
        /// Two inclusive lower bounds give three bands; for example, thresholds 16 and 12 with a
        /// value of 14 pick the middle result and add ", 12&lt;=RUG-ADL&lt;16" to the path.
        /// </summary>
        private bool evaluateThreeWay(string pDataItemName, int pValue, int pUpperThreshold, int pMidThreshold
            , string pUpperResult, string pMidResult, string pLowerResult)
        {
            if (!validateDataItem(pValue, pDataItemName)) return false;
            if (pValue >= pUpperThreshold) {
                appendDecisionPath(", ", pDataItemName, ">=", pUpperThreshold);
                fSnapClass_Suffix = pUpperResult;
            }
            else if (pValue >= pMidThreshold) {
                appendDecisionPath(", ", pMidThreshold, "<=", pDataItemName, "<", pUpperThreshold);
                fSnapClass_Suffix = pMidResult;
            }
            else {
                appendDecisionPath(", ", pDataItemName, "<", pMidThreshold);
                fSnapClass_Suffix = pLowerResult;
            }
            return true;
        }
        /// <summary>
        /// Three inclusive lower bounds give four bands, tested from the top down, so the first
        /// threshold the value reaches decides the result.
        /// </summary>
        private bool evaluateFourWay(string pDataItemName, int pValue, int pUpperThreshold, int pMidThreshold, int pLowThreshold
            , string pUpperResult, string pMidResult, string pLowerResult, string pLowestResult)
        {
            if (!validateDataItem(pValue, pDataItemName)) return false;
            if (pValue >= pUpperThreshold) {
                appendDecisionPath(", ", pDataItemName, ">=", pUpperThreshold);
                fSnapClass_Suffix = pUpperResult;
            }
            else if (pValue >= pMidThreshold) {
                appendDecisionPath(", ", pMidThreshold, "<=", pDataItemName, "<", pUpperThreshold);
                fSnapClass_Suffix = pMidResult;
            }
            else if (pValue >= pLowThreshold) {
                appendDecisionPath(", ", pLowThreshold, "<=", pDataItemName, "<", pMidThreshold);
                fSnapClass_Suffix = pLowerResult;
            }
            else {
                appendDecisionPath(", ", pDataItemName, "<", pLowThreshold);
                fSnapClass_Suffix = pLowestResult;
            }
            return true;
        }
    }
}
