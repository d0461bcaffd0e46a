using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace MeldaLin.Data
{
    /// <summary>
    /// Reads the connections of the GalneLor Universal Client from its database.
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>
        /// The Universal Client's database of the current user
        /// </summary>
        public static readonly string UniversalClientDatabasePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "GalneLor", "UniversalClient", "connections.db");

        /// <summary>
        /// Reads the connections of the Universal Client.
        /// </summary>
        /// <returns>the connections, empty when the Universal Client is not installed</returns>
        public static List<DowClientAccount> GetUniversalClientConnections()
        {
            List<DowClientAccount> accounts = new List<DowClientAccount>();
            if (!File.Exists(UniversalClientDatabasePath))
            {
                return accounts;
            }

            using (SqliteConnection connection = new SqliteConnection("Data Source=" + UniversalClientDatabasePath + ";Mode=ReadOnly"))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT name, username, password FROM connections ORDER BY id";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        accounts.Add(new DowClientAccount()
                        {
                            Name = reader.GetString(0),
                            Username = reader.GetString(1),
                            Password = reader.IsDBNull(2) ? null : reader.GetString(2)
                        });
                    }
                }
            }

            return accounts;
        }
    }
}
