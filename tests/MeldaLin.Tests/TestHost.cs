using System;
using System.Collections.Generic;
using System.IO;
using MeldaLin.Data;
using Microsoft.Data.Sqlite;
using Microsoft.Office.Core;
using Xunit;

// The tests share the registry of the current user and the Universal Client's database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldaLin.Tests
{
    /// <summary>
    /// Plays Outlook and Office for the tests, and sets up the accounts they read.
    /// </summary>
    internal class TestHost : IServiceProvider, IRibbonUI, IRibbonControl
    {
        public TestHost(object context = null)
        {
            Context = context;
        }

        public object Context { get; }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(Microsoft.Office.Interop.Outlook.Application) ? new Microsoft.Office.Interop.Outlook.Application() : null;
        }

        public void InvalidateControl(string ControlID)
        {
        }

        /// <summary>
        /// Removes the stored accounts and the Universal Client's database.
        /// </summary>
        public static void ClearAccounts()
        {
            RegistryHelper.SaveAccountsInRegistry(new List<DowAccount>());
            SqliteConnection.ClearAllPools();
            File.Delete(DatabaseHelper.UniversalClientDatabasePath);
        }

        /// <summary>
        /// Writes the Universal Client's database with the two sample connections of stubs/.
        /// </summary>
        public static void WriteUniversalClientDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DatabaseHelper.UniversalClientDatabasePath));
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + DatabaseHelper.UniversalClientDatabasePath))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "universal-client.sql"));
                command.ExecuteNonQuery();
            }
        }
    }
}
