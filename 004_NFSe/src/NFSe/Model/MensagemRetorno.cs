namespace NFSe.Model;

/// <summary>
/// A message from the web service; ToString is the text shown to the user.
/// </summary>
public class MensagemRetorno
{
    public string Codigo { get; set; }

    public string Mensagem { get; set; }

    public string Correcao { get; set; }

    public override string ToString()
    {
        return string.IsNullOrWhiteSpace(Correcao) ? $"Erro: {Codigo} - {Mensagem}" : $"Erro: {Codigo} - {Mensagem} ({Correcao})";
    }
}
