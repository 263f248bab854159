/*
 * Fills an email HTML template with a message and, for invoices, with company, client, due-date,
 * amount and Pix data. It returns the HTML together with QR-code bytes. ToHtml replaces {MENSAGEM}
 * and then switches on the report entity kind, where only Fatura gets further processing. Fatura
 * asks GetPix for a Pix built from the first credit or Pix payment item. If that Pix has a QR
 * code, its copy-paste code fills {CODIGOPIX}; otherwise the element with id "pix" is removed.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Interface;
using HtmlAgilityPack;

namespace Helper.Extensions
{
    public static class TemplateEmailExtensions
    {
        public static (string, byte[]) ToHtml(this TemplateEmailDTO templateEmail, string message, EntidadeRelatorio? entidadeRelatorio, IEntity entity, EmpresaDTO empresa, params IList<EntityDTO> subEntities)
        {
            // A null template or entity kind yields an empty string and an empty array, never
            // null.
            if (templateEmail == null || entidadeRelatorio == null)
                return (string.Empty, []);

            var html = templateEmail.Html?.Replace("{MENSAGEM}", message ?? string.Empty) ?? string.Empty;

            if (entity == null)
                return (html, []);

            switch (entidadeRelatorio)
            {
                // With no ConfiguracaoPixDTO among subEntities, the cast gets null, GerarPix
                // returns null and the Pix block is removed.
                case EntidadeRelatorio.Fatura: return Fatura(entity as FaturaDTO, html, empresa, (ConfiguracaoPixDTO)subEntities.FirstOrDefault(x => x is ConfiguracaoPixDTO));
                default: return (html, []);
            }
        }

        private static (string, byte[]) Fatura(FaturaDTO fatura, string html, EmpresaDTO empresa, ConfiguracaoPixDTO configuracaoPix)
        {
            html = html.Replace("{EMPRESA}", empresa?.Fantasia ?? "");
            html = html.Replace("{TELEFONE}", empresa?.Telefones?.FirstOrDefault()?.ToStringSemObs() ?? "");
            html = html.Replace("{LOGO}", empresa?.ImagemBanner ?? "");
            html = html.Replace("{DOCIDENTIFICACAO}", empresa?.DocIdentificacao ?? "");
            html = html.Replace("{ENDERECO}", empresa?.Endereco?.GetEndereco3() ?? "");
            // Takes the first ItemTitulo across every payment item's title; with none, the
            // interpolation yields an empty string.
            html = html.Replace("{VENCIMENTO}", $"{fatura?.Servico?.Pagamento?.Itens?.SelectMany(x => x.Titulo?.ItemTitulos ?? []).FirstOrDefault()?.DataVencimento:dd/MM/yyyy}");
            html = html.Replace("{CLIENTE}", fatura?.Servico?.Cliente?.Nome ?? "");
            html = html.Replace("{DOCIDENTIFICACAOCLIENTE}", fatura?.Servico?.Cliente?.DocIdentificacao ?? "");
            html = html.Replace("{VALOR}", $"{fatura?.Valor:C}");

            PixDTO pix = GetPix(fatura?.Servico?.Pagamento, configuracaoPix, empresa);

            // Only static Pix configurations produce a QR code, so other types fall to the removal
            // branch.
            if (pix != null && pix.QrCode != null)
            {
                html = html.Replace("{CODIGOPIX}", pix.PixCode);
            }
            else
            {
                var htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(html);
                var elemento = htmlDoc.GetElementbyId("pix");
                // Removes the element with its children; when no element has id "pix", nothing is
                // removed.
                elemento?.Remove();
                html = htmlDoc.DocumentNode.OuterHtml;
            }

            return (html, pix?.QrCode ?? []);
        }

        private static PixDTO GetPix(PagamentoDTO pagamento, ConfiguracaoPixDTO configuracaoPix, EmpresaDTO empresa)
        {
            if (pagamento == null || empresa == null)
                return null;

            // Item order decides which credit or Pix item is chosen, and only its Valor is
            // charged, not the invoice total.
            var item = pagamento.Itens?.FirstOrDefault(x =>
                                x.TipoPagamento?.ModalidadePagamento == ModalidadePagamento.Credito ||
                                x.TipoPagamento?.ModalidadePagamento == ModalidadePagamento.Pix);

            if (item == null)
                return null; 

            return PixHelper.GerarPix(item.Valor, configuracaoPix, empresa);
        }
    }
}
