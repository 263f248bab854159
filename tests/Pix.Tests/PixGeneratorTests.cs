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
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            return (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        }

        [Fact]
        public void GerarCodigo_MontaBrCodeComValorComPontoNomeCortadoECrc()
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");

            var codigo = PixGenerator.GerarCodigo("fulano@example.com", 12.5m, "Padaria e Confeitaria Bom Pao Ltda", "Campinas", "PEDIDO123");

            // Expected payload and CRC16/CCITT-FALSE worked out independently of the code under test
            // (the same method gives 1D3D for the BR Code manual's own example).
            Assert.Equal("00020126400014br.gov.bcb.pix0118fulano@example.com520400005303986540512.505802BR"
                + "5925Padaria e Confeitaria Bom6008Campinas62130509PEDIDO123630415D7", codigo);
        }

        [Fact]
        public void GerarQrCode_VazioSemImagem_CodigoDaPng_LegendaAumentaAltura()
        {
            Assert.Empty(PixGenerator.GerarQrCode(" "));

            var (largura, altura) = TamanhoPng(PixGenerator.GerarQrCode("000201"));
            Assert.Equal(largura, altura);

            var (larguraLegenda, alturaLegenda) = TamanhoPng(PixGenerator.GerarQrCode("000201", "Chave: fulano\nR$ 12,50"));
            Assert.Equal(larguraLegenda + 50, alturaLegenda);
        }
    }
}
