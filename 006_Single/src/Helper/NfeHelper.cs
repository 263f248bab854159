/*
 * Manages the fiscal documents of a movement from creation to later events: it builds, signs,
 * validates and sends NF-e and NFC-e, and it handles cancellation, number voiding (inutilização),
 * correction letters, recipient manifestation, distribution downloads and GTIN lookups. Each
 * operation gets a service configuration from the session's NFe settings through
 * GetConfiguracaoServico and opens a ServicosNFe for the call. The web service reply then goes to
 * one of the ProcessaRetorno overloads, which map it into a DTO and store it through the
 * ApiHandler controllers. Sending reports each step to an optional INfeSenderViewer. Most failures
 * come back as Result values with numeric codes rather than as exceptions.
 */
#region
using ApiClient;
using ApiClient.ApiConnect;
using ApiClient.Configuration;
using ApiClient.Controllers;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Results;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NFe.Classes;
using NFe.Classes.Protocolo;
using NFe.Classes.Servicos.ConsultaGtin;
using NFe.Classes.Servicos.Inutilizacao;
using NFe.Classes.Servicos.Tipos;
using NFe.Servicos;
using NFe.Servicos.Retorno;
using NFe.Utils;
using NFe.Utils.InformacoesSuplementares;
using NFe.Utils.NFe;
using NFe.Utils.Tcp;
using Single.Extensions;
using Single.ModelView;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using TaskStatus = System.Threading.Tasks.TaskStatus;
#endregion




namespace Single.Helper;

public class NfeHelper
{
    /// <summary>
    /// Supplies the NFe configuration and the company's document and UF that several service calls
    /// send. It is held for the helper's lifetime.
    /// </summary>
    private readonly ISessionService _session;
    public NfeHelper(ISessionService session)
    {
        _session = session;
    }

    /// <summary>
    /// Reads the session value on every access, so later calls see any change made to the session's
    /// configuration.
    /// </summary>
    public ConfiguracaoNfeDTO ConfiguracaoNfe => _session.ConfiguracaoNfe;

    /// <summary>
    /// Runs the blocking status query on a thread-pool task so the caller is not held up by the web
    /// request. Saving service XML is switched off only for this query's configuration.
    /// </summary>
    public async Task<RetornoNfeStatusServico> ConsultaStatus(ModeloDocumentoFiscal modeloDocumentoFiscal)
    {
        return await Task.Factory.StartNew(() =>
        {
            var config = GetConfiguracaoServico(modeloDocumentoFiscal);
            config.SalvarXmlServicos = false;
            using var servicoNFe = new ServicosNFe(config);
            return servicoNFe.NfeStatusServico(false);
        });
    }

    /// <summary>
    /// Sends the movements one at a time, in list order. The viewer is cleared once at the start
    /// and closed once at the end. multi is true for two or more movements, which keeps the
    /// single-send overload from closing the viewer between documents. A failed Result for one
    /// movement does not stop the loop, and the individual results are dropped.
    /// </summary>
    public async Task EnviarNfe(List<MovimentoDTO> movimentos, INfeSenderViewer _viewer)
    {
        _viewer?.Clear();
        var multi = movimentos.Count > 1;
        foreach (var movimento in movimentos)
        {
            await EnviarNfe(movimento, _viewer, multi);
        }
        _viewer?.CloseViewer();
    }

    /// <summary>
    /// Pipeline: generate, sign, add NFC-e QR data, save through the API, write the XML file,
    /// validate, authorize, store the reply, poll if the mode is asynchronous, show the result,
    /// then save the final XML. Failures return 777 for generation, 111 for signing or QR building,
    /// and 444 for validation, transmission or polling. API errors are passed through as they are.
    /// On every failure the viewer gets code 999 and is closed.
    /// </summary>
    public async Task<Result<ResultMovimento>> EnviarNfe(MovimentoDTO movimento, INfeSenderViewer _viewer, bool multi = false)
    {
        // Status 100 is treated as already done. The method returns at once without touching the
        // viewer or the web service, so resending a batch skips these movements.
        if (movimento.MovimentoFiscal?.Nfe?.Status == 100)
        {
            return Result<ResultMovimento>.Success(new ResultMovimento { Movimento = movimento});
        }

        // Collects what the viewer shows: the code and recipient name now, and the key, status and
        // message as they become known.
        var nfeInfo = new Single.Model.Nfe { Codigo = movimento.Codigo, Destinatario = movimento.EmitenteDestinatario?.Nome};

        // NFC-e takes the current time as both movement and emission date. This must happen before
        // ToNfe below, because ToNfe builds the document from these dates.
        if (movimento.MovimentoFiscal?.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
        {
            movimento.DataMovimento = DateTime.Now;
            movimento.DataEmissao = DateTime.Now;
        }

        _viewer?.ShowViewer(multi);
        _viewer?.Gerando();

        // A movement without a fiscal block falls back to the NFe configuration.
        var config = GetConfiguracaoServico(movimento.MovimentoFiscal?.ModeloDocumentoFiscal ?? ModeloDocumentoFiscal.NFe);

        // A null result from ToNfe counts as a generation failure. The caller gets code 777 while
        // the viewer shows 999.
        var nfe = movimento.ToNfe(ConfiguracaoNfe);
        if (nfe == null)
        {
            _viewer?.Result(nfeInfo.Error(999, "Erro ao gerar a NF-e"));
            _viewer?.CloseViewer();
            return Result<ResultMovimento>.Fail(777, "Erro ao gerar a NF-e");
        }

        _viewer?.Assinando();

        try
        {
            // Signing fills infNFe.Id. The stored key is that Id without its "NFe" prefix, so an
            // Id of the form NFe<key> becomes <key>.
            ExtNFe.Assina(nfe);
            movimento.MovimentoFiscal.Nfe.Chave = nfe.infNFe.Id.Replace("NFe", "");
            nfeInfo.Chave = movimento.MovimentoFiscal.Nfe.Chave;

            _viewer?.Assinado(movimento.MovimentoFiscal.Nfe.Chave);

            // The NFC-e supplementary block is built after signing, from the signed document,
            // using QR code version 2 with the configured CSC token id and CSC. It sits inside the
            // same try, so a failure here is reported like a signing failure with code 111. The
            // URL and QR code are copied to the movement so the save that follows stores them.
            if (movimento.MovimentoFiscal.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
            {
                nfe.infNFeSupl = new infNFeSupl();
                nfe.infNFeSupl.urlChave = ExtinfNFeSupl.ObterUrlConsulta(nfe.infNFeSupl, nfe, NFe.Utils.InformacoesSuplementares.VersaoQrCode.QrCodeVersao2);
                nfe.infNFeSupl.qrCode = ExtinfNFeSupl.ObterUrlQrCode(nfe.infNFeSupl, nfe, NFe.Utils.InformacoesSuplementares.VersaoQrCode.QrCodeVersao2, ConfiguracaoNfe?.CIdToken, ConfiguracaoNfe?.CSC);
                movimento.MovimentoFiscal.Nfe.LinkConsulta = nfe.infNFeSupl.urlChave;
                movimento.MovimentoFiscal.Nfe.QrCode = nfe.infNFeSupl.qrCode;
            }
        }
        catch (Exception ex)
        {
            _viewer?.Result(nfeInfo.Error(999, ex.Message));
            _viewer?.CloseViewer();
            return Result<ResultMovimento>.Fail(111, ex.Message);
        }

        // The movement is saved with its key before anything is sent. The returned value replaces
        // the local movement, so every later update applies to the saved copy.
        var resultSaveMovimento = await ApiHandler.MovimentoController().Save(movimento);
        if (!resultSaveMovimento.IsSuccess)
        {
            _viewer?.Result(nfeInfo.Error(999, resultSaveMovimento.Error.ToString() ?? ""));
            _viewer?.CloseViewer();
            return Result<ResultMovimento>.Fail(resultSaveMovimento.Error);
        }
        movimento = resultSaveMovimento.Value;
        // Writes the signed XML to the local folder as <Id>.xml before validation, so the file
        // exists even if a later step fails.
        nfe.SalvarArquivoXml($"{LocalFileHelper.PATHNFEXML}\\{nfe.infNFe.Id}.xml");

        _viewer?.Validando();
        // One service instance serves both authorization and polling. It is disposed when the
        // method ends.
        using var servicoNFe = new ServicosNFe(config);
        try
        {
            // The mode defaults to asynchronous. NFe and NFC-e each take their own configured
            // mode, and any other model stays asynchronous.
            IndicadorSincronizacao ind = IndicadorSincronizacao.Assincrono;

            if (movimento.MovimentoFiscal?.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFe)
                ind = ConfiguracaoNfe.IndicadorSincronizacaoNfe;

            if (movimento.MovimentoFiscal?.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe)
                ind = ConfiguracaoNfe.IndicadorSincronizacaoNfce;

            try
            {
                // Checks the document against the schema before sending. A failure returns 444 and
                // nothing is transmitted.
                ExtNFe.Valida(nfe);
                _viewer?.Enviando();
            }
            catch (Exception ex)
            {
                _viewer?.Result(nfeInfo.Error(999, ex.Message));
                _viewer?.CloseViewer();
                return Result<ResultMovimento>.Fail(444, ex.Message);
            }

            RetornoNFeAutorizacao retornoNFe;
            try
            {
                // Sends a batch with id 1 holding only this document, mapping the chosen mode onto
                // the library's indSinc.
                retornoNFe = servicoNFe.NFeAutorizacao(1, ind == IndicadorSincronizacao.Assincrono ? indSinc.Assincrono : indSinc.Sincrono, new List<NFe.Classes.NFe>(1) { nfe });
            }
            catch (Exception ex)
            {
                _viewer?.Result(nfeInfo.Error(999, ex.Message));
                _viewer?.CloseViewer();
                return Result<ResultMovimento>.Fail(444, ex.Message);
            }

            // Writes the reply's protocol fields to the movement, saves it, and returns the API's
            // DTO. That DTO's status and message become the first result shown.
            var resultProcess = await ProcessaRetorno(movimento, retornoNFe);

            if (!resultProcess.IsSuccess)
            {
                _viewer?.Result(nfeInfo.Error(999, resultProcess.Error.ToString() ?? ""));
                _viewer?.CloseViewer();
                return Result<ResultMovimento>.Fail(resultProcess.Error);
            }

            var nfeAuth = resultProcess.Value;

            var cStat = nfeAuth.cStat;
            var xMotivo = nfeAuth.xMotivo;

            // In asynchronous mode the receipt number is queried again once per second while the
            // status stays 105, with at most 10 repeat queries. For example, if every reply is
            // 105, tempo runs from 1 to 10 over about ten seconds, and the last 105 reply is then
            // processed as it is.
            if (ind == IndicadorSincronizacao.Assincrono)
            {
                //Aguardando retorno do processamento da NF-e
                RetornoNFeRetAutorizacao retornoRetAutorizacao;
                try
                {
                    retornoRetAutorizacao = servicoNFe.NFeRetAutorizacao(retornoNFe.Retorno.infRec.nRec);
                    var tempo = 0;

                    while (retornoRetAutorizacao.Retorno.cStat == 105 && tempo < 10)
                    {
                        //Em Processamento
                        tempo++;
                        await System.Threading.Tasks.Task.Delay(1000);
                        retornoRetAutorizacao = servicoNFe.NFeRetAutorizacao(retornoNFe.Retorno.infRec.nRec);
                    }
                }
                catch (Exception ex)
                {
                    _viewer?.Result(nfeInfo.Error(999, ex.Message));
                    _viewer?.CloseViewer();
                    return Result<ResultMovimento>.Fail(444, ex.Message);
                }
                cStat = retornoRetAutorizacao.Retorno.cStat;
                xMotivo = retornoRetAutorizacao.Retorno.xMotivo;

                // This overload updates nfeAuth in place with the poll result and saves the
                // movement. The saved movement replaces the local one.
                var resultProcess2 = await ProcessaRetorno(movimento, retornoRetAutorizacao, nfeAuth);

                if (!resultProcess2.IsSuccess)
                {
                    _viewer?.Result(nfeInfo.Error(999, resultProcess2.Error.ToString() ?? ""));
                    _viewer?.CloseViewer();
                    return Result<ResultMovimento>.Fail(resultProcess2.Error);
                }

                movimento = resultProcess2.Value;
                // nfeAuth now holds the protocol-level values written by the call above, so they
                // win. The poll reply's own status and message are kept only where the DTO has
                // null. For example, a poll reply of 104 whose protocol carries 100 shows 100.
                cStat = nfeAuth.cStat ?? cStat;
                xMotivo = nfeAuth.xMotivo ?? xMotivo;
            }

            // A missing status is shown as 0.
            nfeInfo.cStat = cStat ?? 0;
            nfeInfo.xMotivo = xMotivo;
            _viewer?.Result(nfeInfo);
            // A single send closes the viewer here, while a batch leaves it open for the batch
            // loop to close. The status is already shown at this point, so a failed XML save below
            // only reaches the caller.
            if (!multi)
            {
                _viewer?.CloseViewer();
            }
            // Stores the signed NFe XML together with the movement's Nfe record.
            var saveXmlResult = await ApiHandler.MovimentoController().SaveXmlNfe(new XmlNfeDTO() { Xml = nfe.ObterXmlString(), Nfe = movimento.MovimentoFiscal?.Nfe });

            if (!saveXmlResult.IsSuccess)
            {
                return Result<ResultMovimento>.Fail(saveXmlResult.Error);
            }

            // Returns success whenever the steps ran, even when the service rejected the document.
            // The caller must check cStat to know the outcome.
            return Result<ResultMovimento>.Success(new ResultMovimento { Movimento = movimento, cStat = cStat ?? 0, xMotivo = xMotivo});
        }
        finally { }
    }

    /// <summary>
    /// Cancels an authorized document. An event is sent with the stored protocol and key, and only
    /// status 135 counts as registered. On 135 the movement is marked cancelled, saved, and then
    /// cancelled through the API by Id, in that order. Any other status fails with the event's code
    /// (1 if null) and message.
    /// </summary>
    public async Task<Result<MovimentoDTO>> Cancelar(MovimentoDTO movimento)
    {
        if (movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
            return Result<MovimentoDTO>.Fail(444, "Movimento não fiscal");

        var config = GetConfiguracaoServico(movimento.MovimentoFiscal.ModeloDocumentoFiscal);

        if (config == null)
            return Result<MovimentoDTO>.Fail(444, "Não foi possível gerar uma configuração do serviço");


        // An empty or whitespace justification, such as a dismissed dialog, returns code 0 with an
        // empty message. This keeps it apart from service errors.
        var justificativa = DialogHelper.Justificativa(OperacaoJustificativa.Cancelamento, movimento.MovimentoFiscal.ModeloDocumentoFiscal);

        if (string.IsNullOrWhiteSpace(justificativa))
            return Result<MovimentoDTO>.Fail(0, string.Empty);

        using var servicoNFe = new ServicosNFe(config);
        try
        {
            // The event sequence is the stored value plus one, so a stored 0 sends sequence 1. The
            // emitter document is passed through RemoveSpecialChars before sending.
            var retornoNFe = servicoNFe.RecepcaoEventoCancelamento(1, movimento.MovimentoFiscal.Nfe.SequenciaEvento + 1, movimento.MovimentoFiscal.Nfe.NumeroProtocolo, movimento.MovimentoFiscal.Nfe.Chave, justificativa, movimento.Emitente?.DocIdentificacao?.RemoveSpecialChars());

            var resultProcess = await ProcessaRetorno(retornoNFe);
            
            if (!resultProcess.IsSuccess)
            {
                return Result<MovimentoDTO>.Fail(resultProcess.Error);
            }

            var evento = resultProcess.Value;

            if (evento.cStat == 135)
            {
                movimento.Cancelar(SituacaoMovimento.Cancelado);
                movimento.MovimentoFiscal.Nfe.DataCancelamento = evento.dhRegEvento;
                movimento.MovimentoFiscal.Nfe.JustificativaCancelamento = justificativa;
                movimento.MovimentoFiscal.Nfe.Status = 135;
                movimento.MovimentoFiscal.Nfe.xMotivo = evento.xMotivo;

                // The cancellation fields are saved before the API Cancelar call. If that call
                // fails, the saved fields stay as they are.
                var resultSalvar = await ApiHandler.MovimentoController().Save(movimento);

                if (!resultSalvar.IsSuccess)
                {
                    return Result<MovimentoDTO>.Fail(resultSalvar.Error);
                }

                var resultCancelar = await ApiHandler.MovimentoController().Cancelar(movimento.Id);

                if (!resultCancelar.IsSuccess)
                {
                    return Result<MovimentoDTO>.Fail(resultCancelar.Error);
                }

                return Result<MovimentoDTO>.Success(movimento);
            }
            return Result<MovimentoDTO>.Fail(evento.cStat ?? 1, evento.xMotivo ?? "Erro ao cancelar o documento");
        }
        finally { }
    }

    /// <summary>
    /// Voids the movement's own number: the range starts and ends at Numero, and the year is sent
    /// as two digits (2025 gives 25). A null Numero is parsed as "0". Non-numeric text makes
    /// int.Parse throw, and the exception reaches the caller.
    /// </summary>
    public async Task<Result<MovimentoDTO>> Inutilizar(MovimentoDTO movimento)
    {
        if (movimento == null || movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
            return Result<MovimentoDTO>.Fail(444, "");

        var config = GetConfiguracaoServico(movimento.MovimentoFiscal.ModeloDocumentoFiscal);

        var justificativa = DialogHelper.Justificativa(OperacaoJustificativa.Inutilizacao, movimento.MovimentoFiscal.ModeloDocumentoFiscal);

        if (string.IsNullOrWhiteSpace(justificativa))
            return Result<MovimentoDTO>.Fail(0, string.Empty);

        using var servicoNFe = new ServicosNFe(config);

        try
        {
            var retornoNFe = servicoNFe.NfeInutilizacao(movimento.Emitente?.DocIdentificacao?.RemoveSpecialChars(), DateTime.Now.Year % 100, ConfiguracaoNfeExtensions.GetModeloDocumento(movimento.MovimentoFiscal.ModeloDocumentoFiscal), movimento.MovimentoFiscal.Serie, int.Parse(movimento.Numero ?? "0"), int.Parse(movimento.Numero ?? "0"), justificativa);

            // The reply is mapped with the movement Id and stored through the API before its
            // status is checked.
            var resultProcess = await ProcessaRetorno(retornoNFe, movimento.Id);

            if (!resultProcess.IsSuccess)
            {
                return Result<MovimentoDTO>.Fail(resultProcess.Error);
            }

            var evento = resultProcess.Value;

            // Only status 102 counts as success. The movement is marked Inutilizado locally, and
            // the API Inutilizar result is returned as it is.
            if (evento.cStat == 102)
            {
                movimento.Cancelar(SituacaoMovimento.Inutilizado);

                return await ApiHandler.MovimentoController().Inutilizar(movimento.Id);
            }
            return Result<MovimentoDTO>.Fail(evento.cStat ?? 1, evento.xMotivo ?? "Erro ao inutilizar o número do documento");
        }
        finally { }
    }

    /// <summary>
    /// Sends a correction letter whose text is the entered justification. The sequence is the
    /// stored value plus one. Status 135 or 105 counts as success. Any exception becomes code 111,
    /// and any other status fails with the event's code (1 if null) and message.
    /// </summary>
    public async Task<Result<bool>> CartaCorrecao(MovimentoDTO movimento)
    {
        if (movimento == null || movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
            return Result<bool>.Fail(444, "");

        var config = GetConfiguracaoServico(movimento.MovimentoFiscal.ModeloDocumentoFiscal);

        var justificativa = DialogHelper.Justificativa(OperacaoJustificativa.CartaCorrecao, movimento.MovimentoFiscal.ModeloDocumentoFiscal);

        if (string.IsNullOrWhiteSpace(justificativa))
            return Result<bool>.Fail(0, string.Empty);

        using var servicoNFe = new ServicosNFe(config);
        try
        {
            var retornoNFe = servicoNFe.RecepcaoEventoCartaCorrecao(1, movimento.MovimentoFiscal.Nfe.SequenciaEvento + 1, movimento.MovimentoFiscal.Nfe.Chave, justificativa, movimento.Emitente?.DocIdentificacao?.RemoveSpecialChars());

            var resultProcess = await ProcessaRetorno(retornoNFe);

            var evento = resultProcess.Value;

            if (evento.cStat == 135 || evento.cStat == 105)
            {
                return Result<bool>.Success(true);
            }
            return Result<bool>.Fail(evento.cStat ?? 1, evento.xMotivo ?? "Erro ao gerar a carta de correção do documento");

        }
        catch(Exception ex)
        {
            return Result<bool>.Fail(111, ex.Message);
        }
        finally { }
    }

    /// <summary>
    /// Always uses the NFe configuration and the session company's document, with sequence 1. A
    /// justification is asked for only for OperacaoNaoRealizada and only when none was passed. The
    /// cast assumes TipoEventoNfe has the same numeric values as the library's TipoEvento.
    /// </summary>
    public async Task<Result<bool>> ManifestacaoDestinatario(TipoEventoNfe tipoEvento, string chave, string? justificativa = null)
    {
        var config = GetConfiguracaoServico(ModeloDocumentoFiscal.NFe);

        if (tipoEvento == TipoEventoNfe.OperacaoNaoRealizada && string.IsNullOrWhiteSpace(justificativa))
        {
            justificativa = DialogHelper.Justificativa(OperacaoJustificativa.OperacaoNaoRealizada, null);

            if (string.IsNullOrWhiteSpace(justificativa))
                return Result<bool>.Fail(0, string.Empty);
        }

        using var servicoNFe = new ServicosNFe(config);
        try
        {
            var retornoNFe = servicoNFe.RecepcaoEventoManifestacaoDestinatario(1, 1, chave, (TipoEvento)tipoEvento, _session.Empresa?.DocIdentificacao?.RemoveSpecialChars(), justificativa);

            var resultProcess = await ProcessaRetorno(retornoNFe);

            if (!resultProcess.IsSuccess)
            {
                return Result<bool>.Fail(resultProcess.Error);
            }
            return Result<bool>.Success(true);
        }
        finally { }
    }

    /// <summary>
    /// Queries distribution by key with both NSU values set to "0". Only status 138 goes on. The
    /// first returned item's NfeProc becomes the XML, and the manifestation is saved with the flag
    /// set to true. An empty list throws at index 0, which the catch turns into code 999.
    /// </summary>
    public async Task<Result<ManifestacaoDestinatarioDTO>> DownloadXML(ManifestacaoDestinatarioDTO manifestacao, string chave)
    {
        var config = GetConfiguracaoServico(ModeloDocumentoFiscal.NFe);

        using var servicoNFe = new ServicosNFe(config);
        try
        {
            var retornoDist = servicoNFe.NfeDistDFeInteresse(_session.Empresa?.Endereco?.UF, _session.Empresa?.DocIdentificacao?.RemoveSpecialChars(), "0", "0", chave);

            if (retornoDist.Retorno.cStat != 138)
            {
                return Result<ManifestacaoDestinatarioDTO>.Fail(retornoDist.Retorno.cStat, retornoDist.Retorno.xMotivo);
            }

            manifestacao.Xml = retornoDist.Retorno.loteDistDFeInt[0].NfeProc.ToXmlNfe();

            return await ApiHandler.ManifestacaoDestinatarioController().Save(manifestacao, true);
        }
        catch (Exception ex)
        {
            return Result<ManifestacaoDestinatarioDTO>.Fail(999, ex.Message);
        }
    }

    /// <summary>
    /// First tries to load the XML as an nfeProc (document with protocol) and, if that throws, as a
    /// bare NFe. The company must match the emitter's or recipient's CNPJ, or code 112 is returned.
    /// Only the CNPJ fields are compared. The key is the Id without its "NFe" prefix, and the
    /// emission date is converted to local time.
    /// </summary>
    public Result<ManifestacaoDestinatarioDTO> ImportarXmlManifestacao(string xml)
    {
        var nfeProc = new nfeProc();
        try
        {
            nfeProc = ExtNfeProc.CarregarDeArquivoXml(nfeProc, xml);
        }
        catch (Exception)
        {
            nfeProc.NFe = ExtNFe.CarregarDeArquivoXml(nfeProc.NFe, xml);
        }

        var cnpjEmit = nfeProc.NFe.infNFe.emit.CNPJ;

        if (cnpjEmit != _session.Empresa?.DocIdentificacao?.RemoveSpecialChars())
        {
            var cnpjDest = nfeProc.NFe.infNFe.dest.CNPJ;
            if (cnpjDest != _session.Empresa?.DocIdentificacao?.RemoveSpecialChars())
            {
                return Result<ManifestacaoDestinatarioDTO>.Fail(112, "A empresa não é emitente e nem destinatária da NF-e");
            }
        }

        var xmlnfe = nfeProc.ToXmlNfe();

        var manifestacao = new ManifestacaoDestinatarioDTO
        {
            DataEmissao = nfeProc.NFe.infNFe.ide.dhEmi.LocalDateTime,
            Chave  = nfeProc.NFe.infNFe.Id.Replace("NFe", string.Empty),
            Xml = xmlnfe
        };

        return Result<ManifestacaoDestinatarioDTO>.Success(manifestacao);
    }

    /// <summary>
    /// Continues distribution from ultNsu. Any status other than 138 fails with the service's code
    /// and message. Any exception, including one from the processing call, becomes code 999.
    /// </summary>
    public async Task<Result<RetornoNfeDistDFeDTO>> NfeDistDFeInteresse(string ultNsu)
    {
        var config = GetConfiguracaoServico(ModeloDocumentoFiscal.NFe);

        try
        {
            using var servicoNFe = new ServicosNFe(config);
            try
            {
                var retornoDist = servicoNFe.NfeDistDFeInteresse(_session.Empresa?.Endereco?.UF, _session.Empresa?.DocIdentificacao?.RemoveSpecialChars(), ultNsu, "0", "");
                if(retornoDist.Retorno.cStat != 138)
                {
                    return Result<RetornoNfeDistDFeDTO>.Fail(new Error(retornoDist.Retorno.cStat, retornoDist.Retorno.xMotivo ?? ""));
                }

                return await ProcessaRetorno(retornoDist);
            }
            finally { }
        }
        catch (Exception ex)
        {
            return Result<RetornoNfeDistDFeDTO>.Fail(new Error(999, ex.Message ?? ""));
        }
    }

    /// <summary>
    /// Runs the blocking lookup on the thread pool. It returns the reply only for status 9490 and
    /// null for any other status. Exceptions surface through the awaited task.
    /// </summary>
    public async Task<NFe.Classes.Servicos.ConsultaGtin.retConsGTIN?> ConsultaGTIN(string gtin)
    {
        return await Task.Run(() =>
            {
                var config = GetConfiguracaoServico(ModeloDocumentoFiscal.NFe);
                using var servicoNFe = new ServicosNFe(config);
                var consulta = servicoNFe.ConsultaGtin(gtin);
                if (consulta.retConsGtin.cStat == 9490)
                    return consulta.retConsGtin;
                else
                    return null;
            }
        );
    }

    /// <summary>
    /// Maps the first authorization reply onto the movement, then saves it, then posts the DTO to
    /// the API. In asynchronous mode protNFe is usually absent, so only nRec is filled and the
    /// status becomes 0 through the null fallback.
    /// </summary>
    public async Task<Result<RetornoAutorizacaoNfeDTO>> ProcessaRetorno(MovimentoDTO movimento, RetornoNFeAutorizacao retornoNFe)
    {
        if (movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
            return Result<RetornoAutorizacaoNfeDTO>.Fail(999, "Movimento não fiscal");

        var retornoAutorizacaoDTO = new RetornoAutorizacaoNfeDTO
        {
            nProt = retornoNFe.Retorno.protNFe?.infProt?.nProt,
            xMotivo = retornoNFe.Retorno.protNFe?.infProt?.xMotivo,
            chNFe = retornoNFe.Retorno.protNFe?.infProt?.chNFe,
            cStat = retornoNFe.Retorno.protNFe?.infProt?.cStat,
            nRec = retornoNFe.Retorno.infRec?.nRec,
            verAplic = retornoNFe.Retorno.protNFe?.infProt?.verAplic,
            digVal = retornoNFe.Retorno.protNFe?.infProt?.digVal,
            dhRecbto = retornoNFe.Retorno.protNFe?.infProt?.dhRecbto.LocalDateTime,
        };
        movimento.MovimentoFiscal.Nfe.NumeroProtocolo = retornoAutorizacaoDTO.nProt;
        movimento.MovimentoFiscal.Nfe.NumeroRecebimento = retornoAutorizacaoDTO.nRec;
        movimento.MovimentoFiscal.Nfe.Status = retornoAutorizacaoDTO.cStat ?? 0;
        movimento.MovimentoFiscal.Nfe.DataRecebimento = retornoAutorizacaoDTO.dhRecbto;
        movimento.MovimentoFiscal.Nfe.VersaoAplicacao = retornoAutorizacaoDTO.verAplic;
        movimento.MovimentoFiscal.Nfe.xMotivo = retornoAutorizacaoDTO.xMotivo;
        movimento.MovimentoFiscal.Nfe.DigestValue = retornoAutorizacaoDTO.digVal;

        var resultSave = await ApiHandler.MovimentoController().Save(movimento);
        if (!resultSave.IsSuccess)
        {
            return Result<RetornoAutorizacaoNfeDTO>.Fail(resultSave.Error);
        }

        return await ApiHandler.MovimentoController().ProcessaRetorno(retornoAutorizacaoDTO);
    }

    /// <summary>
    /// Queries the stored receipt number again, for a document left in processing. The caller's DTO
    /// is passed on and updated in place.
    /// </summary>
    public async Task<Result<MovimentoDTO>> CheckEmProcessamento(MovimentoDTO movimento, RetornoAutorizacaoNfeDTO retornoAutorizacaoDTO)
    {
        if(movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
        {
            return Result<MovimentoDTO>.Fail(448, "Movimento não fiscal");
        }

        var config = GetConfiguracaoServico(movimento.MovimentoFiscal.ModeloDocumentoFiscal);
        
        using var servicoNFe = new ServicosNFe(config);
        var retornoNFe = servicoNFe.NFeRetAutorizacao(movimento.MovimentoFiscal.Nfe.NumeroRecebimento);
        
        return await ProcessaRetorno(movimento, retornoNFe, retornoAutorizacaoDTO);
    }

    /// <summary>
    /// Applies a receipt query to both the DTO and the movement. Status 104 or 105 first marks them
    /// "Em Processamento...". If a protocol is present, the values from the first protocol then
    /// overwrite those fields, so the protocol wins. The DTO is changed in place, which EnviarNfe
    /// relies on. The API call comes first, then the movement save, whose result is returned.
    /// </summary>
    public async Task<Result<MovimentoDTO>> ProcessaRetorno(MovimentoDTO movimento, RetornoNFeRetAutorizacao retornoNFe, RetornoAutorizacaoNfeDTO retornoAutorizacaoNfe)
    {
        if (movimento.MovimentoFiscal == null || movimento.MovimentoFiscal.Nfe == null)
            return Result<MovimentoDTO>.Fail(999, "Movimento não fiscal");

        if (retornoNFe.Retorno.cStat == 105 || retornoNFe.Retorno.cStat == 104)
        {
            retornoAutorizacaoNfe.xMotivo = "Em Processamento...";
            retornoAutorizacaoNfe.cStat = retornoNFe.Retorno.cStat;
            retornoAutorizacaoNfe.nRec = retornoNFe.Retorno.nRec;
            retornoAutorizacaoNfe.chNFe = movimento.MovimentoFiscal?.Nfe?.Chave;
            retornoAutorizacaoNfe.verAplic = retornoNFe.Retorno.verAplic;

            movimento.MovimentoFiscal.Nfe.Status = retornoNFe.Retorno.cStat;
            movimento.MovimentoFiscal.Nfe.NumeroRecebimento = retornoAutorizacaoNfe.nRec;
            movimento.MovimentoFiscal.Nfe.VersaoAplicacao = retornoAutorizacaoNfe.verAplic;
            movimento.MovimentoFiscal.Nfe.xMotivo = "Em Processamento...";
        }

        if (retornoNFe.Retorno.protNFe != null && retornoNFe.Retorno.protNFe.Count > 0)
        {
            retornoAutorizacaoNfe.nProt = retornoNFe.Retorno.protNFe[0]?.infProt.nProt;
            retornoAutorizacaoNfe.nRec = retornoNFe.Retorno.nRec;
            retornoAutorizacaoNfe.xMotivo = retornoNFe.Retorno.protNFe[0]?.infProt.xMotivo;
            retornoAutorizacaoNfe.chNFe = retornoNFe.Retorno.protNFe[0]?.infProt.chNFe;
            retornoAutorizacaoNfe.verAplic = retornoNFe.Retorno.protNFe[0]?.infProt.verAplic;
            retornoAutorizacaoNfe.digVal = retornoNFe.Retorno.protNFe[0]?.infProt.digVal;
            retornoAutorizacaoNfe.cStat = retornoNFe.Retorno.protNFe[0]?.infProt.cStat;
            retornoAutorizacaoNfe.dhRecbto = retornoNFe.Retorno.protNFe[0]?.infProt.dhRecbto.LocalDateTime;

            movimento.MovimentoFiscal.Nfe.NumeroProtocolo = retornoAutorizacaoNfe.nProt;
            movimento.MovimentoFiscal.Nfe.NumeroRecebimento = retornoAutorizacaoNfe.nRec;
            movimento.MovimentoFiscal.Nfe.Status = retornoAutorizacaoNfe.cStat ?? 0;
            movimento.MovimentoFiscal.Nfe.DataRecebimento = retornoAutorizacaoNfe.dhRecbto;
            movimento.MovimentoFiscal.Nfe.DigestValue = retornoAutorizacaoNfe.digVal;
            movimento.MovimentoFiscal.Nfe.VersaoAplicacao = retornoAutorizacaoNfe.verAplic;
            movimento.MovimentoFiscal.Nfe.xMotivo = retornoAutorizacaoNfe.xMotivo;
        }

        var result = await ApiHandler.MovimentoController().ProcessaRetorno(retornoAutorizacaoNfe);


        if (!result.IsSuccess)
        {
            return Result<MovimentoDTO>.Fail(result.Error);
        }

        return await ApiHandler.MovimentoController().Save(movimento);
    }

    public async Task<Result<RetornoNfeDistDFeDTO>> ProcessaRetorno(NFe.Servicos.Retorno.RetornoNfeDistDFeInt retorno)
    {
        // Maps the distribution reply for the session company's document, or an empty string when
        // there is none.
        var dist = retorno.ToDTO(_session.Empresa?.DocIdentificacao?.RemoveSpecialChars() ?? "");

        return await ApiClient.ApiHandler.ManifestacaoDestinatarioController().ProcessarRetorno(dist);
    }
    public async Task<Result<RetornoInutilizacaoNfeDTO>> ProcessaRetorno(RetornoNfeInutilizacao retornoInutilizacao, Guid idMovimento)
    {
        var dto = retornoInutilizacao.ToDTO(idMovimento);

        return await ApiClient.ApiHandler.MovimentoController().ProcessaRetorno(dto);
    }

    public async Task<Result<RetornoEventoNfeDTO>> ProcessaRetorno(RetornoRecepcaoEvento retornoEvento)
    {
        // Only the first event in the reply is mapped and stored. An empty list returns 444.
        if (retornoEvento.Retorno.retEvento.Count == 0)
        {
            return Result<RetornoEventoNfeDTO>.Fail(444, "Evento não processado");
        }
        var retornoEventoDTO = retornoEvento.Retorno.retEvento[0].ToDTO();

        return await ApiClient.ApiHandler.MovimentoController().ProcessaRetorno(retornoEventoDTO);
    }

    #region Functions

    /// <summary>
    /// NFC-e gets the NFC-e configuration, and every other model gets the NFe one. The result is
    /// null when the session has no configuration.
    /// </summary>
    private ConfiguracaoServico? GetConfiguracaoServico(ModeloDocumentoFiscal modeloDocumento)
    {
        if (modeloDocumento == ModeloDocumentoFiscal.NFCe)
        {
            return ConfiguracaoNfe?.ToConfiguracaoServicoNfce(_session);
        }
        else
        {
            return ConfiguracaoNfe?.ToConfiguracaoServicoNfe(_session);
        }
    }
    #endregion
}
