using System.Collections.ObjectModel;
using EasyPdfTakeoff.Core.Entities;

namespace EasyPdfTakeoff.ViewModels
{
    public class AllBookmarkViewModel
    {
        public AllBookmarkViewModel(ObservableCollection<Bookmark> bookmarks)
        {
            Bookmarks = bookmarks;
        }

        public ObservableCollection<Bookmark> Bookmarks { get; }
    }
}
