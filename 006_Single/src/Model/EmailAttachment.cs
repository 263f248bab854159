/*
 * Email attachment given as a content stream with its file name and media type.
 */
namespace Single.Model
{
    public class EmailAttachment
    {
        public Stream Stream { get; set; }
        public string Name { get; set; }
        public string MediaType { get; set; }
    }
}
