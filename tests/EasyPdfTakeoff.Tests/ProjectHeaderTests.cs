/*
 * Builds a Project table by hand in a temporary SQLite file, writing every value as text: sortable
 * "s" dates, "True"/"False" flags and some nulls. It then reads the row back through AppDbContext
 * and checks that the Project entity turns that text into typed values.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EasyPdfTakeoff.DataModels;
using Xunit;

namespace EasyPdfTakeoff.Tests
{
    public class ProjectHeaderTests
    {
        [Fact]
        public void AppDbContextReadsTheProjectHeaderInTheFormatTheExporterWrites()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // The file name holds spaces, square brackets and dots, and the connection string
            // carries it as it stands.
            string connectionString = $"Data Source={Path.Combine(folder, "Tower [V2.1].apdf")};Version=3;";
            // Whole seconds only: the "s" format drops fractions of a second, so milliseconds here
            // would make the CreationDate comparison fail.
            DateTime created = new DateTime(2026, 12, 1, 9, 30, 15);
            Guid guid = Guid.NewGuid();
            // The using block closes this connection before AppDbContext opens the same file.
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE Project (GuidProject TEXT, Name TEXT, ContactName TEXT, ContactInfo TEXT, Description TEXT, Comment TEXT, " +
                    "CreationDate TEXT, LastModified TEXT, IsGrayscaleModeEnabled TEXT, IsAskGrayscaleModeEnabled TEXT, PathFolder TEXT);", connection).ExecuteNonQuery();
                SQLiteCommand insert = new SQLiteCommand("INSERT INTO 'Project' VALUES (@guidProject, @name, @contactName, @contactInfo, @description, @commment, " +
                    "@creationDate, @lastModified, @isGrayscaleModeEnabled, @isAskGrayscaleModeEnabled, @pathFolder);", connection);
                insert.Parameters.AddWithValue("@guidProject", guid.ToString());
                insert.Parameters.AddWithValue("@name", "Tower");
                insert.Parameters.AddWithValue("@contactName", null);
                insert.Parameters.AddWithValue("@contactInfo", "site office");
                insert.Parameters.AddWithValue("@description", null);
                insert.Parameters.AddWithValue("@commment", null);
                insert.Parameters.AddWithValue("@creationDate", created.ToString("s"));
                insert.Parameters.AddWithValue("@lastModified", created.AddDays(3).ToString("s"));
                // bool.ToString gives "True" or "False", so the flags are stored as that text and
                // AppDbContext must parse them into bool.
                insert.Parameters.AddWithValue("@isGrayscaleModeEnabled", true.ToString());
                insert.Parameters.AddWithValue("@isAskGrayscaleModeEnabled", false.ToString());
                insert.Parameters.AddWithValue("@pathFolder", folder);
                insert.ExecuteNonQuery();
            }

            using AppDbContext context = new AppDbContext(connectionString);
            // Single throws unless the table holds exactly one row, so this also checks that the
            // context reads exactly the one inserted row.
            Project header = context.Project.Single();

            Assert.Equal(guid.ToString(), header.GuidProject);
            Assert.Equal("Tower", header.Name);
            Assert.Equal("site office", header.ContactInfo);
            Assert.Null(header.Description);
            Assert.Equal(created, header.CreationDate);
            Assert.Equal(created.AddDays(3), header.LastModified);
            Assert.True(header.IsGrayscaleModeEnabled);
            Assert.False(header.IsAskGrayscaleModeEnabled);
            Assert.Equal(folder, header.PathFolder);
        }
    }
}
