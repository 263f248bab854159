/*
 * Two values: Sangria is 0 and Suprimento is 1; the trailing comma adds none.
 */
namespace Single.Model.Enumerations
{
    public enum SangriaSuprimento
    {
        Sangria,
        Suprimento,
    }
}
