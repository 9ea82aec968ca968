/*
 * Maps rows of the SQLite Project table to a class that LINQ to DB queries through AppDbContext;
 * each property names its column explicitly.
 */
using System;

using LinqToDB.Mapping;


namespace EasyPdfTakeoff.DataModels
{
    [Table("Project")]
    public class Project
    {
        /// <summary>
        /// Marked as the primary key only in this mapping; the exporter's CREATE TABLE declares no
        /// key, and the exporter writes the GUID as text.
        /// </summary>
        [Column("GuidProject"), PrimaryKey] public string GuidProject { get; set; } = null!;

        [Column("Name"), NotNull] public string Name { get; set; } = null!;

        [Column("ContactInfo")] public string? ContactInfo { get; set; }

        [Column("Description")] public string? Description { get; set; }

        [Column("Comment")] public string? Comment { get; set; }

        [Column("CreationDate")] public DateTime CreationDate { get; set; }

        [Column("LastModified")] public DateTime LastModified { get; set; }

        [Column("IsGrayscaleModeEnabled")] public bool IsGrayscaleModeEnabled { get; set; }

        [Column("IsAskGrayscaleModeEnabled")] public bool IsAskGrayscaleModeEnabled { get; set; }

        [Column("PathFolder")] public string? PathFolder { get; set; }
    }
}
