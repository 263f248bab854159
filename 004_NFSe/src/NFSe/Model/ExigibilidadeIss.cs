namespace NFSe.Model;

/// <summary>
/// ABRASF code of the ISS liability; values come by cast from the Dominio enum.
/// </summary>
public enum ExigibilidadeIss
{
    Exigivel = 1
}
