using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EasyPdfTakeoff.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Приводит объект к типу T (null, если это не T).
        /// </summary>
        public static T As<T>(this object value) where T : class
        {
            return value as T;
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
