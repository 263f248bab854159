/*
 * Opens the current user's personal certificate store and keeps the certificates whose validity
 * period covers the current time, without chain checks. It shows the standard Windows certificate
 * picker for a single choice and returns the picker's collection.
 */
namespace Single.Helper
{
    using System.Security.Cryptography.X509Certificates;

    public class CertificateHelper
    {
        public X509Certificate2Collection GetCertificados()
        {
            var store = new X509Store("MY", StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            var foundCerts = store.Certificates
                .Find(X509FindType.FindByTimeValid, System.DateTime.Now, false);

            var fcollection = X509Certificate2UI.SelectFromCollection(foundCerts,
                "Seleção de Certificado",
                "Selecione um Certificado da Lista",
                X509SelectionFlag.SingleSelection);
            store.Close();

            return fcollection;
        }
    }
}
