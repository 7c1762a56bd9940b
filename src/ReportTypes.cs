/*
 * Declares enums only: file formats, data item and property kinds, a validity state, and coded
 * clinical categories. The validity enum and every category enum share the negative markers
 * Undefined -5, Unknown -3 and Invalid -1 ahead of positive codes. No enum here names zero, so a
 * default value matches no member.
 */
using System;
using System.ComponentModel;

namespace ZalriNex
{
    #region ENUMS
    #region File/Report Types

    /// <summary>
    /// Values run 1 to 9 in declaration order. Each Description attribute attaches a display label
    /// that can be read through reflection.
    /// </summary>
    public enum EFileFormat
    {
        [Description("SnapNative V3")]
        SnapNative_V3 = 1,
        [Description("Snap DSS Compatible V3")]
        SnapDSSCompatible_V3,
        [Description("SnapNative V3 (Fim Detail)")]
        SnapNative_V3_FimDetail,
        [Description("SnapNative V4 (Fim Detail)")]
        SnapNative_V4_FimDetail,
        [Description("SnapNative V4 (Fim Summary)")]
        SnapNative_V4_FimSummary,
        [Description("SnapNative V4 (Detail)")]
        SnapNative_V4_Detail,
        [Description("Snap DSS Compatible V4")]
        SnapDSSCompatible_V4,
        [Description("AROC Extract")]
        AROCExtract,
        [Description("PCOC Extract")]
        PCOCExtract,
    }

    public enum EPropertyType
    {
        Property = 1,
        FimItem,
        HoNOSItem,
    }

    public enum EDataItemType
    {
        Integer = 1,
        Double,
        String,
        Date,
    }

    /// <summary>
    /// Shares its numbers with the category sentinels, so -5, -3 and -1 mean the same state
    /// everywhere.
    /// </summary>
    public enum EDataItemValid
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Valid = 1,
    }
    #endregion

    #region ECaseType
    public enum ECaseType_V3
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        PalliativeCare = 1,
        Rehabilitation,
        Psychogeriatric,
        GeriatricEvaluationAndManagement,
        Maintenance,
    }

    /// <summary>
    /// Equals ECaseType_V3 value for value, except that 5 is NonAcute instead of Maintenance.
    /// </summary>
    public enum ECaseType_V4
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        PalliativeCare = 1,
        Rehabilitation,
        Psychogeriatric,
        GeriatricEvaluationAndManagement,
        NonAcute,
    }
    #endregion

    #region EPhaseType
    public enum EPhaseType
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Stable = 1,
        Unstable,
        Deteriorating,
        Terminal,
        Bereavement,
    }
    #endregion

    #region EEpisodeType
    public enum EEpisodeType
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Overnight = 1,
        SameDay,
        Outpatient,
        Community,
        /// <summary>
        /// The explicit 99 leaves 5 to 98 unnamed.
        /// </summary>
        Mapped_Ambulatory = 99,
    }
    #endregion

    #region EMaintenanceType
    public enum EMaintenanceType
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Respite = 1,
        NursingHome,
        ConvalescentCare,
        OtherMaintenance,
    }
    #endregion

    #region EImpairmentCodeGroup
    /// <summary>
    /// Uses multiples of ten, except the orthopaedic groups, which take 81, 82 and 89 within the 80
    /// band.
    /// </summary>
    public enum EImpairmentCodeGroup
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Stroke = 10,
        BrainDysfunction = 20,
        Neurological = 30,
        SpinalCordDysfunction = 40,
        Amputation = 50,
        Arthritis = 60,
        PainSyndromes = 70,
        OrthopaedicConditions_Fractures = 81,
        OrthopaedicConditions_Replacement = 82,
        OrthopaedicConditions_AllOther = 89,
        Cardiac = 90,
        Pulmonary = 100,
        Burns = 110,
        CongenitalDeformities = 120,
        OtherDisablingImpairments = 130,
        MajorMultipleTrauma = 140,
        DevelopmentalDisabilities = 150,
        Reconditioning = 160,
    }
    #endregion

    #region EAgeType
    public enum EAgeType
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Paediatric = 1,
        Adult = 2,
        NotSpecified = 9,
    }
    #endregion

    #region EFocusOfCare
    public enum EFocusOfCare
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        Acute = 1,
        NotAcute = 2,
    }
    #endregion

    #region ERehabProgramType
    /// <summary>
    /// Reuses impairment group numbers, e.g. StrokeProrgam 10 equals Stroke 10.
    /// OrthopaedicConditionsProgram is 80, the band of the 81, 82 and 89 groups.
    /// </summary>
    public enum ERehabProgramType
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        StrokeProrgam = 10,
        BrainDysfunctionProgram = 20,
        SpinalCordDysfunctionProgram = 40,
        PainSyndromesProgram = 70,
        OrthopaedicConditionsProgram = 80,
        CardiacProgram = 90,
        OtherProgram = 999,
    }
    #endregion

    #region EGemClinicType
    /// <summary>
    /// FallsClinic and MemoryClinic take 2 and 3 implicitly, and OtherClinic is pinned to 9.
    /// </summary>
    public enum EGemClinicType
    {
        Undefined = -5,
        Unknown = -3,
        Invalid = -1,
        SingleDayOfCare = 1,
        FallsClinic,
        MemoryClinic,
        OtherClinic = 9,
    }
    #endregion
    #endregion

}
