/*
 * Turns a movement DTO and the NF-e configuration into an NF-e object from the NFe library, and
 * reads the issue month back out of an access key. ToNfe is the only public builder; it calls
 * private section builders in a fixed order, and each one fills one part of the shared infNFe.
 * Identificacao must run before Item and DocumentoFiscalReferenciado, because they read or extend
 * ide. Total must run after all items have been added, because it sums their product values. Some
 * steps also write back into the input DTO, such as the destination indicator and the payment
 * indicator.
 */
using System.Reflection;
using DFe.Classes.Flags;
using DFe.Utils;
using Dominio.DTO;
using Dominio.Extensions;
using NFe.Classes.Informacoes;
using NFe.Classes.Informacoes.Cobranca;
using NFe.Classes.Informacoes.Destinatario;
using NFe.Classes.Informacoes.Detalhe;
using NFe.Classes.Informacoes.Detalhe.Tributacao;
using NFe.Classes.Informacoes.Detalhe.Tributacao.Estadual;
using NFe.Classes.Informacoes.Identificacao;
using NFe.Classes.Informacoes.Observacoes;
using NFe.Classes.Informacoes.Pagamento;
using NFe.Classes.Informacoes.Total;
using NFe.Classes.Informacoes.Transporte;
using DFe.Classes.Entidades;
using DestinoOperacao = NFe.Classes.Informacoes.Identificacao.Tipos.DestinoOperacao;
using ModeloDocumentoFiscal = Dominio.Enumerations.ModeloDocumentoFiscal;
using IdentificadorLocalDestinoOperacao = Dominio.Enumerations.IdentificadorLocalDestinoOperacao;
using NaturezaPessoa = Dominio.Enumerations.NaturezaPessoa;
using IdentificacaoAmbiente = Dominio.Enumerations.IdentificacaoAmbiente;
using IndicadorIe = Dominio.Enumerations.IndicadorIe;
using CondicaoPagamento = Dominio.Enumerations.CondicaoPagamento;
using ModalidadePagamento = Dominio.Enumerations.ModalidadePagamento;
using NaturezaCartao = Dominio.Enumerations.NaturezaCartao;
using ConsumidorFinal = NFe.Classes.Informacoes.Identificacao.Tipos.ConsumidorFinal;
using PresencaComprador = NFe.Classes.Informacoes.Identificacao.Tipos.PresencaComprador;
using TipoImpressao = NFe.Classes.Informacoes.Identificacao.Tipos.TipoImpressao;
using indIEDest = NFe.Classes.Informacoes.Destinatario.indIEDest;
using AdministradoraDTO = Dominio.DTO.AdministradoraDTO;
using refMod = NFe.Classes.Informacoes.Identificacao.Tipos.refMod;
using IndicadorPagamentoDetalhePagamento = NFe.Classes.Informacoes.Identificacao.Tipos.IndicadorPagamentoDetalhePagamento;
using FormaPagamento = NFe.Classes.Informacoes.Pagamento.FormaPagamento;
using BandeiraCartao = NFe.Classes.Informacoes.Pagamento.BandeiraCartao;
using ModalidadeFrete = NFe.Classes.Informacoes.Transporte.ModalidadeFrete;
using Single.Helper;

namespace Single.Extensions;

public static partial class NFeExtensions
{
    /// <summary>
    /// Reads characters at indexes 2–3 as a two-digit year and 4–5 as a month, and returns day 1 of
    /// that month. A two-digit year is placed in a century by the invariant culture's calendar. A
    /// blank key returns null.
    /// </summary>
    public static DateTime? GetDataEmissaoNfeFromChave(this string chave)
    {
        DateTime? date = null;

        // A key that is too short or has non-numeric or out-of-range digits makes Substring or
        // ParseExact throw; the empty catch turns every such failure into a null result.
        try
        {

            if (!string.IsNullOrWhiteSpace(chave))
            {
                var ano = chave.Substring(2, 2);
                var mes = chave.Substring(4, 2);

                date = DateTime.ParseExact("01/" + mes + "/" + ano, "dd/MM/yy", System.Globalization.CultureInfo.InvariantCulture);
            }

        }
        catch (Exception)
        {
        }

        return date;
    }


    /// <summary>
    /// Returns null when the movement has no fiscal part or no NF-e data, so the caller must handle
    /// a missing note.
    /// </summary>
    public static NFe.Classes.NFe? ToNfe(this MovimentoDTO movimento, ConfiguracaoNfeDTO configuracaoNfe)
    {
        if (movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
        {
            return null;
        }

        // The schema version text comes from the description attribute of the configured version
        // enum.
        var nfe = new NFe.Classes.NFe
        {
            infNFe = new NFe.Classes.Informacoes.infNFe
            {
                versao = configuracaoNfe.VersaoNfe.GetDescriptionFromEnum()
            }
        };

        // NFC-e is always flagged as an operation inside the state, whatever the addresses say.
        // This value is stored on the DTO because Identificacao reads it into ide.idDest.
        if (movimento.NaturezaOperacao?.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
        {
            movimento.MovimentoFiscal.Nfe.IdentificadorLocalDestinoOperacao = IdentificadorLocalDestinoOperacao.DentroDoEstado;
        }
        else
        {
            // For other models the emitter's UF is compared with the recipient's UF. If both are
            // null, null == null is true and the operation counts as inside the state.
            movimento.MovimentoFiscal.Nfe.IdentificadorLocalDestinoOperacao = (movimento.Emitente?.Endereco?.UF == movimento.Destinatario?.Endereco?.UF || movimento.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                ? IdentificadorLocalDestinoOperacao.DentroDoEstado
                : IdentificadorLocalDestinoOperacao.ForaDoEstado;
        }

        // Identificacao runs first because Item reads ide.mod and ide.tpAmb, and
        // DocumentoFiscalReferenciado adds to ide.NFref.
        Identificacao(movimento, nfe);

        Emitente(movimento, nfe);

        Destinatario(movimento, nfe, configuracaoNfe);

        Pagamento(movimento, nfe);

        Transporte(movimento, nfe);

        InformacoesComplementares(movimento, nfe);

        DocumentoFiscalReferenciado(movimento, nfe);

        // Items are numbered from 1 in list order. A null item list adds no det entries.
        var nItem = 0;
        foreach (var itemMovimento in movimento.Itens ?? new())
        {
            nItem++;
            Item(itemMovimento, nfe, nItem);
        }

        AutorizadosXML(nfe, configuracaoNfe.Autorizados);

        // Total sums det[].prod.vProd, so it has to run after every Item call.
        Total(movimento, nfe);

        // Brings the per-item discounts into line with the document discount. For example, with
        // ICMSTot.vDesc 10 and item discounts totalling 7, the difference of 3 is added to the
        // last item's vDesc. A negative difference lowers it instead.
        var ttProdDescontoTags = nfe.infNFe.det.Sum(x => x.prod.vDesc).GetValueOrDefault();

        if (nfe.infNFe.total.ICMSTot.vDesc != ttProdDescontoTags)
        {
            var descontoPagamento = nfe.infNFe.total.ICMSTot.vDesc - ttProdDescontoTags;
            nfe.infNFe.det.Last().prod.vDesc += descontoPagamento;
        }

        return nfe;
    }

    /// <summary>
    /// Fills ide. Any required DTO part that is null (NaturezaOperacao, MovimentoFiscal.Nfe,
    /// Emitente.Endereco) throws a NullReferenceException. A non-numeric movement number makes
    /// long.Parse throw.
    /// </summary>
    private static void Identificacao(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {
        var infNFe = nfe.infNFe;

        var ide = new ide
        {
            cNF = movimento.MovimentoFiscal.Nfe.Numero.ToString(),
            natOp = movimento.NaturezaOperacao.Descricao,
            mod = (ModeloDocumento)movimento.MovimentoFiscal.ModeloDocumentoFiscal,
            serie = movimento.MovimentoFiscal.Serie,
            nNF = long.Parse(movimento.Numero),
            dhEmi = movimento.DataEmissao > DateTime.Now
                ? DateTime.Now
                : (DateTimeOffset)(movimento.DataEmissao ?? DateTime.Now),
            dhSaiEnt =
                movimento.DataMovimento > DateTime.Now
                    ? DateTime.Now
                    : (DateTimeOffset?)(movimento.DataMovimento ?? DateTime.Now),
            finNFe = (NFe.Classes.Informacoes.Identificacao.Tipos.FinalidadeNFe)movimento.MovimentoFiscal.Nfe.FinalidadeEmissaoNfe,
            tpAmb = (TipoAmbiente)movimento.MovimentoFiscal.Nfe.IdentificacaoAmbiente,
            tpNF = (NFe.Classes.Informacoes.Identificacao.Tipos.TipoNFe)movimento.NaturezaMovimento,
            procEmi = (NFe.Classes.Informacoes.Identificacao.Tipos.ProcessoEmissao)movimento.MovimentoFiscal.Nfe.ProcessoEmissaoNfe,
            indFinal = movimento.MovimentoFiscal.Nfe.OperacaoConsumidor != null ? (ConsumidorFinal?)movimento.MovimentoFiscal.Nfe.OperacaoConsumidor.GetValueOrDefault() : null,
            indPres =
                movimento.MovimentoFiscal.Nfe.IndicadorPresencaComprador != null ? (PresencaComprador?)movimento.MovimentoFiscal.Nfe.IndicadorPresencaComprador.GetValueOrDefault() : null,
            tpEmis = (NFe.Classes.Informacoes.Identificacao.Tipos.TipoEmissao)movimento.MovimentoFiscal.Nfe.TipoEmissaoNfe,
            verProc = ((Assembly.GetEntryAssembly()?.GetName()?.Version ?? new Version(0, 0, 1, 0)).ToString()),
            tpImp = movimento.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe
                ? TipoImpressao.tiNFCe
                : (TipoImpressao)movimento.MovimentoFiscal.Nfe.FormatoImpressaoDanfe,
            idDest = movimento.MovimentoFiscal.Nfe.IdentificadorLocalDestinoOperacao != null ? (DestinoOperacao?)movimento.MovimentoFiscal.Nfe.IdentificadorLocalDestinoOperacao.GetValueOrDefault() : null,
            cUF = (Estado)long.Parse(MunicipiosHelper.GetCodigoIBGEUf(movimento.Emitente.Endereco.UF)),
            cMunFG = long.Parse(MunicipiosHelper.GetCodigoIBGEMunicipio(movimento.Emitente.Endereco.UF, movimento.Emitente.Endereco.Cidade))
        };

        // For NFC-e, tpImp is forced to the NFC-e print type regardless of FormatoImpressaoDanfe.
        infNFe.ide = ide;


        // An NFC-e carries no exit/entry time, so the value set above is cleared.
        if (movimento.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
        {
            nfe.infNFe.ide.dhSaiEnt = null;
        }
    }

    /// <summary>
    /// Builds emit and enderEmit. CRT uses .Value and throws when CodigoRegimeTributario is null.
    /// </summary>
    private static void Emitente(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {

        var infNFe = nfe.infNFe;

        // The name is trimmed and then cut to at most 60 characters. A 75-character name keeps its
        // first 60; a shorter one is kept whole.
        var emitente = new NFe.Classes.Informacoes.Emitente.emit
        {
            xNome = movimento.Emitente.Nome.Trim()[..Math.Min(movimento.Emitente.Nome.Trim().Length, 60)],
            CRT = (NFe.Classes.Informacoes.Emitente.CRT)movimento.Emitente.CodigoRegimeTributario!.Value
        };

       

        var enderecoEmitente = new NFe.Classes.Informacoes.Emitente.enderEmit
        {
            CEP = movimento.Emitente.Endereco.CEP?.Trim(),
            xMun = movimento.Emitente.Endereco.Cidade?.Trim(),
            xLgr = movimento.Emitente.Endereco.Logradouro?.Trim(),
            xBairro = movimento.Emitente.Endereco.Bairro?.Trim(),
            nro = movimento.Emitente.Endereco.Numero?.Trim(),
            ProxyUF = movimento.Emitente.Endereco.UF?.Trim(),
            xCpl = movimento.Emitente.Endereco.Complemento?.Trim(),
            xPais = "BRASIL",
            cPais = 1058,
            cMun = long.Parse(MunicipiosHelper.GetCodigoIBGEMunicipio(movimento.Emitente.Endereco.UF, movimento.Emitente.Endereco.Cidade)),
            UF = (Estado)int.Parse(MunicipiosHelper.GetCodigoIBGEUf(movimento.Emitente.Endereco.UF))
        };



        infNFe.emit = emitente;
        infNFe.emit.enderEmit = enderecoEmitente;


        // A natural person gets only a CPF. A legal entity gets a CNPJ, IE and trade name. Any
        // other nature leaves the emitter without a document number.
        switch (movimento.Emitente.Natureza)
        {
            case NaturezaPessoa.PessoaFisica:
                nfe.infNFe.emit.CPF = movimento.Emitente.DocIdentificacao.RemoveSpecialChars();
                break;

            case NaturezaPessoa.PessoaJuridica:
                nfe.infNFe.emit.CNPJ = movimento.Emitente.DocIdentificacao.RemoveSpecialChars();
                nfe.infNFe.emit.IE = movimento.Emitente.DocRegistro.RemoveSpecialChars();
                nfe.infNFe.emit.xFant = movimento.Emitente.Fantasia;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Builds dest, or leaves it unset when there is no recipient or the recipient's document
    /// equals the literal checked below.
    /// </summary>
    private static void Destinatario(this MovimentoDTO movimento, NFe.Classes.NFe nfe, ConfiguracaoNfeDTO configuracaoNfe)
    {

        if (movimento.Destinatario == null || movimento.Destinatario.DocIdentificacao == "999.999.999-99")
        {
            return;
        }


        nfe.infNFe.dest = new NFe.Classes.Informacoes.Destinatario.dest(VersaoServico.Versao400);


        // In the homologation environment, the recipient name is replaced by the fixed text shown.
        // This depends on the configuration's environment, not on the movement's.
        if (configuracaoNfe.IdentificacaoAmbiente == IdentificacaoAmbiente.Homologacao)
        {
            nfe.infNFe.dest.xNome = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
        }
        else
        {
            if (movimento.Destinatario.Nome == null)
            {
                nfe.infNFe.dest.xNome = "CONSUMIDOR";
            }
            else
            {
                // Same trim-and-truncate-to-60 rule as the emitter's name.
                nfe.infNFe.dest.xNome = movimento.Destinatario.Nome.Trim()?[..Math.Min(movimento.Destinatario.Nome.Trim().Length, 60)];
            }

        }



        // Only PessoaFisica gets a CPF. Every other nature, including unknown ones, is written as
        // a CNPJ. IE is written unless the indicator is NaoContribuinte; a null indicator still
        // writes it.
        switch (movimento.Destinatario.Natureza)
        {
            case NaturezaPessoa.PessoaFisica:
                nfe.infNFe.dest.CPF = movimento.Destinatario.DocIdentificacao.RemoveSpecialChars();
                break;

            default:
                nfe.infNFe.dest.CNPJ = movimento.Destinatario.DocIdentificacao.RemoveSpecialChars();
                if (movimento.Destinatario.IndicadorIe != IndicadorIe.NaoContribuinte)
                {
                    nfe.infNFe.dest.IE = movimento.Destinatario.DocRegistro?.RemoveSpecialChars();
                }
                break;
        }



        // A null IE indicator defaults to NaoContribuinte; other values are cast by number to the
        // library enum.
        if (movimento.Destinatario.IndicadorIe != null)
        {
            nfe.infNFe.dest.indIEDest = (indIEDest)movimento.Destinatario.IndicadorIe.Value;
        }
        else
        {
            nfe.infNFe.dest.indIEDest = indIEDest.NaoContribuinte;
        }

        // The address is written only when one exists, and either the note is not an NFC-e or the
        // movement has transport data. A null MovimentoFiscal compares as "not NFC-e". When the
        // helper finds no city code, cMun becomes 0.
        if (movimento.Destinatario.Endereco != null && (movimento.MovimentoFiscal?.ModeloDocumentoFiscal != ModeloDocumentoFiscal.NFCe || movimento.MovimentoFiscal.Transporte != null))
        {
            var codigoIbgeMunicipio = MunicipiosHelper.GetCodigoIBGEMunicipio(movimento.Destinatario.Endereco.UF, movimento.Destinatario.Endereco.Cidade);
            nfe.infNFe.dest.enderDest = new NFe.Classes.Informacoes.Destinatario.enderDest
            {
                CEP = movimento.Destinatario.Endereco.CEP?.Trim(),
                xBairro = movimento.Destinatario.Endereco.Bairro?.Trim(),
                nro = movimento.Destinatario.Endereco.Numero?.Trim(),
                xLgr = movimento.Destinatario.Endereco.Logradouro?.Trim(),
                xCpl = movimento.Destinatario.Endereco.Complemento?.Trim(),
                fone = movimento.Destinatario.Telefones?.FirstOrDefault()?.ToFoneNfe(),
                xMun = movimento.Destinatario.Endereco.Cidade?.Trim(),
                UF = movimento.Destinatario.Endereco.UF?.Trim(),
                cPais = 1058,
                xPais = "BRASIL",
                cMun = long.Parse(codigoIbgeMunicipio ?? "0")
            };
        }
        else
        {
            nfe.infNFe.dest.enderDest = null;
        }

    }

    /// <summary>
    /// Appends one pag group. A movement without payment data still gets a pag, holding a single
    /// "no payment" detPag.
    /// </summary>
    private static void Pagamento(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {
        if (movimento.Pagamento != null)
        {
            // The list may already exist, so this adds to it rather than replacing it.
            nfe.infNFe.pag ??= new List<NFe.Classes.Informacoes.Pagamento.pag>();

            var pag = new NFe.Classes.Informacoes.Pagamento.pag();
            var itens = movimento.Pagamento.Itens;

            foreach (var item in itens ?? new())
            {

                // Billing (cobr) is built only for non-NFC-e, deferred (PRAZO) items with a title,
                // not paid by credit card. Each matching item replaces fat but appends its
                // instalments to the same dup list.
                if (movimento.MovimentoFiscal.ModeloDocumentoFiscal != ModeloDocumentoFiscal.NFCe &&
                    item.Titulo != null &&
                    item.FormaPagamento?.CondicaoPagamento == CondicaoPagamento.APrazo &&
                    item.TipoPagamento?.ModalidadePagamento != ModalidadePagamento.CartaoDeCredito)
                {
                    // Both ??= guards only create the containers when they are missing; fat is
                    // then assigned a fresh object right after.
                    nfe.infNFe.cobr ??= new NFe.Classes.Informacoes.Cobranca.cobr();
                    nfe.infNFe.cobr.fat ??= new NFe.Classes.Informacoes.Cobranca.fat();

                    // Codigo formatted with "000" pads to three digits, so 7 becomes "007". A null
                    // Codigo leaves nFat null.
                    nfe.infNFe.cobr.fat = new NFe.Classes.Informacoes.Cobranca.fat()
                    {
                        nFat = item.Titulo?.Codigo?.ToString("000"),
                        vDesc = 0,
                        vLiq = item.Titulo.Valor,
                        vOrig = item.Titulo.Valor
                    };

                    // Instalments are added in parcel order, each with nDup padded the same way
                    // (parcel 2 becomes "002").
                    foreach (var itemTitulo in item.Titulo.ItemTitulos.OrderBy(x => x.Parcela))
                    {
                        if (nfe.infNFe.cobr.dup == null)
                        {
                            nfe.infNFe.cobr.dup = new List<NFe.Classes.Informacoes.Cobranca.dup>();
                        }

                        nfe.infNFe.cobr.dup.Add(new NFe.Classes.Informacoes.Cobranca.dup
                        {
                            dVenc = itemTitulo.DataVencimento,
                            nDup = itemTitulo.Parcela.ToString("000"),
                            vDup = itemTitulo.Valor
                        });
                    }
                }

                // An item adds a detPag only when it has both a payment type and a payment form;
                // others are skipped here but may still add billing.
                if (item.TipoPagamento != null && item.FormaPagamento != null)
                {
                    pag.detPag ??= new List<NFe.Classes.Informacoes.Pagamento.detPag>();

                    var detPag = new NFe.Classes.Informacoes.Pagamento.detPag
                    {
                        tPag = item.TipoPagamento.FromTipoPagamento(),
                        indPag = item.FormaPagamento.CondicaoPagamento == CondicaoPagamento.APrazo ? IndicadorPagamentoDetalhePagamento.ipDetPgPrazo : IndicadorPagamentoDetalhePagamento.ipDetPgVista,
                        vPag = item.Valor
                    };

                    // Card data is sent as not integrated. A card without a brand is reported as
                    // "other".
                    if (item.Cartao != null)
                    {
                        detPag.card = new card
                        {
                            CNPJ = item.Cartao.Administradora?.DocIdentificacao?.RemoveSpecialChars(),
                            cAut = item.CodigoAutorizacaoCartao,
                            tpIntegra = TipoIntegracaoPagamento.TipNaoIntegrado,
                            tBand = item.Cartao.BandeiraCartao != null ? (BandeiraCartao)item.Cartao.BandeiraCartao.GetValueOrDefault() : BandeiraCartao.bcOutros
                        };
                    }

                    pag.detPag.Add(detPag);
                }
            }

            var ret = movimento.MovimentoFiscal.Nfe;

            // If no item produced a detPag, the single "no payment" entry is written instead.
            pag.detPag ??= [new NFe.Classes.Informacoes.Pagamento.detPag { tPag = FormaPagamento.fpSemPagamento }];
            // Writes the first detPag's indicator back onto the movement's NF-e DTO, a side effect
            // visible to the caller.
            ret.IndicadorPagamento = (Dominio.Enumerations.IndicadorPagamento?)pag.detPag[0].indPag;

            // Change is the sum of each item's Troco. When the item list is null, vTroco stays
            // null.
            pag.vTroco = itens?.Sum(z => z.Troco);

            nfe.infNFe.pag.Add(pag);
        }
        else
        {
            nfe.infNFe.pag ??= new List<NFe.Classes.Informacoes.Pagamento.pag>();

            nfe.infNFe.pag.Add(new NFe.Classes.Informacoes.Pagamento.pag { detPag = [new NFe.Classes.Informacoes.Pagamento.detPag { tPag = FormaPagamento.fpSemPagamento }] });
        }
    }

    /// <summary>
    /// Builds transp on every call. Carrier and vehicle are added only when a freight mode is set
    /// and it is not "no freight".
    /// </summary>
    private static void Transporte(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {

        var infNFe = nfe.infNFe;

        var transporte = new NFe.Classes.Informacoes.Transporte.transp();


        // Cast by number from the domain's freight mode; null transport data leaves modFrete null.
        transporte.modFrete = (ModalidadeFrete?)movimento.MovimentoFiscal?.Transporte?.ModalidadeFrete;
        infNFe.transp = transporte;


        if (nfe.infNFe.transp.modFrete != null)
        {
            if (nfe.infNFe.transp.modFrete != ModalidadeFrete.mfSemFrete)
            {
                if (movimento.MovimentoFiscal?.Transporte != null && movimento.MovimentoFiscal.Transporte.Fornecedor != null)
                {
                    // CNPJ or CPF is chosen by the carrier's nature; any other nature sends
                    // neither.
                    nfe.infNFe.transp.transporta = new transporta
                    {
                        CNPJ = movimento.MovimentoFiscal.Transporte.Fornecedor.Natureza == NaturezaPessoa.PessoaJuridica ? movimento.MovimentoFiscal.Transporte.Fornecedor.DocIdentificacao.RemoveSpecialChars() : null,
                        CPF = movimento.MovimentoFiscal.Transporte.Fornecedor.Natureza == NaturezaPessoa.PessoaFisica ? movimento.MovimentoFiscal.Transporte.Fornecedor.DocIdentificacao.RemoveSpecialChars() : null,
                        IE = movimento.MovimentoFiscal.Transporte.Fornecedor.DocRegistro.RemoveSpecialChars(),
                        UF = movimento.MovimentoFiscal.Transporte.Fornecedor.Endereco?.UF,
                        xEnder = movimento.MovimentoFiscal.Transporte.Fornecedor.Endereco?.Logradouro,
                        xMun = movimento.MovimentoFiscal.Transporte.Fornecedor.Endereco?.Cidade,
                        xNome = movimento.MovimentoFiscal.Transporte.Fornecedor.Nome
                    };
                }

                if (movimento.MovimentoFiscal?.Transporte != null)
                {
                    // The vehicle block is written when either the plate or the UF is non-blank,
                    // so it can hold a UF with no plate.
                    if (!string.IsNullOrWhiteSpace(movimento.MovimentoFiscal.Transporte.Placa) || !string.IsNullOrWhiteSpace(movimento.MovimentoFiscal.Transporte.Uf))
                    {
                        nfe.infNFe.transp.veicTransp = new NFe.Classes.Informacoes.Transporte.veicTransp
                        {
                            placa = movimento.MovimentoFiscal.Transporte.Placa,
                            RNTC = movimento.MovimentoFiscal.Transporte.RNTC,
                            UF = movimento.MovimentoFiscal.Transporte.Uf
                        };
                    }
                }
            }
        }

    }

    /// <summary>
    /// Creates infAdic only when at least one observation text is non-blank, then fills each field
    /// that has text, trimmed.
    /// </summary>
    private static void InformacoesComplementares(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {
        if (!string.IsNullOrWhiteSpace(movimento.MovimentoFiscal?.ObservacaoMovimento?.Complementar) ||
            !string.IsNullOrWhiteSpace(movimento.MovimentoFiscal?.ObservacaoMovimento?.Fiscal))
        {
            nfe.infNFe.infAdic = new NFe.Classes.Informacoes.Observacoes.infAdic();
        }

        // These writes depend on infAdic having been created by the check above under the same
        // condition.
        if (!string.IsNullOrWhiteSpace(movimento.MovimentoFiscal?.ObservacaoMovimento?.Complementar))
        {
            nfe.infNFe.infAdic.infCpl = movimento.MovimentoFiscal.ObservacaoMovimento.Complementar?.Trim();
        }

        if (!string.IsNullOrWhiteSpace(movimento.MovimentoFiscal?.ObservacaoMovimento?.Fiscal))
        {
            nfe.infNFe.infAdic.infAdFisco = movimento.MovimentoFiscal.ObservacaoMovimento.Fiscal?.Trim();
        }
    }

    /// <summary>
    /// Adds an NFref for each referenced movement whose NF-e status equals 100; others are skipped.
    /// NFref is only created when at least one matches.
    /// </summary>
    private static void DocumentoFiscalReferenciado(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {
        if (movimento.Referenciados != null)
        {
            foreach (var movimentoReferenciado in movimento.Referenciados)
            {
                if (movimentoReferenciado.MovimentoFiscal != null && movimentoReferenciado.MovimentoFiscal.Nfe != null && movimentoReferenciado.MovimentoFiscal.Nfe.Status == 100)
                {
                    nfe.infNFe.ide.NFref ??= new List<NFref>();
                    var documentoReferenciado = new NFref();

                    // NF-e and NFC-e references use the access key. Model "NotaFiscal" uses the
                    // refNF block. Any other model adds an empty NFref.
                    if (movimentoReferenciado.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFe || movimentoReferenciado.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                    {
                        documentoReferenciado.refNFe = movimentoReferenciado.MovimentoFiscal.Nfe.Chave;
                    }
                    else if (movimentoReferenciado.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NotaFiscal)
                    {
                        documentoReferenciado.refNF = new refNF();
                        // The UF code is taken from the current emitter's address, not from the
                        // referenced movement's.
                        documentoReferenciado.refNF.cUF = (Estado)long.Parse(MunicipiosHelper.GetCodigoIBGEUf(movimento.Emitente.Endereco.UF));
                        // AAMM is the referenced issue date as two-digit year and month; a null
                        // date leaves it null.
                        documentoReferenciado.refNF.AAMM = movimentoReferenciado.DataEmissao?.ToString("yyMM");
                        documentoReferenciado.refNF.CNPJ = movimentoReferenciado.Emitente.DocIdentificacao.RemoveSpecialChars();
                        // Inside this branch the model is always NotaFiscal, so this always picks
                        // modelo01.
                        documentoReferenciado.refNF.mod = movimentoReferenciado.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NotaFiscal ? refMod.modelo01 : refMod.modelo02;
                        documentoReferenciado.refNF.serie = movimentoReferenciado.MovimentoFiscal.Serie;
                        documentoReferenciado.refNF.nNF = int.Parse(movimentoReferenciado.Numero);
                    }

                    nfe.infNFe.ide.NFref.Add(documentoReferenciado);
                }
            }
        }
    }

    /// <summary>
    /// Replaces autXML with one entry per authorized person, using CPF for natural persons and CNPJ
    /// for every other nature.
    /// </summary>
    private static void AutorizadosXML(this NFe.Classes.NFe nfe, List<Dominio.DTO.PessoaDTO> autorizados)
    {




        nfe.infNFe.autXML = new List<autXML>();


        foreach (var autorizado in autorizados ?? new())
        {
            var autorizadoXml = new autXML();
            if (autorizado.Natureza == NaturezaPessoa.PessoaFisica)
            {
                autorizadoXml.CPF = autorizado.DocIdentificacao.RemoveSpecialChars();
            }
            else
            {
                autorizadoXml.CNPJ = autorizado.DocIdentificacao.RemoveSpecialChars();
            }
            nfe.infNFe.autXML.Add(autorizadoXml);
        }

        // With no authorized persons (null or empty list), a single fixed CNPJ entry is added, so
        // autXML is never empty.
        if (nfe.infNFe.autXML.Count == 0)
        {
            nfe.infNFe.autXML.Add(new autXML { CNPJ = "13937073000156" });
        }
    }

    /// <summary>
    /// Appends one det with the given item number. It reads ide.mod and ide.tpAmb, so Identificacao
    /// must have run first.
    /// </summary>
    private static void Item(this ItemMovimentoDTO itemMovimento, NFe.Classes.NFe nfe, int nItem)
    {
        var det = new det
        {
            nItem = nItem,
            prod = new prod
            {
                CFOP = int.Parse(itemMovimento.ItemMovimentoFiscal.Cfop.CodigoCfop),
                cEAN = string.IsNullOrWhiteSpace(itemMovimento.Produto.CodigoGTIN) ? "SEM GTIN" : itemMovimento.Produto.CodigoGTIN,
                cEANTrib = string.IsNullOrWhiteSpace(itemMovimento.Produto.CodigoGTIN) ? "SEM GTIN" : itemMovimento.Produto.CodigoGTIN,
                CEST = itemMovimento.ItemMovimentoFiscal.Cest?.CodigoCest,
                cProd = itemMovimento.Produto.CodigoStr,
                NCM = itemMovimento.ItemMovimentoFiscal?.Ncm?.CodigoNcm,
                xProd = itemMovimento.Produto.Descricao?.Trim(),
                vProd = itemMovimento.ValorUnitario * itemMovimento.Quantidade,
                uCom = $"{itemMovimento.UnidadeMedida}",
                qCom = itemMovimento.Quantidade,
                uTrib = $"{itemMovimento.UnidadeMedida}",
                qTrib = itemMovimento.Quantidade,
                vUnCom = itemMovimento.ValorUnitario,
                vUnTrib = itemMovimento.ValorUnitario,
                vOutro = (itemMovimento.ValorAcrescimo + itemMovimento.ValorDespesas),
                vDesc = itemMovimento.ValorDesconto,
                vFrete = itemMovimento.ValorFrete,
                indTot = IndicadorTotal.ValorDoItemCompoeTotalNF
            },
            imposto = itemMovimento.Imposto()
        };


        // NFC-e items carry no IPI group. In homologation, only the first item's description is
        // replaced with the fixed text.
        if (nfe.infNFe.ide.mod == ModeloDocumento.NFCe)
        {
            det.imposto.IPI = null;

            if (nfe.infNFe.ide.tpAmb == TipoAmbiente.Homologacao && nItem == 1)
            {
                det.prod.xProd = "NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
            }
        }

        nfe.infNFe.det.Add(det);
    }

    /// <summary>
    /// Builds ICMSTot. vProd is the sum of the item values already in det; the other totals come
    /// from the movement DTO. Fields this code does not compute are set to zero.
    /// </summary>
    private static void Total(this MovimentoDTO movimento, NFe.Classes.NFe nfe)
    {
        nfe.infNFe.total = new NFe.Classes.Informacoes.Total.total();

        var total = nfe.infNFe.total;

        var ICMSTot = new ICMSTot
        {
            vICMSDeson = 0,
            vICMSUFDest = 0,
            vICMSUFRemet = 0,
            vIPIDevol = 0,
            vFCP = 0,
            vFCPST = 0,
            vFCPSTRet = 0,
            vFCPUFDest = 0,

            vBC = movimento.MovimentoFiscal.ICMSTotal.BaseCalculo,
            vICMS = movimento.MovimentoFiscal.ICMSTotal.Valor,
            vBCST = movimento.MovimentoFiscal.ICMSTotal.BaseCalculoSubstituido,
            vST = movimento.MovimentoFiscal.ICMSTotal.ValorSubstituido,
            vProd = nfe.infNFe.det.Sum(x => x.prod.vProd),
            vFrete = movimento.ValorFrete,
            vSeg = 0,
            vDesc = movimento.ValorDesconto,
            vIPI = movimento.MovimentoFiscal.IPITotal?.Valor ?? 0,
            vII = 0,
            vPIS = movimento.MovimentoFiscal.PISTotal.Valor,
            vCOFINS = movimento.MovimentoFiscal.COFINSTotal.Valor,
            vOutro = (movimento.ValorDespesas + movimento.ValorAcrescimo),
            vNF = movimento.ValorTotal,
            vTotTrib = movimento.MovimentoFiscal.ValorTotalTributos
        };

        total.ICMSTot = ICMSTot;

    }

    /// <summary>
    /// Maps the domain payment modality to the NF-e payment form; any modality not listed becomes
    /// "other".
    /// </summary>
    private static FormaPagamento FromTipoPagamento(this TipoPagamentoDTO tipoPagamento)
    {
        return tipoPagamento.ModalidadePagamento switch
        {
            ModalidadePagamento.Dinheiro => FormaPagamento.fpDinheiro,
            ModalidadePagamento.CartaoDeCredito => tipoPagamento.NaturezaCartao == NaturezaCartao.Credito ? FormaPagamento.fpCartaoCredito : FormaPagamento.fpCartaoDebito,
            ModalidadePagamento.Pix => FormaPagamento.fpPagamentoInstantaneoPIXEstatico,
            ModalidadePagamento.CreditoLoja => FormaPagamento.fpCreditoEmLoja,
            ModalidadePagamento.BoletoBancario => FormaPagamento.fpBoletoBancario,
            ModalidadePagamento.Cheque => FormaPagamento.fpCheque,
            ModalidadePagamento.ProgramaFidelidade => FormaPagamento.fpProgramadefidelidade,
            _ => FormaPagamento.fpOutro,
        };
    }
}
