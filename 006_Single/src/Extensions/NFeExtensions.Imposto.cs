using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using NFe.Classes.Informacoes.Detalhe.Tributacao;
using NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual;
using NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual.Tipos;
using NFe.Classes.Informacoes.Detalhe.Tributacao.Federal;

namespace Single.Extensions;

public static partial class NFeExtensions
{
    /// <summary>
    /// The item's tax groups (ICMS, IPI, PIS, COFINS) from its fiscal data, which SetItemMovimentoFiscal
    /// fills from the product's tax settings and the company's regime: the ICMS code is a CSOSN (101 and
    /// up) under Simples Nacional and a CST otherwise, and it picks the ICMS group. A value left at 0 is
    /// worked out from its rate over the item total; a value already set is kept.
    /// </summary>
    public static imposto Imposto(this ItemMovimentoDTO item)
    {
        var fiscal = item.ItemMovimentoFiscal;

        return new imposto
        {
            vTotTrib = fiscal.ValorTributos,
            ICMS = new ICMS { TipoICMS = fiscal.Icms.TipoICMS(item.ValorTotal) },
            IPI = fiscal.Ipi == null ? null : new IPI
            {
                cEnq = string.IsNullOrWhiteSpace(fiscal.Ipi.EnquadramentoIPI) ? "999" : fiscal.Ipi.EnquadramentoIPI,
                TipoIPI = (int)fiscal.Ipi.Cst is 0 or 49 or 50 or 99
                    ? new IPITrib { CST = Cst(fiscal.Ipi.Cst), vBC = item.ValorTotal, pIPI = fiscal.Ipi.Percentual, vIPI = Valor(fiscal.Ipi.Valor, item.ValorTotal, fiscal.Ipi.Percentual) }
                    : new IPINT { CST = Cst(fiscal.Ipi.Cst) }
            },
            PIS = new PIS
            {
                TipoPIS = (int)fiscal.Pis.Cst is >= 4 and <= 9 ? new PISNT { CST = Cst(fiscal.Pis.Cst) }
                    : (int)fiscal.Pis.Cst is 1 or 2 ? new PISAliq { CST = Cst(fiscal.Pis.Cst), vBC = item.ValorTotal, pPIS = fiscal.Pis.Percentual, vPIS = Valor(fiscal.Pis.Valor, item.ValorTotal, fiscal.Pis.Percentual) }
                    : new PISOutr { CST = Cst(fiscal.Pis.Cst), vBC = item.ValorTotal, pPIS = fiscal.Pis.Percentual, vPIS = Valor(fiscal.Pis.Valor, item.ValorTotal, fiscal.Pis.Percentual) }
            },
            COFINS = new COFINS
            {
                TipoCOFINS = (int)fiscal.Cofins.Cst is >= 4 and <= 9 ? new COFINSNT { CST = Cst(fiscal.Cofins.Cst) }
                    : (int)fiscal.Cofins.Cst is 1 or 2 ? new COFINSAliq { CST = Cst(fiscal.Cofins.Cst), vBC = item.ValorTotal, pCOFINS = fiscal.Cofins.Percentual, vCOFINS = Valor(fiscal.Cofins.Valor, item.ValorTotal, fiscal.Cofins.Percentual) }
                    : new COFINSOutr { CST = Cst(fiscal.Cofins.Cst), vBC = item.ValorTotal, pCOFINS = fiscal.Cofins.Percentual, vCOFINS = Valor(fiscal.Cofins.Valor, item.ValorTotal, fiscal.Cofins.Percentual) }
            }
        };
    }

    /// <summary>vIPI of a taxed IPI group; 0 for a group without IPI.</summary>
    public static decimal GetIpiValue(this IPIBasico tipoIPI) => (tipoIPI as IPITrib)?.vIPI ?? 0;

    /// <summary>pIPI of a taxed IPI group; 0 for a group without IPI.</summary>
    public static decimal GetIpiPercent(this IPIBasico tipoIPI) => (tipoIPI as IPITrib)?.pIPI ?? 0;

    /// <summary>
    /// The ICMS group of the code: each CST and CSOSN goes to the group that MovimentoExtensions reads
    /// back. The base is the item total less the reduction, unless a base is set.
    /// </summary>
    private static ICMSBasico TipoICMS(this IcmsDTO icms, decimal valorItem)
    {
        var vBC = icms.BaseCalculoIcms(valorItem);
        var vICMS = Valor(icms.Valor, vBC, icms.Percentual);
        var modBC = (DeterminacaoBaseIcms?)icms.ModalidadeBase ?? DeterminacaoBaseIcms.DbiValorOperacao;
        var modBCST = (DeterminacaoBaseIcmsSt?)icms.ModalidadeBaseSubstituido ?? DeterminacaoBaseIcmsSt.DbisMargemValorAgregado;
        var cst = (Csticms)(int)icms.Cst;
        var csosn = (Csosnicms)(int)icms.Cst;
        var vCredICMSSN = Valor(icms.CreditoSimplesNacional, valorItem, icms.PercentualCreditoSimplesNacional);

        return icms.Cst switch
        {
            CstICMS.TribIntegralmente_00 => new ICMS00 { CST = cst, modBC = modBC, vBC = vBC, pICMS = icms.Percentual, vICMS = vICMS },
            CstICMS.ST_10 => new ICMS10 { CST = cst, modBC = modBC, vBC = vBC, pICMS = icms.Percentual, vICMS = vICMS, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido },
            CstICMS.ST_20 => new ICMS20 { CST = cst, modBC = modBC, pRedBC = icms.PercentualReducao, vBC = vBC, pICMS = icms.Percentual, vICMS = vICMS },
            CstICMS.ST_30 => new ICMS30 { CST = cst, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido },
            CstICMS.ST_40 or CstICMS.ST_41 or CstICMS.ST_50 => new ICMS40 { CST = cst },
            CstICMS.ST_51 => new ICMS51 { CST = cst, modBC = modBC, pRedBC = icms.PercentualReducao, vBC = vBC, pICMS = icms.Percentual, vICMSOp = vICMS, pDif = icms.PercentualDiferimento, vICMSDif = icms.ValorDeferimento, vICMS = vICMS - icms.ValorDeferimento },
            CstICMS.ST_60 => new ICMS60 { CST = cst, vBCSTRet = icms.BaseSubstituidoRetido, pST = icms.PercentualSubstituido, vICMSSTRet = icms.SubstituidoRetido },
            CstICMS.ST_70 => new ICMS70 { CST = cst, modBC = modBC, pRedBC = icms.PercentualReducao, vBC = vBC, pICMS = icms.Percentual, vICMS = vICMS, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, vBCFCPST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido },
            CstICMS.EmbutidoSimples_101 => new ICMSSN101 { CSOSN = csosn, pCredSN = icms.PercentualCreditoSimplesNacional, vCredICMSSN = vCredICMSSN },
            CstICMS.EmbutidoSimples_102 or CstICMS.EmbutidoSimples_103 or CstICMS.EmbutidoSimples_300 or CstICMS.EmbutidoSimples_400 => new ICMSSN102 { CSOSN = csosn },
            CstICMS.EmbutidoSimples_201 => new ICMSSN201 { CSOSN = csosn, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido, pCredSN = icms.PercentualCreditoSimplesNacional, vCredICMSSN = vCredICMSSN },
            CstICMS.EmbutidoSimples_202 or CstICMS.EmbutidoSimples_203 => new ICMSSN202 { CSOSN = csosn, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido },
            CstICMS.EmbutidoSimples_500 => new ICMSSN500 { CSOSN = csosn, vBCSTRet = icms.BaseSubstituidoRetido, pST = icms.PercentualSubstituido, vICMSSTRet = icms.SubstituidoRetido, vICMSSubstituto = icms.ValorSubstituido },
            CstICMS.EmbutidoSimples_900 => new ICMSSN900 { CSOSN = csosn, modBC = modBC, vBC = vBC, pRedBC = icms.PercentualReducao, pICMS = icms.Percentual, vICMS = vICMS, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido, pCredSN = icms.PercentualCreditoSimplesNacional, vCredICMSSN = vCredICMSSN },
            // 90 and the fuel codes (02, 15, 53, 61), which have no group of their own here.
            _ => new ICMS90 { CST = cst, modBC = modBC, vBC = vBC, pRedBC = icms.PercentualReducao, pICMS = icms.Percentual, vICMS = vICMS, modBCST = modBCST, pMVAST = icms.PercentualMVA, pRedBCST = icms.PercentualReducaoSubstituido, vBCST = icms.BaseCalculoSubstituido, vBCFCPST = icms.BaseCalculoSubstituido, pICMSST = icms.PercentualSubstituido, vICMSST = icms.ValorSubstituido }
        };
    }

    /// <summary>The value set, or else the rate over the base (the rule the movement's totals sum by).</summary>
    private static decimal Valor(decimal informado, decimal baseCalculo, decimal percentual) => Dominio.Extensions.MovimentoExtensions.ValorImposto(informado, baseCalculo, percentual);

    /// <summary>A CST as the layout writes it, two digits.</summary>
    private static string Cst(Enum cst) => Convert.ToInt32(cst).ToString("00");
}
