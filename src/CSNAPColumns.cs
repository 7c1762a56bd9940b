/*
 * Holds fixed, ordered lists of column names for several record layouts as public static string
 * arrays, with no methods or instance state. The first seven arrays are full layouts: each begins
 * with RecordIdentifier and carries dates. The last five are shorter per-case-type lists that use
 * Age or LengthOfStay instead. Layouts differ mainly in whether scores appear summarised
 * (FIM_Motor, FIM_Cognition, HoNOS totals) or item by item (FIM_01 to FIM_18, HoNOS_01 to
 * HoNOS_12). Inserting or moving a name changes the index of every later name in that array.
 */
namespace ZalriNex
{
    /// <summary>
    /// Has no instance members, so every list is reached through the class name, e.g.
    /// CSNAPColumns.kColumnsGEM.
    /// </summary>
    public class CSNAPColumns
    {
        #region class members

        /// <summary>
        /// Holds 25 names: fourteen identity, date and score fields through PCPSS, the FIM pair,
        /// three HoNOS scores, FocusOfCare, MaintenanceType and four Flag_ columns.
        /// </summary>
        public static string[] kColumnsSnapNative_V3 = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "PhaseType",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "PCPSS",
		    "FIM_Motor",
		    "FIM_Cognition",
		    "HoNOS_OveractiveBehaviour",
		    "HoNOS_ADL",
		    "HoNOS_Total",
		    "FocusOfCare",
		    "MaintenanceType",
		    "Flag_Medical",
		    "Flag_Nursing",
		    "Flag_PhysicalTherapy",
		    "Flag_PsychosocialTherapy"
	    };

        /// <summary>
        /// Matches the V3 list except that FIM_Motor and FIM_Cognition become FIM_01 to FIM_18 in
        /// the same place, giving 25 - 2 + 18 = 41 names.
        /// </summary>
        public static string[] kColumnsSnapNative_V3_FimDetail = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "PhaseType",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "PCPSS",
		    "FIM_01",
		    "FIM_02",
		    "FIM_03",
		    "FIM_04",
		    "FIM_05",
		    "FIM_06",
		    "FIM_07",
		    "FIM_08",
		    "FIM_09",
		    "FIM_10",
		    "FIM_11",
		    "FIM_12",
		    "FIM_13",
		    "FIM_14",
		    "FIM_15",
		    "FIM_16",
		    "FIM_17",
		    "FIM_18",
		    "HoNOS_OveractiveBehaviour",
		    "HoNOS_ADL",
		    "HoNOS_Total",
		    "FocusOfCare",
		    "MaintenanceType",
		    "Flag_Medical",
		    "Flag_Nursing",
		    "Flag_PhysicalTherapy",
		    "Flag_PsychosocialTherapy"
	    };

        /// <summary>
        /// Holds 19 names. Against the native V3 list it drops PCPSS, FocusOfCare and the four
        /// Flag_ columns, and uses suffixed variants (_DSS, _DRS, _65) for case type, assessment
        /// flag, phase type, the HoNOS scores and maintenance type.
        /// </summary>
        public static string[] kColumnsDSSCompatible_V3 = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType_DSS",
		    "EpisodeType",
		    "Flag_AssessmentOnly_DSS",
		    "PhaseType_DRS",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "FIM_Motor",
		    "FIM_Cognition",
		    "HoNOS_OveractiveBehaviour_65",
		    "HoNOS_ADL_65",
		    "HoNOS_Total_65",
		    "MaintenanceType_DSS"
	    };


        /// <summary>
        /// Like every V4 native layout, it adds Flag_FirstPhaseInEpisode after PhaseType, uses
        /// CaseType_V4, drops MaintenanceType and the Flag_ columns, and ends with four V4 fields.
        /// This one itemises FIM but keeps HoNOS totals, for 41 names.
        /// </summary>
        public static string[] kColumnsSnapNative_V4_FIMDetail = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType_V4",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "PhaseType",
		    "Flag_FirstPhaseInEpisode",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "PCPSS",
		    "FIM_01",
		    "FIM_02",
		    "FIM_03",
		    "FIM_04",
		    "FIM_05",
		    "FIM_06",
		    "FIM_07",
		    "FIM_08",
		    "FIM_09",
		    "FIM_10",
		    "FIM_11",
		    "FIM_12",
		    "FIM_13",
		    "FIM_14",
		    "FIM_15",
		    "FIM_16",
		    "FIM_17",
		    "FIM_18",
		    "HoNOS_OveractiveBehaviour",
		    "HoNOS_ADL",
		    "HoNOS_Total",
		    "FocusOfCare",
		    "RehabProgramType",
		    "Flag_DeleriumOrDementia",
		    "GemClinicType",
		    "AgeType_V4"
	    };

        /// <summary>
        /// Uses the V4 FIM detail list with the two FIM summary columns in place of the 18 items,
        /// giving 41 - 18 + 2 = 25 names.
        /// </summary>
        public static string[] kColumnsSnapNative_V4_FIMSummary = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType_V4",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "PhaseType",
		    "Flag_FirstPhaseInEpisode",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "PCPSS",
		    "FIM_Motor",
		    "FIM_Cognition",
		    "HoNOS_OveractiveBehaviour",
		    "HoNOS_ADL",
		    "HoNOS_Total",
		    "FocusOfCare",
		    "RehabProgramType",
		    "Flag_DeleriumOrDementia",
		    "GemClinicType",
		    "AgeType_V4"
	    };

        /// <summary>
        /// Itemises both scales: HoNOS_01 to HoNOS_12 replace the three HoNOS scores, giving 41 - 3
        /// + 12 = 50 names.
        /// </summary>
        public static string[] kColumnsSnapNative_V4_Detail = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType_V4",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "PhaseType",
		    "Flag_FirstPhaseInEpisode",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "PCPSS",
		    "FIM_01",
		    "FIM_02",
		    "FIM_03",
		    "FIM_04",
		    "FIM_05",
		    "FIM_06",
		    "FIM_07",
		    "FIM_08",
		    "FIM_09",
		    "FIM_10",
		    "FIM_11",
		    "FIM_12",
		    "FIM_13",
		    "FIM_14",
		    "FIM_15",
		    "FIM_16",
		    "FIM_17",
		    "FIM_18",
		    "HoNOS_01",
		    "HoNOS_02",
		    "HoNOS_03",
		    "HoNOS_04",
		    "HoNOS_05",
		    "HoNOS_06",
		    "HoNOS_07",
		    "HoNOS_08",
		    "HoNOS_09",
		    "HoNOS_10",
		    "HoNOS_11",
		    "HoNOS_12",
		    "FocusOfCare",
		    "RehabProgramType",
		    "Flag_DeleriumOrDementia",
		    "GemClinicType",
		    "AgeType_V4"
	    };

        /// <summary>
        /// Also holds 50 names in V4 detail order, except that the DSS/DRS names replace native
        /// ones, PalliativeCareLinkingKey takes the slot of Flag_FirstPhaseInEpisode, and
        /// DiagnosisArray replaces Flag_DeleriumOrDementia before AgeType_V4.
        /// </summary>
        public static string[] kColumnsDSSCompatible_V4 = new string[]
	    {
		    "RecordIdentifier",
		    "CaseType_DSS_V4",
		    "EpisodeType",
		    "Flag_AssessmentOnly_DSS",
		    "PhaseType_DRS",
		    "PalliativeCareLinkingKey",
		    "DatePhaseStart",
		    "DatePhaseEnd",
		    "ImpairmentCode",
		    "DateOfBirth",
		    "DateStart",
		    "DateEnd",
		    "LeaveDays",
		    "RUG_ADL",
		    "PCPSS",
		    "FIM_01",
		    "FIM_02",
		    "FIM_03",
		    "FIM_04",
		    "FIM_05",
		    "FIM_06",
		    "FIM_07",
		    "FIM_08",
		    "FIM_09",
		    "FIM_10",
		    "FIM_11",
		    "FIM_12",
		    "FIM_13",
		    "FIM_14",
		    "FIM_15",
		    "FIM_16",
		    "FIM_17",
		    "FIM_18",
		    "HoNOS_01",
		    "HoNOS_02",
		    "HoNOS_03",
		    "HoNOS_04",
		    "HoNOS_05",
		    "HoNOS_06",
		    "HoNOS_07",
		    "HoNOS_08",
		    "HoNOS_09",
		    "HoNOS_10",
		    "HoNOS_11",
		    "HoNOS_12",
		    "FocusOfCare",
		    "RehabProgramType",
		    "GemClinicType",
		    "DiagnosisArray",
		    "AgeType_V4"
	    };

        /// <summary>
        /// All five per-case-type lists start with CaseType, EpisodeType and Flag_AssessmentOnly.
        /// This one alone adds PhaseType and PCPSS.
        /// </summary>
        public static string[] kColumnsPalliativeCare = new string[]
	    {
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "PhaseType",
		    "Age",
		    "RUG_ADL",
		    "PCPSS",
		    "Flag_Medical",
		    "Flag_Nursing",
		    "Flag_PhysicalTherapy",
		    "Flag_PsychosocialTherapy"
	    };

        /// <summary>
        /// Adds FIM_Total, which no full layout carries.
        /// </summary>
        public static string[] kColumnsRehabilitation = new string[]
	    {
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "ImpairmentCode",
		    "Age",
		    "FIM_Motor",
		    "FIM_Cognition",
		    "FIM_Total",
		    "Flag_Medical",
		    "Flag_Nursing",
		    "Flag_PhysicalTherapy",
		    "Flag_PsychosocialTherapy"
	    };

        /// <summary>
        /// Is the only per-case-type list without Age or Flag_ columns.
        /// </summary>
        public static string[] kColumnsPsychogeriatric = new string[]
	    {
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "LengthOfStay",
		    "HoNOS_OveractiveBehaviour",
		    "HoNOS_ADL",
		    "HoNOS_Total",
		    "FocusOfCare"
	    };

        /// <summary>
        /// Matches kColumnsRehabilitation in content and order but is a separate array, so editing
        /// one leaves the other unchanged.
        /// </summary>
        public static string[] kColumnsGEM = new string[]
	    {
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "ImpairmentCode",
		    "Age",
		    "FIM_Motor",
		    "FIM_Cognition",
		    "FIM_Total",
		    "Flag_Medical",
		    "Flag_Nursing",
		    "Flag_PhysicalTherapy",
		    "Flag_PsychosocialTherapy"
	    };

        /// <summary>
        /// Is the only list with both Age and LengthOfStay.
        /// </summary>
        public static string[] kColumnsMaintenance = new string[]
	    {
		    "CaseType",
		    "EpisodeType",
		    "Flag_AssessmentOnly",
		    "Age",
		    "LengthOfStay",
		    "RUG_ADL",
		    "MaintenanceType",
		    "Flag_Medical",
		    "Flag_Nursing",
		    "Flag_PhysicalTherapy",
		    "Flag_PsychosocialTherapy"
	    };

        #endregion
    }
}
