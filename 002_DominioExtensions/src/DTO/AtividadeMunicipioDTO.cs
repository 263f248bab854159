namespace Dominio.DTO
{
    public class AtividadeMunicipioDTO : EntityDTO
    {
        /// <summary>
        /// Raised when the user marks this one as the default. The handler sets Padrao, so setting
        /// Padrao itself raises nothing.
        /// </summary>
        public event Action<AtividadeMunicipioDTO>? PadraoChanged;

        public bool IsPadrao
        {
            get => Padrao == true;
            set
            {
                if (value && Padrao != true)
                    PadraoChanged?.Invoke(this);
                RaisePropertyChanged();
            }
        }
        public string CodigoAtividade { get; set; }
    }
}
