/*
 * Converts WPF images to and from byte arrays. One method encodes an image as a single-frame PNG,
 * and the other decodes bytes into a frozen BitmapImage.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EasyPdfTakeoff.Core.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// Кодирует изображение в PNG.
        /// </summary>
        public static byte[] ConvertBitmapSourceToByteArray(ImageSource imageSource)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // The cast throws InvalidCastException for an ImageSource that is not a BitmapSource,
            // such as a DrawingImage.
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)imageSource));
            using MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Читает изображение из байтов; результат заморожен и доступен из любого потока.
        /// </summary>
        public static BitmapImage ConvertByteArrayToBitmapImage(byte[] bytes)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                // OnLoad reads all pixels during EndInit. This is what lets the stream be disposed
                // straight after; otherwise decoding would read from a closed stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // Freezing makes the image read-only, so other threads can use it.
            image.Freeze();
            return image;
        }
    }
}
