/*
 * Search control for invoices that restores and captures month, client, contract, client-group and
 * invoice-state filters. SetSearchInfo acts only on a SearchFaturaInfo: it fetches the client and
 * contract by Id, loads client groups with a blank first entry, copies the months and then picks
 * one state among Todas, Geradas and NaoGeradas. GetSearchInfo turns the current selections into a
 * new SearchFaturaInfo, writing each state flag as true or null. Geradas and NfseEnviada are
 * linked, since clearing Geradas also clears NfseEnviada.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchFatura.xaml
    /// </summary>
    public partial class SearchFatura : SearchInfoControl
    {

        public SearchFatura()
        {
            InitializeComponent();
        }
        #region Properties
        /// <summary>
        /// Months are nullable, and the list is copied both in and out, so edits to a returned info
        /// do not alter this collection.
        /// </summary>
        public ObservableCollection<DateTime?> Meses
        {
            get => meses;
            set
            {
                meses = value;
                RaisePropertyChanged(nameof(Meses));
            }
        }
        public ObservableCollection<string> GruposCliente
        {
            get => gruposCliente;
            set
            {
                gruposCliente = value;
                RaisePropertyChanged(nameof(GruposCliente));
            }
        }
        public ClienteDTO Cliente
        {
            get => cliente;
            set
            {
                cliente = value;
                RaisePropertyChanged(nameof(Cliente));
            }
        }
        public ContratoDTO Contrato
        {
            get => contrato;
            set
            {
                contrato = value;
                RaisePropertyChanged(nameof(Contrato));
            }
        }
        public string GrupoCliente
        {
            get => grupoCliente;
            set
            {
                grupoCliente = value;
                RaisePropertyChanged(nameof(GrupoCliente));
            }
        }
        public bool Todas
        {
            get => todas;
            set
            {
                todas = value;
                RaisePropertyChanged(nameof(Todas));
            }
        }
        public bool Geradas
        {
            get => geradas;
            set
            {
                geradas = value;
                // Only clearing Geradas touches NfseEnviada; setting it to true leaves NfseEnviada
                // as it was, and the NfseEnviada notification is raised before the Geradas one.
                if (!value) 
                    NfseEnviada = false;
                RaisePropertyChanged(nameof(Geradas));
            }
        }
        public bool NaoGeradas
        {
            get => naoGeradas;
            set
            {
                naoGeradas = value;
                RaisePropertyChanged(nameof(NaoGeradas));
            }
        }
        public bool NfseEnviada
        {
            get => nfseEnviada;
            set
            {
                nfseEnviada = value;
                RaisePropertyChanged(nameof(NfseEnviada));
            }
        }

        #endregion
        #region fields
        ObservableCollection<DateTime?> meses;
        ObservableCollection<string> gruposCliente;
        string grupoCliente;
        ClienteDTO cliente;
        ContratoDTO contrato;
        bool todas;
        bool geradas;
        bool naoGeradas;
        bool nfseEnviada;
        #endregion
        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);
            if (searchInfo is not SearchFaturaInfo info) return;

            // Client and contract are fetched only when an Id was saved; otherwise the current
            // selection is kept.
            if (info.IdCliente != null) Cliente = (await ApiHandler.ClientesController().Get(info.IdCliente.Value)).Value;
            if (info.IdContrato != null) Contrato = (await ApiHandler.ContratoController().Get(info.IdContrato.Value)).Value;

            var gruposCliente = await ApiHandler.ClientesController().GetGrupos();
            // A null group list becomes empty, so the collection holds at least the blank entry.
            GruposCliente = new(gruposCliente.Value ?? Enumerable.Empty<string>());
            GruposCliente.Insert(0, "");


            ObservableCollection<DateTime?> meses = new();
            foreach (var mes in info.Meses ?? new())
            {
                meses.Add(mes);
            }
            Meses = meses;

            // A blank or whitespace saved group leaves GrupoCliente unchanged.
            if (!string.IsNullOrWhiteSpace(info.GrupoCliente))
                GrupoCliente = info.GrupoCliente;

            // SomenteGeradas takes priority over SomenteAGerar; when neither is true, Todas is
            // selected. NfseEnviada is restored with Geradas, the only state that keeps it.
            if (info.SomenteGeradas ?? false)
            {
                Geradas = true;
                NfseEnviada = info.NfseEnviada ?? false;
            }

            else if (info.SomenteAGerar ?? false)
                NaoGeradas = true;

            else
                Todas = true;

        }

        public override ISearchInfo GetSearchInfo()
        {
            // Example: with Geradas true and NfseEnviada false, the info carries SomenteGeradas
            // true, SomenteAGerar null and NfseEnviada null; Todas is not written, so an
            // all-invoices search shows as both state flags null.
            return new SearchFaturaInfo()
            {
                Meses = Meses?.ToList() ?? new(),
                IdCliente = Cliente?.Id,
                IdContrato = Contrato?.Id,
                SomenteGeradas = Geradas ? true : null,
                SomenteAGerar = NaoGeradas ? true : null,
                NfseEnviada = NfseEnviada ? true : null,
                GrupoCliente = GrupoCliente
            };
        }


    }
}
