/*
 * Handles NFS-e operations through the provider chosen in the configuration returned by
 * ConfiguracaoNfseController().GetByEmpresa(): it sends RPS batches, queries a batch by protocol,
 * and substitutes or cancels issued notes. Each public method loads that configuration, turns it
 * into an IProvider with BuildProvider, calls the provider, and saves the outcome through
 * ServicoController. The configuration's UltimoLote and UltimoRps counters are the numbering state
 * shared by all calls. They are advanced and saved after each batch or substitution, so the next
 * call continues the sequence. Consecutive provider calls inside one method are spaced two seconds
 * apart.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Results;
using NFSe.Providers;
using Single.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Single.Helper
{
    public class NfseHelper
    {
        /// <summary>
        /// Session passed to ToConfigNfse and ToDeclaracaoPrestacaoServico whenever provider
        /// settings or declarations are built.
        /// </summary>
        private readonly Services.ISessionService _sessionService;

        public NfseHelper(Single.Services.ISessionService sessionService)
        {
            _sessionService = sessionService;
        }

        /// <summary>
        /// Splits the services into batches of QuantidadeLote and sends them in order on a
        /// thread-pool task. If a batch is rejected, the exception ends the loop: batches already
        /// sent keep their saved counters, and the rest are never sent.
        /// </summary>
        public async Task EnviarLoteRps(List<ServicoDTO> servicos)
        {
            await Task.Run(async () =>
            {
                var configuracaoNfse = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
                if (!configuracaoNfse.IsSuccess) throw new Exception(configuracaoNfse.Error.Description);
                var provider = BuildProvider(configuracaoNfse.Value);

                var nLote = configuracaoNfse.Value.UltimoLote + 1;

                // Rounds the batch count up. With 25 services and QuantidadeLote 10, 25/10 = 2 and
                // the remainder 5 adds one, giving 3 batches. An empty list also yields one
                // (empty) batch.
                var qtLote = servicos.Count / configuracaoNfse.Value.QuantidadeLote;
                if (qtLote == 0 || servicos.Count % configuracaoNfse.Value.QuantidadeLote > 0)
                {
                    qtLote += 1;
                }

                for(int i = 0; i < qtLote; i++)
                {
                    // Waits two seconds before every batch except the first.
                    if(i > 0) await Task.Delay(2000);

                    // pega a quantidade definida de serviços por lote
                    var lote = servicos.Skip(i * configuracaoNfse.Value.QuantidadeLote).Take(configuracaoNfse.Value.QuantidadeLote).ToList();
                    // Batch numbers continue from the stored counter: with UltimoLote 7, three
                    // batches are sent as 8, 9 and 10.
                    await EnviarLote(provider, nLote + i, lote, configuracaoNfse.Value);

                    // The counters are advanced and saved only after EnviarLote returns.
                    // EnviarLote reads UltimoRps, so each batch's RPS numbers pick up where the
                    // previous batch ended.
                    configuracaoNfse.Value.UltimoLote++;
                    configuracaoNfse.Value.UltimoRps += lote.Count;
                    await ApiHandler.ConfiguracaoNfseController().Save(configuracaoNfse.Value);
                }
            });
        }

        /// <summary>
        /// Numbers every RPS in the batch, sends the batch, and on acceptance stores the provider's
        /// protocol on each service's NFS-e and saves it.
        /// </summary>
        private async Task EnviarLote(IProvider provider, int numLote, List<ServicoDTO> lote, ConfiguracaoNfseDTO configuracaoNfse)
        {
            // With UltimoRps 100, a batch of 10 gets RPS numbers 101 to 110. The caller then sets
            // UltimoRps to 110.
            int nRps = configuracaoNfse.UltimoRps;

            foreach (var servico in lote)
            {
                ++nRps;
                // Creates missing Nfse and Rps objects so the series and number can be assigned
                // before the declaration is built.
                servico.Nfse ??= new NfseDTO();
                servico.Nfse.Rps ??= new RpsDTO();    
                if (servico.Nfse.Cancelada) servico.Nfse.Id = Guid.Empty; // resetando id para o save de nfse criar uma nova.
                servico.Nfse.Rps.Serie = $"{configuracaoNfse.SerieRps}";
                servico.Nfse.Rps.Numero = $"{nRps}";    
            }

            // The declarations are built after the loop above, so they carry the new series and
            // numbers. Any returned message rejects the whole batch.
            var response = await provider?.EnviarLoteRps(numLote, lote.ToDeclaracaoPrestacaoServico(configuracaoNfse, _sessionService));
            if (response.ListaMensagemRetorno != null && response.ListaMensagemRetorno.Count > 0)
            {
                lote.ForEach(x => x.Nfse = null); // resetando a nfse pra não aparecer o XML ao dar F5

                throw new Exception($"{response.ListaMensagemRetorno.FirstOrDefault()}");
            }

            // One return object holding the date, batch number and protocol is shared by every
            // service in the batch.
            var retornoEnvioLoteRps = new RetornoEnvioLoteRpsDTO()
            { 
                DataRecebimento = response.DataRecebimento,
                NumeroLote = response.NumeroLote,
                Protocolo = response.Protocolo,
            };

            foreach(var item in lote)
            {
                item.Nfse.RetornoEnvioLoteRps = retornoEnvioLoteRps;   
                item.Nfse.ServicoId = item.Id;

                // A status of NaoEncontrado left by an earlier query is set back to NaoProcessado,
                // since the batch has just been resent.
                if (item.Nfse.RetornoConsultaLoteRps != null)
                {
                    if (item.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == Dominio.Enumerations.SituacaoLoteRps.NaoEncontrado)
                    {
                        item.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps = Dominio.Enumerations.SituacaoLoteRps.NaoProcessado;
                    }
                }

                if(item.Nfse.RetornoConsultaLoteRps == null)
                    item.Nfse.RetornoConsultaLoteRps = new RetornoConsultaLoteRpsDTO { SituacaoLoteRps = Dominio.Enumerations.SituacaoLoteRps.NaoProcessado };

                if (item.Nfse.Cancelada) // caso a nfse tenha sido cancelada, resetar os dados e salvar.
                {
                    item.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps = Dominio.Enumerations.SituacaoLoteRps.NaoProcessado;  
                    // Pairs with CancelarNfse, which sets this flag. Re-sending a cancelled note
                    // clears it, and the reset Id above makes the save create a new record.
                    item.Nfse.Cancelada = false;
                }

                await ApiHandler.ServicoController().SaveNfse(item.Nfse);
            }
        }

        /// <summary>
        /// Queries a batch by protocol, stores the result through SaveConsultaRps, and returns the
        /// batch status.
        /// </summary>
        public async Task<Dominio.Enumerations.SituacaoLoteRps> ConsultarLoteRps(string protocolo)
        {
            var configuracaoNfse = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
            if (!configuracaoNfse.IsSuccess) throw new Exception(configuracaoNfse.Error.Description);
            var provider = BuildProvider(configuracaoNfse.Value);

            return await Task.Run(async () => 
            {
                var consulta = await provider?.ConsultarLoteRps(protocolo);
                // Converts the provider's status to the domain enum by its numeric value.
                var info = new Dominio.Info.ConsultaRpsInfo()
                {
                    SituacaoLote = (Dominio.Enumerations.SituacaoLoteRps)consulta.Situacao.Value,
                    Protocolo = protocolo,
                };

                // The lot's own messages (one per rejected RPS) count as errors too.
                var mensagens = (consulta.ListaMensagemRetorno ?? []).Concat(consulta.ListaMensagemRetornoLote ?? []).ToList();
                if(mensagens.Count > 0)
                {
                    // Joins all messages, one per line. A non-empty Erro is saved together with
                    // the status.
                    info.Erro = string.Join("\n", mensagens);

                    if(info.Erro?.Contains("Erro: E178") == true) // Erro E178, lote gerado em outro provedor
                    {
                        info.SituacaoLote = Dominio.Enumerations.SituacaoLoteRps.NaoProcessado;
                    }
                }

                if (consulta.Situacao == NFSe.Model.SituacaoLote.Sucesso)
                {
                    // The same info object is reused: each NFS-e in the list overwrites the RPS,
                    // XML and number fields and is saved once.
                    foreach (var item in consulta.ListaNfse)
                    {
                        info.NumeroRps = item.Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero;
                        info.SerieRps = item.Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie;
                        info.Xml = NFSe.Helpers.XmlHelper.ToXmlString(item);
                        info.CodigoVerificacao = item.Nfse.InfNfse.CodigoVerificacao;
                        info.Numero = item.Nfse.InfNfse.Numero;

                        await ApiHandler.ServicoController().SaveConsultaRps(info);
                    }
                }
                else
                {
                    // Any status other than Sucesso saves a single record with only the status,
                    // protocol and any error.
                    await ApiHandler.ServicoController().SaveConsultaRps(info);
                }

                return info.SituacaoLote;
            });
        }

        /// <summary>
        /// Substitutes each given note with a new one under a fresh RPS number. It returns one
        /// result per service, with success or the provider's messages.
        /// </summary>
        public async Task<List<ModelView.RetornoSubstituicaoCancelamentoNfse>> SubstituirNfse(List<ServicoDTO> servicos)
        {
            var configuracaoNfse = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
            if (!configuracaoNfse.IsSuccess) throw new Exception(configuracaoNfse.Error.Description);

            var provider = BuildProvider(configuracaoNfse.Value);
            // RPS numbers continue from UltimoRps. With UltimoRps 50, two services get 51 and 52.
            var numero = configuracaoNfse.Value.UltimoRps + 1;
            var retornos = new List<ModelView.RetornoSubstituicaoCancelamentoNfse>();

            foreach (var servico in servicos)
            {
                if (servico != servicos.First()) await Task.Delay(2000);
                servico.Nfse.Rps.Numero = $"{numero}";

                var retorno = await provider.SubstituirNfse(servico.ToDeclaracaoPrestacaoServico(configuracaoNfse.Value, _sessionService), servico.Nfse.Numero);

                var ret = new ModelView.RetornoSubstituicaoCancelamentoNfse 
                {
                    Servico = servico,
                };

                // A failed substitution does not throw. The service is still reported, and its RPS
                // number is still consumed below.
                if (retorno.ListaMensagemRetorno != null && retorno.ListaMensagemRetorno.Count > 0)
                {
                    ret.Retorno = "Erro ao substituir a nota: " + string.Join("\n", retorno.ListaMensagemRetorno);
                }
                else
                {
                    ret.Retorno = "Substituída com sucesso";
                    servico.Nfse.Numero = retorno.RetSubstituicao.NfseSubstituidora.CompNfse.Nfse.InfNfse.Numero;
                    servico.Nfse.CodigoVerificacao = retorno.RetSubstituicao.NfseSubstituidora.CompNfse.Nfse.InfNfse.CodigoVerificacao;
                    ret.Sucesso = true;
                }

                retornos.Add(ret);

                // Only on success are the new note number, verification code and the replacing
                // note's XML saved.
                if (ret.Sucesso)
                {
                    var xml = NFSe.Helpers.XmlHelper.ToXmlString(retorno.RetSubstituicao.NfseSubstituidora.CompNfse);
                    await ApiHandler.ServicoController().SaveNfse(servico.Nfse);
                    await ApiHandler.ServicoController().SaveXmlNfse(new XmlNfseDTO { Nfse = servico.Nfse, Xml = xml });
                } 

                // The counter is advanced and saved after every service, whether it succeeded or
                // failed.
                configuracaoNfse.Value.UltimoRps = numero;
                numero ++;

                await ApiHandler.ConfiguracaoNfseController().Save(configuracaoNfse.Value);
            }

            return retornos;
        }

        /// <summary>
        /// Cancels each given note at the provider and collects one result per service. Successful
        /// ones are saved with Cancelada set, which EnviarLote later uses to issue a fresh NFS-e.
        /// </summary>
        public async Task<List<ModelView.RetornoSubstituicaoCancelamentoNfse>> CancelarNfse(List<ServicoDTO> servicos)
        {
            var configuracaoNfse = await ApiHandler.ConfiguracaoNfseController().GetByEmpresa();
            if (!configuracaoNfse.IsSuccess) throw new Exception(configuracaoNfse.Error.Description);

            var provider = BuildProvider(configuracaoNfse.Value);
            var retornos = new List<ModelView.RetornoSubstituicaoCancelamentoNfse>();

            foreach (var servico in servicos)
            {
                if (servico != servicos.First()) await Task.Delay(2000);
                var retorno = await provider.CancelarNfse(servico.ToDeclaracaoPrestacaoServico(configuracaoNfse.Value, _sessionService), servico.Nfse.Numero);
                var ret = new ModelView.RetornoSubstituicaoCancelamentoNfse()
                {
                    Servico = servico,
                };

                if (retorno.ListaMensagemRetorno != null && retorno.ListaMensagemRetorno.Count > 0)
                {
                    ret.Retorno = "Erro ao cancelar a nota: " + string.Join("\n", retorno.ListaMensagemRetorno);
                }
                else
                {
                    ret.Retorno = "Cancelada com sucesso";
                    ret.Sucesso = true;
                    servico.Nfse.Cancelada = true;
                    await ApiHandler.ServicoController().SaveNfse(servico.Nfse);
                }
                retornos.Add(ret);


                await ApiHandler.ConfiguracaoNfseController().Save(configuracaoNfse.Value);
            }

            return retornos;
        }

        /// <summary>
        /// Returns WebIss or Saatri according to ProvedorNfse, and null for any other value.
        /// </summary>
        private IProvider BuildProvider(ConfiguracaoNfseDTO configuracaoNfse)
        {
            var configNfse = configuracaoNfse.ToConfigNfse(_sessionService);

            IProvider provider = null;

            if (configuracaoNfse.ProvedorNfse == Dominio.Enumerations.ProvedorNfse.WebISS)
            {
                provider = new NFSe.Providers.WebIss(configNfse);
            }
            else if (configuracaoNfse.ProvedorNfse == Dominio.Enumerations.ProvedorNfse.Saatri)
            {
                provider = new NFSe.Providers.Saatri(configNfse);
            }

            return provider;
        }
    }
}
