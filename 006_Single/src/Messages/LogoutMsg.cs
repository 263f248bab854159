/*
 * Two empty message classes with no members, so a receiver can tell them apart only by type.
 */
using System;

namespace Single.Messages
{
    public class LoginErrorMsg { }
    public class LogoutMsg
    { }


}
