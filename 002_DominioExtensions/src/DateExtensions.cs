namespace Dominio.Extensions
{
    /// <summary>
    /// Date helpers for due dates and monthly periods.
    /// </summary>
    public static class DateExtensions
    {
        /// <summary>
        /// A due date on a weekend moves forward to Monday. With considerarSabado, Saturday counts
        /// as a valid day and only Sunday moves.
        /// </summary>
        public static DateTime GetNextValidDate(this DateTime data, bool considerarSabado = false)
        {
            while (data.DayOfWeek == DayOfWeek.Sunday || (!considerarSabado && data.DayOfWeek == DayOfWeek.Saturday))
                data = data.AddDays(1);

            return data;
        }

        /// <summary>
        /// The given day of a month; a day past the month's end becomes its last day (31 is 30 in April).
        /// </summary>
        public static DateTime DataNoMes(int ano, int mes, int dia)
        {
            return new DateTime(ano, mes, Math.Min(dia, DateTime.DaysInMonth(ano, mes)));
        }

        public static DateTime GetLastDayOfMonth(this DateTime data)
        {
            return new DateTime(data.Year, data.Month, DateTime.DaysInMonth(data.Year, data.Month));
        }
    }
}
