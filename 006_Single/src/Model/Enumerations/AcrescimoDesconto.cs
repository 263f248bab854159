/*
 * Two values: Desconto is 0, the default, and Acrescimo is 1.
 */
namespace Single.Model.Enumerations
{
    public enum AcrescimoDesconto
    {
        Desconto,
        Acrescimo
    }
}
