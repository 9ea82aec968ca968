/*
 * Collects the name, storage folder and optional source PDF for a project, either a new one built
 * with defaults or an existing one passed in for editing. While the window is open its DataContext
 * is the Project. After a valid OK the DataContext becomes a pair of that Project and the chosen
 * PDF path, which the caller reads once DialogResult is true. The folder and PDF buttons write
 * their picks straight into that Project and into SelectedFileName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using EasyPdfTakeoff.Models;
using MessageBox = System.Windows.MessageBox;

namespace EasyPdfTakeoff.Views;

public partial class ProjectDialog : Window
{
    /// <summary>
    /// Full path of the PDF picked with the PDF button; it stays empty if none was chosen.
    /// </summary>
    public string SelectedFileName {get => selectedFileName; set => selectedFileName = value;}

    private string selectedFileName = string.Empty;

    /// <summary>
    /// True when an existing project was passed in, which turns off the duplicate-name check on OK.
    /// </summary>
    private readonly bool isEdited = false;
    public ProjectDialog(Project project = null)
    {
        InitializeComponent();
        isEdited = project != null;
        DataContext = project ?? InitProject();
        if (project == null)
            return;
        // Records the name as it was before this dialog, so it stays available after Name is
        // edited.
        project.OriginalName = project.Name;

    }
    /// <summary>
    /// Sets up a new project with a fresh Guid, both dates set to now and an empty plan collection.
    /// Its folder is "My Projects" beside the application, created on first use.
    /// </summary>
    private Project InitProject()
    {
        var project = new Project();
        project.GuidProject = Guid.NewGuid();
        project.CreationDate = DateTime.Now;
        project.LastModified = DateTime.Now;
        project.PlanCollection = new();
        string parentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        string folderPath = System.IO.Path.Combine(parentDirectory, "My Projects");
        // Check if the folder already exists, if not, create it
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
            Console.WriteLine("Folder 'myprojects' created at " + folderPath);
        }
        else
        {
            Console.WriteLine("Folder 'myprojects' already exists at " + folderPath);
        }
        project.PathFolder = folderPath;
        return project;
    }

    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace((DataContext as Project).Name))
        {
            MessageBox.Show("Please enter a project name", "Validation message", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        
        // Only new projects are checked. For example, the name "Site A" with folder C:\P is
        // refused if C:\P\Site A [V2.1].apdf already exists.
        if (File.Exists((DataContext as Project).PathFolder + "\\" + (DataContext as Project).Name + " [V2.1].apdf") && !isEdited)
        {
            MessageBox.Show("This project name is already in use, please use a different name!", "Validation message", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        Project p = DataContext as Project;
        // From here on the DataContext is no longer a Project. The caller takes the project and
        // the PDF path (empty if none was picked) from this pair.
        DataContext = new KeyValuePair<Project, string>(p, SelectedFileName);
        DialogResult = true;
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }

    private void SelectPathFolder_Click(object sender, RoutedEventArgs e)
    {
        using var folderDialog = new FolderBrowserDialog();
        System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();
        // Cancelling or an empty path leaves PathFolder unchanged.
        if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(folderDialog.SelectedPath))
        {
            (DataContext as Project).PathFolder = folderDialog.SelectedPath;
        }
    }

    private void SelectPathPdf_Click(object sender, RoutedEventArgs e)
    {
        using var fileDialog = new OpenFileDialog()
        {
            Filter = "Database files (*.pdf)|*.pdf;",
            FilterIndex = 0,
            RestoreDirectory = true
        };

        if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            SelectedFileName = fileDialog.FileName;
            SelectedFileNameText.Text = SelectedFileName;
        }
    }
}
