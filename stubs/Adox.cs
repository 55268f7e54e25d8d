// Stand-in for ADOX (ADO Extensions) that creates an empty Access database file (an SQLite file read by the Jet stand-in).
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace ADOX
{
    public class CatalogClass
    {
        // Creates the database named by "Data Source" at exactly that path; fails if it exists, as ADOX does.
        public object Create(string connectionString)
        {
            string path = new System.Data.OleDb.OleDbConnection(connectionString).DataSource;
            if (path.Length == 0)
                throw new ArgumentException("The connection string has no Data Source.");
            if (File.Exists(path))
                throw new IOException("Database already exists.");
            var b = new SqliteConnectionStringBuilder();
            b.DataSource = path;
            using (var c = new SqliteConnection(b.ConnectionString))
            {
                c.Open();
                using (var cmd = new SqliteCommand("PRAGMA user_version=1", c))
                    cmd.ExecuteNonQuery();
            }
            return null;
        }
    }
}
