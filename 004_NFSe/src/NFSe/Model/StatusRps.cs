namespace NFSe.Model;

/// <summary>
/// Written as its ABRASF code.
/// </summary>
public enum StatusRps
{
    Normal = 1
}
