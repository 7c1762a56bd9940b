/*
 * Runs SNAP native v3 records through CSnapReader with TestData.Run, and checks each output line
 * and the error file, whose lines start with the record number. An output line is the input with
 * its dates rewritten and the class appended. The tests also cover a missing input file, and drive
 * CSnap_V3 directly: Initialise, validated writes, then Classify, which can be called again after
 * a value changes.
 */
using System.Globalization;
using System.IO;
using Xunit;

namespace ZalriNex.Tests
{
    /// <summary>Format 1 (SNAP native v3) through CSnapReader, the error log, and CSnap_V3 as an API.</summary>
    public class NativeV3Tests
    {
        /// <summary>
        /// A valid palliative record, which classifies as 3-102.
        /// </summary>
        private const string kPalliative = "PAL1,1,1,0,1,2020-03-01,2020-03-10,,1950-05-01,2020-03-01,2020-03-20,0,4,3,,,,,,,,1,1,0,0";
        /// <summary>
        /// A valid rehabilitation record, with FIM motor 65 and cognition 30, which classifies as
        /// 3-204.
        /// </summary>
        private const string kRehabilitation = "REH1,2,1,0,,,,1.11,1945-07-12,2020-04-01,2020-04-25,2,,,65,30,,,,,,1,1,1,0";

        [Fact]
        public void ClassifiesEachRecordAndCopiesTheHeader()
        {
            string lHeader = string.Join(",", CSNAPColumns.kColumnsSnapNative_V3);
            // Passing true sets HasHeaderLine, so the first line is copied unchanged and is not
            // classified.
            string[] lOutput = TestData.Run(EFileFormat.SnapNative_V3, new[] {
                lHeader, kPalliative, kRehabilitation,
                "PSY1,3,1,0,,,,,1938-11-30,2020-05-04,2020-05-24,0,,,,,3,2,20,2,,1,1,0,1",
                "MNT1,5,1,0,,,,,1940-01-15,2020-06-01,2020-06-21,0,15,,,,,,,,1,1,1,0,0" }, out string lErrors, true);

            Assert.Equal(lHeader, lOutput[0]);
            // Only the dates change, from yyyy-MM-dd to dd/MM/yyyy, and the class is added as a
            // final column.
            Assert.Equal("PAL1,1,1,0,1,01/03/2020,10/03/2020,,01/05/1950,01/03/2020,20/03/2020,0,4,3,,,,,,,,1,1,0,0,3-102", lOutput[1]);
            Assert.EndsWith(",3-204", lOutput[2]);
            Assert.EndsWith(",3-302", lOutput[3]);
            Assert.EndsWith(",3-501", lOutput[4]);
            Assert.Equal("", lErrors);

            // The culture changes neither how numbers are read nor how numbers and dates are written.
            CultureInfo lCulture = CultureInfo.CurrentCulture;
            // German culture uses a comma for decimals and dots in dates, so this run shows that
            // impairment code 1.11 and the output dates do not follow the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("REH1,2,1,0,,,,1.11,12/07/1945,01/04/2020,25/04/2020,2,,,65,30,,,,,,1,1,1,0,3-204",
                    TestData.Run(EFileFormat.SnapNative_V3, new[] { kRehabilitation }, out _)[0]);
            }
            finally
            {
                // Restored in finally so that later tests run under the original culture.
                CultureInfo.CurrentCulture = lCulture;
            }
        }

        [Fact]
        public void ErrorLogReportsMissingOutOfRangeAndBadLines()
        {
            // The three faulty records lack the case type, have FIM motor 99, and have only three
            // columns.
            string[] lOutput = TestData.Run(EFileFormat.SnapNative_V3, new[] {
                kPalliative.Replace("PAL1,1,", "PAL2,,"),
                kRehabilitation.Replace(",65,", ",99,"),
                "SHORT,1,1" }, out string lErrors);

            // A record missing a required item still gets an output line, with class 3-906.
            Assert.EndsWith(",3-906", lOutput[0]);
            Assert.Contains("1,Missing,Required data item not supplied,Case Type\r\n1,Failed due to errors", lErrors);
            Assert.EndsWith(",3-902", lOutput[1]);
            // A range error gives the allowed range and the value that was supplied.
            Assert.Contains("2,Property,Not in the range of correct values for this data item (13 to 91),FIM_Motor, 99", lErrors);
            // A line with the wrong column count is reported with the count found and the 25 that
            // format 1 needs.
            Assert.Contains("3,Line contained 3 columns when 25 columns were required.", lErrors);
        }

        [Fact]
        public void MissingInputFileFailsWithItsMessage()
        {
            // The directory does not exist, so ProcessData returns false and Error holds the
            // failure to open the input file.
            CSnapReader lReader = new CSnapReader();
            lReader.InputFilename = Path.Combine(Path.GetTempPath(), "no-such-dir", "in.csv");
            lReader.OutputFilename = Path.Combine(Path.GetTempPath(), "unused.csv");

            Assert.False(lReader.ProcessData());
            Assert.StartsWith("Unable to open the input file for reading", lReader.Error);
        }

        [Fact]
        public void ClassifiesOneRecordWrittenThroughTheApi()
        {
            TestData.UseDatabase();
            // The API order is to set FileFormat, call Initialise, and then write the items by
            // column name.
            CSnap_V3 lSnap = new CSnap_V3();
            lSnap.FileFormat = EFileFormat.SnapNative_V3;
            lSnap.Initialise();
            foreach (string[] lItem in new[] {
                new[] { "CaseType", "1" }, new[] { "EpisodeType", "1" }, new[] { "Flag_AssessmentOnly", "0" },
                new[] { "PhaseType", "1" }, new[] { "DatePhaseStart", "2020-03-01" }, new[] { "DatePhaseEnd", "2020-03-05" },
                new[] { "LeaveDays", "0" } })
            {
                // Each value is a string that is checked against the item's rules as it is
                // written, and dates are given as yyyy-MM-dd.
                Assert.True(lSnap.WritePropertyWithValidation(lItem[0], lItem[1]));
            }
            // A rejected write returns false and leaves the item reading -1.
            Assert.False(lSnap.WritePropertyWithValidation("RUG_ADL", "19"));
            Assert.Equal(-1, lSnap.ReadDataItem("RUG_ADL"));

            // With a required item invalid, Classify returns false and gives 3-901. The error list
            // holds both the write's range error and the classifier's own error.
            Assert.False(lSnap.Classify());
            Assert.Equal("3-901", lSnap.SnapClass);
            Assert.Equal("Property,Not in the range of correct values for this data item (4 to 18),RUG_ADL, 19\r\n"
                + "Invalid,Required data item was invalid,RUG-ADL\r\n", lSnap.ErrorList_ToString());

            // Writing an in-range value and classifying the same object again gives 3-102.
            Assert.True(lSnap.WritePropertyWithValidation("RUG_ADL", "4"));
            lSnap.Classify();
            Assert.Equal("3-102", lSnap.SnapClass);
        }
    }
}
