/*
 * Backs the detail view of one table (mesa). SetMesas supplies a list used for stepping between
 * tables by Numero. Before a table is shown, it is reloaded from the controller by Id, and opening
 * or closing it saves a status change. StatusMesa, Aberta, Abertura and Numero are all read
 * through Entity. The previous and next commands are re-evaluated after each reload.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using Single.Extensions;
using Dominio.Enumerations;
using System.Linq;
using System.Collections.ObjectModel;
using Single.Helper;
using Dominio.DTO;
using Dominio.Results;
using System.Collections.Generic;
using Dominio.Info;

namespace Single.ViewModel
{
    public class MesaViewModel : CadastroBaseViewModel<MesaDTO>
    {
        /// <summary>
        /// Plain list used for the previous and next lookups; Mesas is the bindable copy of the
        /// same items.
        /// </summary>
        private List<MesaDTO>? _mesas;

        public MesaViewModel(Services.ISessionService session) : base(session)
        {
            OpenMesaCommand = new RelayCommand(OpenMesa);
            CloseMesaCommand = new RelayCommand(CloseMesa);
            PreviousMesaCommand = new RelayCommand(PreviousMesa, CanPreviousMesa);
            NextMesaCommand = new RelayCommand(NextMesa, CanNextMesa);
            SelectMesaCommand = new RelayCommand<MesaDTO>(SelectMesa);
        }

        /// <summary>
        /// Keeps the list for navigation and builds a fresh collection, so assigning it through
        /// Mesas raises a single change notification.
        /// </summary>
        public void SetMesas(List<MesaDTO> mesas)
        {
            _mesas = mesas;
            var m = new ObservableCollection<MesaDTO>();
            foreach (var item in _mesas)
            {
                m.Add(item);
            }
            Mesas = m;
        }

        /// <summary>
        /// Reloads the table by Id rather than showing the passed item, and Entity stays unchanged
        /// if the result fails. The previous and next commands are refreshed either way, since
        /// their availability depends on Entity's Numero.
        /// </summary>
        public async override void SetEntity(MesaDTO entity)
        {
            var result = await _controller.Get(entity.Id);
            if (this.ProccessResult(result))
            {
                Entity = result.Value;
            }

            NextMesaCommand?.NotifyCanExecuteChanged();
            PreviousMesaCommand?.NotifyCanExecuteChanged();
        }

        protected override void SetEntity()
        {
            // A null property name tells bindings that every property changed, so the derived
            // StatusMesa, Aberta, Abertura and Numero are re-read.
            RaisePropertyChanged(null);
        }

        public RelayCommand OpenMesaCommand { get; set; }
        public RelayCommand CloseMesaCommand { get; set; }
        public RelayCommand PreviousMesaCommand { get; set; }
        public RelayCommand NextMesaCommand { get; set; }
        public RelayCommand<MesaDTO> SelectMesaCommand { get; set; }

        private async void OpenMesa()
        {
            // The status is set before saving so the saved entity carries it. On failure it is put
            // back to Fechada; on success Entity is replaced with the saved copy.
            StatusMesa = StatusMesa.Aberta;

            var result = await _controller.Save(Entity, false);
            if (!this.ProccessResult(result))
            {
                StatusMesa = StatusMesa.Fechada;
                return;
            }

            Entity = result.Value;
        }

        private async void CloseMesa()
        {
            // Same pattern as OpenMesa, reverting to Aberta on failure; here the saved value is
            // not copied back into Entity.
            StatusMesa = StatusMesa.Fechada;

            var result = await _controller.Save(Entity, false);
            if (!this.ProccessResult(result))
            {
                StatusMesa = StatusMesa.Aberta;
            }
        }

        private void SelectMesa(MesaDTO? mesa)
        {
            if (mesa is null) return;

            SetEntity(mesa);
        }

        private void PreviousMesa()
        {
            // Takes the closest lower Numero: with tables 1, 3 and 7 and Entity at 3, this picks
            // 1. Nothing happens when no number is lower.
            var mesa = _mesas?.Where(x => x.Numero < Entity?.Numero).OrderByDescending(x => x.Numero).FirstOrDefault();
            if (mesa is not null) SetEntity(mesa);
        }

        private bool CanPreviousMesa()
        {
            // False when Entity or the list is null, since a lifted comparison with null yields
            // false; with tables 1, 3 and 7 it is false only at 1.
            return Entity?.Numero > _mesas?.Min(x => x.Numero);
        }

        private void NextMesa()
        {
            var mesa = _mesas?.Where(x => x.Numero > Entity?.Numero).OrderBy(x => x.Numero).FirstOrDefault();
            if (mesa is not null) SetEntity(mesa);
        }

        private bool CanNextMesa()
        {
            // Mirror of CanPreviousMesa: false at the highest number, here 7.
            return Entity?.Numero < _mesas?.Max(x => x.Numero);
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

        public StatusMesa StatusMesa
        {
            get
            {
                // With no Entity loaded, the table reads as closed.
                return Entity?.StatusMesa ?? StatusMesa.Fechada;
            }
            set
            {
                // The setter requires Entity to be set. Aberta is notified too because it is
                // derived from this value.
                Entity!.StatusMesa = value;
                RaisePropertyChanged(nameof(StatusMesa));
                RaisePropertyChanged(nameof(Aberta));
            }
        }

        public bool Aberta => StatusMesa == StatusMesa.Aberta;

        public DateTime? Abertura => Entity?.MovimentoMesa?.Abertura;

        /// <summary>
        /// 0 stands for no table loaded.
        /// </summary>
        public int Numero => Entity?.Numero ?? 0;
    }
}
