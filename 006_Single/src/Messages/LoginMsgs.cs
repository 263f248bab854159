namespace Single.Messages
{
    /// <summary>
    /// Login flow: the session is ready and the main window opens.
    /// </summary>
    public class OpenMainWindowMsg { }

    /// <summary>
    /// Login flow: the user belongs to several companies and must pick one.
    /// </summary>
    public class OpenEmpresasLoginMsg { }

    /// <summary>
    /// Login flow: the password must be redefined.
    /// </summary>
    public class RedefinirSenhaMsg { }

    /// <summary>
    /// Login flow: go back to the login form.
    /// </summary>
    public class ShowLoginMsg { }
}
