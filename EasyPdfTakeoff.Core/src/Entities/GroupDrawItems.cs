/*
 * Keeps one group of drawn items: a default item used as the group's model, and the items drawn
 * from it. Each group-level setter stores its value, copies it onto every item then in DrawItems,
 * and raises PropertyChanged for bound views. Items added later through AddAction keep their own
 * values until that group property is set again. The group's name is taken from the default item
 * only while the group has no name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Interfaces;

namespace EasyPdfTakeoff.Core.Entities
{
    /// <summary>
    /// Группа объектов одного вида: объект по умолчанию (образец) и нарисованные по нему объекты.
    /// Значения группы передаются её объектам.
    /// </summary>
    public class GroupDrawItems : INotifyPropertyChanged
    {
        private DrawItem defaultDrawItem;
        private string nameDrawItem;
        private bool isVisible = true;
        private bool isFixed;
        /// <summary>
        /// Both start at 1 and reach the items only through their setters.
        /// </summary>
        private int groupCount = 1;
        private double groupMultiple = 1;
        private double opacityBackground;
        private double thickness;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid GuidGroupDrawItem { get; set; } = Guid.NewGuid();

        public ObservableCollection<DrawItem> DrawItems { get; } = new ObservableCollection<DrawItem>();

        public string NameDrawItem
        {
            get => nameDrawItem;
            set { nameDrawItem = value; OnPropertyChanged(); }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                // ToList gives access to List.ForEach. False maps to Collapsed rather than Hidden,
                // so hidden items also give up their layout space.
                DrawItems.ToList().ForEach(t => t.Visibility = value ? Visibility.Visible : Visibility.Collapsed);
                OnPropertyChanged();
            }
        }

        public bool IsFixed
        {
            get => isFixed;
            set
            {
                isFixed = value;
                DrawItems.ToList().ForEach(t => t.IsFixed = value);
                OnPropertyChanged();
            }
        }

        public int GroupCount
        {
            get => groupCount;
            set
            {
                groupCount = value;
                // Only items that implement ICountable get the count. Other kinds of item in the
                // group are skipped without error.
                DrawItems.OfType<ICountable>().ToList().ForEach(t => t.GroupCount = value);
                OnPropertyChanged();
            }
        }

        public double GroupMultiple
        {
            get => groupMultiple;
            set
            {
                groupMultiple = value;
                // Like GroupCount, only ICountable items receive the value.
                DrawItems.OfType<ICountable>().ToList().ForEach(t => t.GroupMultiple = value);
                OnPropertyChanged();
            }
        }

        public double OpacityBackground
        {
            get => opacityBackground;
            set
            {
                opacityBackground = value;
                DrawItems.ToList().ForEach(t => t.OpacityBackground = value);
                OnPropertyChanged();
            }
        }

        public double Thickness
        {
            get => thickness;
            set
            {
                thickness = value;
                DrawItems.ToList().ForEach(t => t.Thickness = value);
                OnPropertyChanged();
            }
        }

        public DrawItem GetDefaultDrawItem()
        {
            return defaultDrawItem;
        }

        public void SetDefaultDrawItem(DrawItem drawItem)
        {
            defaultDrawItem = drawItem;
            // A name already given to the group is kept, so a later default item does not rename
            // it.
            if (string.IsNullOrEmpty(NameDrawItem))
            {
                NameDrawItem = drawItem.NameDrawItem;
            }
        }

        /// <summary>
        /// Добавляет в группу нарисованный объект.
        /// </summary>
        public void AddAction(DrawItem drawItem)
        {
            // The item is appended as it is. There is no duplicate check, and the group's current
            // values are not copied onto it.
            DrawItems.Add(drawItem);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, and the null check skips
            // raising the event when no one has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
