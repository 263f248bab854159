// Stand-in for PdfiumViewer's PdfRenderer, written from 006_Single's callers (Controls/ReportRenderer.xaml.cs):
// a plain control keeping the loaded document, the page number and the zoom. It draws nothing.
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using PdfiumViewer.Core;

namespace PdfiumViewer
{
    public class PdfRenderer : Control, INotifyPropertyChanged
    {
        private int pageNo;
        private double zoom = 1.0;

        public event PropertyChangedEventHandler? PropertyChanged;

        public PdfDocument? Document { get; private set; }

        public int PageCount => Document?.PageCount ?? 0;

        /// <summary>Current page, 0-based.</summary>
        public int PageNo
        {
            get => pageNo;
            private set
            {
                pageNo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Zoom factor (1.0 = 100 %).</summary>
        public double Zoom
        {
            get => zoom;
            set
            {
                zoom = value;
                OnPropertyChanged();
            }
        }

        public void OpenPdf(Stream stream)
        {
            Document = PdfDocument.Load(stream);
            OnPropertyChanged(nameof(Document));
            OnPropertyChanged(nameof(PageCount));
            PageNo = 0;
        }

        public void UnLoad()
        {
            Document = null;
            OnPropertyChanged(nameof(Document));
            OnPropertyChanged(nameof(PageCount));
            PageNo = 0;
        }

        public void GotoPage(int page)
        {
            if (page >= 0 && page < PageCount)
                PageNo = page;
        }

        public void NextPage() => GotoPage(PageNo + 1);

        public void PreviousPage() => GotoPage(PageNo - 1);

        /// <summary>Text of a page: no text is extracted without a PDF engine.</summary>
        public string GetPdfText(int page) => string.Empty;

        private void OnPropertyChanged([CallerMemberName] string? name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
