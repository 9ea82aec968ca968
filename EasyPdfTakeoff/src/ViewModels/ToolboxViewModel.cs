using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using EasyPdfTakeoff.Data;
using EasyPdfTakeoff.Extensions;
using EasyPdfTakeoff.Models;

namespace EasyPdfTakeoff.ViewModels
{
    /// <summary>
    /// Шаблоны объектов, хранятся в базе шаблонов рядом с программой.
    /// </summary>
    public class ToolboxViewModel
    {
        private static readonly string templatesFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates.db");

        public ObservableCollection<TemplateGroup> TemplateGroups { get; private set; } = new ObservableCollection<TemplateGroup>();

        public ObservableCollection<TemplateItem> TemplateItems { get; private set; } = new ObservableCollection<TemplateItem>();

        public TemplateGroup SelectedTemplateGroup { get; set; }

        public TemplateItem SelectedTemplateItem { get; set; }

        public void ImportTemplates()
        {
            List<TemplateGroup> groups = new ProjectFileImporter().LoadTemplateFile(templatesFileName);
            TemplateGroups = groups.ToObservableCollection();
            TemplateItems = groups.SelectMany(t => t.TemplateItems).ToObservableCollection();
        }

        public void SaveTemplates()
        {
            new ProjectFileExporter().SaveTemplates(templatesFileName, TemplateGroups, TemplateItems);
        }
    }
}
