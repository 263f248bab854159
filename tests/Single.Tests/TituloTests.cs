/*
 * Saves a new title of 100 in three instalments through TituloViewModel and reads it back through
 * the API's TituloController. Being in the NfeFixture collection, it does not run in parallel with
 * that collection's other tests.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Services;
using Single.ViewModel;

namespace Single.Tests
{
    [Collection(nameof(NfeFixture))]
    public class TituloTests
    {
        [Fact]
        public async Task Save_NewTitleIn3x_IsStoredWithItsThreeInstalments()
        {
            var viewModel = new TituloViewModel(new SessionService()) { Inserting = true };
            viewModel.Entity = new TituloDTO
            {
                Valor = 100m,
                DataEmissao = new DateTime(2026, 3, 2),
                FormaPagamento = new FormaPagamentoDTO { CondicaoPagamento = CondicaoPagamento.APrazo, Parcelas = 3, DiasPrimeiraParcela = 30, IntervaloDias = 30 }
            };

            var salvo = await viewModel.Save();
            // Reading back through the API checks what was stored, not what the view model holds.
            var guardado = await ApiHandler.TituloController().Get(salvo.Id);

            Assert.True(guardado.IsSuccess, guardado.Error?.ToString());
            Assert.Equal(3, guardado.Value.ItemTitulos.Count);
            Assert.Equal(100m, guardado.Value.ItemTitulos.Sum(x => x.Valor));
        }
    }
}
