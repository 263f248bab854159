using ApiClient.Configuration;
using ApiClient.Controllers;
using ApiClient.Factory;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using SingleApi;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace ApiClient.Tests
{
    /// <summary>The API stand-in, started in-process on a free port of 127.0.0.1, with ApiClient pointed at it.</summary>
    public sealed class ApiFixture : IAsyncLifetime
    {
        public WebApplication App { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system pick a free port; after StartAsync, App.Urls
            // reports the address actually bound.
            App = SingleApiServer.Create(["--urls", "http://127.0.0.1:0"]);
            await App.StartAsync();
            // This must follow StartAsync, because before binding the URL would still carry port
            // 0.
            Environment.SetEnvironmentVariable(ApiSettings.ApiUrl, App.Urls.First());
        }

        public async Task DisposeAsync() => await App.DisposeAsync();
    }

    /// <summary>
    /// IClassFixture shares one server, and so one EntityStore, across all tests here: entities
    /// saved by one test stay visible to the others.
    /// </summary>
    public class ApiClientTests(ApiFixture api) : IClassFixture<ApiFixture>
    {
        private const string Login = "admin@exemplo.com.br";

        /// <summary>A fresh client signed in as the seed user, as the login screen does.</summary>
        private static async Task SignIn()
        {
            // Every test calls SetClient first because the client is static and an earlier test
            // may have left it signed in or aimed at another address.
            ApiHandler.SetClient(true, false, NullLogger.Instance);
            var result = await ApiHandler.AuthenticationController().Authenticate(new AuthenticationDTO { Login = Login, Password = "admin" });
            Assert.True(result.IsSuccess, result.Error?.ToString());
        }

        [Fact]
        public async Task SignIn_KeepsTheTokenForLaterRequests()
        {
            ApiHandler.SetClient(true, false, NullLogger.Instance);
            // A fresh client has no token, and the server requires one for authentication/usuario
            // while exempting the other authentication actions, so this gives 401.
            var before = await ApiHandler.AuthenticationController().GetUsuario(Login);
            Assert.Equal(401, before.Error.Code);

            // After this call, the server's Tokens set holds the token it issued, and later
            // requests must carry it as "Bearer <token>" to pass the check.
            await ApiHandler.AuthenticationController().Authenticate(new AuthenticationDTO { Login = Login, Password = "admin" });
            var user = await ApiHandler.AuthenticationController().GetUsuario(Login);

            Assert.True(user.IsSuccess);
            Assert.Equal("Administrador", user.Value.Nome);
            Assert.Single(user.Value.Empresas);
        }

        [Fact]
        public async Task WrongPassword_GivesTheServerMessage()
        {
            ApiHandler.SetClient(true, false, NullLogger.Instance);
            var result = await ApiHandler.AuthenticationController().Authenticate(new AuthenticationDTO { Login = Login, Password = "errada" });

            Assert.True(result.IsFail);
            Assert.Equal(401, result.Error.Code);
            // The description is the detail of the server's problem details, not the raw body.
            var detail = result.Error.Details?.detail;
            Assert.False(string.IsNullOrWhiteSpace(detail));
            Assert.Equal(detail, result.Error.Description);
        }

        [Fact]
        public async Task StoppedServer_GivesAFailedResult()
        {
            // Binding port 0 and stopping at once yields a port the system reported free, where
            // nothing listens, so the connection is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable(ApiSettings.ApiUrlTeste, $"http://127.0.0.1:{port}");
            // The test sets ApiSettings.ApiUrlTeste just above and passes true as the second
            // argument, expecting the client to use that address.
            ApiHandler.SetClient(true, true, NullLogger.Instance);

            var result = await ApiHandler.ClientesController().Get(Guid.NewGuid());

            Assert.True(result.IsFail);
            Assert.Contains("conectar", result.Error.Description);
        }

        [Fact]
        public async Task Cliente_SaveGetSearchNavigateDelete()
        {
            await SignIn();
            var controller = ApiHandler.ClientesController();
            // A random 32-digit hex marker makes the search below match only this client, even
            // with other people in the shared store.
            var marca = Guid.NewGuid().ToString("N");
            // Neither DTO has an Id or Codigo, so the store assigns both; Codigo is the highest
            // Codigo among all the people sets plus one. If primeiro gets 7, segundo gets 8.
            var primeiro = (await controller.Save(new ClienteDTO { Nome = $"Cliente {marca}" })).Value;
            var segundo = (await controller.Save(new ClienteDTO { Nome = "Outro cliente" })).Value;
            Assert.NotEqual(Guid.Empty, primeiro.Id);

            Assert.Equal($"Cliente {marca}", (await controller.Get(primeiro.Id)).Value.Nome);

            var found = (await controller.Search(new SearchPessoaInfo { Search = marca, Page = 1, Take = 10 })).Value;
            Assert.Equal(primeiro.Id, Assert.Single(found.Items).Id);

            // The edit screens navigate through the factory's controller.
            var cadastro = ControllerFactory.GetController<ClienteDTO>();
            // Proximo from 7 returns the first client whose Codigo is above 7, which is segundo
            // (8). CanPrevious is true because 7 lies below 8.
            var proximo = (await cadastro.Navigate(new NavigationInfo { Codigo = primeiro.Codigo, NavigationDirection = NavigationInfo.Direction.Proximo })).Value;
            Assert.Equal(segundo.Id, proximo.Entity.Id);
            Assert.True(proximo.CanPrevious);
            var anterior = (await cadastro.Navigate(new NavigationInfo { Codigo = segundo.Codigo, NavigationDirection = NavigationInfo.Direction.Anterior })).Value;
            Assert.Equal(primeiro.Id, anterior.Entity.Id);

            Assert.True((await controller.Delete(primeiro.Id)).IsSuccess);
            // After the delete, EntityStore.Get finds nothing and throws ApiException(404).
            Assert.Equal(404, (await controller.Get(primeiro.Id)).Error.Code);
        }

        [Fact]
        public async Task GetCharts_SumsOpenInstalmentsByDueMonthAndSalesByDay()
        {
            await SignIn();
            // Open amounts are 100-30=70 and 50-0=50, both due in July 2031, giving 120 under
            // "07/2031". The third instalment is fully paid (40 is not above 40), so it is left
            // out.
            await ApiHandler.TituloController().Save(new TituloDTO
            {
                Natureza = new NaturezaTituloDTO { TipoTitulo = TipoTitulo.Receber },
                ItemTitulos = [new() { DataVencimento = new(2031, 7, 10), Valor = 100, ValorPago = 30 }, new() { DataVencimento = new(2031, 7, 20), Valor = 50 },
                    new() { DataVencimento = new(2031, 8, 1), Valor = 40, ValorPago = 40 }]
            });
            // An outgoing movement dated today falls inside the chart's 30-day window and becomes
            // one point of 25 for today.
            await ApiHandler.MovimentoController().Save(new MovimentoDTO { NaturezaMovimento = NaturezaMovimento.Saida, DataMovimento = DateTime.Today, ValorTotal = 25 });

            var charts = (await ApiHandler.TemplateDashboardController().GetCharts()).Value;

            var receber = charts.Single(c => c.Title == "Contas a receber em aberto");
            Assert.Equal(ChartCategory.Financeiro, receber.Category);
            Assert.Equal(120, Assert.Single(receber.Points, p => p.Key.EndsWith("2031")).Value);
            // This holds only while the store has no open, uncancelled payable instalments.
            Assert.Empty(charts.Single(c => c.Title == "Contas a pagar em aberto").Points);
            var vendas = charts.Single(c => c.Category == ChartCategory.Movimento);
            // The key must use the dd/MM/yyyy invariant format that Charts writes.
            Assert.Equal(new KeyValuePair<string, decimal>(DateTime.Today.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), 25), Assert.Single(vendas.Points));
        }

        [Fact]
        public async Task GetByEmpresa_UsesTheCompanySetBySetEmpresa()
        {
            await SignIn();
            var empresa = new EmpresaDTO { Id = Guid.NewGuid() };
            // The test expects the saved configuration to be tied to this company and found only
            // while it is the current company.
            ApiHandler.SetEmpresa(empresa);
            var saved = (await ApiHandler.ConfiguracaoNfeController().Save(new ConfiguracaoNfeDTO { CSC = "123" })).Value;

            Assert.Equal(saved.Id, (await ApiHandler.ConfiguracaoNfeController().GetByEmpresa()).Value.Id);
            ApiHandler.SetEmpresa(new EmpresaDTO { Id = Guid.NewGuid() });
            Assert.Null((await ApiHandler.ConfiguracaoNfeController().GetByEmpresa()).Value);
        }

        [Fact]
        public async Task Factory_ServesTypesWithoutAController_AndEmpresasTabReflection()
        {
            await SignIn();
            Assert.IsType<TituloController>(ControllerFactory.GetController<TituloDTO>());

            // CarteiraBancariaDTO has no controller of its own; EmpresasTab reaches it by reflection.
            var controller = typeof(ControllerFactory).GetMethod("GetController")!.MakeGenericMethod(typeof(CarteiraBancariaDTO)).Invoke(null, null)!;
            var carteira = (await ((IController<CarteiraBancariaDTO>)controller).Save(new CarteiraBancariaDTO { Descricao = "Carteira" })).Value;
            var empresa = (await ApiHandler.EmpresasController().Save(new EmpresaDTO { Nome = "Filial" })).Value;
            // Type.GetMethod(string) throws AmbiguousMatchException when more than one public
            // method has that name. The lookups below therefore need LinkEmpresa and GetEmpresas
            // to have no overloads.
            var type = typeof(ControllerBase<>).MakeGenericType(typeof(CarteiraBancariaDTO));

            await (Task<Result<bool>>)type.GetMethod("LinkEmpresa")!.Invoke(controller, [new LinkEmpresaInfo { EmpresaId = empresa.Id, EntityId = carteira.Id }, "", "", 0])!;
            var empresas = await (Task<Result<List<EmpresaDTO>>>)type.GetMethod("GetEmpresas")!.Invoke(controller, [carteira.Id, "", "", 0])!;

            Assert.True(empresas.IsSuccess, empresas.Error?.ToString());
            Assert.Equal("Filial", Assert.Single(empresas.Value).Nome);
        }
    }
}
