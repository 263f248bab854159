using ApiClient.Factory;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Microsoft.Extensions.Logging.Abstractions;

// The classes share ApiHandler's static client and the address it reads, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ApiClient.Tests
{
    /// <summary>The search screens and the title, boleto and bank-return jobs, against the stand-in.</summary>
    public class SearchAndTitleTests : IClassFixture<ApiFixture>
    {
        private static async Task SignIn()
        {
            ApiHandler.SetClient(true, false, NullLogger.Instance);
            Assert.True((await ApiHandler.AuthenticationController().Authenticate(new AuthenticationDTO { Login = "admin@exemplo.com.br", Password = "admin" })).IsSuccess);
        }

        [Fact]
        public async Task ClientSearch_AppliesTheScreensFiltersAndOrder()
        {
            await SignIn();
            // A new group on every run, so clients saved by earlier tests or runs can never match
            // the group filter.
            var grupo = Guid.NewGuid().ToString("N");
            // Three of the four clients share the group; Carla is in SP and Dani is in another
            // group, so only Ana and Bruno pass both filters.
            foreach (var (nome, g, uf) in new[] { ("Bruno", grupo, "PR"), ("Ana", grupo, "PR"), ("Carla", grupo, "SP"), ("Dani", "Outro", "PR") })
                await ApiHandler.ClientesController().Save(new ClienteDTO { Nome = nome, Grupo = g, Endereco = new EnderecoDTO { UF = uf } });

            // As BuscaClienteViewModel asks through the factory's controller.
            var found = await ControllerFactory.GetController<ClienteDTO>().Search(new SearchClienteInfo { Grupo = grupo, Uf = "PR", Page = 1, Take = 50, OrderBy = OrderBy.Nome });

            // Bruno was saved before Ana, so getting Ana first shows that OrderBy.Nome was applied
            // rather than save order.
            Assert.Equal(["Ana", "Bruno"], found.Value.Items.Select(x => x.Nome));
        }

        [Fact]
        public async Task NfeSearch_ByPersonAndSituation_KeepsThoseMovements()
        {
            await SignIn();
            // A client made in this test, so a search by its id sees only the movements saved
            // below.
            var cliente = (await ApiHandler.ClientesController().Save(new ClienteDTO { Nome = "Destinatário" })).Value;
            // The operation's EmitenteDestinatario is a kind of person, not the person searched for.
            var natureza = new NaturezaOperacaoDTO { EmitenteDestinatario = TipoEntidade.Cliente };
            await ApiHandler.MovimentoController().Save(new MovimentoDTO { EmitenteDestinatario = cliente, NaturezaOperacao = natureza });
            // This movement has no EmitenteDestinatario, so the person filter must drop it even
            // though its nature names the same kind of person.
            await ApiHandler.MovimentoController().Save(new MovimentoDTO { NaturezaOperacao = natureza });

            // As NfeViewModel asks.
            var found = (await ApiHandler.MovimentoController().SearchNfe(new SearchNfeInfo { EmitenteDestinatario = cliente.Id })).Value;

            Assert.Equal(cliente.Id, Assert.Single(found.Items).EmitenteDestinatario.Id);

            // The situation filter keeps the cancelled movement, not the one never cancelled.
            var cancelado = (await ApiHandler.MovimentoController().Save(new MovimentoDTO { EmitenteDestinatario = cliente, NaturezaOperacao = natureza })).Value;
            // After the cancel, this client has one cancelled and one uncancelled movement; the
            // situation filter must keep only the cancelled one.
            await ApiHandler.MovimentoController().Cancelar(cancelado.Id);
            found = (await ApiHandler.MovimentoController().SearchNfe(new SearchNfeInfo { EmitenteDestinatario = cliente.Id, SituacaoMovimento = SituacaoMovimento.Cancelado })).Value;
            Assert.Equal(cancelado.Id, Assert.Single(found.Items).Id);
        }

        [Fact]
        public async Task TitleList_FiltersByType_AndEachInstalmentOpensItsTitle()
        {
            await SignIn();
            var receber = (await ApiHandler.NaturezaTituloController().Save(new NaturezaTituloDTO { TipoTitulo = TipoTitulo.Receber })).Value;
            var pagar = (await ApiHandler.NaturezaTituloController().Save(new NaturezaTituloDTO { TipoTitulo = TipoTitulo.Pagar })).Value;
            var cliente = (await ApiHandler.ClientesController().Save(new ClienteDTO { Nome = "Devedor" })).Value;
            // Saves a title with a single instalment of the given value and paid amount; only the
            // title worth 50 gets the client as Destinatario, which the IdPessoa search below
            // depends on.
            async Task<TituloDTO> Titulo(NaturezaTituloDTO natureza, decimal valor, decimal pago = 0) => (await ApiHandler.TituloController().Save(new TituloDTO
            {
                Natureza = natureza, Valor = valor, Destinatario = valor == 50 ? cliente : null, ItemTitulos = [new ItemTituloDTO { Parcela = 1, Valor = valor, ValorPago = pago }]
            })).Value;
            await Titulo(receber, 100, 40);
            await Titulo(receber, 50);
            var aPagar = await Titulo(pagar, 30);

            // Take = 1 with two matching receivables, so the totals checked below must cover the
            // whole filter and not just the page.
            var receivables = (await ApiHandler.TituloController().Search(new SearchTituloInfo { TipoTitulo = TipoTitulo.Receber, IdNaturezaTitulo = receber.Id, Page = 1, Take = 1 })).Value;
            var payables = (await ApiHandler.TituloController().Search(new SearchTituloInfo { TipoTitulo = TipoTitulo.Pagar, IdNaturezaTitulo = pagar.Id })).Value;

            // Traced: TotalCount counts both receivables; SaldoBaixado is the 40 paid on the 100
            // title; SaldoABaixar is the 60 still open on it plus the 50 title, giving 110.
            Assert.Equal((2, 40m, 110m), (receivables.TotalCount, receivables.SaldoBaixado, receivables.SaldoABaixar));
            // As BaixaTituloViewModel picks a person's titles.
            var doCliente = (await ApiHandler.TituloController().Search(new SearchTituloInfo { IdPessoa = cliente.Id })).Value;
            // Of the three titles, only the one worth 50 names the client, so exactly one item
            // comes back, carrying that instalment's value.
            Assert.Equal(50m, Assert.Single(doCliente.Items).ItemTitulo.Valor);
            var parcela = Assert.Single(payables.Items).ItemTitulo;
            // The listed instalment must carry its id, because GetByItemTitulo uses it to lead
            // back to the payable title.
            Assert.NotEqual(Guid.Empty, parcela.Id);
            Assert.Equal(aPagar.Id, (await ApiHandler.TituloController().GetByItemTitulo(parcela.Id)).Value.Id);
        }

        [Fact]
        public async Task BankReturn_SettlesTheInstalmentOfEachBoleto()
        {
            await SignIn();
            var natureza = (await ApiHandler.NaturezaTituloController().Save(new NaturezaTituloDTO { TipoTitulo = TipoTitulo.Receber })).Value;
            await ApiHandler.TituloController().Save(new TituloDTO { Natureza = natureza, Valor = 80, ItemTitulos = [new ItemTituloDTO { Parcela = 1, Valor = 80 }] });
            var info = new SearchTituloInfo { IdNaturezaTitulo = natureza.Id };
            // The nature is new, so its single title yields exactly one item, whose instalment is
            // used for the boleto.
            var parcela = Assert.Single((await ApiHandler.TituloController().Search(info)).Value.Items).ItemTitulo;

            var boletos = (await ApiHandler.BoletoController().GerarBoletos([new BoletoDTO { ItemTitulo = parcela, Valor = 80 }])).Value;
            // After the boleto is generated, the same search must flag the item with ComBoleto.
            Assert.True(Assert.Single((await ApiHandler.TituloController().Search(info)).Value.Items).ComBoleto);
            var arquivo = Path.GetTempFileName();
            // The remittance is written to a temporary file, whose bytes are then sent back as the
            // bank return file; the file is deleted once it has been read.
            await ApiHandler.BoletoController().GerarRemessa(boletos, arquivo);
            var retorno = (await ApiHandler.BoletoController().Retorno(new RetornoBoletoInfo { Content = File.ReadAllBytes(arquivo) })).Value;
            File.Delete(arquivo);
            var baixa = new BaixaTituloDTO();
            baixa.GerarItensBaixaTituloFromRetornoBoleto(retorno, null);

            var item = Assert.Single(baixa.Itens);
            // One settlement item for the one boleto, pointing at the original instalment for its
            // full 80.
            Assert.Equal((parcela.Id, 80m), (item.ItemTitulo.Id, item.LancamentoFinanceiro.Valor));
        }
    }
}
