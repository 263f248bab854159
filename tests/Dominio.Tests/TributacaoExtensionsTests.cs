/*
 * Checks the tax-setting extensions. These cover the one-line descriptions of ICMS, IPI and
 * PIS/COFINS settings and SetItemMovimentoFiscal, which fills a movement item's fiscal data from a
 * product's settings. That fill depends on the operation's direction, return flag, tax regime and
 * whether it is interstate. Configuracao supplies distinct codes for local, interstate and return
 * operations and for outflow and inflow, so each assertion shows which one was picked.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;

namespace Dominio.Tests
{
    public class TributacaoExtensionsTests
    {
        private static ConfiguracaoFiscalProdutoDTO Configuracao() => new()
        {
            CfopSaida = new() { CodigoCfop = "5102" },
            CfopSaidaInterestadual = new() { CodigoCfop = "6102" },
            CfopDevolucaoVenda = new() { CodigoCfop = "1202" },
            TributacaoICMS = new() { CstSaida = CstICMS.TribIntegralmente_00, CsosnSaida = CstICMS.EmbutidoSimples_102, CstEntrada = CstICMS.ST_90, ICMSSaida = 18m, ICMSEntrada = 12m, FCP = 2m },
            TributacaoPISCOFINS = new() { CstPISSaida = CstPIS.OutrasOperacoes_49, CstCOFINSSaida = CstCOFINS.OutrasOperacoes_49, CstPISEntrada = CstPIS.Outros_99, CstCOFINSEntrada = CstCOFINS.Outros_99, PISSaida = 1m, COFINSSaida = 3m },
            TributacaoIPI = new() { CstSaida = CstIPI.Outros_99, CstEntrada = CstIPI.OutrasEntradas_49, Percentual = 5m }
        };

        private static ItemMovimentoDTO Item() => new()
        {
            Quantidade = 2m,
            ValorUnitario = 10m,
            Produto = new ProdutoDTO { Ncm = new NcmDTO { CodigoNcm = "22030000" }, Cest = new CestDTO { CodigoCest = "0302100" }, EnquadramentoIPI = "999" }
        };

        [Fact]
        public void DescriptionsPadCodesToTwoDigits()
        {
            ConfiguracaoFiscalProdutoDTO configuracao = Configuracao();

            // An inflow CSOSN that was never set prints as 00. The single IPI rate shows on both
            // sides, and PIS/COFINS inflow rates that were never set print as 0.
            Assert.Equal("Sai: CST 00 CSOSN 102 ICMS 18 | Ent: CST 90 CSOSN 00 ICMS 12", configuracao.TributacaoICMS.GetDescricaoICMS());
            Assert.Equal("Sai: CST 99 5 | Ent: CST 49 5", configuracao.TributacaoIPI.GetDescricaoIPI());
            Assert.Equal("Sai: CST 49/49 1/3 | Ent: 99/99 0/0", configuracao.TributacaoPISCOFINS.GetDescricaoPISCOFINS());
        }

        [Fact]
        public void OutflowTakesInterstateCfopAndCsosnForSimplesNacional()
        {
            ItemMovimentoDTO item = Item();
            var natureza = new NaturezaOperacaoDTO { NaturezaMovimento = NaturezaMovimento.Saida };

            // Simples Nacional makes the item take the CSOSN 102 as its ICMS code, and the true
            // flag picks the interstate CFOP 6102 over 5102.
            item.SetItemMovimentoFiscal(Configuracao(), natureza, CodigoRegimeTributario.SimplesNacional, true);

            ItemMovimentoFiscalDTO fiscal = item.ItemMovimentoFiscal;
            Assert.Equal("6102", fiscal.Cfop.CodigoCfop);
            Assert.Equal(CstICMS.EmbutidoSimples_102, fiscal.Icms.Cst);
            Assert.Equal(18m, fiscal.Icms.Percentual);
            Assert.Equal(2m, fiscal.Icms.FCP);
            Assert.Equal((CstPIS.OutrasOperacoes_49, 1m, CstCOFINS.OutrasOperacoes_49, 3m), (fiscal.Pis.Cst, fiscal.Pis.Percentual, fiscal.Cofins.Cst, fiscal.Cofins.Percentual));
            // The IPI framing code comes from the product, not from the settings.
            Assert.Equal((CstIPI.Outros_99, 5m, "999"), (fiscal.Ipi.Cst, fiscal.Ipi.Percentual, fiscal.Ipi.EnquadramentoIPI));
            Assert.Equal("22030000", fiscal.Ncm.CodigoNcm);
            // The item total is recomputed: 2 × 10 = 20.
            Assert.Equal(20m, item.ValorTotal);
        }

        [Fact]
        public void InflowReturnUsesLocalReturnCfopAndTheInflowIpiCst()
        {
            ItemMovimentoDTO item = Item();
            // An IPI code already on the item is overwritten by the settings' inflow code.
            item.ItemMovimentoFiscal = new ItemMovimentoFiscalDTO { Ipi = new IpiDTO { Cst = CstIPI.Outros_99 } };
            var natureza = new NaturezaOperacaoDTO { NaturezaMovimento = NaturezaMovimento.Entrada, Devolucao = true };

            // With no regime the CST is used rather than the CSOSN, and an inflow return takes the
            // return CFOP 1202.
            item.SetItemMovimentoFiscal(Configuracao(), natureza, null, false);

            Assert.Equal("1202", item.ItemMovimentoFiscal.Cfop.CodigoCfop);
            Assert.Equal(CstICMS.ST_90, item.ItemMovimentoFiscal.Icms.Cst);
            Assert.Equal(CstIPI.OutrasEntradas_49, item.ItemMovimentoFiscal.Ipi.Cst);
        }

        [Fact]
        public void NothingIsFilledWithoutTaxSettings()
        {
            ItemMovimentoDTO item = Item();

            item.SetItemMovimentoFiscal(null, new NaturezaOperacaoDTO(), null, false);

            // Null settings leave the item's fiscal data untouched, so it stays null.
            Assert.Null(item.ItemMovimentoFiscal);
        }
    }
}
