/*
 * Runs the SNAP converter from the command line. It attaches to the parent process's console, or
 * allocates a new one, so that its output is visible, then validates the arguments: a format code
 * from 1 to 7, input and output filenames, an optional error filename and an optional 0/1 header
 * flag. Codes below 4 select SNAP version 3 and the rest version 4. Bad arguments print usage and
 * return; otherwise a CSnapReader is configured, ProcessData runs, and the reader's Error text is
 * printed on failure.
 */
using System.Runtime.InteropServices;

namespace ZalriNex
{
    public static class CCommandLine
    {
        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int pid);

        public static void RunAsConsole(string[] args, string pAppName)
        {
            string input_filename, output_filename, error_filename;
            int file_format_code = 0;
            int snap_version = 3;
            int hasheader = 0;
            bool ok = true;

            // attach to console that started this if there was no existing console with allocconsole
            if (!AttachConsole(-1))
            {
                // AttachConsole(-1) targets the parent process and fails when the parent has no
                // console, so a new console is allocated instead.
                AllocConsole();
            }

            // check if any parameters were passed
            if (args.Length < 3)
            {
                ok = false;
            }
            else
            {
                // parse the arguments
                ok = int.TryParse(args[0], out file_format_code);
                // A failed parse already sets ok to false and leaves the code at 0, so the range
                // check only applies to a parsed number.
                if (ok == true)
                {
                    if (file_format_code < 1 || file_format_code > 7)
                    {
                        ok = false;
                    }
                }
            }

            // if we got the hasheader argument
            if (args.Length == 5)
            {
                // The header flag is read only when exactly five arguments are given. With any
                // other count it stays 0, meaning no header line.
                int.TryParse(args[4], out hasheader);
                if (hasheader < 0 || hasheader > 1)
                {
                    ok = false;
                }
            }

            // For example, code 2 gives version 3 and code 6 gives version 4.
            if (file_format_code < 4)
            {
                snap_version = 3;
            }
            else
            {
                snap_version = 4;
            }

            if (!ok)
            {
                System.Console.WriteLine("Usage is " + pAppName + " <file_format> <input_filename> <output_filename> <error_filename> <has_header_line>");
                System.Console.WriteLine(" file_format: 1 - SNAP Native v3");
                System.Console.WriteLine("              2 - SNAP DSS Compatible Format v3");
                System.Console.WriteLine("              4 - SNAP Native v4 (FIM Detail)");
                System.Console.WriteLine("              5 - SNAP Native v4 (FIM Summary)");
                System.Console.WriteLine("              6 - SNAP Native v4 (FIM and HoNOS Detail)");
                System.Console.WriteLine("              7 - SNAP DSS Compatible v4 (with FIM and HoNOS Detail)");
                System.Console.WriteLine();
                System.Console.WriteLine(" has_header_line: 0 - no");
                System.Console.WriteLine("                  1 - yes");
                System.Console.WriteLine();
                System.Console.WriteLine(pAppName + " was written by Example Author, Example Organisation, 2015");
                return;
            }

            // Both indexes exist here because ok is true only when at least three arguments were
            // given.
            input_filename = args[1];
            output_filename = args[2];
            if (args.Length > 3)
            {
                error_filename = args[3];
            }
            else
            {
                // With only three arguments no error filename is passed, so an empty string is
                // used.
                error_filename = "";
            }


            CSnapReader sr = new CSnapReader();
            sr.FileFormat = (EFileFormat)file_format_code;
            sr.Snap_Version = snap_version;
            sr.InputFilename = input_filename;
            sr.OutputFilename = output_filename;
            sr.ErrorFilename = error_filename;
            // Only a flag of 1 enables header handling.
            sr.HasHeaderLine = hasheader == 1;

            // ok now reports the processing result rather than argument validity.
            ok = sr.ProcessData();

            if (ok == true)
            {
                System.Console.WriteLine("Succesfully processed your SNAP data.");
            }
            else
            {
                System.Console.WriteLine("An error occurred when processing your SNAP data:");
                System.Console.WriteLine(sr.Error);
            }
        }
    }
}
