namespace Dominio.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Rounds to cents, halves away from zero.
        /// </summary>
        public static decimal RoundCurrency(this decimal valor)
        {
            return Math.Round(valor, 2, MidpointRounding.AwayFromZero);
        }
    }
}
