/*
 * Holds constants shared across the application: ungroupable codes, code set numbers, element
 * counts, age limits, a list of dementia codes and the entity connection string. FileFormatValues
 * is the only method. It turns an inclusive range of integers into pairs of EFileFormat value and
 * name. The connection string is built when the class is first used, and its data source sits in
 * the current user's application-data folder. Each snapEntities context copies the provider part
 * of that string into its store connection when it is created.
 */
using System.Collections.Generic;
namespace ZalriNex
{
    public static class CConstants
    {
        #region Ungroupable Codes
        public const int kECUngroupable_PalliativeCareOvernight = 901;
        public const int kECUngroupable_RehabilitationOvernight = 902;
        public const int kECUngroupable_GEMOvernight = 903;
        public const int kECUngroupable_PsychogeriatricOvernight = 904;
        public const int kECUngroupable_MaintenanceOvernight = 905;
        public const int kECUngroupable_AllOtherSubacute = 906;
        #endregion

        #region Code Set Constant
        /* CodeSet */
        public const int kCSImpairmentCode = 4;

        /* v2.x */
        public const int kCSCaseType = 5;

        public const int kCSEpisodeType = 6;

        public const int kCSPhaseType = 7;

        public const int kCSFocusOfCare = 8;

        public const int kCSMaintenanceType = 9;

        public const int kCSCaseType_DSS = 10;

        public const int kCSAssessmentOnly_DSS = 11;

        /* v3.x only */
        public const int kCSPhaseType_DRS = 12;

        public const int kCSMaintenanceType_DSS = 13;

        public const int kCSRehabProgramType = 14;

        public const int kCSGemClinicType = 15;

        /* v4.x only */
        public const int kCSCaseType_V4 = 16;

        public const int kCSCaseType_DSS_V4 = 17;

        public const int kCSAgeType_V4 = 18;

        /// <summary>
        /// Returns one pair for each integer from pStartIndex to pEndIndex, with both ends
        /// included, so (2, 4) gives three pairs for 2, 3 and 4. If pStartIndex is greater than
        /// pEndIndex the loop never runs and the list comes back empty.
        /// </summary>
        public static List<KeyValuePair<EFileFormat, string>> FileFormatValues(int pStartIndex, int pEndIndex)
        {
            List<KeyValuePair<EFileFormat, string>> loc_List = new List<KeyValuePair<EFileFormat, string>>();

            for (int loc_I = pStartIndex; loc_I <= pEndIndex; loc_I++)
            {
                // The cast accepts any int. For a value that is not a named EFileFormat member,
                // ToString returns the number as text, such as "7".
                KeyValuePair<EFileFormat, string> loc_PairItem = new KeyValuePair<EFileFormat, string>((EFileFormat)loc_I, ((EFileFormat)loc_I).ToString());
                loc_List.Add(loc_PairItem);
            }

            return loc_List;
        }
        #endregion

        #region Element Count Constant
        public const int kNumFimItems = 18;

        public const int kNumHoNOSItems = 12;

        public const int kNumDiagnosisCodes = 100;
        #endregion

        #region Threshold Constant
        public const int kAgeMaximum = 120;

        /// <summary>
        /// With kAgeMax_AgeTypePaediatric at 19, ages 16 to 19 meet both the adult lower bound and
        /// the paediatric upper bound.
        /// </summary>
        public const int kAgeMin_AgeTypeAdult = 16;

        public const int kAgeMax_AgeTypePaediatric = 19;
        #endregion

        /* Dementia Codes */
        static public string[] kDementiaCodes = { "F00", "F01", "F02", "F03", "F05" };

        /* Connection String */
        static public string ConnectionString = "metadata=res://*/snapModel.snapModel.csdl|res://*/snapModel.snapModel.ssdl|res://*/snapModel.snapModel.msl;"
                                               + "provider=System.Data.SqlServerCe.3.5;"
                                               + "provider connection string='Data Source=" + System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\SNAP\snap_compact.sdf';";
    }
}
