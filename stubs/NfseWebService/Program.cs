// Stand-in for the municipal NFS-e web services (ABRASF 2.02 as WebISS answers it, 2.03 as
// Saatri answers it). Not the real services: a small SOAP endpoint that keeps in memory the lots
// and NFS-e it receives and answers from them.
// Start: dotnet run --project stubs/NfseWebService -- --urls "http://127.0.0.1:5090;https://127.0.0.1:5091"

namespace NfseWebService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            NfseWebServiceApp.Create(args).Run();
        }
    }
}
