/*
 * Opens a LINQ to DB connection with the SQLite provider over the given connection string and
 * exposes the mapped Project table for queries.
 */
using LinqToDB;
using LinqToDB.Data;


namespace EasyPdfTakeoff.DataModels
{
    public class AppDbContext : DataConnection
    {
        public AppDbContext(string connectionString) : base("SQLite", connectionString)
        {
        }

        public ITable<Project> Project => this.GetTable<Project>();
    }
}
