/*
 * An empty class with no members, so a receiver can react only to its type.
 */
using System;

namespace Single.Messages
{
    public class CloseSearhDialogMsg
    {
    }
}
