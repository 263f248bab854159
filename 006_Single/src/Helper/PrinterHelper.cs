/*
 * Prints a PDF or an image held in a MemoryStream. Both methods return a Result<bool>, and any
 * exception is turned into a failure with code 999 and the exception message.
 */
using Dominio.Results;
using NFSe.Helpers;
using PdfiumViewer.Core;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace Single.Helper
{
    public class PrinterHelper
    {
        /// <summary>
        /// A blank printer name opens the print dialog, and cancelling it returns false rather than
        /// a failure. Copies applies only when a printer name is given.
        /// </summary>
        public static Result<bool> PrintPdf(MemoryStream memoryStream, string printer, int copies = 1)
        {
            try
            {
                // Rewinds the stream so the PDF is loaded from its start.
                memoryStream.Position = 0;
                var pd = PdfDocument.Load(memoryStream).CreatePrintDocument();

                if (string.IsNullOrWhiteSpace(printer))
                {
                    var diag = new PrintDialog();
                    diag.Document = pd;

                    if (diag.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return false;
                    }

                    pd = diag.Document;
                }
                else
                {
                    pd.PrinterSettings = new System.Drawing.Printing.PrinterSettings { PrinterName = printer, Copies = (short)copies };
                }

                pd.Print();

                return true;
            }
            catch (Exception ex)
            {
                return Result<bool>.Fail(new Error(999, ex.Message));
            }
        }

        /// <summary>
        /// Prints the image on the named printer, scaled to fit the page while keeping its
        /// proportions.
        /// </summary>
        public static Result<bool> PrintImg(MemoryStream memoryStream, string printer, int copies)
        {
            try
            {
                PrintDocument pd = new PrintDocument
                {
                    PrinterSettings = new System.Drawing.Printing.PrinterSettings { PrinterName = printer, Copies = (short)copies },
                };

                pd.PrintPage += (sender, args) =>
                {
                    var image = System.Drawing.Image.FromStream(memoryStream);
                    var rect = new System.Drawing.Rectangle(args.PageBounds.X, args.PageBounds.Y, args.PageBounds.Width - 10, args.PageBounds.Height - 10);

                    // The wider shape keeps the full width. On a 840x1090 area, a 2000x1000 image
                    // gets height 1000/2000*840 = 420, while a 600x1200 image gets width
                    // 600/1200*1090 = 545.
                    if (((double)image.Width / image.Height) > ((double)rect.Width / rect.Height))
                    {
                        rect.Height = (int)((double)image.Height / image.Width * rect.Width);
                    }
                    else
                    {
                        rect.Width = (int)((double)image.Width / image.Height * rect.Height);
                    }

                    args.Graphics?.DrawImage(image, rect);
                };
                pd.Print();

                return true;
            }
            catch (Exception ex)
            {
                return Result<bool>.Fail(new Error(999, ex.Message));
            }
        }
    }
}
