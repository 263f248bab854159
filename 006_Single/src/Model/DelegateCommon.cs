/*
 * Declares a parameterless callback type that returns nothing, for code to hold and invoke.
 */
namespace Single.Model
{
    public delegate void CalcularTotaisDelegate();
}
