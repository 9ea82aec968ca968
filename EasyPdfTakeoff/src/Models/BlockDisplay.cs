using System.Windows.Media;

namespace EasyPdfTakeoff.Models
{
    /// <summary>
    /// Блок или снимок экрана для вставки в PDF страницы; изображение блока хранится в папке Blocks.
    /// </summary>
    public class BlockDisplay
    {
        public string Caption { get; set; }

        /// <summary>
        /// Имя файла изображения в папке Blocks.
        /// </summary>
        public string Location { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public System.Drawing.Bitmap Bitmap { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ImageSource ImageBitmap { get; set; }
    }
}
