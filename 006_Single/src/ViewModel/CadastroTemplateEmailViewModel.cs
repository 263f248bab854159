/*
 * Edits an e-mail template's description, subject, entidade and HTML body, each written straight
 * through to Entity. New records default to the first entidade description. IsDesign is view state
 * kept only in this class and never stored on the entity.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Services;
using System.Collections.Generic;

namespace Single.ViewModel
{
    public class CadastroTemplateEmailViewModel : CadastroBaseViewModel<TemplateEmailDTO>
    {
        /// <summary>
        /// Backs IsDesign; it is never copied to or from Entity.
        /// </summary>
        private bool isDesign;
        public CadastroTemplateEmailViewModel(ISessionService session) : base(session) { }

        /// <summary>
        /// SetTitle runs first, then the insert state is set. A new record gets the first listed
        /// entidade, and records marked Padrao are treated as inserting whether new or not.
        /// </summary>
        protected override void Loaded()
        {
            SetTitle();

            Inserting = Entity?.IsNew == true;
            if (Inserting)
                Entidade = ListaEntidade[0];
            if (Entity.Padrao == true)
                Inserting = true;
        }

        protected override void SetTitle()
        {
            if (Entity?.IsNew == true)
                Title = "Novo Cadastro";
            else
                Title = Entity.Descricao;
        }

        /// <summary>
        /// Holds the EntidadeRelatorio description texts. Loaded takes item 0 as the default for
        /// new templates.
        /// </summary>
        public List<string> ListaEntidade { get; set; } = typeof(EntidadeRelatorio).GetEnumListDescriptions();

        public string? Descricao
        {
            get => Entity?.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged();
            }
        }

        public string? Subject
        {
            get => Entity?.Subject;
            set
            {
                Entity.Subject = value;
                RaisePropertyChanged();
            }
        }

        public string? Entidade
        {
            // Converts the stored enum to its description text, and yields null when the entity or
            // its value is missing.
            get => Entity?.Entidade?.GetDescriptionFromEnum();
            set
            {
                Entity.Entidade = value?.GetEnumFromDescription<EntidadeRelatorio>();
                RaisePropertyChanged();
            }
        }

        public string? Html
        {
            get => Entity?.Html;
            set
            {
                Entity.Html = value;
                RaisePropertyChanged();
            }
        }
        public bool IsDesign
		{
			get => isDesign;
			set
			{
				isDesign = value;
				RaisePropertyChanged();	
			}
		}
	}
}
