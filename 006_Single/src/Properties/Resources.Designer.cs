//------------------------------------------------------------------------------
// Strongly typed access to Properties/Resources.resx (the entries the code reads by name).
// The schema entries (NFS-e XSD) are read through ResourceManager by LocalFileHelper.VerifySchemas.
//------------------------------------------------------------------------------

namespace Single.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager? resourceMan;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Single.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo? Culture { get; set; }

        /// <summary>Municipalities, one "uf|name|IBGE code" per line (CRLF).</summary>
        internal static string municipios => ResourceManager.GetString("municipios", Culture)!;

        /// <summary>States, one "uf|IBGE code" per line (CRLF).</summary>
        internal static string ufs => ResourceManager.GetString("ufs", Culture)!;

        /// <summary>XAML DataTemplate of an AutoCompleteTextBox item; "{Details}" names the detail property.</summary>
        internal static string AutoCompleteItemTemplate => ResourceManager.GetString("AutoCompleteItemTemplate", Culture)!;

        /// <summary>XAML DataTemplate of a DataGrid row with the column placeholders.</summary>
        internal static string DataGridItemTemplate => ResourceManager.GetString("DataGridItemTemplate", Culture)!;
    }
}
