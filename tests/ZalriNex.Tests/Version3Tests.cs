/*
 * Covers the other version 3 input formats through CSnapReader, and the version 3 rules through a
 * CSnap_V3 filled by TestData.Classify with decision-path logging on. Each expected class is
 * checked together with the decision path or error text that shows the branch taken, or with a
 * derived age, length of stay or provider-flag check.
 */
using System;
using System.Linq;
using Xunit;

namespace ZalriNex.Tests
{
    /// <summary>The other version 3 formats, the decision path and the version 3 rules.</summary>
    public class Version3Tests
    {
        /// <summary>
        /// Every rule test here writes its items by column name as native v3.
        /// </summary>
        private static CSnap_V3 Classify(string pItems)
        {
            return TestData.Classify<CSnap_V3>(EFileFormat.SnapNative_V3, pItems);
        }

        [Fact]
        public void DssCompatibleFormatMapsTheDataSetCodes()
        {
            // The DSS codes differ from the native ones: case type 3 classifies as palliative, 5
            // as psychogeriatric and 6 as maintenance, so codes are mapped before classifying, and
            // 9 maps to Unknown.
            string[] lOutput = TestData.Run(EFileFormat.SnapDSSCompatible_V3, new[] {
                "PAL1,3,1,2,1,2020-03-01,2020-03-10,,1950-05-01,2020-03-01,2020-03-20,0,4,,,,,,",
                "PSY1,5,1,2,,,,,1938-11-30,2020-05-04,2020-05-24,0,,,,3,2,20,",
                "MNT1,6,1,2,,,,,1940-01-15,2020-06-01,2020-06-21,0,15,,,,,,1",
                "UNK1,9,1,2,1,2020-03-01,2020-03-10,,1950-05-01,2020-03-01,2020-03-20,0,4,,,,,," }, out string lErrors);

            Assert.Equal(new[] { "3-102", "3-302", "3-501", "3-906" }, lOutput.Select(l => l.Split(',').Last()));
            // A required item that maps to Unknown fails the record as 3-906, just as a missing
            // item does.
            Assert.Contains("4,Unknown,Required data item mapped to a SNAP value of 'Unknown',Case Type\r\n4,Failed due to errors", lErrors);
        }

        [Fact]
        public void FimDetailFormatSumsTheItems()
        {
            // Thirteen motor items of 5 sum to 65, and five cognition items of 6 sum to 30.
            string lItems = string.Join(",", Enumerable.Repeat("5", 13).Concat(Enumerable.Repeat("6", 5)));
            string lRecord = "REH1,2,1,0,,,,1.11,1945-07-12,2020-04-01,2020-04-25,2,,," + lItems + ",,,,,,1,1,1,0";
            // The Replace hits only the last motor item, next to the first cognition item, and
            // sets it to 9. The reader rejects it, so the summed motor score is invalid and the
            // record gets 3-902.
            string[] lOutput = TestData.Run(EFileFormat.SnapNative_V3_FimDetail,
                new[] { lRecord, lRecord.Replace(",5,6,", ",9,6,") }, out string lErrors);

            // The same episode in format 1, with motor 65 and cognition 30, is 3-204.
            Assert.EndsWith(",3-204", lOutput[0]);
            Assert.EndsWith(",3-902", lOutput[1]);
            Assert.Contains("2,Invalid,Required data item was invalid,FIM Motor", lErrors);
        }

        [Fact]
        public void DecisionPathIsLoggedWhenAskedFor()
        {
            // The last two arguments leave the header off and turn on ShowDecisionPath.
            TestData.Run(EFileFormat.SnapNative_V3, new[] {
                "PAL1,1,1,0,1,2020-03-01,2020-03-10,,1950-05-01,2020-03-01,2020-03-20,0,4,3,,,,,,,,1,1,0,0",
                "PAL2,1,1,0,,2020-03-01,2020-03-10,,1950-05-01,2020-03-01,2020-03-20,0,4,3,,,,,,,,1,1,0,0" },
                out string lErrors, false, true);
            // The file starts with record 2: the valid first record adds nothing, and the second
            // record's path, which stops where PhaseType is missing, comes before its Missing
            // error.
            Assert.StartsWith("2, Palliative Care, Overnight, NOT Assessment Only" + Environment.NewLine + "2,Missing", lErrors);

            CSnap_V3 lSnap = Classify("CaseType=1;EpisodeType=1;Flag_AssessmentOnly=0;PhaseType=1;RUG_ADL=4");
            Assert.Equal("3-102", lSnap.SnapClass);
            // The path lists each branch taken, separated by commas, and ends with the RUG-ADL
            // value tested.
            Assert.Equal("Palliative Care, Overnight, NOT Assessment Only, PT: Stable, RUG-ADL:4", lSnap.DecisionPath);
        }

        /// <summary>
        /// Sets only the nursing flag, with dates that give an age of 80. Its trailing ';' lets
        /// further items follow.
        /// </summary>
        private const string kNursingOnly = "Flag_Medical=0;Flag_Nursing=1;Flag_PhysicalTherapy=0;Flag_PsychosocialTherapy=0;DateOfBirth=1940-01-01;DateStart=2020-01-01;";

        [Fact]
        public void SameDayPainSyndromeRehabilitationIsGroup52()
        {
            Assert.Equal("3-252", Classify("CaseType=2;EpisodeType=2;ImpairmentCode=7.1").SnapClass);
        }

        [Fact]
        public void NursingOnlyAmbulatoryPalliativeCareSaysSo()
        {
            // PCPSS 3 passes the stable branch's PCPSS<=6 test, while an unstable phase splits on
            // RUG-ADL instead.
            CSnap_V3 lStable = Classify(kNursingOnly + "CaseType=1;EpisodeType=2;PhaseType=1;PCPSS=3;RUG_ADL=4");
            Assert.Equal("3-154", lStable.SnapClass);
            Assert.Contains(", PT: Stable, Nursing Only, PCPSS<=6", lStable.DecisionPath);
            Assert.Contains(", PT: Unstable, Nursing Only, RUG-ADL<=14", Classify(kNursingOnly + "CaseType=1;EpisodeType=2;PhaseType=2;RUG_ADL=4").DecisionPath);
        }

        [Fact]
        public void OutpatientRehabilitationLabelsMultidisciplinaryAsItTests()
        {
            CSnap_V3 lStroke = Classify(kNursingOnly + "CaseType=2;EpisodeType=3;Flag_AssessmentOnly=0;ImpairmentCode=1.11");
            Assert.Equal("3-260", lStroke.SnapClass);
            // Nursing alone does not count as multidisciplinary.
            Assert.EndsWith(", IC:Stroke,DevelopmentalDisabiliies, NOT Multidisciplinary", lStroke.DecisionPath);
            // Adding Flag_Medical to nursing makes the episode multidisciplinary, and FIM motor 50
            // takes the <=80 branch.
            CSnap_V3 lOther = Classify(kNursingOnly + "CaseType=2;EpisodeType=3;Flag_AssessmentOnly=0;ImpairmentCode=6.1;Flag_Medical=1;FIM_Motor=50");
            Assert.Equal("3-264", lOther.SnapClass);
            Assert.EndsWith(", Multidisciplinary, FIM Motor<=80", lOther.DecisionPath);
        }

        [Fact]
        public void SameDayMultidisciplinaryMaintenanceIsGroup63()
        {
            // RUG-ADL 8 falls in the 4-11 band, and a same-day episode takes the branch it shares
            // with community episodes.
            CSnap_V3 lMaintenance = Classify(kNursingOnly + "CaseType=5;EpisodeType=2;Flag_Medical=1;Flag_AssessmentOnly=0;RUG_ADL=8");
            Assert.Equal("3-563", lMaintenance.SnapClass);
            Assert.EndsWith(", RUG-ADL:4-11, (SameDay or Community)", lMaintenance.DecisionPath);
        }

        [Fact]
        public void AgeStayAndProviderFlagsAreDerived()
        {
            // Born 2000-06-01 and starting 2020-03-01 gives 19, because the 2020 birthday falls
            // after the start.
            Assert.Equal(19, Classify("CaseType=1;EpisodeType=1;DateOfBirth=2000-06-01;DateStart=2020-03-01").Age);

            // Twelve days of leave against ten days between the dates makes the length of stay -1
            // and logs a logic error.
            CSnap_V3 lLeave = Classify("CaseType=5;EpisodeType=1;DateStart=2020-01-01;DateEnd=2020-01-11;LeaveDays=12");
            Assert.Equal(-1, lLeave.LengthOfStay);
            Assert.Contains("Logic,'LeaveDays' exceeds the difference between Start and End dates.", lLeave.ErrorList_ToString());
            // Start and end on the same day with no leave counts as a stay of 1, not 0.
            Assert.Equal(1, Classify("CaseType=5;EpisodeType=1;DateStart=2020-01-01;DateEnd=2020-01-01;LeaveDays=0").LengthOfStay);

            // With all four provider flags at 0, the provider flags are invalid and the record
            // fails as 3-906.
            CSnap_V3 lNoProvider = Classify("CaseType=1;EpisodeType=2;Flag_Medical=0;Flag_Nursing=0;Flag_PhysicalTherapy=0;Flag_PsychosocialTherapy=0");
            Assert.Equal("3-906", lNoProvider.SnapClass);
            Assert.Contains("Invalid,Required data item was invalid,Provider Flags", lNoProvider.ErrorList_ToString());
        }

        [Fact]
        public void OvernightPsychogeriatricSplitsAtNinetyDays()
        {
            // DateEnd is left empty so that each call appends its own end date.
            string lEpisode = "CaseType=3;EpisodeType=1;Flag_AssessmentOnly=0;HoNOS_OveractiveBehaviour=3;LeaveDays=0;DateStart=2020-01-01;DateEnd=";
            // 2020-03-31 is 90 days after the start, because 2020 is a leap year, and gives 3-307.
            // 2020-03-30, one day less, gives 3-302.
            Assert.Equal("3-307", Classify(lEpisode + "2020-03-31").SnapClass);
            Assert.Equal("3-302", Classify(lEpisode + "2020-03-30").SnapClass);
        }
    }
}
