using ApiClient;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Interface;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Interfaces;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.Pdv
{
    /// <summary>
    /// What every PDV sale shares: the item list (padded with filler rows for the grid), the
    /// customer and the salesperson. The subclasses hold the document being sold (movement or
    /// service) and its nature of operation.
    /// </summary>
    public abstract class PdvAbstract : IPdvBus
    {
        protected PdvAbstract(ISessionService session)
        {
            Session = session;
            Reset();
        }

        protected ISessionService Session { get; }

        protected ObservableCollection<ItemVenda> Itens { get; } = [];

        protected ClienteDTO? Cliente { get; set; }

        protected FuncionarioDTO? Funcionario { get; set; }

        /// <summary>
        /// Empties the sale. The customer goes back to the default consumer and the salesperson is
        /// cleared, unless resetCliente is false.
        /// </summary>
        protected virtual void Reset(bool resetCliente = true)
        {
            Itens.Clear();
            if (resetCliente)
            {
                Cliente = Session.ConsumidorPadrao;
                Funcionario = null;
            }
        }

        public virtual void AbrirVenda(PdvVenda tipoVenda) => Reset();

        /// <summary>
        /// Reopening a saved sale is offered only where the subclass supports it.
        /// </summary>
        public virtual Task<Result<bool>> AbrirVenda(VendaDTO? venda) =>
            Task.FromResult(Result<bool>.Fail(998, "Não é possível abrir esta venda neste PDV"));

        /// <summary>
        /// Adds the line with the chosen unit and quantity, numbered after the real items.
        /// </summary>
        public virtual void AddItem(ItemVenda itemVenda, decimal quantidade, UnidadeMedida unidadeMedida)
        {
            itemVenda.UnidadeMedida = unidadeMedida;
            itemVenda.Quantidade = quantidade;
            itemVenda.NItem = Itens.Count(x => !x.Filler) + 1;
            Itens.Add(itemVenda);
            Itens.FillItems();
        }

        public virtual void RemoveItem(ItemVenda itemVenda)
        {
            Itens.Remove(itemVenda);

            int nItem = 1;
            foreach (var item in Itens.Where(x => !x.Filler))
                item.NItem = nItem++;

            Itens.FillItems();
        }

        /// <summary>
        /// Only goods sales have an item editor.
        /// </summary>
        public virtual void OpenProduto(ItemVenda itemVenda) { }

        public abstract void SetNaturezaOperacaoOposta();

        public abstract void SetNaturezaOperacao(INatureza? naturezaOperacao);

        public virtual void SetCliente(ClienteDTO? cliente) => Cliente = cliente;

        public virtual void SetFuncionario(FuncionarioDTO? funcionario) => Funcionario = funcionario;

        /// <summary>
        /// The open drawer of this station, if any.
        /// </summary>
        public virtual async Task<Result<List<CaixaDTO>>> GetCaixas()
        {
            if (Session.Pdv == null)
                return Result<List<CaixaDTO>>.Success(new List<CaixaDTO>());

            var caixa = await ApiHandler.PdvController().GetCaixa(Session.Pdv.Id);
            if (caixa.IsFail)
                return Result<List<CaixaDTO>>.Fail(caixa.Error);

            return Result<List<CaixaDTO>>.Success(caixa.Value == null ? new List<CaixaDTO>() : new List<CaixaDTO> { caixa.Value });
        }

        public ClienteDTO? GetCliente() => Cliente;

        public FuncionarioDTO? GetFuncionario() => Funcionario;

        public virtual void CancelarOperacao() => Reset();

        public ObservableCollection<ItemVenda> GetItems() => Itens;

        public abstract Task<Result<bool>> FinalizarOperacao();

        /// <summary>
        /// A saved service opens in the report viewer with its standard report; other entities are
        /// printed by the subclass that sells them.
        /// </summary>
        public virtual Task<Result<bool>> Imprimir(IEntity entity, int copies, bool ignoreDefaultPrinter = false)
        {
            if (entity is not ServicoDTO servico)
                return Task.FromResult(Result<bool>.Fail(0, "Não é possível imprimir este documento neste PDV"));

            DialogHelper.Relatorio(new RelatorioInfo
            {
                Entidade = EntidadeRelatorio.Servico,
                Padrao = true,
                Tipo = TipoRelatorio.Entidade,
                Entity = servico,
                FormatoRelatorio = FormatoRelatorio.Pdf
            });

            return Task.FromResult(Result<bool>.Success(true));
        }

        public abstract Task<Result<List<ItemVenda>>> SearchItems(string textSearch);

        public abstract Task<Result<SearchedInfo<ItemVenda>>> SearchItems(ISearchInfo searchInfo);

        public abstract Task<Result<List<ItemVenda>>> MaisVendidos();

        public abstract bool IsPDVFiscal();

        public abstract bool IsVendaFiscal();

        public virtual INatureza? GetNatureza() => null;

        public virtual void SwapNfeNfce() { }
    }
}
