/*
 * Builds boleto requests and remittance files from the boleto configurations given at
 * construction. GerarBoletos has the user pick one configuration and asks for confirmation if any
 * item already has a boleto with it. It then creates one boleto per item for the item's APagar
 * amount and sends them to the API. GerarRemessa reloads the configuration from the API, generates
 * and saves a remittance code, and asks where to save the file. It remembers that folder in the
 * session settings and passes the boletos and path to the API.
 */
namespace Single.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Dominio.DTO;
    using Dominio.Extensions;
    using Dominio.Results;
    using Single.Services;

    public class BoletoHelper
    {
        private readonly List<ConfiguracaoBoletoDTO> _configuracoesBoleto;
        private readonly ISessionService _session;

        public BoletoHelper(List<ConfiguracaoBoletoDTO> configuracoesBoleto, ISessionService session)
        {
            _configuracoesBoleto = configuracoesBoleto;
            _session = session;
        }

        public List<ConfiguracaoBoletoDTO> ConfiguracoesBoleto => _configuracoesBoleto;

        public async Task<Result<List<BoletoDTO>>> GerarBoletos(List<ItemTituloDTO> itens)
        {
            // A null or empty configuration list fails with error 106 before any dialog opens.
            if (_configuracoesBoleto == null || _configuracoesBoleto.Count == 0)
            {
                return Result<List<BoletoDTO>>.Fail(new Error(106, "Nenhuma configuração de boleto encontrada"));
            }

            var configuracaoBoleto = DialogHelper.SelectConfiguracaoBoleto(_configuracoesBoleto);
            // Cancelling the selection returns a failure with a default Error, and nothing is
            // sent.
            if (configuracaoBoleto == null) return Result<List<BoletoDTO>>.Fail(new Error());

            if (itens.Any(x => x.Boletos.Any(c => c.ConfiguracaoBoleto.Id == configuracaoBoleto.Id)) &&
                !DialogHelper.YesOrNo("Um ou mais boletos já foram criados usando esta configuração. Deseja realmente prosseguir?"))
            {
                // Declining the confirmation also returns a default Error, and no boletos are
                // built.
                return Result<List<BoletoDTO>>.Fail(new Error());
            }

            var boletos = new List<BoletoDTO>();
            foreach (var itemTitulo in itens)
            {
                boletos.Add(new BoletoDTO
                {
                    ItemTitulo = itemTitulo,
                    ConfiguracaoBoleto = configuracaoBoleto,
                    Valor = itemTitulo.APagar
                });
                // Items are unchecked as they are queued, so they stay unchecked even if the API
                // call below fails.
                itemTitulo.IsChecked = false;
            }

            return await ApiClient.ApiHandler.BoletoController().GerarBoletos(boletos);
        }

        public async Task<Result<bool>> GerarRemessa(List<BoletoDTO> boletos, ConfiguracaoBoletoDTO configuracaoBoleto = null)
        {
            // With no configuration passed, the first boleto's is used; an empty list leaves it
            // null, so GerarCodigo is never called and error 107 follows.
            configuracaoBoleto ??= boletos.FirstOrDefault()?.ConfiguracaoBoleto;
            // The number is taken from the stored configuration (the boleto's copy may be older)
            // and saved back, so the next remittance gets the next number.
            if (configuracaoBoleto != null)
                configuracaoBoleto = (await ApiClient.ApiHandler.ConfiguracaoBoletoController().Get(configuracaoBoleto.Id)).Value ?? configuracaoBoleto;

            var codigo = configuracaoBoleto?.GerarCodigo();
            if (string.IsNullOrWhiteSpace(codigo))
            {
                return Result<bool>.Fail(new Error(107, "Não foi possível gerar o código de remessa"));
            }
            // The configuration with its new code is saved before the file dialog, so cancelling
            // the dialog afterwards does not undo the save.
            await ApiClient.ApiHandler.ConfiguracaoBoletoController().Save(configuracaoBoleto, true);

            // The suggested name is today's day and month followed by the code; for example, 5
            // March with code "12" gives "050312.REM".
            var caminho = DialogHelper.SaveFileDialog($"{DateTime.Today:ddMM}{codigo}.REM", DialogHelper.FilterFile.REM, _session.Settings?.CaminhoArquivoRemessa);
            if (string.IsNullOrWhiteSpace(caminho)) return Result<bool>.Fail(new Error());
            if (_session.Settings != null)
            {
                _session.Settings.CaminhoArquivoRemessa = System.IO.Directory.GetParent(caminho)?.FullName;
                LocalFileHelper.SaveSettings(_session.Settings);
            }

            // This clears the Boletos list of every item on the caller's own objects before the
            // request is sent.
            boletos.ForEach(x => x.ItemTitulo.Boletos = null);
            return await ApiClient.ApiHandler.BoletoController().GerarRemessa(boletos, caminho);
        }

    }
}
