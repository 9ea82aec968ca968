using System.Collections.ObjectModel;
using EasyPdfTakeoff.Core.Entities;

namespace EasyPdfTakeoff.Collections
{
    /// <summary>
    /// Слои проекта.
    /// </summary>
    public class LayerCollection : ObservableCollection<Layer>
    {
    }
}
