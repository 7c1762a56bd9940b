/*
 * Runs the console entry point with an unknown file format, 9, and checks that it prints the usage
 * text, the format list and the header option, and creates no output file. Parallel runs are off
 * for the assembly because the tests change Console.Out and the static connection string.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalriNex.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void BadFileFormatPrintsUsageAndTouchesNoFile()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string input = Path.Combine(dir, "a.csv"), output = Path.Combine(dir, "b.csv");
            File.WriteAllText(input, "x\n");
            StringWriter console = new StringWriter();
            TextWriter saved = Console.Out;
            // Console.Out is process-wide, so finally restores it even if the run throws.
            Console.SetOut(console);
            try { CCommandLine.RunAsConsole(new[] { "9", input, output }, "ZalriNex"); }
            finally { Console.SetOut(saved); }

            string text = console.ToString();
            Assert.StartsWith("Usage is ZalriNex <file_format>", text);
            Assert.Contains("7 - SNAP DSS Compatible v4", text);
            Assert.Contains("has_header_line: 0 - no", text);
            // The output path did not exist before the run, so its absence shows nothing was
            // written.
            Assert.False(File.Exists(output));
        }
    }
}
