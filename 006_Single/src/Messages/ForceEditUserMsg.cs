/*
 * An empty class with no members, so a receiver can react only to its type.
 */
namespace Single.Messages
{
    public class ForceEditUserMsg
    { }
}
