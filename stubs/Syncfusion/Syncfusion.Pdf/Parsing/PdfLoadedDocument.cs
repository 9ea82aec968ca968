// Stand-in for Syncfusion's Syncfusion.Pdf package, used by EasyPdfTakeoff.
// A PDF opened from a stream as a PDFsharp document; flattening draws into its pages and
// Save writes it out through PDFsharp.

using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf.IO;

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument
    {
        private PdfSharp.Pdf.PdfDocument document;

        /// <summary>Reads the PDF from the stream's current position.</summary>
        public PdfLoadedDocument(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            Open(buffer.ToArray());
        }

        public PdfLoadedPageCollection Pages { get; } = new PdfLoadedPageCollection();

        /// <summary>
        /// Draws each annotation of the given types into its page and removes it from the page.
        /// This stand-in's annotations have no pop-up notes, so flattenPopups has none to act on.
        /// </summary>
        public void FlattenAnnotations(PdfLoadedAnnotationType[] types, bool flattenPopups)
        {
            foreach (PdfLoadedPage page in Pages.Items)
            {
                page.Flatten(types);
            }
        }

        /// <summary>Writes the PDF, with the annotations still on its pages drawn into them.</summary>
        public void Save(Stream stream)
        {
            FlattenAnnotations(new[] { PdfLoadedAnnotationType.RubberStampAnnotation, PdfLoadedAnnotationType.SquareAnnotation }, false);
            var buffer = new MemoryStream();
            document.Save(buffer, false);
            byte[] bytes = buffer.ToArray();
            stream.Write(bytes, 0, bytes.Length);

            // PDFsharp saves a document only once: carry on with what was written.
            Open(bytes);
        }

        internal void Close()
        {
            document.Dispose();
        }

        private void Open(byte[] bytes)
        {
            document = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
            for (int i = 0; i < document.PageCount; i++)
            {
                if (i < Pages.Items.Count)
                {
                    Pages.Items[i].Page = document.Pages[i];
                }
                else
                {
                    Pages.Items.Add(new PdfLoadedPage(document.Pages[i]));
                }
            }
        }
    }

    public class PdfLoadedPageCollection
    {
        internal List<PdfLoadedPage> Items { get; } = new List<PdfLoadedPage>();

        public PdfLoadedPage this[int index] => Items[index];
    }
}
