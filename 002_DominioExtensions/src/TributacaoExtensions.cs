/*
 * Describes product tax settings as text and copies them onto a movement item's fiscal record. The
 * three GetDescricao methods format the ICMS, IPI and PIS/COFINS settings for output and inflow.
 * SetItemMovimentoFiscal picks the CFOP, CSTs and rates from the product's fiscal configuration.
 * The choice depends on the operation's direction, whether it is a return, whether it crosses
 * states and the tax regime. It then recomputes the item total.
 */
using Dominio.DTO;

using Dominio.Enumerations;

namespace Dominio.Extensions
{
    public static class TributacaoExtensions
    {
        public static string GetDescricaoICMS(this TributacaoICMSDTO tributacao)
        {
            // Enum values are cast to int and padded to two digits with D2, so 0 prints as "00"
            // while three-digit values print in full.
            return $"Sai: CST {(int)tributacao.CstSaida:D2} CSOSN {(int)tributacao.CsosnSaida:D2} ICMS {tributacao.ICMSSaida} | Ent: CST {(int)tributacao.CstEntrada:D2} CSOSN {(int)tributacao.CsosnEntrada:D2} ICMS {tributacao.ICMSEntrada}";
        }

        public static string GetDescricaoIPI(this TributacaoIPIDTO tributacao)
        {
            // Unlike the other descriptions, both sides here print the same Percentual.
            return $"Sai: CST {(int)tributacao.CstSaida:D2} {tributacao.Percentual} | Ent: CST {(int)tributacao.CstEntrada:D2} {tributacao.Percentual}";
        }

        public static string GetDescricaoPISCOFINS(this TributacaoPISCOFINSDTO tributacao)
        {
            return $"Sai: CST {(int)tributacao.CstPISSaida:D2}/{(int)tributacao.CstCOFINSSaida:D2} {tributacao.PISSaida}/{tributacao.COFINSSaida} | Ent: {(int)tributacao.CstPISEntrada:D2}/{(int)tributacao.CstCOFINSEntrada:D2} {tributacao.PISEntrada}/{tributacao.COFINSEntrada}";
        }


        /// <summary>
        /// Returns without changes if the configuration, the nature or the item's product is
        /// missing. A null regime counts as not SimplesNacional, so CST codes are used.
        /// </summary>
        public static void SetItemMovimentoFiscal(this ItemMovimentoDTO itemMovimento, ConfiguracaoFiscalProdutoDTO? configuracaoFiscal, NaturezaOperacaoDTO? natureza, CodigoRegimeTributario? regimeTributario, bool operacaoInterestadual)
        {

            if (configuracaoFiscal == null || natureza == null || itemMovimento.Produto == null)
                return;

            // An existing fiscal record is reused and overwritten field by field; a new one is
            // created only when none exists. CEST, NCM and FCP are set whatever the direction.
            itemMovimento.ItemMovimentoFiscal ??= new ItemMovimentoFiscalDTO();
            itemMovimento.ItemMovimentoFiscal.Cest = itemMovimento.Produto.Cest;
            itemMovimento.ItemMovimentoFiscal.Ncm = itemMovimento.Produto.Ncm;
            itemMovimento.ItemMovimentoFiscal.Icms.FCP = configuracaoFiscal.TributacaoICMS.FCP;

            if (natureza.NaturezaMovimento == NaturezaMovimento.Saida)
            {
                // An outgoing return uses the purchase-return CFOPs and ordinary output uses the
                // sale ones; an interstate operation takes the interstate variant in each case.
                if (natureza.Devolucao)
                {
                    if (operacaoInterestadual)
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopDevolucaoCompraInterestadual;
                    else
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopDevolucaoCompra;
                }
                else
                {
                    if (operacaoInterestadual)
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopSaidaInterestadual;
                    else
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopSaida;
                }

                // Under SimplesNacional the CSOSN setting goes into the same Icms.Cst field that
                // otherwise holds the CST.
                if (regimeTributario == CodigoRegimeTributario.SimplesNacional)
                    itemMovimento.ItemMovimentoFiscal.Icms.Cst = configuracaoFiscal.TributacaoICMS.CsosnSaida;
                else
                    itemMovimento.ItemMovimentoFiscal.Icms.Cst = configuracaoFiscal.TributacaoICMS.CstSaida;

                itemMovimento.ItemMovimentoFiscal.Icms.Percentual = configuracaoFiscal.TributacaoICMS.ICMSSaida;
                itemMovimento.ItemMovimentoFiscal.Pis.Cst = configuracaoFiscal.TributacaoPISCOFINS.CstPISSaida;
                itemMovimento.ItemMovimentoFiscal.Pis.Percentual = configuracaoFiscal.TributacaoPISCOFINS.PISSaida;
                itemMovimento.ItemMovimentoFiscal.Cofins.Percentual = configuracaoFiscal.TributacaoPISCOFINS.COFINSSaida;
                itemMovimento.ItemMovimentoFiscal.Ipi.Cst = configuracaoFiscal.TributacaoIPI.CstSaida;
                itemMovimento.ItemMovimentoFiscal.Cofins.Cst = configuracaoFiscal.TributacaoPISCOFINS.CstCOFINSSaida;
            }

            // Inflow sets the IPI CST from the inflow setting, replacing any IPI CST an existing
            // fiscal record already had.
            if (natureza.NaturezaMovimento == NaturezaMovimento.Entrada)
            {
                // An incoming return uses the sale-return CFOPs and ordinary inflow uses the entry
                // ones.
                if (natureza.Devolucao)
                {
                    if (operacaoInterestadual)
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopDevolucaoVendaInterestadual;
                    else
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopDevolucaoVenda;
                }
                else
                {
                    if (operacaoInterestadual)
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopEntradaInterestadual;
                    else
                        itemMovimento.ItemMovimentoFiscal.Cfop = configuracaoFiscal.CfopEntrada;
                }

                if (regimeTributario == CodigoRegimeTributario.SimplesNacional)
                    itemMovimento.ItemMovimentoFiscal.Icms.Cst = configuracaoFiscal.TributacaoICMS.CsosnEntrada;
                else
                    itemMovimento.ItemMovimentoFiscal.Icms.Cst = configuracaoFiscal.TributacaoICMS.CstEntrada;

                itemMovimento.ItemMovimentoFiscal.Icms.Percentual = configuracaoFiscal.TributacaoICMS.ICMSEntrada;
                itemMovimento.ItemMovimentoFiscal.Pis.Cst = configuracaoFiscal.TributacaoPISCOFINS.CstPISEntrada;
                itemMovimento.ItemMovimentoFiscal.Pis.Percentual = configuracaoFiscal.TributacaoPISCOFINS.PISEntrada;
                itemMovimento.ItemMovimentoFiscal.Cofins.Percentual = configuracaoFiscal.TributacaoPISCOFINS.COFINSEntrada;
                itemMovimento.ItemMovimentoFiscal.Cofins.Cst = configuracaoFiscal.TributacaoPISCOFINS.CstCOFINSEntrada;
                itemMovimento.ItemMovimentoFiscal.Ipi.Cst = configuracaoFiscal.TributacaoIPI.CstEntrada;
            }

            // The IPI framing comes from the product and the IPI rate from the configuration,
            // whatever the direction. For a nature that is neither output nor inflow, these and
            // CEST, NCM and FCP are the only fields changed.
            if (itemMovimento.ItemMovimentoFiscal.Ipi != null)
            {
                itemMovimento.ItemMovimentoFiscal.Ipi.EnquadramentoIPI = itemMovimento.Produto.EnquadramentoIPI;
                itemMovimento.ItemMovimentoFiscal.Ipi.Percentual = configuracaoFiscal.TributacaoIPI.Percentual;
            }

            // Recomputes the total with the movement item's own CalcularTotalItem once every
            // fiscal field has been set.
            itemMovimento.CalcularTotalItem();
        }
    }
}
