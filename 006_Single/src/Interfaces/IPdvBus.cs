/*
 * Declares the operations for one sale: opening it, editing its items, customer, employee and
 * operation nature, then finalizing or cancelling it. Lookups, printing and finalizing are
 * asynchronous and report outcome through a Result wrapper, while setters and item edits return
 * nothing.
 */
using Dominio.DTO;
using Dominio.Info;
using Dominio.Interface;
using Dominio.Results;
using Single.Model;
using System.Collections.ObjectModel;

namespace Single.Interfaces;

public interface IPdvBus
{
    void AbrirVenda(Single.Model.Enumerations.PdvVenda tipoVenda);
    /// <summary>
    /// Unlike the void overload keyed by a sale type, this overload takes a VendaDTO and is awaited
    /// for a Result&lt;bool&gt;.
    /// </summary>
    Task<Result<bool>> AbrirVenda(VendaDTO venda);
    void AddItem(ItemVenda itemVenda, decimal quantidade, Dominio.Enumerations.UnidadeMedida unidadeMedida);
    void RemoveItem(ItemVenda itemVenda);
    void OpenProduto(ItemVenda itemVenda);
    void SetNaturezaOperacaoOposta();
    void SetNaturezaOperacao(INatureza naturezaOperacao);
    void SetCliente(ClienteDTO cliente);
    void SetFuncionario(FuncionarioDTO funcionario);
    Task<Result<List<CaixaDTO>>> GetCaixas();
    ClienteDTO GetCliente();
    FuncionarioDTO GetFuncionario();
    void CancelarOperacao();
    ObservableCollection<ItemVenda> GetItems();
    Task<Result<bool>> FinalizarOperacao();
    Task<Result<bool>> Imprimir(IEntity entity, int copies, bool ignoreDefaultPrinter = false);
    Task<Result<List<ItemVenda>>> SearchItems(string textSearch);
    Task<Result<SearchedInfo<ItemVenda>>> SearchItems(ISearchInfo searchInfo);
    Task<Result<List<ItemVenda>>> MaisVendidos();
    bool IsPDVFiscal();
    bool IsVendaFiscal();
    INatureza GetNatureza();
    void SwapNfeNfce();
}
