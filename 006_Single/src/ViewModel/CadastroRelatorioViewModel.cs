/*
 * Edits a report record whose properties read from and write straight through to Entity. SetEntity
 * copies the record's natureza list into the bindable Naturezas collection, and Save writes that
 * collection back before the base save. The report type is either Listagem or Entidade. Changing
 * the entity or switching to Listagem clears the collected naturezas. In Entidade mode, turning
 * one output format on turns the other three off, and switching to Entidade turns Csv off.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel
{
    public class CadastroRelatorioViewModel : CadastroBaseViewModel<RelatorioDTO>
    {
        public CadastroRelatorioViewModel(ISessionService session) : base(session)
        {
            // Add takes the current Natureza selection, while Remove receives the row to drop as
            // its command parameter.
            AddNaturezaCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(AddNatureza);
            RemoveNaturezaCommand = new CommunityToolkit.Mvvm.Input.RelayCommand<NaturezaRelatorioDTO>(RemoveNatureza);
        }

        /// <summary>
        /// Holds the description texts of every EntidadeRelatorio value; the Entidade property
        /// converts the chosen text back to the enum.
        /// </summary>
        public List<string> ListaEntidade { get; set; } = typeof(EntidadeRelatorio).GetEnumListDescriptions();

        public CommunityToolkit.Mvvm.Input.RelayCommand AddNaturezaCommand { get; set; }
        public CommunityToolkit.Mvvm.Input.RelayCommand<NaturezaRelatorioDTO> RemoveNaturezaCommand { get; set; }

        /// <summary>
        /// Adds the selected natureza unless one with the same Id is already listed, tagging it
        /// with the current Entidade. If Naturezas is null, Any yields null, so the check passes
        /// but the null-conditional Add does nothing.
        /// </summary>
        private void AddNatureza()
        {
            if (Natureza == null)
                return;
            if (Naturezas?.Any(x => x.IdNatureza == this.Natureza.Id) != true)
                Naturezas?.Add(new NaturezaRelatorioDTO
                {
                    Natureza = Natureza.ToStr,
                    IdNatureza = Natureza.Id,
                    EntidadeRelatorio = Entidade.GetEnumFromDescription<EntidadeRelatorio>()
                });
            // The selection is cleared even when the item was a duplicate: picking Id 5 twice
            // leaves one row and an empty picker.
            Natureza = null;
        }

        private void RemoveNatureza(NaturezaRelatorioDTO naturezaRelatorio)
        {
            if(naturezaRelatorio == null) 
                return;
            Naturezas?.Remove(naturezaRelatorio);
        }

        /// <summary>
        /// New records default to the first entidade and to the Listagem type. Records marked
        /// Padrao are also treated as inserting, whether new or not.
        /// </summary>
        protected override void Loaded()
        {
            SetTitle();

            // Inserting is set first because the defaults below depend on it.
            Inserting = Entity?.IsNew == true;
            if (Inserting)
            {
                Entidade = ListaEntidade?.FirstOrDefault();
                IsListagem = true;
            }
            if (Entity?.Padrao == true)
                Inserting = true;
        }

        /// <summary>
        /// Returns null without calling the base save when there is no entity. ToList copies the
        /// collection, so later UI edits do not change the list handed to the save.
        /// </summary>
        public override async Task<RelatorioDTO> Save()
        {
            if (Entity == null)
                return null;
            Entity.NaturezasRelatorio = Naturezas?.ToList();
            return await base.Save();
        }

        /// <summary>
        /// Runs after base.SetEntity so Entity is current. A null entity or a null list gives an
        /// empty collection, and assigning it raises PropertyChanged for Naturezas.
        /// </summary>
        protected override void SetEntity()
        {
            base.SetEntity();

            var list = new ObservableCollection<NaturezaRelatorioDTO>();
            foreach (var item in Entity?.NaturezasRelatorio ?? new List<NaturezaRelatorioDTO>())
                list.Add(item);
            Naturezas = list;
        }

        /// <summary>
        /// The type and format flags read Entity directly and have no fields of their own, so they
        /// are re-announced here for the UI to refresh after the entity changes.
        /// </summary>
        protected override void SetTitle()
        {
            if (Entity?.IsNew == true)
                Title = "Novo Cadastro";
            else
                Title = Entity?.Descricao;

            RaisePropertyChanged("IsListagem");
            RaisePropertyChanged("IsEntidade");
            RaisePropertyChanged("Pdf");
            RaisePropertyChanged("Csv");
            RaisePropertyChanged("Xml");
            RaisePropertyChanged("Zip");
        }

        public string? Descricao
        {
            get => Entity?.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Converts between the enum and its description text, and yields null when either the
        /// entity or its value is missing.
        /// </summary>
        public string? Entidade
        {
            get => Entity?.Entidade?.GetDescriptionFromEnum();
            set
            {
                Entity.Entidade = value?.GetEnumFromDescription<EntidadeRelatorio>();
                RaisePropertyChanged();
                // Each natureza row stores the entidade it was added under, so changing the
                // entidade discards the rows.
                Naturezas?.Clear();
            }
        }

        private ObservableCollection<NaturezaRelatorioDTO> naturezas;
        public ObservableCollection<NaturezaRelatorioDTO> Naturezas
        {
            get => naturezas;
            set
            {
                naturezas = value;
                RaisePropertyChanged();
            }
        }

        private EntityDTO natureza;
        /// <summary>
        /// The pending selection for AddNatureza. Its ToStr becomes the row's display text, and its
        /// Id is used for the duplicate check.
        /// </summary>
        public EntityDTO Natureza
        {
            get => natureza;
            set
            {
                natureza = value;
                RaisePropertyChanged();
            }
        }

        public bool IsListagem
        {
            // The setter writes Tipo only when value is true, so a false value leaves the type
            // unchanged. The Naturezas list and IsEntidade are refreshed either way.
            get => Entity?.Tipo == TipoRelatorio.Listagem;
            set
            {
                if (value)
                    Entity.Tipo = TipoRelatorio.Listagem;

                RaisePropertyChanged();
                RaisePropertyChanged("IsEntidade");
                Naturezas?.Clear();
            }
        }

        public bool IsEntidade
        {
            // Turning Entidade mode on forces Csv off through its property, which also notifies
            // the UI. Unlike IsListagem, this setter keeps the naturezas.
            get => Entity?.Tipo == TipoRelatorio.Entidade;
            set
            {
                if (value)
                {
                    Entity.Tipo = TipoRelatorio.Entidade;
                    Csv = false;
                }

                RaisePropertyChanged();
                RaisePropertyChanged("IsListagem");
            }
        }

        /// <summary>
        /// In Entidade mode the four formats are exclusive. For example, with Csv on, setting Pdf
        /// to true sets Csv, Xml and Zip to false. Those calls pass false, so they skip the
        /// exclusivity block and do not recurse.
        /// </summary>
        public bool Pdf
        {
            get => Entity?.Pdf ?? false;
            set
            {
                Entity.Pdf = value;
                if (IsEntidade && value)
                {
                    Csv = false;
                    Xml = false;
                    Zip = false;
                }

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same exclusivity as Pdf, here clearing Pdf, Xml and Zip.
        /// </summary>
        public bool Csv
        {
            get => Entity?.Csv ?? false;
            set
            {
                Entity.Csv = value;
                if (IsEntidade && value)
                {
                    Pdf = false;
                    Xml = false;
                    Zip = false;
                }

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same exclusivity as Pdf, here clearing Csv, Pdf and Zip.
        /// </summary>
        public bool Xml
        {
            get => Entity?.Xml ?? false;
            set
            {
                Entity.Xml = value;
                if (IsEntidade && value)
                {
                    Csv = false;
                    Pdf = false;
                    Zip = false;
                }

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same exclusivity as Pdf, here clearing Csv, Xml and Pdf.
        /// </summary>
        public bool Zip
        {
            get => Entity?.Zip ?? false;
            set
            {
                Entity.Zip = value;
                if (IsEntidade && value)
                {
                    Csv = false;
                    Xml = false;
                    Pdf = false;
                }

                RaisePropertyChanged();
            }
        }
    }
}
