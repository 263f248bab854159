// Stand-in for pix-payload-generator.net (Cobranca), written from the calls in 005_Pix/src/PixGenerator.cs.
using pix_payload_generator.net.Models.PayloadModels;

namespace pix_payload_generator.net.Models.CobrancaModels
{
    /// <summary>A charge on a Pix key; its amount is optional.</summary>
    public class Cobranca
    {
        public Cobranca(string chave)
        {
            Chave = chave;
        }

        public string Chave { get; }

        public Valor Valor { get; set; }

        public Payload ToPayload(string txId, Merchant merchant)
        {
            return new Payload(Chave, Valor?.Original, merchant, txId);
        }
    }
}
