using System;
using System.Windows.Media;

namespace EasyPdfTakeoff.Core.Entities
{
    /// <summary>
    /// Закладка: снимок видимой части страницы.
    /// </summary>
    public class Bookmark
    {
        /// <summary>
        /// A fresh Guid per instance. The public setter lets stored values replace it.
        /// </summary>
        public Guid BookmarkGuid { get; set; } = Guid.NewGuid();

        public string BookmarkName { get; set; }

        public ImageSource BookmarkImage { get; set; }
    }
}
