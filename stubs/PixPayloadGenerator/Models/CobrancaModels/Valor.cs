// Stand-in for pix-payload-generator.net (Valor), written from the calls in 005_Pix/src/PixGenerator.cs.
namespace pix_payload_generator.net.Models.CobrancaModels
{
    public class Valor
    {
        /// <summary>Amount with a dot and two decimals, e.g. "12.50".</summary>
        public string Original { get; set; }
    }
}
