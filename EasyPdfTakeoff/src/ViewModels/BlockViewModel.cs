using System.Collections.ObjectModel;
using EasyPdfTakeoff.Models;

namespace EasyPdfTakeoff.ViewModels
{
    /// <summary>
    /// Блоки (хранятся в папке Blocks) и снимки экрана окна PDF.
    /// </summary>
    public class BlockViewModel
    {
        public ObservableCollection<BlockDisplay> BlockList { get; set; } = new ObservableCollection<BlockDisplay>();

        public ObservableCollection<BlockDisplay> ScreenshotList { get; set; } = new ObservableCollection<BlockDisplay>();
    }
}
