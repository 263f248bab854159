// Stand-in for PdfiumViewer's PdfDocument, written from 006_Single's callers (Helper/PrinterHelper.cs,
// Controls/ReportRenderer.xaml.cs). A PDF engine is not rebuilt: the file is checked and its pages counted,
// nothing is rendered.
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PdfiumViewer.Core
{
    public class PdfDocument
    {
        private PdfDocument(int pageCount) => PageCount = pageCount;

        public int PageCount { get; }

        /// <summary>Reads the PDF from the start of the stream; a stream that is not a PDF throws.</summary>
        public static PdfDocument Load(Stream stream)
        {
            stream.Position = 0;
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            string text = Encoding.Latin1.GetString(copy.ToArray());
            if (!text.StartsWith("%PDF-"))
                throw new InvalidDataException("The file is not a PDF document.");

            // Each page object carries "/Type /Page" (the page tree carries "/Type /Pages").
            return new PdfDocument(Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count);
        }

        /// <summary>A print job of PageCount pages (the pages are not drawn: there is no renderer here).</summary>
        public PrintDocument CreatePrintDocument()
        {
            var document = new PrintDocument();
            int page = 0;
            document.BeginPrint += (s, e) => page = 0;
            document.PrintPage += (s, e) => e.HasMorePages = ++page < PageCount;
            return document;
        }
    }
}
