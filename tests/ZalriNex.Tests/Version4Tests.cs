/*
 * Runs records in the four version 4 formats through CSnapReader, with lines built by
 * TestData.Line so that unlisted columns stay empty. Each class is read from the last column of
 * its output line. CSnap_V4 objects are also classified directly to check the weighted FIM motor
 * score, the age type rule and diagnosis parsing.
 */
using System.Linq;
using Xunit;

namespace ZalriNex.Tests
{
    /// <summary>The four version 4 formats through CSnapReader, and the version 4 rules.</summary>
    public class Version4Tests
    {
        /// <summary>
        /// An adult age type, with dates that give age 74.
        /// </summary>
        private const string kAdult = "AgeType_V4=2;DateOfBirth=1945-07-12;DateStart=2020-04-01;";
        /// <summary>
        /// Thirteen motor items of 5 followed by five cognition items of 6.
        /// </summary>
        private static readonly string kStrokeItems = TestData.Items("FIM_", 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 6, 6, 6, 6, 6);

        /// <summary>
        /// Takes the last comma-separated field of each output line, which holds the class.
        /// </summary>
        private static string[] Classes(string[] pOutput)
        {
            return pOutput.Select(l => l.Split(',').Last()).ToArray();
        }

        [Fact]
        public void FimDetailFormatWeightsTheMotorItems()
        {
            string[] lColumns = CSNAPColumns.kColumnsSnapNative_V4_FIMDetail;
            // The trailing ';' lets kAdult or other items follow the FIM items.
            string lRehabilitation = "CaseType_V4=2;EpisodeType=1;Flag_AssessmentOnly=0;ImpairmentCode=1.11;DateEnd=2020-04-25;LeaveDays=0;" + kStrokeItems + ";";
            // The second record has no AgeType_V4. The third is case type 5 with RUG-ADL 10, and
            // the last two are a same-day stroke and a GEM clinic record.
            string[] lOutput = TestData.Run(EFileFormat.SnapNative_V4_FimDetail, new[] {
                TestData.Line(lColumns, lRehabilitation + kAdult),
                TestData.Line(lColumns, lRehabilitation + "DateOfBirth=1945-07-12;DateStart=2020-04-01"),
                TestData.Line(lColumns, "CaseType_V4=5;EpisodeType=1;AgeType_V4=2;DateOfBirth=1941-01-10;DateStart=2020-03-01;DateEnd=2020-03-30;LeaveDays=0;RUG_ADL=10"),
                TestData.Line(lColumns, "CaseType_V4=2;EpisodeType=2;ImpairmentCode=1.11;" + kAdult),
                TestData.Line(lColumns, "CaseType_V4=4;EpisodeType=3;GemClinicType=2;" + kAdult) }, out string lErrors);

            // Records 0 and 1 differ only in AgeType_V4 and give the same class.
            Assert.Equal(new[] { "4AA1", "4AA1", "4ES1", "4J01", "4UC2" }, Classes(lOutput));
            // The record without an age type is an adult by its age.
            Assert.EndsWith(",2,4AA1", lOutput[1]);
            // No error lines at all, even for the record whose age type was derived.
            Assert.Equal("", lErrors);
        }

        [Fact]
        public void FimSummaryFormatClassifiesFromTheSubscales()
        {
            string[] lColumns = CSNAPColumns.kColumnsSnapNative_V4_FIMSummary;
            // The first record is case type 4 with the delirium flag and FIM subscales. The second
            // is adult stroke rehabilitation with only summed scores.
            string[] lOutput = TestData.Run(EFileFormat.SnapNative_V4_FimSummary, new[] {
                TestData.Line(lColumns, "CaseType_V4=4;EpisodeType=1;DateEnd=2020-04-20;LeaveDays=0;FIM_Motor=60;FIM_Cognition=30;Flag_DeleriumOrDementia=1;" + kAdult),
                TestData.Line(lColumns, "CaseType_V4=2;EpisodeType=1;Flag_AssessmentOnly=0;ImpairmentCode=1.11;FIM_Motor=65;FIM_Cognition=30;" + kAdult) }, out string lErrors);

            // Adult overnight rehabilitation needs the weighted score, which this format lacks.
            Assert.Equal(new[] { "4CH1", "499A" }, Classes(lOutput));
            // The class 499A comes with a Missing error that names the weighted motor score.
            Assert.Contains("2,Missing,Required data item not supplied,Fim Motor (Weighted)", lErrors);
        }

        [Fact]
        public void DetailFormatDerivesHoNOSFromTheItems()
        {
            // The twelve values fill HoNOS_01 to HoNOS_12, and the HoNOS items come from these.
            string[] lOutput = TestData.Run(EFileFormat.SnapNative_V4_Detail, new[] {
                TestData.Line(CSNAPColumns.kColumnsSnapNative_V4_Detail, "CaseType_V4=3;EpisodeType=1;DateEnd=2020-04-21;LeaveDays=0;" + kAdult
                    + TestData.Items("HoNOS_", 3, 0, 1, 0, 0, 2, 0, 0, 1, 2, 0, 0)) }, out _);

            Assert.EndsWith(",4DS1", lOutput[0]);
        }

        [Fact]
        public void DssCompatibleFormatCarriesTheLinkingKeyAndReadsDiagnoses()
        {
            string[] lColumns = CSNAPColumns.kColumnsDSSCompatible_V4;
            // Case type 3 phases grouped by linking key, where the class depends on whether the
            // phase is the first in its episode.
            string lPhase = "CaseType_DSS_V4=3;EpisodeType=1;PhaseType_DRS=2;AgeType_V4=2;DateOfBirth=1950-05-01;DateStart=2020-03-01;LeaveDays=0;";
            // Case type 4 overnight records with FIM items. DiagnosisArray is left open so each
            // line can append its own codes.
            string lGem = "CaseType_DSS_V4=4;EpisodeType=1;Flag_AssessmentOnly_DSS=2;" + kAdult + "DateEnd=2020-04-20;LeaveDays=0;"
                + TestData.Items("FIM_", 5, 5, 5, 5, 5, 5, 5, 5, 4, 4, 4, 4, 4, 6, 6, 6, 6, 6) + ";DiagnosisArray=";
            // K1's first phase starts on the episode start, 2020-03-01. K2's first phase starts on
            // 2020-03-03, so neither K2 phase can be placed and both get 499B.
            string[] lOutput = TestData.Run(EFileFormat.SnapDSSCompatible_V4, new[] {
                TestData.Line(lColumns, lPhase + "PalliativeCareLinkingKey=K1;DatePhaseStart=2020-03-01;DatePhaseEnd=2020-03-05;RUG_ADL=14"),
                TestData.Line(lColumns, lPhase + "PalliativeCareLinkingKey=K1;DatePhaseStart=2020-03-06;DatePhaseEnd=2020-03-10;RUG_ADL=5"),
                TestData.Line(lColumns, lPhase + "PalliativeCareLinkingKey=K2;DatePhaseStart=2020-03-03;DatePhaseEnd=2020-03-05;RUG_ADL=14"),
                TestData.Line(lColumns, lPhase + "PalliativeCareLinkingKey=K2;DatePhaseStart=2020-03-06;DatePhaseEnd=2020-03-10;RUG_ADL=5"),
                TestData.Line(lColumns, lGem + "I10     F03"),
                TestData.Line(lColumns, lGem + "I10     J18"),
                TestData.Line(lColumns, lGem) }, out string lErrors);

            // The K1 phases give 4BU2 at RUG-ADL 14 and 4BU3 at 5. Among the GEM records, F03
            // gives 4CH1, while J18 or no diagnoses give 4CH2.
            Assert.Equal(new[] { "4BU2", "4BU3", "499B", "499B", "4CH1", "4CH2", "4CH2" }, Classes(lOutput));
            Assert.Contains("3,Logic,This is the first phase enoucntered in the file with a Palliative Care Linking Key of 'K2' and Phase Start Date did not match", lErrors);
            Assert.Contains("4,Logic,Cannot determine 'Flag_FirstPhaseInEpisode' for this Phase", lErrors);
        }

        [Fact]
        public void WeightedMotorScoreUsesTheGroupAndItemWeights()
        {
            // Twelve motor items of 3 and a thirteenth of 7 sum to 43, and all cognition items are
            // 6.
            string lStroke = "CaseType_V4=2;EpisodeType=1;Flag_AssessmentOnly=0;ImpairmentCode=1.11;" + kAdult
                + TestData.Items("FIM_", 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 7, 6, 6, 6, 6, 6);
            // Plain motor sum 43: the stroke band 36-50 with age 74.
            Assert.Equal("4AA4", TestData.Classify<CSnap_V4>(EFileFormat.SnapNative_V4_FimDetail, lStroke).SnapClass);

            // Item 13's stroke weight of 3 gives 36 + 21 = 57; other groups' weights play no part.
            string lDatabase = TestData.CreateDatabase("UPDATE FIMWeights SET Weight = 3 WHERE SNAPValue = 10 AND IndexValue = 12;"
                + "UPDATE FIMWeights SET Weight = 0.5 WHERE SNAPValue = 20;");
            // IndexValue counts from 0, so 12 is FIM_13. Passing the database path points the
            // shared connection string at it until the next UseDatabase call.
            CSnap_V4 lWeighted = TestData.Classify<CSnap_V4>(EFileFormat.SnapNative_V4_FimDetail, lStroke, lDatabase);
            // A weighted score of 57 moves the same episode from 4AA4 to 4AA1.
            Assert.Equal("4AA1", lWeighted.SnapClass);
            // The path shows the threshold tested and, in brackets, the computed weighted score.
            Assert.Contains("Fim Motor (Weighted)>=19 [57]", lWeighted.DecisionPath);
        }

        [Fact]
        public void AgeTypeMustAgreeWithTheAge()
        {
            // Age type 1 with age 30 gives 4999 and a logic error.
            CSnap_V4 lPaediatric = TestData.Classify<CSnap_V4>(EFileFormat.SnapNative_V4_FimDetail, "CaseType_V4=5;EpisodeType=1;AgeType_V4=1;DateOfBirth=1990-01-01;DateStart=2020-01-01");
            Assert.Equal("4999", lPaediatric.SnapClass);
            Assert.Contains("Logic,Age Type is 'Paediatric' but age is > 19", lPaediatric.ErrorList_ToString());

            // The adult age type with a birth in 2010, giving age 10, gives 4999.
            CSnap_V4 lAdult = TestData.Classify<CSnap_V4>(EFileFormat.SnapNative_V4_FimDetail, "CaseType_V4=5;EpisodeType=1;AgeType_V4=2;DateOfBirth=2010-01-01;DateStart=2020-01-01");
            Assert.Equal("4999", lAdult.SnapClass);
            Assert.Contains("Logic,Age Type is 'Adult' but age is < 16", lAdult.ErrorList_ToString());
        }

        [Fact]
        public void DiagnosisArrayMayStartWithACount()
        {
            // Diagnosis codes are padded to eight characters, as 'I10     F03' shows.
            const string kGem = "CaseType_DSS_V4=4;EpisodeType=1;AgeType_V4=2;DiagnosisArray=";
            // A leading count of 2 is skipped, so F03 still sets the flag.
            Assert.Equal(1, TestData.Classify<CSnap_V4>(EFileFormat.SnapDSSCompatible_V4, kGem + "2I10     F03").Flag_DeleriumOrDementia);
            // Without a count, F05 sets the flag as well.
            Assert.Equal(1, TestData.Classify<CSnap_V4>(EFileFormat.SnapDSSCompatible_V4, kGem + "I10     F05").Flag_DeleriumOrDementia);
            // I10 with J18 leaves the flag at 0.
            Assert.Equal(0, TestData.Classify<CSnap_V4>(EFileFormat.SnapDSSCompatible_V4, kGem + "2I10     J18").Flag_DeleriumOrDementia);
        }
    }
}
