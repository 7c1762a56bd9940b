/*
 * Runs a batch classification. ProcessData opens an input file, an output file and, when
 * ErrorFilename is set, an error log. It then reads the input line by line, has one CSnap_V3 or
 * CSnap_V4 object parse and classify each record, and writes each record back as a comma-separated
 * line ending in its SnapClass. Set the properties before calling ProcessData; a false return
 * leaves its reason in Error, and ClassificationErrorsOccurred tells whether any record failed.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace ZalriNex
{
    public class CSnapReader
    {
        private StreamReader fInputStream = null;
        private StreamWriter fOutputStream = null;
        private StreamWriter fErrorStream = null;

        private string fInputFilename = null;
        private string fOutputFilename = null;
        private string fErrorFilename = null;

        private string fError;

        /// <summary>
        /// Picks the CSnap subclass in processStream; only 3 and 4 are accepted.
        /// </summary>
        private int fSnap_Version = 3;

        private CSnap fSnap;

        /// <summary>
        /// Reset at the start of each processStream run, and set when any record fails or the
        /// version is rejected.
        /// </summary>
        private bool fClassificationErrorsOccurred = false;
        private bool fUseErrorLog = false;
        /// <summary>
        /// When true, a record's errors are logged only if its classification failed; otherwise
        /// every record with errors is logged.
        /// </summary>
        private bool fShowErrorsOnlyWhenClassificationFails = false;

        private bool fShowDecisionPath = false;

        private EFileFormat fFileFormat = EFileFormat.SnapNative_V3;
        private bool fHasHeaderLine = false;

        #region properties
        public int Snap_Version
        {
            get { return fSnap_Version; }
            set { fSnap_Version = value; }
        }

        public EFileFormat FileFormat
        {
            get { return fFileFormat; }
            set { fFileFormat = value; }
        }

        public bool HasHeaderLine
        {
            get { return fHasHeaderLine; }
            set { fHasHeaderLine = value; }
        }

        public string InputFilename
        {
            get { return fInputFilename; }
            set { fInputFilename = value; }
        }

        public string OutputFilename
        {
            get { return fOutputFilename; }
            set { fOutputFilename = value; }
        }

        public string ErrorFilename
        {
            get { return fErrorFilename; }
            set { fErrorFilename = value; }
        }

        public bool ShowErrorsOnlyWhenClassificationFails
        {
            get { return fShowErrorsOnlyWhenClassificationFails; }
            set { fShowErrorsOnlyWhenClassificationFails = value; }
        }

        public bool ShowDecisionPath
        {
            get { return fShowDecisionPath; }
            set { fShowDecisionPath = value; }
        }

        public string Error
        {
            get { return fError; }
        }

        public bool ClassificationErrorsOccurred
        {
            get { return fClassificationErrorsOccurred; }
        }
        #endregion

        /// <summary>
        /// Opens the streams in the order input, output, error log. If a later one fails, those
        /// already opened are closed before returning false, so an early return leaves no file
        /// handle open.
        /// </summary>
        public bool ProcessData ()
        {
            bool success = false;

            success = openInputStream();
            if (!success) return false;

            success = openOutputStream();
            if (!success)
            {
                fInputStream.Close();

                return false;
            }

            if (!string.IsNullOrEmpty(fErrorFilename))
            {
                fUseErrorLog = true;

                success = openErrorStream();
                if (!success)
                {
                    fInputStream.Close();
                    fOutputStream.Close();

                    return false;
                }
            }

            // processStream returns false for an unsupported version or a failed output write; the
            // streams are closed in either case.
            success = processStream();

            fOutputStream.Close();
            fInputStream.Close();

            if (fUseErrorLog) fErrorStream.Close();

            return success;
        }

        private bool openInputStream()
        {
            bool success = false;

            try
            {
                // Any exception while opening is caught and becomes a false return, with the
                // filename given in Error.
                fInputStream = new StreamReader (fInputFilename);
                success = true;
            }
            catch
            {
                fError = "Unable to open the input file for reading: '" + fInputFilename + "'";
                success = false;
            }

            return success;
        }

        private bool openOutputStream()
        {
            bool success = false;

            try
            {
                // The writer creates the file or overwrites an existing one.
                fOutputStream = new StreamWriter(fOutputFilename);
                success = true;
            }
            catch
            {
                fError = "Unable to open the output file for writing: '" + fOutputFilename + "'";
            }

            return success;
        }

        private bool openErrorStream()
        {
            bool success = false;

            try
            {
                fErrorStream = new StreamWriter(fErrorFilename);
                success = true;
            }
            catch
            {
                fError = "Unable to open the error log file for writing: '" + fErrorFilename + "'";
            }

            return success;
        }

        /// <summary>
        /// Creates a fresh CSnap for the chosen version, copies the format and decision-path
        /// settings into it, then loops over the remaining lines. The loop ends at end of input or
        /// right after the first failed output write. lLineNumber counts physical lines from 1, so
        /// log entries point at lines of the input file.
        /// </summary>
        private bool processStream()
        {
            bool result;
            bool success = true;
            string lLine;
            int lLineNumber = 1;

            fClassificationErrorsOccurred = false;

            // Any version other than 3 or 4 is rejected before any input is read, and the reason
            // is sent to the error log.
            if (fSnap_Version == 3)
            {
                fSnap = new CSnap_V3();
            }
            else if (fSnap_Version == 4)
            {
                fSnap = new CSnap_V4();
            }
            else
            {
                writeToErrorStream("This grouper only supports v3 and v4" + Environment.NewLine);
                fClassificationErrorsOccurred = true;
                return false;
            }

            fSnap.FileFormat = fFileFormat;

            fSnap.LogDecisionPath = fShowDecisionPath;

            if (fHasHeaderLine)
            {
                lLine = fInputStream.ReadLine();

                fOutputStream.WriteLine(lLine);
                lLineNumber++;
            }

            // These carry the v4 linking key and inherited error from one record to the next; the
            // first record gets an empty key and 0.
            string PreviousPCLKey = "";
            int PreviousPCLError = 0;

            while (!fInputStream.EndOfStream && success)
            {
                lLine = fInputStream.ReadLine();

                // The same CSnap instance is reused for every line, and Initialise is called on it
                // before each line is parsed.
                fSnap.Initialise();
                fSnap.ConvertLineToSnap(lLine);

                // Special for v4.
                if (fSnap_Version == 4)
                {
                    // The previous record's values are assigned after parsing and before Classify.
                    CSnap_V4 lSnap = (CSnap_V4)fSnap;

                    lSnap.PalliativeCareLinkingKey_Derived_Previous = PreviousPCLKey;
                    lSnap.PalliativeCareLinkingKey_InheritError = PreviousPCLError;
                }

                result = fSnap.Classify();

                if (fSnap_Version == 4)
                {
                    CSnap_V4 lSnap = (CSnap_V4)fSnap;

                    // Read back after Classify, so the next record receives the values left by
                    // this one.
                    PreviousPCLKey = lSnap.PalliativeCareLinkingKey_Derived;
                    PreviousPCLError = lSnap.PalliativeCareLinkingKey_InheritError;
                }

                if (!result)
                {
                    // The decision path is written only when classification fails and both the
                    // error log and ShowDecisionPath are on.
                    if (fUseErrorLog && fShowDecisionPath)
                    {
                        writeToErrorStream(lLineNumber.ToString() + ", " + fSnap.DecisionPath + Environment.NewLine);
                    }

                    fClassificationErrorsOccurred = true;
                }

                // Only output to the error log when there is at least one error. Minimzes the clutter in the error log file.
                if (fUseErrorLog && fSnap.ErrorCount > 0 && (fShowErrorsOnlyWhenClassificationFails == false || fShowErrorsOnlyWhenClassificationFails && !result ))
                {
                    string lErrorMessage = fSnap.ErrorList_ToString(lLineNumber);
                    writeToErrorStream(lErrorMessage);

                    if (result)
                        writeToErrorStream(lLineNumber + ",Succeeded despite errors" + Environment.NewLine);
                    else
                        writeToErrorStream(lLineNumber + ",Failed due to errors" + Environment.NewLine);
                }

                // Every record is written to the output, including those that failed to classify;
                // a failed write stops processing, and Error holds the reason.
                success = writeSnapToOutputStream();
                // Incremented for failed records too, so numbers stay aligned with the input file.
                lLineNumber++;
            }

            return success;
        }

        private bool writeSnapToOutputStream ()
        {
            bool success = true;
            string s = "";
            StringBuilder lBuild = new StringBuilder();
            object lDataItemObject;
            object lDataItemValid;

            // Columns are written in fSnap.Columns order, each read through ReadDataItem, with no
            // quoting of values.
            foreach (string lColumn in fSnap.Columns)
            {
                lDataItemObject = fSnap.ReadDataItem(lColumn);

                // Negative numbers, dates not marked valid and any other type are written as empty
                // fields.
                switch (lDataItemObject == null ? null : lDataItemObject.GetType().FullName)
                {
                    case "System.Double":
                        if ((double)lDataItemObject >= 0)
                            s = ((double)lDataItemObject).ToString(CultureInfo.InvariantCulture);
                        else
                            s = "";
                        break;
                    case "System.Int32":
                        if ((int)lDataItemObject >= 0)
                            s = lDataItemObject.ToString();
                        else
                            s = "";
                        break;
                    case "System.String":
                        s = (string)lDataItemObject;
                        break;
                    case "System.DateTime":
                        // A date's validity is read from a separate property, the column name with
                        // "_Valid" appended, so a column Start reads Start_Valid.
                        lDataItemValid = fSnap.ReadProperty(lColumn + "_Valid", EPropertyType.Property, null);

                        if ((EDataItemValid)lDataItemValid == EDataItemValid.Valid)
                        {
                            DateTime lDateTime = (DateTime)lDataItemObject;
                            // Day and month are zero-padded to two digits and the year to four,
                            // separated by slashes, regardless of locale.
                            s = lDateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        }
                        else
                            s = "";
                        break;

                    default:
                        s = "";
                        break;
                }

                // Every column value, the last included, is followed by a comma, so SnapClass
                // becomes the final field and each row has one field more than there are columns.
                lBuild.Append(s).Append(",");
            }

            lBuild.Append(fSnap.SnapClass);

            try
            {
                // Only the write is guarded. A failure sets Error and makes processStream stop
                // after this record.
                fOutputStream.WriteLine(lBuild);
            }
            catch
            {
                fError = "An error occurred writing to the output file.";
                success = false;
            }

            return success;
        }

        private bool writeToErrorStream(string pErrorList)
        {
            bool success = true;

            try
            {
                // The text is written as given with no newline added, so callers append
                // Environment.NewLine. Callers here ignore the return value, so processing goes on
                // after a failed log write.
                fErrorStream.Write(pErrorList);
            }
            catch
            {
                fError = "An error occurred writing to the error log file.";
                success = false;
            }

            return success;
        }

    }
}
