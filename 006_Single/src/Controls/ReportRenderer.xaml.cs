/*
 * A WPF user control that shows a report's cached file stream in a different view for each format.
 * PDF pages go to a renderer with paging, zoom and printing, CSV goes to a data grid, XML goes to
 * an AvalonEdit editor as folded, formatted text, and a ZIP listing goes to a list of text lines.
 * Render is the entry point: it clears what an earlier format left behind, sets each element's
 * visibility for the new format, rewinds the shared FileCache stream and loads it. The control is
 * its own DataContext and raises PropertyChanged so its bindings refresh. The save, print and
 * share handlers act on the report that Render stored last.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Dominio.Enumerations;
using System.IO;
using System;
using CsvHelper;
using CsvHelper.Configuration;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using PdfiumViewer;
using Single.Extensions;
using Dominio.Info;
using ICSharpCode.AvalonEdit.Folding;
using System.Runtime.CompilerServices;
using Single.Helper;
using ApiClient;
using System.Data;
using Dominio.Results;

namespace Single.Controls
{
    public partial class ReportRenderer : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The report from the last Render call. The Is* properties read its format, and the click
        /// handlers read its FileCache; until it is set, the flags are false and the handlers
        /// return early.
        /// </summary>
        RelatorioInfo? _relatorioInfo = null;
        /// <summary>
        /// Created on the first XML render and reused afterwards, so later XML reports keep the
        /// same folding manager on the editor's TextArea.
        /// </summary>
        FoldingManager? _foldingManager = null;
        XmlFoldingStrategy? _foldingStrategy = null;
        bool rendered;
        bool isChecked;
        public ReportRenderer()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties, such as Page and
            // ZoomPercent.
            DataContext = this;
            // Page and ZoomPercent have no backing fields and are computed from Renderer. Any
            // change Renderer reports is passed on as a change to both, so their bindings re-read.
            Renderer.PropertyChanged += (c, d) =>
            {
                RaisePropertyChanged("Page");
                RaisePropertyChanged("ZoomPercent");
            };
        }

        public int Page
        {
            // Shows pages counted from 1, while PageNo counts from 0.
            get => Renderer.PageNo + 1;
            // Clamps the typed page into range. With 5 pages, entering 9 goes to index 4, and
            // entering 0 or -3 goes to index 0.
            set => Renderer.GotoPage(Math.Min(
                    Math.Max(value - 1, 0),
                    Renderer.PageCount - 1));
        }

        public double ZoomPercent
        {
            // Renderer.Zoom is a factor, so 1.5 appears as 150 and typing 80 sets 0.8.
            get => Renderer.Zoom * 100;
            set => Renderer.Zoom = value / 100;
        }

        public void RenderError(Error error)
        {
            // Runs on the UI thread and blocks the caller until it finishes, so it can be called
            // from a background thread.
            Dispatcher.Invoke(() =>
            {
                dtGrid.Visibility = Visibility.Hidden;
                gridRenderer.Visibility = Visibility.Hidden;
                BtnAvancar.Visibility = Visibility.Hidden;
                BtnVoltar.Visibility = Visibility.Hidden;
                BtnPrinter.Visibility = Visibility.Hidden;
                BtnZoomIn.Visibility = Visibility.Hidden;
                BtnZoomOut.Visibility = Visibility.Hidden;
                TxtPageNo.Visibility = Visibility.Hidden;
                TxtPageFromNo.Visibility = Visibility.Hidden;
                GridSplitter.Visibility = Visibility.Hidden;
                TxtZoomPercent.Visibility = Visibility.Hidden;
                TxtPercent.Visibility = Visibility.Hidden;
                BtnTxt.Visibility = Visibility.Hidden;
                avalonEdit.Visibility = Visibility.Hidden;
                errorText.Text = error.ToString();
                errorText.Visibility = Visibility.Visible;
            });
        }
        /// <summary>
        /// Returns without changing the view when either the report or its FileCache is null.
        /// </summary>
        public void Render(RelatorioInfo relatorioInfo)
        {
            if (relatorioInfo == null || relatorioInfo.FileCache == null)
                return;

            Dispatcher.Invoke(() =>
            {
                try
                {
                    // Old content is cleared only when the previous format differs from the new
                    // one. For the same format, the loading steps below replace the content.
                    if (Rendered)
                    {
                        if (IsPdf && relatorioInfo.FormatoRelatorio != FormatoRelatorio.Pdf)
                            Renderer.UnLoad();
                        else if (IsCsv && relatorioInfo.FormatoRelatorio != FormatoRelatorio.Csv)
                        {
                            dtGrid.Columns.Clear();
                            dtGrid.DataContext = null;
                            (dtGrid.Items).Refresh();
                        }
                        else if (IsXml && relatorioInfo.FormatoRelatorio != FormatoRelatorio.Xml)
                        {
                            avalonEdit.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {

                }

                _relatorioInfo = relatorioInfo;

                // Each view is shown only for its own format, and the paging, zoom, print and text
                // buttons appear only for PDF.
                dtGrid.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Csv ? Visibility.Visible : Visibility.Hidden;
                gridRenderer.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                BtnAvancar.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                BtnVoltar.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                BtnPrinter.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                BtnZoomIn.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                BtnZoomOut.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                TxtPageNo.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                TxtPageFromNo.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                GridSplitter.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                TxtZoomPercent.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                TxtPercent.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                BtnTxt.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf ? Visibility.Visible : Visibility.Hidden;
                avalonEdit.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Xml ? Visibility.Visible : Visibility.Hidden;
                scrllZip.Visibility = _relatorioInfo.FormatoRelatorio == FormatoRelatorio.Zip ? Visibility.Visible : Visibility.Hidden;

                // Resets the message to the generic one shown when PDF or CSV loading fails,
                // because RenderError may have replaced it.
                errorText.Text = "Não foi possível abrir este arquivo";
                emptyText.Visibility = Visibility.Hidden;
                errorText.Visibility = Visibility.Hidden;
                // An earlier render or save leaves the stream at its end, so it is rewound before
                // it is read again.
                _relatorioInfo.FileCache.Position = 0;

                if (_relatorioInfo.FormatoRelatorio == FormatoRelatorio.Pdf)
                {
                    try
                    {
                        // The renderer gets its own copy, so FileCache keeps its own position and
                        // stays usable for saving.
                        MemoryStream copy = new MemoryStream();
                        _relatorioInfo.FileCache.CopyTo(copy);
                        Renderer.OpenPdf(copy);
                    }
                    catch (Exception ex)
                    {
                        // Returns before Rendered is set, leaving only the error text in view.
                        errorText.Visibility = Visibility.Visible;
                        return;
                    }

                }

                if (_relatorioInfo.FormatoRelatorio == FormatoRelatorio.Csv)
                {
                    try
                    {
                        // DetectDelimiter lets CsvHelper find the separator from the content, for
                        // example a comma or a semicolon.
                        var config = new CsvConfiguration(CultureInfo.InvariantCulture)
                        {
                            DetectDelimiter = true
                        };

                        // The final true is leaveOpen, so disposing the reader does not close
                        // FileCache, which later renders and saves read again. The true before the
                        // -1 turns on byte-order-mark detection, and -1 selects the default buffer
                        // size.
                        using (StreamReader reader = new StreamReader(_relatorioInfo.FileCache, Encoding.Default, true, -1, true))
                        using (CsvReader csv = new CsvReader(reader, config, true))
                        using (CsvDataReader dataReader = new CsvDataReader(csv))
                        {
                            // DataTable.Load builds columns from the reader's header row, and the
                            // grid binds to the table's DefaultView.
                            DataTable dt = new DataTable();
                            dt.Load(dataReader);

                            dtGrid.DataContext = dt.DefaultView;
                        }
                    }
                    catch(Exception ex)
                    {
                        errorText.Visibility = Visibility.Visible;
                        return;
                    }
                }

                if (_relatorioInfo.FormatoRelatorio == FormatoRelatorio.Xml)
                {
                    using (StreamReader reader = new StreamReader(_relatorioInfo.FileCache, Encoding.Default, true, -1, true))
                    {
                        var rawXml = reader.ReadToEnd();
                        avalonEdit.TextChanged += AvalonEdit_TextChanged;
                        // configuração inicial
                        if (_foldingManager == null)
                        {
                            _foldingManager = FoldingManager.Install(avalonEdit.TextArea);
                        }

                        if (_foldingStrategy == null)
                        {
                            _foldingStrategy = new XmlFoldingStrategy();
                        }

                        // atualizar folding
                        _foldingStrategy.UpdateFoldings(_foldingManager, avalonEdit.Document);
                        // Setting Text raises TextChanged, and AvalonEdit_TextChanged then
                        // recomputes the folds for the formatted XML.
                        avalonEdit.Text = rawXml.BeautifyXml();
                    }
                }

                if (_relatorioInfo.FormatoRelatorio == FormatoRelatorio.Zip)
                {
                    using (StreamReader reader = new StreamReader(_relatorioInfo.FileCache, Encoding.Default, true, -1, true))
                    {
                        // Every line of the listing becomes one list item. A trailing newline
                        // gives an empty last item, and a CRLF line keeps its '\r'.
                        var lista = reader.ReadToEnd().Split('\n');
                        itemsZip.ItemsSource = lista;
                    }
                }

                // Reached only when loading did not fail; the error returns above skip it.
                Rendered = true;
            });
        }

        /// <summary>
        /// Recomputes the folds after every edit, so the collapsible regions follow the current
        /// text.
        /// </summary>
        private void AvalonEdit_TextChanged(object? sender, EventArgs e)
        {
            _foldingStrategy?.UpdateFoldings(
                _foldingManager,
                avalonEdit.Document);
        }

        /// <summary>
        /// The setter ignores its value and only raises a notification, which makes bindings read
        /// the flag again. The same holds for IsCsv, IsXml and IsZip.
        /// </summary>
        public bool IsPdf
        {
            get => _relatorioInfo?.FormatoRelatorio == FormatoRelatorio.Pdf;
            set => RaisePropertyChanged("IsPdf");
        }

        public bool IsCsv
        {
            get => _relatorioInfo?.FormatoRelatorio == FormatoRelatorio.Csv;
            set => RaisePropertyChanged("IsCsv");
        }

        public bool IsXml
        {
            get => _relatorioInfo?.FormatoRelatorio == FormatoRelatorio.Xml;
            set => RaisePropertyChanged("IsXml");
        }

        public bool IsZip
        {
            get => _relatorioInfo?.FormatoRelatorio == FormatoRelatorio.Zip;
            set => RaisePropertyChanged("IsZip");
        }

        public bool Rendered
        {
            get => rendered;
            set
            {
                rendered = value;
                RaisePropertyChanged("Rendered");
            }
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Picks the dialog filter from the format, falling back to PDF. For ZIP, FileCache holds
        /// only the text listing, so the real archive is fetched first, and the listing and Preview
        /// are put back after writing.
        /// </summary>
        private async void SaveFileClick(object sender, RoutedEventArgs e)
        {
            if (_relatorioInfo == null)
                return;

            if (_relatorioInfo.FileCache == null)
                return;

            DialogHelper.FilterFile filtro = DialogHelper.FilterFile.Pdf;
            if (IsCsv)
                filtro = DialogHelper.FilterFile.Csv;
            if (IsXml)
                filtro = DialogHelper.FilterFile.Xml;
            if (IsZip)
                filtro = DialogHelper.FilterFile.Zip;

            var fileName = DialogHelper.SaveFileDialog(_relatorioInfo.FileName, filtro);
            
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                // Keeps the listing stream so that it can be restored after the fetched archive
                // replaces FileCache.
                var listagem = _relatorioInfo.FileCache;
                if (IsZip)
                {
                    _relatorioInfo.Preview = false;
                    // Preview is false here so that this call returns the archive itself rather
                    // than the listing.
                    var resultado = await ApiHandler.ReportController().Print(_relatorioInfo);

                    if (!resultado.IsSuccess)
                    {
                        // Shows the error and returns before any file is created.
                        DialogHelper.MessageBox("Erro ao gerar arquivo\n" + resultado.Error);
                        return;
                    }
                    _relatorioInfo.FileCache = resultado.Value;
                }

                using (var file = File.Create(fileName))
                {
                    // Rewinds because Render or an earlier save may have left the stream at its
                    // end.
                    _relatorioInfo.FileCache.Position = 0;
                    await _relatorioInfo.FileCache.CopyToAsync(file);

                    // After the archive is written the listing is put back, and Preview is set back on.
                    if (IsZip)
                    {
                        _relatorioInfo.FileCache = listagem;
                        _relatorioInfo.Preview = true;
                    }
                }
            }
        }

        private void PrintFileClick(object sender, RoutedEventArgs e)
        {
            if (_relatorioInfo == null)
                return;

            if (_relatorioInfo.FileCache == null)
                return;

            // The Windows Forms dialog is used because CreatePrintDocument gives the printing
            // document that this dialog's Document property takes.
            System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog();

            printDialog.Document = Renderer.Document.CreatePrintDocument();

            if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                printDialog.Document.Print();
        }

        private void ShareClick(object sender, RoutedEventArgs e)
        {
            DialogHelper.Share(_relatorioInfo);
        }

        void NextPageClick(object sender, RoutedEventArgs e)
        {
            Renderer.NextPage();
        }

        void PreviousPageClick(object sender, RoutedEventArgs e)
        {
            Renderer.PreviousPage();
        }

        void ZoomInClick(object sender, RoutedEventArgs e)
        {
            // Rounding keeps the steps at one decimal, for example 1.0, 1.2, 1.4, rather than
            // letting floating-point error build up.
            var value = Math.Round(Renderer.Zoom + 0.2, 1);
            Renderer.Zoom = value;
        }

        void ZoomOutClick(object sender, RoutedEventArgs e)
        {
            // A step that would go below zero is ignored. From 0.3 the zoom goes to about 0.1;
            // from 0.1 it stays put.
            var value = Renderer.Zoom - 0.2;

            if (value >= 0)
                Renderer.Zoom = value;
        }

        void TxtClick(object sender, RoutedEventArgs e)
        {
            // Joins the text of every page in page order, with no separator, and writes it to the
            // console.
            var txt = string.Empty;
            for (int i = 0; i < Renderer.PageCount; i++)
            {
                txt += Renderer.GetPdfText(i);
            }

            Console.WriteLine(txt);
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Every call in this class passes the property name explicitly; CallerMemberName only
        /// fills the name when a caller leaves it out.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
