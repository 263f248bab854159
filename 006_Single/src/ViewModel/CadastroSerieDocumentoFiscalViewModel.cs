/*
 * Exposes a fiscal document series' integer fields as strings for text input. A stored 0 is shown
 * as an empty string, so an unset field appears blank.
 */
using Dominio.DTO;
using Single.Services;
using System;

namespace Single.ViewModel
{
    public class CadastroSerieDocumentoFiscalViewModel : CadastroBaseViewModel<SerieDocumentoFiscalDTO>
    {
        public CadastroSerieDocumentoFiscalViewModel(ISessionService session) : base(session)
        {

        }

        public string Serie
        {
            // A value of 0 is shown as "", and any other value as its decimal text.
            get => Entity.Serie == 0 ? "" : Entity.Serie.ToString();
            set
            {
                // Parsed with int.Parse. Unlike UltimoNumero, this setter has no branch for blank
                // input.
                Entity.Serie = int.Parse(value);
                RaisePropertyChanged();
            }
        }

        public string UltimoNumero
        {
            get => Entity.UltimoNumero == 0 ? "" : Entity.UltimoNumero.ToString();
            set
            {
                // Blank or whitespace input stores 0, which the getter then shows as "" again.
                if (!string.IsNullOrWhiteSpace(value))
                    Entity.UltimoNumero = int.Parse(value);
                else
                    Entity.UltimoNumero = 0;
                RaisePropertyChanged();
            }
        }
    }
}
