// Stand-in for the Patagames Pdfium.Net SDK used by EasyPdfTakeoff: a 32-bit BGRA pixel buffer
// that pages are rendered into, handed to the program as a System.Drawing bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Patagames.Pdf.Net
{
    public sealed class PdfBitmap : IDisposable
    {
        private readonly int _width;
        private readonly int _height;
        private readonly bool _useAlpha;
        private byte[] _pixels;
        private Bitmap _image;

        /// <param name="useAlpha">Keep transparency; without it every pixel is opaque.</param>
        /// <param name="useNativeMemory">Accepted for the caller; the pixels always live in managed memory.</param>
        public PdfBitmap(int width, int height, bool useAlpha, bool useNativeMemory)
        {
            _width = width;
            _height = height;
            _useAlpha = useAlpha;
            _pixels = new byte[checked(width * height * 4)];
        }

        /// <summary>Rows top to bottom, 4 bytes (B, G, R, A) a pixel.</summary>
        internal byte[] Pixels => _pixels ?? throw new ObjectDisposedException(nameof(PdfBitmap));

        /// <summary>The current pixels as a System.Drawing bitmap, owned by this PdfBitmap.</summary>
        public Image Image
        {
            get
            {
                byte[] pixels = Pixels;
                if (_image == null)
                {
                    // 96 DPI: one pixel of the image is one WPF unit wherever it is shown
                    _image = new Bitmap(_width, _height, _useAlpha ? PixelFormat.Format32bppArgb : PixelFormat.Format32bppRgb);
                    _image.SetResolution(96, 96);
                }
                BitmapData data = _image.LockBits(new Rectangle(0, 0, _width, _height), ImageLockMode.WriteOnly, _image.PixelFormat);
                for (int row = 0; row < _height; row++)
                {
                    Marshal.Copy(pixels, row * _width * 4, data.Scan0 + row * data.Stride, _width * 4);
                }
                _image.UnlockBits(data);
                return _image;
            }
        }

        /// <summary>Sets every pixel of the rectangle (clipped to the bitmap) to the colour.</summary>
        public void FillRect(int x, int y, int width, int height, FS_COLOR color)
        {
            byte[] pixels = Pixels;
            for (int row = Math.Max(0, y); row < Math.Min(_height, y + height); row++)
            {
                for (int col = Math.Max(0, x); col < Math.Min(_width, x + width); col++)
                {
                    int i = (row * _width + col) * 4;
                    pixels[i] = color.B;
                    pixels[i + 1] = color.G;
                    pixels[i + 2] = color.R;
                    pixels[i + 3] = _useAlpha ? color.A : (byte)255;
                }
            }
        }

        /// <summary>
        /// Lays a BGRA image (straight alpha, as PDFium gives it) over the rectangle (x, y, width,
        /// height): stretched to it by nearest pixel, clipped to the bitmap, source over destination.
        /// </summary>
        internal void DrawOver(byte[] source, int sourceWidth, int sourceHeight, int x, int y, int width, int height)
        {
            byte[] pixels = Pixels;
            for (int row = Math.Max(0, y); row < Math.Min(_height, y + height); row++)
            {
                int sourceRow = (int)((long)(row - y) * sourceHeight / height);
                for (int col = Math.Max(0, x); col < Math.Min(_width, x + width); col++)
                {
                    int s = (sourceRow * sourceWidth + (int)((long)(col - x) * sourceWidth / width)) * 4;
                    int d = (row * _width + col) * 4;
                    int alpha = source[s + 3];
                    if (alpha == 0)
                    {
                        continue;
                    }
                    int below = (_useAlpha ? pixels[d + 3] : 255) * (255 - alpha) / 255;
                    int total = alpha + below;
                    for (int c = 0; c < 3; c++)
                    {
                        pixels[d + c] = (byte)((source[s + c] * alpha + pixels[d + c] * below) / total);
                    }
                    pixels[d + 3] = _useAlpha ? (byte)total : (byte)255;
                }
            }
        }

        public void Dispose()
        {
            _image?.Dispose();
            _image = null;
            _pixels = null;
        }
    }
}
