/*
 * Shows the tables as a grid and switches it into an edit mode where tables can be added, removed,
 * deactivated or reactivated. Entering edit mode lists every stored table, inactive ones included,
 * plus a trailing placeholder item. Leaving it drops that placeholder, saves each table through
 * the controller and then shows only active ones. The Mesa command acts on a clicked item
 * depending on whether it is the placeholder, inactive, stored or new; outside edit mode it opens
 * a dialog for the item.
 */
using CommunityToolkit.Mvvm.Input;
using Single.Extensions;
using Single.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dominio;
using Dominio.DTO;
using Dominio.Results;
using Dominio.Enumerations;

namespace Single.ViewModel
{
    public class MesasViewModel : BuscaBaseViewModel<MesaDTO>
    {
        private ApiClient.Controllers.IController<MesaDTO> _controller => Controller;
        /// <summary>
        /// Full list including inactive tables, whereas Mesas shows only active ones outside edit
        /// mode.
        /// </summary>
        private List<MesaDTO>? _mesas;

        public MesasViewModel(Services.ISessionService session) : base(session)
        {
            MesaCommand = new RelayCommand<MesaDTO>(Mesa);
            Mesas = [];
        }

        public RelayCommand<MesaDTO> MesaCommand { get; set; }

        protected override async void Edit()
        {
            // The mode is toggled first, so the branch below runs for the state being entered.
            Editing = !Editing;

            if (Editing)
            {
                var mesas = new ObservableCollection<MesaDTO>();
                foreach (var item in _mesas ?? [])
                {
                    mesas.Add(item);
                }
                Mesas = mesas;

                // The placeholder must stay the last item, because leaving edit mode removes the
                // last element without checking it.
                Mesas?.Add(new() { Filler = true });
            }
            else
            {
                Mesas?.RemoveAt(Mesas.Count - 1);

                for (var i = 0; i < Mesas?.Count; i++)
                {
                    // Each table is saved in turn. A failed save leaves the local item in place,
                    // so _mesas may still hold unsaved changes.
                    var result = await _controller.Save(Mesas[i], false);
                    if (this.ProccessResult(result))
                    {
                        Mesas[i] = result.Value;
                    }
                }

                // The full list, inactive tables included, is kept before the display is filtered.
                _mesas = Mesas?.ToList();

                var mesas = new ObservableCollection<MesaDTO>();
                foreach (var item in _mesas?.Where(x => x.Status == Dominio.Enumerations.Status.Ativo) ?? [])
                {
                    mesas.Add(item);
                }
                Mesas = mesas;
            }
        }

        private void Mesa(MesaDTO? mesa)
        {
            if (mesa is null) return;

            // The placeholder is handled first. It becomes a real table numbered one above the
            // highest in Mesas, e.g. tables 1 to 5 give 6, or 1 if Mesas is null. A new
            // placeholder is then appended so one always stays last.
            if (mesa.Filler)
            {
                mesa.Filler = false;
                mesa.Numero = Mesas?.Max(x => x.Numero) + 1 ?? 1;
                Mesas?.Add(new() { Filler = true });

                // Items are changed in place, so the default view is refreshed to show the new
                // values.
                System.Windows.Data.CollectionViewSource.GetDefaultView(Mesas).Refresh();

                return;
            }

            // Checked before the edit branches, so an inactive table is offered reactivation
            // rather than removal.
            if (mesa.Status == Dominio.Enumerations.Status.Inativo)
            {
                if (DialogHelper.YesOrNo("Deseja realmente ativar esta mesa?"))
                    mesa.Status = Dominio.Enumerations.Status.Ativo;

                System.Windows.Data.CollectionViewSource.GetDefaultView(Mesas).Refresh();

                return;
            }

            // Stored tables are only marked inactive so they are still saved on leaving edit mode,
            // while tables not yet stored are removed outright.
            if (Editing && !mesa.IsNew)
            {
                if (DialogHelper.YesOrNo("Deseja realmente inativar esta mesa?"))
                    mesa.Status = Dominio.Enumerations.Status.Inativo;

                System.Windows.Data.CollectionViewSource.GetDefaultView(Mesas).Refresh();

                return;
            }

            if (Editing)
            {
                if (DialogHelper.YesOrNo("Deseja realmente remover esta mesa?"))
                    Mesas?.Remove(mesa);

                return;
            }

            // Outside edit mode, the dialog gets a copy of the list. A returned table replaces the
            // clicked one at its old index, and a null return leaves it as is.
            var index = (Mesas ??= []).IndexOf(mesa);
            mesa = DialogPdvHelper.Mesa(mesa, [.. Mesas]);
            if (mesa is not null) Mesas[index] = mesa;

            System.Windows.Data.CollectionViewSource.GetDefaultView(Mesas).Refresh();
        }

        private ObservableCollection<MesaDTO>? mesas;
        public ObservableCollection<MesaDTO>? Mesas
        {
            get => mesas;
            set
            {
                mesas = value;
                RaisePropertyChanged(nameof(Mesas));
            }
        }

        private bool editing;
        public bool Editing
        {
            get => editing;
            set
            {
                editing = value;
                RaisePropertyChanged(nameof(Editing));
            }
        }
    }
}
