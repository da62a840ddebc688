using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The settings are process-wide, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYLATRO.Wawi.UsageData.Tests
{
    /// <summary>
    /// A new database file per test, and its rows as the table holds them.
    /// </summary>
    internal static class TestDatabase
    {
        public static void Create()
        {
            Environment.SetEnvironmentVariable("USAGEDATA_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
        }

        /// <summary>
        /// cInhalt of each row.
        /// </summary>
        public static List<string> Rows()
        {
            var rows = new List<string>();
            using (var connection = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("USAGEDATA_DB")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT cInhalt FROM tWartungsDaten";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetString(0));
                    }
                }
            }
            return rows;
        }
    }
}
