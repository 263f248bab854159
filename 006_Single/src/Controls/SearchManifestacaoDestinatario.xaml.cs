/*
 * Holds the filters of a SearchManifestacaoDestinatarioInfo search as bindable properties and
 * copies them in and out. SetSearchInfo turns the saved month list into an ObservableCollection
 * and maps missing flags to false. GetSearchInfo builds a new Info from the current values and
 * sends months only when Periodo is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NFe.Classes.Informacoes.Identificacao.Tipos;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchManifestacaoDestinatario.xaml
    /// </summary>
    public partial class SearchManifestacaoDestinatario : Controls.SearchInfoControl
    {
        public SearchManifestacaoDestinatario()
        {
            InitializeComponent();
        }

        public override void SetSearchInfo(Dominio.Info.ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);

            if (searchInfo is not Dominio.Info.SearchManifestacaoDestinatarioInfo info)
                return;

            // The months go into a new collection, so edits in the control leave the Info's list
            // untouched; a null list becomes an empty collection.
            var mesesCollection = new System.Collections.ObjectModel.ObservableCollection<DateTime?>();
            foreach (var mes in info.Meses ?? new List<DateTime?>())
            {
                mesesCollection.Add(mes);
            }
            Meses = mesesCollection;

            Chave = info.Chave;
            // Null flags become false because the bound properties are plain bool.
            SemMovimento = info.SemMovimento ?? false;
            Numero = info.Numero;
            Periodo = info.Periodo ?? false;
        }
        /// <summary>
        /// The override returns the derived Info type through a covariant return. Meses is copied
        /// with ToList, so clearing it below empties only the returned list and keeps the months in
        /// the control. A null Meses stays null, and ?.Clear then does nothing.
        /// </summary>
        public override Dominio.Info.SearchManifestacaoDestinatarioInfo GetSearchInfo()
        {
            var retorno = new Dominio.Info.SearchManifestacaoDestinatarioInfo()
            {
                Chave = Chave,
                SemMovimento = SemMovimento,
                Meses = Meses?.ToList(),
                Numero = Numero,
                Periodo = this.Periodo,
            };

            if (!this.Periodo)
                retorno.Meses?.Clear();

            return retorno;
        }

        private ObservableCollection<DateTime?> meses;
        public ObservableCollection<DateTime?> Meses
        {
            get { return meses; }
            set
            {
                meses = value;
                RaisePropertyChanged();
            }
        }

        private bool semMovimento;
        public bool SemMovimento
        {
            get { return semMovimento; }
            set
            {
                semMovimento = value;
                RaisePropertyChanged();
            }
        }

        private string numero;
        public string Numero
        {
            get { return numero; }
            set
            {
                numero = value;
                RaisePropertyChanged();
            }
        }

        private string chave;
        public string Chave
        {
            get { return chave; }
            set
            {
                chave = value;
                RaisePropertyChanged();
            }
        }

        private bool periodo;
        public bool Periodo
        {
            get { return periodo; }
            set
            {
                periodo = value;
                RaisePropertyChanged();
            }
        }
    }
}
