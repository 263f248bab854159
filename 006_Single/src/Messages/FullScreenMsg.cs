/*
 * Message with a single flag that stays false unless it is set after construction.
 */
using System;

namespace Single.Messages
{
    public class FullScreenMsg
    {
        public bool FullScreen { get; set; }
    }
}
