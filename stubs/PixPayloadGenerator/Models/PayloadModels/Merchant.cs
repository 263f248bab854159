// Stand-in for pix-payload-generator.net (Merchant), written from the calls in 005_Pix/src/PixGenerator.cs.
namespace pix_payload_generator.net.Models.PayloadModels
{
    public class Merchant
    {
        public Merchant(string name, string city)
        {
            Name = name;
            City = city;
        }

        public string Name { get; }

        public string City { get; }
    }
}
