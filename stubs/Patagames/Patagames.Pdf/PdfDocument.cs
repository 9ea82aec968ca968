// Stand-in for the Patagames Pdfium.Net SDK used by EasyPdfTakeoff: a PDF document held as its
// file bytes. PDFium (through Docnet.Core) reads the page sizes and copies pages between
// documents (split, then merge).
using System;
using System.Collections;
using System.Collections.Generic;
using Docnet.Core;
using Docnet.Core.Models;

namespace Patagames.Pdf.Net
{
    public sealed class PdfDocument : IDisposable
    {
        private byte[] _bytes;
        private bool _disposed;

        private PdfDocument(byte[] bytes)
        {
            Pages = new PdfPageCollection(this);
            SetBytes(bytes);
        }

        public PdfPageCollection Pages { get; }

        /// <summary>The PDF file, or null while the document has no pages.</summary>
        internal byte[] Bytes => _disposed ? throw new ObjectDisposedException(nameof(PdfDocument)) : _bytes;

        /// <summary>Opens a PDF file held in memory; throws if PDFium cannot read it.</summary>
        public static PdfDocument Load(byte[] pdf)
        {
            return new PdfDocument((byte[])(pdf ?? throw new ArgumentNullException(nameof(pdf))).Clone());
        }

        /// <summary>A new document without pages.</summary>
        public static PdfDocument CreateNew()
        {
            return new PdfDocument(null);
        }

        internal void SetBytes(byte[] bytes)
        {
            _bytes = bytes;
            Pages.Read(bytes);
        }

        public void Dispose()
        {
            _disposed = true;
            _bytes = null;
        }
    }

    public sealed class PdfPageCollection : IEnumerable<PdfPage>
    {
        // Docnet gives sizes in whole pixels: read them at 100 pixels per point.
        private const double SizeScale = 100.0;

        private readonly PdfDocument _document;
        private readonly List<PdfPage> _pages = new List<PdfPage>();

        internal PdfPageCollection(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Copies the pages of source named by pageRange (1-based, e.g. "1" or "1-3,5") into this
        /// document in front of the page at insertIndex (0-based; Count appends).
        /// </summary>
        public void ImportPages(PdfDocument source, string pageRange, int insertIndex)
        {
            int count = _pages.Count;
            if (insertIndex < 0 || insertIndex > count)
            {
                throw new ArgumentOutOfRangeException(nameof(insertIndex));
            }
            List<byte[]> parts = new List<byte[]>();
            if (insertIndex > 0)
            {
                parts.Add(DocLib.Instance.Split(_document.Bytes, 0, insertIndex - 1));
            }
            parts.Add(DocLib.Instance.Split(source.Bytes, pageRange));
            if (insertIndex < count)
            {
                parts.Add(DocLib.Instance.Split(_document.Bytes, insertIndex, count - 1));
            }
            _document.SetBytes(parts.Count == 1 ? parts[0] : DocLib.Instance.Merge(parts));
        }

        internal void Read(byte[] bytes)
        {
            _pages.Clear();
            if (bytes == null)
            {
                return;
            }
            using (var reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(SizeScale)))
            {
                for (int i = 0; i < reader.GetPageCount(); i++)
                {
                    using (var page = reader.GetPageReader(i))
                    {
                        // Sizes are rounded down to a hundredth of a point here. Pdfium.Net
                        // reports them as PDFium gives them, without that rounding.
                        _pages.Add(new PdfPage(_document, i, page.GetPageWidth() / SizeScale, page.GetPageHeight() / SizeScale));
                    }
                }
            }
        }

        public IEnumerator<PdfPage> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
