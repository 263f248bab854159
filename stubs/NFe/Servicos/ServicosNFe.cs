// Stand-in for the NF-e library's NFe.Servicos.ServicosNFe (written from 006_Single's callers). The SEFAZ
// web services cannot be reached here: each call is answered from the request it receives and from what
// earlier calls of this process left in memory (authorized notes, lots, events, voided ranges).
using System.Security.Cryptography.Xml;
using System.Xml;
using DFe.Classes.Entidades;
using DFe.Classes.Flags;
using DFe.Utils;
using NFe.Classes;
using NFe.Classes.Protocolo;
using NFe.Classes.Retorno;
using NFe.Classes.Servicos.Autorizacao;
using NFe.Classes.Servicos.ConsultaGtin;
using NFe.Classes.Servicos.DistribuicaoDFe;
using NFe.Classes.Servicos.DistribuicaoDFe.Schemas;
using NFe.Classes.Servicos.Evento;
using NFe.Classes.Servicos.Inutilizacao;
using NFe.Classes.Servicos.Tipos;
using NFe.Servicos.Retorno;
using NFe.Utils;
using NFe.Utils.NFe;
using NFe.Utils.Tcp;
using NFeDoc = NFe.Classes.NFe;
using retEventoDist = NFe.Classes.Servicos.DistribuicaoDFe.Schemas.retEvento;
using retEventoEnv = NFe.Classes.Servicos.Evento.retEvento;

namespace NFe.Servicos
{
    public class ServicosNFe : IDisposable
    {
        private readonly TipoAmbiente _tpAmb;
        private readonly Estado _cUF;

        /// <summary>Takes a copy of the settings it needs, since the shared instance may be rewritten meanwhile.</summary>
        public ServicosNFe(ConfiguracaoServico? cFgServico = null)
        {
            var configuracao = cFgServico ?? ConfiguracaoServico.Instancia;
            _tpAmb = configuracao.tpAmb;
            _cUF = configuracao.cUF;
        }

        /// <summary>Status of the service (107 = in operation) for the configured UF and environment.</summary>
        public RetornoNfeStatusServico NfeStatusServico(bool exibirMensagem = false)
        {
            // The reply is built locally, so cStat is always 107 and tMed is always 1, and
            // exibirMensagem is ignored. The library queries the SEFAZ status web service, whose
            // reply can report the service in another state.
            return new RetornoNfeStatusServico(new retConsStatServ
            {
                tpAmb = _tpAmb,
                verAplic = Sefaz.VerAplic,
                cStat = 107,
                xMotivo = "Serviço em Operação",
                cUF = _cUF,
                dhRecbto = DateTime.Now,
                tMed = 1
            });
        }

        /// <summary>
        /// Receives a lot. Synchronous: the protocol comes in the reply (104). Asynchronous: a receipt
        /// (103) whose result NFeRetAutorizacao gives once the lot is processed (one second later).
        /// </summary>
        public RetornoNFeAutorizacao NFeAutorizacao(int idLote, indSinc indSinc, List<NFeDoc> nFes)
        {
            var agora = DateTimeOffset.Now;
            var retorno = new retEnviNFe { tpAmb = _tpAmb, verAplic = Sefaz.VerAplic, cUF = _cUF, dhRecbto = agora.LocalDateTime };

            lock (Sefaz.Lock)
            {
                if (nFes == null || nFes.Count == 0 || (indSinc == indSinc.Sincrono && nFes.Count > 1))
                {
                    retorno.cStat = 452;
                    retorno.xMotivo = "Rejeição: Lote vazio ou resposta síncrona solicitada para lote com mais de uma NF-e";
                    return new RetornoNFeAutorizacao(retorno);
                }

                // Each note goes through Autorizar inside the lock, so an asynchronous lot can mix
                // protocols of 100 and of rejections. A synchronous lot reaches this point only
                // with exactly one note.
                var protocolos = nFes.Select(nfe => Autorizar(nfe, agora)).ToList();

                if (indSinc == indSinc.Sincrono)
                {
                    retorno.cStat = 104;
                    retorno.xMotivo = "Lote processado";
                    retorno.protNFe = protocolos[0];
                }
                else
                {
                    var nRec = Sefaz.NovoRecibo(_cUF);
                    Sefaz.Lotes[nRec] = new Lote(agora, protocolos);
                    retorno.cStat = 103;
                    retorno.xMotivo = "Lote recebido com sucesso";
                    retorno.infRec = new infRec { nRec = nRec, tMed = 1 };
                }
            }

            return new RetornoNFeAutorizacao(retorno);
        }

        /// <summary>Result of an asynchronous lot: 105 while in processing, then 104 with the protocols; 106 for an unknown receipt.</summary>
        public RetornoNFeRetAutorizacao NFeRetAutorizacao(string recibo)
        {
            var retorno = new retConsReciNFe { tpAmb = _tpAmb, verAplic = Sefaz.VerAplic, nRec = recibo, cUF = _cUF, dhRecbto = DateTime.Now };

            lock (Sefaz.Lock)
            {
                if (recibo == null || !Sefaz.Lotes.TryGetValue(recibo, out var lote))
                {
                    retorno.cStat = 106;
                    retorno.xMotivo = "Lote não localizado";
                }
                else if (DateTimeOffset.Now - lote.Recebido < TimeSpan.FromSeconds(1))
                {
                    // Processing time is simulated. A query less than one second after
                    // NFeAutorizacao gets 105, and a later one gets 104 with every protocol of the
                    // lot. Lots stay in memory for the whole process, so the same receipt can be
                    // queried again. At SEFAZ the delay is not fixed.
                    retorno.cStat = 105;
                    retorno.xMotivo = "Lote em processamento";
                }
                else
                {
                    retorno.cStat = 104;
                    retorno.xMotivo = "Lote processado";
                    retorno.protNFe = lote.Protocolos;
                }
            }

            return new RetornoNFeRetAutorizacao(retorno);
        }

        public RetornoRecepcaoEvento RecepcaoEventoCancelamento(int idlote, int sequenciaEvento, string protocoloAutorizacao, string chaveNFe, string justificativa, string cpfCnpj)
        {
            // Only the justification length, an earlier cancellation and the protocol number are
            // checked. A key with no authorized note in memory passes, and the cancellation is
            // registered. cpfCnpj is not compared with the emitter. SEFAZ refuses events on an
            // NF-e it does not hold.
            return Evento(idlote, chaveNFe, TipoEvento.Cancelamento, sequenciaEvento, cpfCnpj, nota =>
                TamanhoInvalido(justificativa, 15, 255) ? (225, "Rejeição: Falha no Schema XML (a justificativa deve ter de 15 a 255 caracteres)")
                : nota == null ? null
                : nota.Cancelada ? (218, "Rejeição: NF-e já está cancelada na base de dados da SEFAZ")
                : nota.Protocolo.infProt.nProt != protocoloAutorizacao ? (222, "Rejeição: Protocolo de Autorização de Uso difere do cadastrado")
                : null);
        }

        public RetornoRecepcaoEvento RecepcaoEventoCartaCorrecao(int idlote, int sequenciaEvento, string chaveNFe, string correcao, string cpfCnpj)
        {
            return Evento(idlote, chaveNFe, TipoEvento.CartaCorrecao, sequenciaEvento, cpfCnpj, nota =>
                TamanhoInvalido(correcao, 15, 1000) ? (225, "Rejeição: Falha no Schema XML (a correção deve ter de 15 a 1000 caracteres)")
                : nota?.Cancelada == true ? (218, "Rejeição: NF-e já está cancelada na base de dados da SEFAZ")
                : null);
        }

        public RetornoRecepcaoEvento RecepcaoEventoManifestacaoDestinatario(int idlote, int sequenciaEvento, string chaveNFe, TipoEvento nFeTipoEventoManifestacaoDestinatario, string cpfCnpj, string? justificativa = null)
        {
            var tipo = nFeTipoEventoManifestacaoDestinatario;
            // Manifestations are registered at AN (see Evento). Nothing checks that the note
            // exists or that cpfCnpj is its recipient.
            return Evento(idlote, chaveNFe, tipo, sequenciaEvento, cpfCnpj, nota =>
                tipo is TipoEvento.Cancelamento or TipoEvento.CartaCorrecao || !Enum.IsDefined(tipo) ? (225, "Rejeição: Falha no Schema XML (tipo de evento de manifestação inválido)")
                : tipo == TipoEvento.OperacaoNaoRealizada && TamanhoInvalido(justificativa, 15, 255) ? (225, "Rejeição: Falha no Schema XML (a justificativa deve ter de 15 a 255 caracteres)")
                : null);
        }

        /// <summary>Voids a number range (102), unless it overlaps a voided range (256) or an authorized number (241).</summary>
        public RetornoNfeInutilizacao NfeInutilizacao(string cnpj, int ano, ModeloDocumento modelo, int serie, int numeroInicial, int numeroFinal, string justificativa)
        {
            var inf = new infInut
            {
                tpAmb = _tpAmb,
                verAplic = Sefaz.VerAplic,
                cUF = _cUF,
                ano = ano,
                CNPJ = cnpj,
                mod = modelo,
                serie = serie,
                nNFIni = numeroInicial,
                nNFFin = numeroFinal,
                dhRecbto = DateTime.Now,
                Id = $"ID{(int)_cUF:00}{ano:00}{cnpj}{(int)modelo:00}{serie:000}{numeroInicial:000000000}{numeroFinal:000000000}"
            };

            // The checks run in order and the first match wins. Example: a range 5–9 against a
            // voided 8–12 of the same CNPJ, model and series overlaps, because 8 ≤ 9 and 5 ≤ 12,
            // so the reply is 256. The year argument only enters the Id and is compared with
            // nothing.
            lock (Sefaz.Lock)
            {
                (inf.cStat, inf.xMotivo) =
                    TamanhoInvalido(justificativa, 15, 255) ? (225, "Rejeição: Falha no Schema XML (a justificativa deve ter de 15 a 255 caracteres)")
                    : cnpj?.Length != 14 || !cnpj.All(char.IsDigit) ? (225, "Rejeição: Falha no Schema XML (CNPJ inválido)")
                    : numeroInicial < 1 || numeroFinal < numeroInicial ? (225, "Rejeição: Falha no Schema XML (faixa de numeração inválida)")
                    : Sefaz.Inutilizadas.Any(f => f.Cnpj == cnpj && f.Modelo == modelo && f.Serie == serie && f.Inicio <= numeroFinal && numeroInicial <= f.Fim)
                        ? (256, "Rejeição: Uma NF-e da faixa já está inutilizada na Base de dados da SEFAZ")
                    : Sefaz.Notas.Values.Any(n => n.Emitente == cnpj && n.NFe.infNFe.ide.mod == modelo && n.NFe.infNFe.ide.serie == serie && n.NFe.infNFe.ide.nNF >= numeroInicial && n.NFe.infNFe.ide.nNF <= numeroFinal)
                        ? (241, "Rejeição: Um número da faixa já foi utilizado")
                    : (102, "Inutilização de número homologado");

                if (inf.cStat == 102)
                {
                    inf.nProt = Sefaz.NovoProtocolo(_cUF);
                    Sefaz.Inutilizadas.Add(new FaixaInutilizada(cnpj, modelo, serie, numeroInicial, numeroFinal));
                }
            }

            return new RetornoNfeInutilizacao(new retInutNFe { versao = "4.00", infInut = inf });
        }

        /// <summary>
        /// Documents of interest to a CNPJ/CPF: by key (the nfeProc of a note it issued or received), or
        /// after the last NSU (summaries of notes it received, the full note once it has manifested
        /// awareness or confirmation, and the events on them). 138 = found, 137 = none.
        /// </summary>
        public RetornoNfeDistDFeInt NfeDistDFeInteresse(string ufAutor, string documento, string ultNSU = "0", string nSU = "0", string chNFE = "")
        {
            var retorno = new retDistDFeInt { tpAmb = _tpAmb, verAplic = Sefaz.VerAplic, dhResp = DateTime.Now };
            // ufAutor is not used here; the library sends it in the request. An ultNSU that does
            // not parse counts as 0.
            long.TryParse(ultNSU, out var ultimo);

            lock (Sefaz.Lock)
            {
                if (!string.IsNullOrEmpty(chNFE))
                {
                    if (Sefaz.Notas.TryGetValue(chNFE, out var nota) && (nota.Emitente == documento || nota.Destinatario == documento))
                    {
                        retorno.loteDistDFeInt.Add(DocZip(nota.Nsu, "procNFe_v4.00.xsd", NfeProcXml(nota), true));
                    }
                }
                else
                {
                    long.TryParse(nSU, out var nsu);
                    retorno.loteDistDFeInt.AddRange(Sefaz.Distribuicao
                        .Where(d => d.Destinatario == documento && (nsu > 0 ? d.Nsu == nsu : d.Nsu > ultimo))
                        .OrderBy(d => d.Nsu)
                        .Take(50)
                        .Select(d => DocZip(d.Nsu, d.Schema, d.Xml, d.Completo)));
                }

                var maximo = Sefaz.Distribuicao.Where(d => d.Destinatario == documento).Select(d => d.Nsu).DefaultIfEmpty(0).Max();
                // ultNSU echoes the last NSU returned. When nothing was returned, or the query was
                // by key, it echoes the caller's value. maxNSU is the highest NSU held for this
                // document, so ultNSU below maxNSU means more documents remain beyond the 50 per
                // call.
                var ultimoRetornado = retorno.loteDistDFeInt.Count > 0 && string.IsNullOrEmpty(chNFE) ? long.Parse(retorno.loteDistDFeInt[^1].NSU) : ultimo;

                retorno.cStat = retorno.loteDistDFeInt.Count > 0 ? 138 : 137;
                retorno.xMotivo = retorno.cStat == 138 ? "Documento localizado" : "Nenhum documento localizado";
                retorno.ultNSU = ultimoRetornado.ToString("000000000000000");
                retorno.maxNSU = maximo.ToString("000000000000000");
            }

            return new RetornoNfeDistDFeInt(retorno);
        }

        /// <summary>GTIN query: 9490 with the description, NCM and CEST of an authorized item with that GTIN; 9494 invalid GTIN; 9495 not found.</summary>
        public RetornoConsultaGtin ConsultaGtin(string gtin)
        {
            var codigo = gtin?.Trim() ?? string.Empty;
            var retorno = new retConsGTIN { GTIN = codigo };

            if (!GtinValido(codigo))
            {
                (retorno.cStat, retorno.xMotivo) = (9494, "Rejeição: GTIN inválido");
                return new RetornoConsultaGtin(retorno);
            }

            lock (Sefaz.Lock)
            {
                // The only registry here is the items of notes authorized in this process, and the
                // latest item with that cEAN wins. The library asks the SEFAZ GTIN web service
                // instead.
                var prod = Sefaz.Notas.Values.SelectMany(n => n.NFe.infNFe.det).Select(d => d.prod).LastOrDefault(p => p.cEAN == codigo);
                if (prod == null)
                {
                    (retorno.cStat, retorno.xMotivo) = (9495, "Rejeição: GTIN não encontrado no cadastro");
                }
                else
                {
                    (retorno.cStat, retorno.xMotivo) = (9490, "Consulta realizada com sucesso");
                    retorno.xProd = prod.xProd;
                    retorno.NCM = prod.NCM;
                    retorno.CEST = prod.CEST;
                }
            }

            return new RetornoConsultaGtin(retorno);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>Checks one NF-e of a lot and, when authorized (100), keeps it. Called under Sefaz.Lock.</summary>
        private protNFe Autorizar(NFeDoc nfe, DateTimeOffset agora)
        {
            var xml = nfe.ObterXmlString();
            // The note is reparsed from its own XML. Later changes to the caller's object
            // therefore do not reach the stored note.
            var copia = FuncoesXml.XmlStringParaClasse<NFeDoc>(xml);
            var chave = copia.infNFe?.Id?.Replace("NFe", string.Empty) ?? string.Empty;
            var ide = copia.infNFe?.ide;
            var emitente = string.IsNullOrWhiteSpace(copia.infNFe?.emit?.CNPJ) ? copia.infNFe?.emit?.CPF : copia.infNFe.emit.CNPJ;

            // Only these five checks run, in this order, and the first failure wins. SEFAZ applies
            // many more validation rules before it returns 100.
            var (cStat, xMotivo) =
                !AssinaturaValida(xml, copia.infNFe?.Id) ? (297, "Rejeição: Assinatura difere do calculado")
                : !ChaveConfere(copia, chave) ? (502, "Rejeição: Erro na Chave de Acesso - Campo Id não corresponde à concatenação dos campos correspondentes")
                : ide.tpAmb != _tpAmb ? (252, "Rejeição: Ambiente informado diverge do Ambiente de recebimento")
                : Sefaz.Notas.ContainsKey(chave) ? (204, "Rejeição: Duplicidade de NF-e")
                : Sefaz.Inutilizadas.Any(f => f.Cnpj == emitente && f.Modelo == ide.mod && f.Serie == ide.serie && f.Inicio <= ide.nNF && ide.nNF <= f.Fim)
                    ? (206, "Rejeição: NF-e já está inutilizada na Base de dados da SEFAZ")
                : (100, "Autorizado o uso da NF-e");

            var protocolo = new protNFe
            {
                versao = "4.00",
                infProt = new infProt
                {
                    tpAmb = _tpAmb,
                    verAplic = Sefaz.VerAplic,
                    chNFe = chave,
                    dhRecbto = agora,
                    nProt = cStat == 100 ? Sefaz.NovoProtocolo(_cUF) : null,
                    digVal = copia.Signature?.GetElementsByTagName("DigestValue", "http://www.w3.org/2000/09/xmldsig#").Cast<XmlNode>().FirstOrDefault()?.InnerText,
                    cStat = cStat,
                    xMotivo = xMotivo
                }
            };

            if (cStat == 100)
            {
                var destinatario = string.IsNullOrWhiteSpace(copia.infNFe.dest?.CNPJ) ? copia.infNFe.dest?.CPF : copia.infNFe.dest.CNPJ;
                var nota = new NotaAutorizada { NFe = copia, Protocolo = protocolo, Emitente = emitente, Destinatario = destinatario, Nsu = Sefaz.NovoNsu() };
                Sefaz.Notas[chave] = nota;

                if (!string.IsNullOrWhiteSpace(destinatario))
                {
                    var resumo = new resNFe
                    {
                        versao = "1.01",
                        chNFe = chave,
                        CNPJ = emitente,
                        xNome = copia.infNFe.emit.xNome,
                        dhEmi = ide.dhEmi.LocalDateTime,
                        vNF = copia.infNFe.total?.ICMSTot?.vNF ?? 0,
                        nProt = protocolo.infProt.nProt
                    };
                    // Only notes with a recipient CNPJ/CPF feed the distribution list, and the
                    // recipient first sees only this summary (resNFe). Evento adds the full
                    // nfeProc after that recipient's own awareness or confirmation.
                    Sefaz.Distribuicao.Add(new DocumentoDistribuido(nota.Nsu, destinatario, "resNFe_v1.01.xsd", FuncoesXml.ClasseParaXmlString(resumo), false));
                }
            }

            return protocolo;
        }

        /// <summary>Registers one event (135) unless the key is invalid (236), the check rejects it or it repeats a sequence (573).</summary>
        private RetornoRecepcaoEvento Evento(int idLote, string chave, TipoEvento tipo, int sequencia, string autor, Func<NotaAutorizada?, (int, string)?> validar)
        {
            var manifestacao = tipo is not (TipoEvento.Cancelamento or TipoEvento.CartaCorrecao);
            // Manifestation events are registered at AN. Cancellation and correction go to the UF
            // whose IBGE code opens the key; for example, a key starting with 35 gives SP. An
            // invalid key also falls back to AN, so the reply can still be built.
            var cOrgao = manifestacao || !ChaveValida(chave) ? Estado.AN : (Estado)int.Parse(chave[..2]);
            var retorno = new retEnvEvento { idLote = idLote, tpAmb = _tpAmb, verAplic = Sefaz.VerAplic, cOrgao = cOrgao, cStat = 128, xMotivo = "Lote de Evento Processado" };

            lock (Sefaz.Lock)
            {
                Sefaz.Notas.TryGetValue(chave ?? string.Empty, out var nota);

                (int, string)? rejeicao = !ChaveValida(chave) ? (236, "Rejeição: Chave de Acesso inválida") : validar(nota);
                if (rejeicao == null && Sefaz.Eventos.Any(e => e.Chave == chave && e.Tipo == tipo && e.Sequencia == sequencia))
                {
                    rejeicao = (573, "Rejeição: Duplicidade de Evento");
                }
                var (cStat, xMotivo) = rejeicao ?? (135, "Evento registrado e vinculado a NF-e");

                var destinatario = nota?.Destinatario;
                var registro = new infEventoRet
                {
                    tpAmb = _tpAmb,
                    verAplic = Sefaz.VerAplic,
                    cOrgao = cOrgao,
                    cStat = cStat,
                    xMotivo = xMotivo,
                    chNFe = chave,
                    tpEvento = tipo,
                    xEvento = Descricao(tipo),
                    nSeqEvento = sequencia,
                    CNPJDest = destinatario?.Length == 14 ? destinatario : null,
                    CPFDest = destinatario?.Length == 11 ? destinatario : null,
                    dhRegEvento = DateTime.Now,
                    nProt = cStat == 135 ? Sefaz.NovoProtocolo(cOrgao) : null
                };

                if (cStat == 135)
                {
                    Sefaz.Eventos.Add(new EventoRegistrado(chave, tipo, sequencia, autor, registro));

                    if (tipo == TipoEvento.Cancelamento && nota != null)
                    {
                        nota.Cancelada = true;
                    }

                    if (!string.IsNullOrWhiteSpace(destinatario))
                    {
                        var proc = new procEventoNFe
                        {
                            versao = "1.00",
                            evento = new evento { versao = "1.00", infEvento = new infEventoEnv { chNFe = chave, tpEvento = tipo, nSeqEvento = sequencia } },
                            retEvento = new retEventoDist { versao = "1.00", infEvento = registro }
                        };
                        Sefaz.Distribuicao.Add(new DocumentoDistribuido(Sefaz.NovoNsu(), destinatario, "procEventoNFe_v1.00.xsd", FuncoesXml.ClasseParaXmlString(proc), false));

                        // The full note becomes distributable, under a new NSU, only when the
                        // recipient itself sent awareness or confirmation.
                        if (tipo is TipoEvento.CienciaOperacao or TipoEvento.ConfirmacaoOperacao && autor == destinatario)
                        {
                            Sefaz.Distribuicao.Add(new DocumentoDistribuido(Sefaz.NovoNsu(), destinatario, "procNFe_v4.00.xsd", NfeProcXml(nota), true));
                        }
                    }
                }

                retorno.retEvento.Add(new retEventoEnv { versao = "1.00", infEvento = registro });
            }

            return new RetornoRecepcaoEvento(retorno);
        }

        private static string NfeProcXml(NotaAutorizada nota)
        {
            return new nfeProc { versao = "4.00", NFe = nota.NFe, protNFe = nota.Protocolo }.ObterXmlString();
        }

        private static docZip DocZip(long nsu, string schema, string xml, bool completo)
        {
            return new docZip
            {
                NSU = nsu.ToString("000000000000000"),
                schema = schema,
                XmlNfe = Compressao.Zip(xml),
                NfeProc = completo ? FuncoesXml.XmlStringParaClasse<nfeProc>(xml) : null
            };
        }

        private static bool AssinaturaValida(string xml, string? id)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml);
            var assinaturas = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#");
            if (assinaturas.Count != 1 || string.IsNullOrEmpty(id))
                return false;

            var signedXml = new SignedXml(doc);
            signedXml.LoadXml((XmlElement)assinaturas[0]!);
            return signedXml.SignedInfo!.References.Count == 1
                && ((Reference)signedXml.SignedInfo.References[0]!).Uri == "#" + id
                && signedXml.CheckSignature();
        }

        private static bool ChaveConfere(NFeDoc nfe, string chave)
        {
            try
            {
                var semDigito = ExtNFe.ChaveSemDigito(nfe);
                return chave == semDigito + ExtNFe.DigitoVerificador(semDigito) && nfe.infNFe.ide.cDV == chave[43] - '0';
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool ChaveValida(string? chave)
        {
            return chave?.Length == 44 && chave.All(char.IsDigit) && ExtNFe.DigitoVerificador(chave[..43]) == chave[43] - '0';
        }

        private static bool GtinValido(string gtin)
        {
            if (gtin.Length is not (8 or 12 or 13 or 14) || !gtin.All(char.IsDigit))
                return false;

            var soma = 0;
            var peso = 3;
            for (var i = gtin.Length - 2; i >= 0; i--)
            {
                soma += (gtin[i] - '0') * peso;
                peso = 4 - peso;
            }
            return (10 - soma % 10) % 10 == gtin[^1] - '0';
        }

        private static bool TamanhoInvalido(string? texto, int minimo, int maximo)
        {
            var tamanho = texto?.Trim().Length ?? 0;
            return tamanho < minimo || tamanho > maximo;
        }

        private static string Descricao(TipoEvento tipo) => tipo switch
        {
            TipoEvento.Cancelamento => "Cancelamento",
            TipoEvento.CartaCorrecao => "Carta de Correção",
            TipoEvento.ConfirmacaoOperacao => "Confirmação da Operação",
            TipoEvento.CienciaOperacao => "Ciência da Operação",
            TipoEvento.DesconhecimentoOperacao => "Desconhecimento da Operação",
            TipoEvento.OperacaoNaoRealizada => "Operação não Realizada",
            _ => tipo.ToString()
        };
    }
}
