/*
 * Checks PixHelper, which builds a Pix payment code and QR image from a Pix setting and a company.
 * Also checks the e-mail template filling that can place such a code in an invoice. Pix codes are
 * read by the BR Code layout, where each field is a two-digit ID, a two-digit length and then the
 * value.
 */
using System.Globalization;
using Dominio.DTO;
using Dominio.Enumerations;
using Helper;
using Helper.Extensions;

namespace Pix.Tests
{
    public class HelperTests
    {
        static EmpresaDTO Empresa() => new()
        {
            Nome = "Padaria e Confeitaria Bom Pao Ltda",
            Fantasia = "Bom Pao",
            DocIdentificacao = "12.345.678/0001-90",
            ImagemBanner = "logo.png",
            Telefones = [new TelefoneDTO { DDD = "19", Numero = "3333-4444", Observacao = "loja" }],
            Endereco = new EnderecoDTO { Logradouro = "Rua A", Numero = "10", Cidade = "Campinas", UF = "SP" }
        };

        static ConfiguracaoPixDTO Estatico() => new() { TipoPix = TipoPix.ESTATICO, Chave = "fulano@example.com" };

        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        public void GerarPix_SemConfiguracaoEmpresaOuEndereco_Nulo(bool configuracao, bool empresa, bool endereco)
        {
            var emp = empresa ? Empresa() : null;
            if (emp != null && !endereco) emp.Endereco = null;

            // Each row drops one of the setting, the company or its address, and any one of them
            // missing makes GerarPix return null.
            Assert.Null(PixHelper.GerarPix(10m, configuracao ? Estatico() : null, emp));
        }

        [Fact]
        public void GerarPix_ChaveEstatica_GeraCodigoEQrCode()
        {
            var pix = PixHelper.GerarPix(12.5m, Estatico(), Empresa());

            // Field 26 with length 40 holds the Pix domain field and the key field (18 + 22
            // characters). Field 54 with length 05 carries 12.50, and field 60 with length 08
            // carries the company's city.
            Assert.StartsWith("00020126400014br.gov.bcb.pix0118fulano@example.com", pix.PixCode);
            Assert.Contains("540512.50", pix.PixCode);
            Assert.Contains("6008Campinas", pix.PixCode);
            PixGeneratorTests.TamanhoPng(pix.QrCode);
        }

        [Theory]
        [InlineData(ModalidadePagamento.Pix, true)]
        [InlineData(ModalidadePagamento.Credito, true)]
        [InlineData(ModalidadePagamento.Dinheiro, false)]
        public void ToHtml_Fatura_PreencheCamposEPixConformeItem(ModalidadePagamento modalidade, bool comPix)
        {
            // pt-BR fixes how the due date and the invoice value are formatted, and the expected
            // text below formats the currency in the same culture.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            var template = new TemplateEmailDTO
            {
                Html = "<html><body><p>{MENSAGEM}|{EMPRESA}|{TELEFONE}|{LOGO}|{DOCIDENTIFICACAO}|{ENDERECO}|{VENCIMENTO}"
                    + "|{CLIENTE}|{DOCIDENTIFICACAOCLIENTE}|{VALOR}</p><div id=\"pix\">{CODIGOPIX}</div></body></html>"
            };
            var item = new ItemPagamentoDTO
            {
                Valor = 12.5m,
                TipoPagamento = new TipoPagamentoDTO { ModalidadePagamento = modalidade },
                Titulo = new TituloDTO { ItemTitulos = [new ItemTituloDTO { DataVencimento = new DateTime(2026, 3, 10) }] }
            };
            var fatura = new FaturaDTO
            {
                Valor = 99.9m,
                Servico = new ServicoDTO
                {
                    Cliente = new ClienteDTO { Nome = "Maria", DocIdentificacao = "123.456.789-00" },
                    Pagamento = new PagamentoDTO { Itens = [item] }
                }
            };

            var (html, qr) = template.ToHtml("Ola", EntidadeRelatorio.Fatura, fatura, Empresa(), new EntityDTO(), Estatico());

            // The phone joins DDD and number, and the address joins street, number and city/UF.
            // The due date comes from the title's first item, and VALOR shows the invoice's 99.9
            // while the Pix code carries the payment item's 12.5.
            Assert.Contains($"<p>Ola|Bom Pao|(19) 3333-4444|logo.png|12.345.678/0001-90|Rua A, 10, Campinas/SP|10/03/2026"
                + $"|Maria|123.456.789-00|{99.9m:C}</p>", html);
            if (comPix)
            {
                // The code ends with field 63, length 04, followed by four hex digits of its CRC.
                Assert.Matches("<div id=\"pix\">00020126.*540512\\.50.*6304[0-9A-F]{4}</div>", html);
                PixGeneratorTests.TamanhoPng(qr);
            }
            else
            {
                // Without a Pix modality the whole pix div is removed and the QR bytes are empty.
                Assert.DoesNotContain("id=\"pix\"", html);
                Assert.Empty(qr);
            }
        }
    }
}
