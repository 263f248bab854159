/*
 * Builds trees of RelatorioEntidade nodes that place a domain entity next to the records reachable
 * from it, such as NF-e, NFS-e, installments and boletos. Each node carries the entity, the kind
 * it is shown as, a title and optional children. The IEntity dispatcher sends an entity and a kind
 * to one builder, and the builders call one another down the chain fatura → serviço →
 * movimento/NFS-e → installment → boleto. The nullable-enum overload lists which kinds a kind
 * leads to. GetRelatoriosNatureza then narrows a report list by the nature id of a node's entity.
 */
using Dominio.Enumerations;
using Dominio.Interface;
using Single.ModelView;

namespace Single.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;

public static class RelatorioEntidadeExtensions
{
    #region Métodos Públicos

    /// <summary>
    /// Returns a new list of the kinds reachable from the given kind, and no entity is involved. A
    /// null kind, Boleto and any kind not listed give an empty list. Fatura and
    /// FaturaCartaoCorporativo list themselves.
    /// </summary>
    public static List<EntidadeRelatorio> GetEntidades(this EntidadeRelatorio? entidade)
    {
        if (!entidade.HasValue)
            return [];

        // Servico spreads the Movimento result after ApenasServico, so it yields ApenasServico,
        // NFe, ItemTitulo, LancamentoFinanceiro in that order.
        return entidade.Value switch
        {
            EntidadeRelatorio.Movimento =>
            [
                EntidadeRelatorio.NFe,
                EntidadeRelatorio.ItemTitulo,
                EntidadeRelatorio.LancamentoFinanceiro
            ],
            EntidadeRelatorio.NFe =>
            [
                EntidadeRelatorio.ItemTitulo,
                EntidadeRelatorio.LancamentoFinanceiro
            ],
            EntidadeRelatorio.Servico =>
            [
                EntidadeRelatorio.ApenasServico,
                ..GetEntidades(EntidadeRelatorio.Movimento)
            ],
            EntidadeRelatorio.ApenasServico =>
            [
                EntidadeRelatorio.ItemTitulo,
                EntidadeRelatorio.LancamentoFinanceiro
            ],
            EntidadeRelatorio.Fatura =>
            [
                EntidadeRelatorio.Fatura,
                EntidadeRelatorio.ApenasServico,
                EntidadeRelatorio.Boleto
            ],
            EntidadeRelatorio.ItemTitulo =>
            [
                EntidadeRelatorio.LancamentoFinanceiro,
                EntidadeRelatorio.Boleto
            ],
            EntidadeRelatorio.Boleto => [],
            EntidadeRelatorio.FaturaCartaoCorporativo =>
            [
                EntidadeRelatorio.FaturaCartaoCorporativo
            ],
            _ => []
        };
    }

    /// <summary>
    /// Each builder checks the entity's runtime type and returns an empty list on a mismatch, so a
    /// wrong pairing of entity and kind gives no nodes instead of an error. Builders that take no
    /// kind only look at the entity type. For ApenasMovimento, a ServicoDTO is passed to the
    /// serviço builder with ApenasMovimento, which is not ApenasServico, so it takes the orçamento
    /// or full-service path there.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidades(this IEntity entity, EntidadeRelatorio entidadeRelatorio)
    {
        return entidadeRelatorio switch
        {
            EntidadeRelatorio.Movimento => entity.GetEntidadesMovimento(entidadeRelatorio),
            EntidadeRelatorio.ApenasMovimento => entity switch
            {
                Dominio.DTO.ServicoDTO => entity.GetEntidadesServico(entidadeRelatorio),
                _ => entity.GetEntidadesMovimento(entidadeRelatorio)
            },
            EntidadeRelatorio.NFe => entity.GetEntidadesMovimento(entidadeRelatorio),
            EntidadeRelatorio.Servico => entity.GetEntidadesServico(entidadeRelatorio),
            EntidadeRelatorio.ApenasServico => entity.GetEntidadesServico(entidadeRelatorio),
            EntidadeRelatorio.ItemTitulo => entity.GetEntidadesItemTitulo(),
            EntidadeRelatorio.Boleto => entity.GetEntidadesBoleto(),
            EntidadeRelatorio.Fatura => entity.GetEntidadesFatura(),
            EntidadeRelatorio.ControleDocumentacao => [],
            EntidadeRelatorio.Caixa => [],
            EntidadeRelatorio.LivroRegistroEntradaSaida => [],
            EntidadeRelatorio.NotaPrestacaoServico => [],
            EntidadeRelatorio.DestinatariosEmails => [],
            EntidadeRelatorio.NFSeLIst => [],
            EntidadeRelatorio.NFSeInterno => [],
            EntidadeRelatorio.MovimentoFiscal => [],
            EntidadeRelatorio.LancamentoFinanceiro => entity.GetEntidadesLancamentoFinanceiro(),
            EntidadeRelatorio.NFSeModelo01 => [],
            EntidadeRelatorio.Reajuste => [],
            EntidadeRelatorio.FaturaCartaoCorporativo => entity.GetEntidadeFaturaCartaoCorporativo(),
            EntidadeRelatorio.Folha => [],
            EntidadeRelatorio.PedidoCompra => [],
            _ => []
        };
    }

    /// <summary>
    /// Three outcomes, checked in order. ApenasServico gives one NFS-e node holding the
    /// installments. An orçamento nature gives a childless node. Otherwise one Serviço node holds
    /// the authorized NFS-e, then the authorized NF-e, then the installments.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesServico(this IEntity entity,
        EntidadeRelatorio entidadeRelatorio)
    {
        if (entity is not Dominio.DTO.ServicoDTO servico)
            return [];

        if (entidadeRelatorio == EntidadeRelatorio.ApenasServico)
        {
            return
            [
                new RelatorioEntidade
                {
                    // The NFS-e is used here without checking authorization. When it is null the
                    // Name ends after "NFSe - ". Installments from all payment items are
                    // flattened, and a null Titulo adds none. A null Pagamento or Itens skips the
                    // whole rest of the chain, and ?? [] then gives an empty child list.
                    Entidade = servico.Nfse,
                    EntidadeRelatorio = EntidadeRelatorio.ApenasServico,
                    Title = "NFS-e",
                    Name = $"NFSe - {servico.Nfse?.Numero}",
                    RelatoriosEntidade =
                        servico.Pagamento?.Itens?.SelectMany(x => x.Titulo?.ItemTitulos ?? []).OrderBy(x => x.Parcela)
                            .ToList()
                            .GetEntidadesItemTitulo() ?? []
                }
            ];
        }

        // A missing NaturezaServico counts as not an orçamento. The orçamento node is tagged
        // ApenasMovimento and has no children.
        if (servico.NaturezaServico?.Orcamento ?? false)
        {
            return
            [
                new RelatorioEntidade
                {
                    Entidade = servico,
                    EntidadeRelatorio = EntidadeRelatorio.ApenasMovimento,
                    Title = "Orçamento",
                    Name = $"Oramento - {servico.Codigo}",
                }
            ];
        }

        List<RelatorioEntidade> relatoriosEntidade = [];
        
        if (servico.Movimento is not null)
        {
            // Only an authorized NF-e adds nodes. Otherwise a serviço with a movimento shows no
            // NF-e entry.
            if (servico.Movimento.MovimentoFiscal?.Nfe?.Autorizada == true)
            {
                // Passing false leaves the movimento's own payment installments out of its NF-e
                // node. Only the serviço's installments are appended below.
                relatoriosEntidade.AddRange(servico.Movimento.GetEntidadesMovimento(EntidadeRelatorio.NFe, false));
            }
        }

        if (servico.Nfse?.Autorizada == true)
        {
            // Inserting at index 0 places the NFS-e before any NF-e node already added.
            relatoriosEntidade.Insert(0, new RelatorioEntidade
            {
                Entidade = servico.Nfse,
                EntidadeRelatorio = EntidadeRelatorio.ApenasServico,
                Title = "NFS-e",
                Name = $"NFSe - {servico.Nfse?.Numero}"
            });
        }

        // The installments come last, ordered by Parcela, with one node each.
        relatoriosEntidade.AddRange(servico.Pagamento?.Itens?.SelectMany(x => x.Titulo?.ItemTitulos ?? [])
            .OrderBy(x => x.Parcela).ToList().GetEntidadesItemTitulo() ?? []);

        return
        [
            new RelatorioEntidade
            {
                Entidade = servico,
                EntidadeRelatorio = EntidadeRelatorio.Servico,
                RelatoriosEntidade = relatoriosEntidade,
                Title = "Serviço",
                Name = $"Servico - {servico.Codigo}"
            }
        ];
    }

    /// <summary>
    /// The children are built by the dispatcher with the Servico kind. A Servico that is not a
    /// ServicoDTO, null included, gives no children. The Name shows the invoice date as month/year.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesFatura(this IEntity entity)
    {
        if (entity is not Dominio.DTO.FaturaDTO fatura)
            return [];

        return
        [
            new RelatorioEntidade
            {
                Entidade = fatura,
                EntidadeRelatorio = EntidadeRelatorio.Fatura,
                RelatoriosEntidade = fatura.Servico.GetEntidades(EntidadeRelatorio.Servico),
                Title = "Fatura",
                Name = $"Fatura - {fatura.Data:MM/yyyy}"
            }
        ];
    }

    /// <summary>
    /// A ManifestacaoDestinatarioDTO asked for as NFe becomes a bare NF-e node with no Name and no
    /// children. Any other non-movimento gives an empty list.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesMovimento(this IEntity entity,
        EntidadeRelatorio entidadeRelatorio, bool addPagamento = true)
    {
        if (entity is not Dominio.DTO.MovimentoDTO movimento)
        {
            if (entity is Dominio.DTO.ManifestacaoDestinatarioDTO manifestacaoDestinatarioDTO &&
                entidadeRelatorio == EntidadeRelatorio.NFe)
            {
                return
                [
                    new RelatorioEntidade
                    {
                        Entidade = manifestacaoDestinatarioDTO,
                        EntidadeRelatorio = EntidadeRelatorio.NFe,
                        Title = "NF-e"
                    }
                ];
            }

            return [];
        }

        List<RelatorioEntidade> relatoriosEntidade = [];

        // The orçamento check runs before the installments are gathered, so an orçamento node
        // never gets children.
        if (movimento.NaturezaOperacao?.Orcamento == true)
        {
            return [
                new RelatorioEntidade
                {
                    Entidade = movimento,
                    EntidadeRelatorio = EntidadeRelatorio.ApenasMovimento,
                    Title = "Orçamento",
                    Name = $"Oramento - {movimento.Codigo}",
                }
            ];
        }

        // With addPagamento false the list stays empty here, and only an inserted NF-e node can
        // enter it.
        if (addPagamento)
        {
            relatoriosEntidade = movimento.Pagamento?.Itens?
                .SelectMany(x => x.Titulo?.ItemTitulos ?? [])
                .ToList()
                .GetEntidadesItemTitulo() ?? [];
        }

        // Only the Movimento kind adds the authorized NF-e as the first child. The NFe kind
        // instead wraps the movimento itself below.
        if ((movimento.MovimentoFiscal?.Nfe?.Autorizada ?? false) && entidadeRelatorio == EntidadeRelatorio.Movimento)
        {
            relatoriosEntidade.Insert(0, new RelatorioEntidade
            {
                Entidade = movimento.MovimentoFiscal.Nfe,
                EntidadeRelatorio = EntidadeRelatorio.NFe,
                Title = "NF-e",
                Name = $"NFe - {movimento.MovimentoFiscal.Nfe.ToStr}"
            });
        }

        // For NFe the node's Entidade is the movimento, not its Nfe, and it has no Name.
        // GetRelatoriosNatureza therefore sends such nodes to its default branch.
        if (entidadeRelatorio == EntidadeRelatorio.NFe)
        {
            return
            [
                new RelatorioEntidade
                {
                    Entidade = movimento,
                    EntidadeRelatorio = EntidadeRelatorio.NFe,
                    Title = "NF-e",
                    RelatoriosEntidade = relatoriosEntidade
                }
            ];
        }

        // Every other kind, ApenasMovimento included, is labelled Movimento.
        return
        [
            new RelatorioEntidade
            {
                Entidade = movimento,
                EntidadeRelatorio = EntidadeRelatorio.Movimento,
                RelatoriosEntidade = relatoriosEntidade,
                Title = "Movimento",
                Name = $"Movimento - {movimento.Codigo}",
            }
        ];
    }

    /// <summary>
    /// Sorts by Parcela and builds one node per installment. Elements that are not ItemTituloDTO
    /// cannot occur, since the input is typed, so each item yields exactly one node.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesItemTitulo(this IEnumerable<Dominio.DTO.ItemTituloDTO> itensTitulo)
    {
        var relatoriosEntidade = new List<RelatorioEntidade>();

        foreach (var item in itensTitulo.OrderBy(x => x.Parcela))
        {
            relatoriosEntidade.AddRange(item.GetEntidadesItemTitulo());
        }

        return relatoriosEntidade;
    }
    
    /// <summary>
    /// The title uses the current culture for the currency. For Parcela 2 and Valor 150 it reads
    /// "Parcela: 2", then the due date, then the value in the culture's currency format. The node's
    /// children are the installment's boletos.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesItemTitulo(this IEntity entity)
    {
        if (entity is not Dominio.DTO.ItemTituloDTO itemTitulo)
            return [];

        return
        [
            new RelatorioEntidade
            {
                Entidade = itemTitulo,
                EntidadeRelatorio = EntidadeRelatorio.ItemTitulo,
                Title =
                    $"Parcela: {itemTitulo.Parcela} {itemTitulo.DataVencimento:dd/MM/yyyy} - {itemTitulo.Valor:C}",
                RelatoriosEntidade = itemTitulo.Boletos.GetEntidadesBoleto(itemTitulo)
            }
        ];
    }

    /// <summary>
    /// A null list gives no nodes. FileName pads the installment number to two digits, so Parcela 3
    /// with description X gives "P 03 X". A null itemTitulo leaves the number empty.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesBoleto(this List<Dominio.DTO.BoletoDTO> list, Dominio.DTO.ItemTituloDTO itemTitulo)
    {
        var relatoriosEntidade = new List<RelatorioEntidade>();


        foreach (var boleto in list ?? [])
        {
            relatoriosEntidade.Add(new RelatorioEntidade
            {
                Entidade = boleto,
                EntidadeRelatorio = EntidadeRelatorio.Boleto,
                Title = "Boleto - " + boleto.ConfiguracaoBoleto?.Descricao,

                FileName = "P " + $"{itemTitulo?.Parcela:D2}" + " " + boleto.ConfiguracaoBoleto?.Descricao
            }
            );
        }

        return relatoriosEntidade;
    }

    /// <summary>
    /// A boleto reached alone has no installment number, so its FileName uses the "Boleto - "
    /// prefix with the description.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesBoleto(this IEntity entity)
    {
        if (entity is not Dominio.DTO.BoletoDTO boleto)
            return [];

        return
        [
            new RelatorioEntidade
            {
                Entidade = boleto,
                EntidadeRelatorio = EntidadeRelatorio.Boleto,
                Title = "Boleto",

                FileName = "Boleto - " + boleto.ConfiguracaoBoleto?.Descricao
            }
        ];
    }
    
    /// <summary>
    /// A leaf node titled with the lançamento's ToStr, and it has no children.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadesLancamentoFinanceiro(this IEntity entity)
    {
        if (entity is not Dominio.DTO.LancamentoFinanceiroDTO lancamentoFinanceiro)
            return [];

        return
        [
            new RelatorioEntidade
            {
                Entidade = lancamentoFinanceiro,
                EntidadeRelatorio = EntidadeRelatorio.LancamentoFinanceiro,
                Title = lancamentoFinanceiro.ToStr
            }
        ];
    }
    
    /// <summary>
    /// A leaf node for the corporate-card invoice, titled with its ToStr.
    /// </summary>
    public static List<RelatorioEntidade> GetEntidadeFaturaCartaoCorporativo(this IEntity entity)
    {
        if (entity is not Dominio.DTO.FaturaCartaoCorporativoDTO faturaCartaoCorporativo)
            return [];

        return
        [
            new RelatorioEntidade
            {
                Entidade = faturaCartaoCorporativo,
                EntidadeRelatorio = EntidadeRelatorio.FaturaCartaoCorporativo,
                Title = faturaCartaoCorporativo.ToStr
            }
        ];
    }
    
    /// <summary>
    /// Keeps a report if it has no nature list, an empty one, or any nature whose IdNatureza equals
    /// the entity's nature id. Kinds without a branch, such as NFe, Boleto or an orçamento tagged
    /// ApenasMovimento, get the list back unchanged.
    /// </summary>
    public static List<Dominio.DTO.RelatorioDTO> GetRelatoriosNatureza(this RelatorioEntidade relatorioEntidade, List<Dominio.DTO.RelatorioDTO> relatorios)
    {
        var entidade = relatorioEntidade.Entidade;
        var entidadeRelatorio = relatorioEntidade.EntidadeRelatorio;
        
        switch (entidadeRelatorio)
        {
            // The when guard covers the whole or-pattern. Any of these four kinds with a null
            // Entidade returns every report before the casts below run.
            case EntidadeRelatorio.Movimento or EntidadeRelatorio.Servico or EntidadeRelatorio.ItemTitulo or EntidadeRelatorio.LancamentoFinanceiro when entidade is null:
                return relatorios;
            case EntidadeRelatorio.Movimento:
                // The cast expects Entidade to be a MovimentoDTO whenever the kind is Movimento,
                // as the movimento builder sets it.
                return relatorios.Where(x => x.NaturezasRelatorio == null || x.NaturezasRelatorio.Count == 0 || x.NaturezasRelatorio.Any(c => c.IdNatureza == ((Dominio.DTO.MovimentoDTO)entidade).NaturezaOperacao?.Id)).ToList();
            case EntidadeRelatorio.Servico:
                // A Servico node holds a ServicoDTO, and it is matched on NaturezaServico.
                return relatorios.Where(x => x.NaturezasRelatorio == null || x.NaturezasRelatorio.Count == 0 || x.NaturezasRelatorio.Any(c => c.IdNatureza == ((Dominio.DTO.ServicoDTO)entidade).NaturezaServico?.Id)).ToList();
            case EntidadeRelatorio.ItemTitulo:
                // Installment nodes are matched on NaturezaTitulo.
                return relatorios.Where(x => x.NaturezasRelatorio == null || x.NaturezasRelatorio.Count == 0 || x.NaturezasRelatorio.Any(c => c.IdNatureza == ((Dominio.DTO.ItemTituloDTO)entidade).NaturezaTitulo?.Id)).ToList();
            case EntidadeRelatorio.LancamentoFinanceiro:
                // Lançamento nodes are matched on TipoLancamentoFinanceiro, not on a field named
                // natureza.
                return relatorios.Where(x => x.NaturezasRelatorio == null || x.NaturezasRelatorio.Count == 0 || x.NaturezasRelatorio.Any(c => c.IdNatureza == ((Dominio.DTO.LancamentoFinanceiroDTO)entidade).TipoLancamentoFinanceiro?.Id)).ToList();
            default:
                return relatorios;
        }
    }

    #endregion Métodos Públicos
}
