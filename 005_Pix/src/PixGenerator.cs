/*
 * Turns Pix charge details into a payload string and encodes such a string as PNG bytes of a QR
 * code. Without a label the library writes the PNG directly; with one, the QR bitmap is copied
 * onto a taller canvas and the label is drawn centered near its bottom.
 */
using pix_payload_generator.net.Models.CobrancaModels;
using pix_payload_generator.net.Models.PayloadModels;
using QRCoder;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;

namespace Pix;

public class PixGenerator
{
    public static string GerarCodigo(string chave, decimal valor, string destinatario, string cidadeDestinatario, string txId)
    {
        return new Cobranca(chave)
        {
            Valor = new Valor
            {
                Original = valor.ToString("F2", CultureInfo.CreateSpecificCulture("en-GB"))
            }
        }
        .ToPayload(txId, new Merchant(destinatario?[..Math.Min(25, destinatario.Length)], cidadeDestinatario))
        .GenerateStringToQrCode();
    }

    public static byte[] GerarQrCode(string? codigo, string label = "")
    {
        // Blank or null input yields an empty array, not an image.
        if (string.IsNullOrWhiteSpace(codigo)) return [];

        var qrGenerator = new QRCodeGenerator();
        var qrCodeData = qrGenerator.CreateQrCode(codigo, QRCodeGenerator.ECCLevel.Q);

        var quality = 20;

        if (string.IsNullOrWhiteSpace(label))        
        {
            var qrCode = new PngByteQRCode(qrCodeData);
            return qrCode.GetGraphic(quality);
        }

        var qrCodeBitmap = new BitmapByteQRCode(qrCodeData);

        var bitmapArray = qrCodeBitmap.GetGraphic(10);
        var bitmap = new Bitmap(new MemoryStream(bitmapArray));
        var bitmapCompleta = new Bitmap(bitmap.Width, bitmap.Height + 50);
        var g = Graphics.FromImage(bitmapCompleta);
        g.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
        var font = new Font("Arial", 24, FontStyle.Bold);
        var sf = new StringFormat();
        sf.Alignment = StringAlignment.Center;
        // The text box starts 20 pixels above the QR image's bottom and runs into the 50 added
        // pixels.
        var rect = new RectangleF(0, bitmap.Height - 20, bitmap.Width, bitmap.Height);
        g.TextRenderingHint = TextRenderingHint.AntiAlias;
        g.DrawString(label, font, Brushes.Black, rect, sf);

        var ms = new MemoryStream();
        bitmapCompleta.Save(ms, ImageFormat.Png);

        return ms.ToArray();
    }
}
