/*
 * Message carrying one MainMode value, given at construction and still settable afterwards.
 */
using Single.Model;

namespace Single.Messages
{
    public class ChangeMainModeMsg
    {
        public ChangeMainModeMsg(MainMode mainMode)
        {
            MainMode = mainMode;
        }

        public MainMode MainMode { get; set; }
    }
}
