/*
 * Shows, for each other company in the session company's business group, the running balance of
 * mutual transfers with it, and lets the user settle or add a transfer. Loaded builds one
 * MutuoModel per partner company from two API calls and fills Items with them. Quitar and
 * Transferir each build an inter-branch TransferenciaDTO for the chosen row, pass it to the base
 * CadastroEntity, and call Loaded again when that returns a result.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Newtonsoft.Json;
using Single.Extensions;
using Single.Helper;
using Single.Model;
using Single.Services;
using System.Collections.ObjectModel;
using System.Linq;

namespace Single.ViewModel
{
    [Module(Modules.Financeiro, SubModules.MutuoFinanceiro)]
    public class MutuoFinanceiroViewModel : ViewModelBase
    {
        public MutuoFinanceiroViewModel(ISessionService session) : base(session)
        {
            Items = new ObservableCollection<MutuoModel>();
            QuitarCommand = new RelayCommand<MutuoModel>(Quitar);
            TransferirCommand = new RelayCommand<MutuoModel>(Transferir);
        }

        /// <summary>
        /// Replaces Items with an empty collection before querying, so the view starts from an
        /// empty list and rows appear one by one as each partner's balance arrives. Nothing loads
        /// unless the session has a company that belongs to a business group.
        /// </summary>
        protected async override void Loaded()
        {
            RaisePropertyChanged(nameof(Empresa));
            Items = new ObservableCollection<MutuoModel>();

            if (Session.Empresa != null && Session.Empresa.GrupoEmpresarial != null)
            {
                var empresas = (await ApiHandler.EmpresasController().GetEmpresasGrupoEmpresarial(Session.Empresa.GrupoEmpresarial.Id)).Value;
                // The session's own company is excluded, so a group with three companies yields
                // two rows.
                foreach (var empresa in empresas.Where(x => x.Id != Session.Empresa.Id))
                {
                    var mutuo = (await ApiHandler.TransferenciaController().GetMutuo(new MutuoInfo()
                    {
                        IdEmpresa = Session.Empresa.Id,
                        IdEmpresaDestino = empresa.Id
                    })).Value;

                    var model = new MutuoModel()
                    {
                        Empresa = empresa,
                        Saldo = mutuo.Saldo,
                        SaldoNegativo = mutuo.Saldo < new decimal(0)
                    };

                    // A null transfer list is treated as empty.
                    foreach (var transferencia in mutuo.Transferencias ?? [])
                    {
                        // The flag is true when the transfer's destination branch is the session's
                        // company.
                        model.Transferencias?.Add(new MutuoModel.TransferenciaModel(transferencia, transferencia?.FilialDestino?.Id == Session.Empresa.Id));
                    }

                    Items.Add(model);
                }
            }
        }
        public RelayCommand<MutuoModel> QuitarCommand { get; set; }
        public RelayCommand<MutuoModel> TransferirCommand { get; set; }

        private void Quitar(MutuoModel mutuo)
        {
            if (mutuo == null)
            {
                return;
            }

            // Settles the balance by prefilling the transfer with its absolute value, so a balance
            // of -150.00 becomes a transfer of 150.00 to the row's company, dated today.
            var dto = new TransferenciaDTO()
            {
                EntreFiliais = true,
                FilialDestino = mutuo.Empresa,
                Data = DateTime.Today,
                Valor = Math.Abs(mutuo.Saldo)
            };

            var result = CadastroEntity(dto);
            if (result is not null)
            {
                Loaded();
            }
        }

        private void Transferir(MutuoModel mutuo)
        {
            if (mutuo == null)
            {
                return;
            }

            // Same as Quitar but leaves Valor unset.
            var dto = new TransferenciaDTO()
            {
                EntreFiliais = true,
                FilialDestino = mutuo.Empresa,
                Data = DateTime.Today
            };
            var result = base.CadastroEntity(dto);
            if (result is not null)
            {
                Loaded();
            }
        }

        /// <summary>
        /// The setter ignores the value and only raises change notification, because the text
        /// always comes from the session company's Fantasia.
        /// </summary>
        public string Empresa { get => Session.Empresa?.Fantasia; set => RaisePropertyChanged(nameof(Empresa)); }

        private ObservableCollection<MutuoModel> items;
        public ObservableCollection<MutuoModel> Items
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }
    }
}
