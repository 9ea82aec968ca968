/*
 * Holds a named layer whose name and selection raise PropertyChanged for bound views. Its groups
 * sit in an observable collection, so adding or removing a group raises that collection's own
 * CollectionChanged. Changes inside a group are not relayed through the layer.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EasyPdfTakeoff.Core.Entities
{
    /// <summary>
    /// Слой с группами объектов.
    /// </summary>
    public class Layer : INotifyPropertyChanged
    {
        private string name;
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A fresh Guid is made for every new layer.
        /// </summary>
        public Guid GuidLayer { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => name;
            set { name = value; OnPropertyChanged(); }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        public ObservableCollection<GroupDrawItems> Groups { get; } = new ObservableCollection<GroupDrawItems>();

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
