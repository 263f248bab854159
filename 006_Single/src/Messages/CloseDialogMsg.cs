/*
 * Message that may name a Type. The parameterless constructor leaves Type null.
 */
using System;

namespace Single.Messages
{
    public class CloseDialogMsg
    {
        public CloseDialogMsg() { }

        public CloseDialogMsg(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }
}
