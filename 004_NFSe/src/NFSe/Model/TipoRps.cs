namespace NFSe.Model;

/// <summary>
/// Written as its ABRASF code.
/// </summary>
public enum TipoRps
{
    RPS = 1
}
