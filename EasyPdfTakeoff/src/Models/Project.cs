using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using EasyPdfTakeoff.Collections;
using EasyPdfTakeoff.Core.Entities;

namespace EasyPdfTakeoff.Models
{
    /// <summary>
    /// Проект: страницы, слои с группами объектов, аннотации и закладки.
    /// </summary>
    public class Project : INotifyPropertyChanged
    {
        private string name;
        private string pathFolder;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Закладки открытого проекта.
        /// </summary>
        public static ObservableCollection<Bookmark> Bookmarks { get; set; } = new ObservableCollection<Bookmark>();

        public Guid GuidProject { get; set; }

        public string Name
        {
            get => name;
            set { name = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Имя файла проекта до переименования.
        /// </summary>
        public string OriginalName { get; set; }

        public string ContactName { get; set; }

        public string ContactInfo { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime LastModified { get; set; }

        public bool IsGrayscaleModeEnabled { get; set; }

        public bool IsAskGrayscaleModeEnabled { get; set; }

        public string PathFolder
        {
            get => pathFolder;
            set { pathFolder = value; OnPropertyChanged(); }
        }

        public ObservableCollection<PageNavigationItem> PlanCollection { get; set; } = new ObservableCollection<PageNavigationItem>();

        public LayerCollection Layers { get; set; } = new LayerCollection();

        public Layer Annotations { get; set; } = new Layer();

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
