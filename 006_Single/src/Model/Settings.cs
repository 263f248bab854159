namespace Single.Model
{
    /// <summary>
    /// Local settings of this machine, kept as settings.json in the app-data folder (LocalFileHelper).
    /// UpdateUrl is the Velopack release source (URL or folder) the updater checks; empty means no
    /// update check.
    /// </summary>
    public class Settings
    {
        public List<Certificate>? Certificate { get; set; }
        public string? Printer { get; set; }
        public string? CaminhoArquivoRemessa { get; set; }
        public string? CaminhoArquivoRetorno { get; set; }
        public string? UltimoCaminhoOfx { get; set; }
        public string? UltimoCaminhoArquivo { get; set; }
        public string? UltimoCaminhoPasta { get; set; }
        public string? Usuario { get; set; }
        public bool ManterConectado { get; set; }
        public Guid? UltimaEmpresa { get; set; }
        public bool Teste { get; set; }
        public bool Fullscreen { get; set; }
        public MainMode LastMode { get; set; }
        public string? UpdateUrl { get; set; }
    }
}
