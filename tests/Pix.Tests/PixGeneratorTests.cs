/*
 * Checks the payload text PixGenerator builds and the size of the PNG QR images it draws.
 */
using System.Buffers.Binary;
using System.Globalization;
using Pix;

namespace Pix.Tests
{
    public class PixGeneratorTests
    {
        // Width and height from a PNG's IHDR chunk.
        internal static (int largura, int altura) TamanhoPng(byte[] png)
        {
            // A PNG starts with an 8-byte signature, then the IHDR chunk's 4-byte length and
            // 4-byte type. Width and height therefore sit big-endian at offsets 16 and 20.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            return (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        }

        [Fact]
        public void GerarCodigo_ValorComPontoEDuasCasas_DadosNosSeusCampos()
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");

            var codigo = PixGenerator.GerarCodigo("fulano@example.com", 12.5m, "Padaria Bom Pao", "Campinas", "PEDIDO123");

            // What GerarCodigo hands the payload: the key, the amount with a dot whatever the
            // culture, the payee, the city and the txid.
            Assert.Contains("0118fulano@example.com", codigo);
            Assert.Contains("540512.50", codigo);
            // The payee name is field 59 with length 15, followed by the city as field 60 with
            // length 8.
            Assert.Contains("5915Padaria Bom Pao6008Campinas", codigo);
            Assert.Contains("0509PEDIDO123", codigo);
        }

        [Fact]
        public void GerarQrCode_VazioSemImagem_CodigoDaPng_LegendaAumentaAltura()
        {
            // Blank text gives an empty array rather than an image.
            Assert.Empty(PixGenerator.GerarQrCode(" "));

            var (largura, altura) = TamanhoPng(PixGenerator.GerarQrCode("000201"));
            Assert.Equal(largura, altura);

            var (larguraLegenda, alturaLegenda) = TamanhoPng(PixGenerator.GerarQrCode("000201", "Chave: fulano\nR$ 12,50"));
            // The caption adds 50 pixels below the square code, so the height exceeds the width by
            // 50.
            Assert.Equal(larguraLegenda + 50, alturaLegenda);
        }
    }
}
