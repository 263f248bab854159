/*
 * Maps a FormatoRelatorio value to the relative URI of its file-type icon. Converting back throws.
 */
using Dominio.Enumerations;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Single.Converters
{
    public class FormatoRelatorioFileConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FormatoRelatorio formatoRelatorio)
            {
                // An enum value outside Csv, Xml, Pdf and Zip, such as a numeric cast with no
                // named member, yields null.
                return formatoRelatorio switch
                {
                    FormatoRelatorio.Csv => new Uri("/Resources/csv.png", UriKind.Relative),
                    FormatoRelatorio.Xml => new Uri("/Resources/xml.png", UriKind.Relative),
                    FormatoRelatorio.Pdf => new Uri("/Resources/pdf.png", UriKind.Relative),
                    FormatoRelatorio.Zip => new Uri("/Resources/zip.png", UriKind.Relative),
                    _ => null
                };
            }
                        
            // Null or a value that is not the enum also gives null, so the bound image shows
            // nothing.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
