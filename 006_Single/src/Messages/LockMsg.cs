/*
 * Message with one flag, Lck, that can only be given through the constructor because the property
 * has no setter.
 */
namespace Single.Messages
{
    public class LockMsg
    {
        public LockMsg(bool lck)
        {
            Lck = lck;
        }

        public bool Lck { get; }
    }
}
