using System;
using System.IO;
using System.Linq;
using System.Data.Entity.Core.EntityClient;
using Microsoft.Data.Sqlite;
using Xunit;

namespace ZalriNex.Tests
{
    /// <summary>
    /// A fresh lookup database built from src/snapModel/snap_compact.sql, and a way to run a file
    /// through CSnapReader as the command line does.
    /// </summary>
    public static class TestData
    {
        private static readonly string fDefaultDatabase = CreateDatabase("");

        /// <summary>Builds a database from the script, then runs pExtraSql on it.</summary>
        public static string CreateDatabase(string pExtraSql)
        {
            string lPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "snap_compact.sdf");
            using (SqliteConnection lConnection = new SqliteConnection("Data Source=" + lPath + ";Pooling=False"))
            {
                lConnection.Open();
                SqliteCommand lCommand = lConnection.CreateCommand();
                lCommand.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "snap_compact.sql")) + pExtraSql;
                lCommand.ExecuteNonQuery();
            }
            return lPath;
        }

        public static void UseDatabase(string pPath = null)
        {
            EntityConnectionStringBuilder lBuilder = new EntityConnectionStringBuilder(CConstants.ConnectionString);
            lBuilder.ProviderConnectionString = "Data Source=" + (pPath ?? fDefaultDatabase);
            CConstants.ConnectionString = lBuilder.ToString();
        }

        /// <summary>
        /// Writes "Column=value;..." into a new classifier by column name, as a caller without files
        /// would, and classifies it with the decision path logged.
        /// </summary>
        public static T Classify<T>(EFileFormat pFormat, string pItems, string pDatabase = null) where T : CSnap, new()
        {
            UseDatabase(pDatabase);
            T lSnap = new T();
            lSnap.FileFormat = pFormat;
            lSnap.LogDecisionPath = true;
            lSnap.Initialise();
            foreach (string[] lPair in Pairs(pItems))
            {
                lSnap.WritePropertyWithValidation(lPair[0], lPair[1]);
            }
            lSnap.Classify();
            return lSnap;
        }

        /// <summary>A record of the given layout from "Column=value;...", other columns empty.</summary>
        public static string Line(string[] pColumns, string pItems)
        {
            string[] lValues = new string[pColumns.Length];
            foreach (string[] lPair in Pairs(pItems))
            {
                lValues[Array.IndexOf(pColumns, lPair[0])] = lPair[1];
            }
            return string.Join(",", lValues);
        }

        private static string[][] Pairs(string pItems)
        {
            return pItems.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(i => i.Split('=')).ToArray();
        }

        /// <summary>"FIM_01=v1;FIM_02=v2;..." (or HoNOS_nn) for the given values.</summary>
        public static string Items(string pPrefix, params int[] pValues)
        {
            return string.Join(";", pValues.Select((v, i) => pPrefix + (i + 1).ToString("00") + "=" + v));
        }

        /// <summary>Runs the lines through a CSnapReader; returns the output lines, and the error file's text.</summary>
        public static string[] Run(EFileFormat pFormat, string[] pLines, out string pErrors, bool pHasHeader = false, bool pShowDecisionPath = false)
        {
            UseDatabase();
            string lDir = Directory.CreateTempSubdirectory().FullName;
            CSnapReader lReader = new CSnapReader();
            lReader.FileFormat = pFormat;
            lReader.Snap_Version = (int)pFormat < 4 ? 3 : 4;
            lReader.InputFilename = Path.Combine(lDir, "in.csv");
            lReader.OutputFilename = Path.Combine(lDir, "out.csv");
            lReader.ErrorFilename = Path.Combine(lDir, "err.csv");
            lReader.HasHeaderLine = pHasHeader;
            lReader.ShowDecisionPath = pShowDecisionPath;
            File.WriteAllLines(lReader.InputFilename, pLines);

            Assert.True(lReader.ProcessData(), lReader.Error);
            pErrors = File.ReadAllText(lReader.ErrorFilename);
            return File.ReadAllLines(lReader.OutputFilename);
        }
    }
}
