/*
 * Role names are string constants, grouped into fixed sets, with checks that test one role against
 * a set. Every check compares the whole string exactly and is case-sensitive, so "superuser" or a
 * role with trailing spaces matches nothing.
 */
namespace Dominio.Enumerations
{
    /// <summary>
    /// The user roles the server issues and the groups the program checks them against.
    /// </summary>
    public static class Roles
    {
        public const string SuperUser = "SuperUser";
        public const string Administrativo = "Administrativo";
        public const string Suporte = "Suporte";
        public const string Usuario = "Usuario";

        public static IEnumerable<string> GetRoles() => [SuperUser, Administrativo, Suporte, Usuario];

        public static IEnumerable<string> GetSuperUserOrAdministrativoRoles() => [SuperUser, Administrativo];

        public static IEnumerable<string> GetSuperUserOrSuporteRoles() => [SuperUser, Suporte];

        public static IEnumerable<string> GetSuperUserOrAdministrativoOrSuporteRoles() => [SuperUser, Administrativo, Suporte];

        /// <summary>
        /// The string == operator compares ordinally, so a null role or a differently cased name
        /// returns false.
        /// </summary>
        public static bool IsSuperUser(string? role) => role == SuperUser;

        /// <summary>
        /// Contains uses the default string comparer, so null returns false, and so do Suporte and
        /// Usuario. The checks below work the same way over their own sets.
        /// </summary>
        public static bool IsSuperUserOrAdministrativo(string? role) => GetSuperUserOrAdministrativoRoles().Contains(role);

        public static bool IsSuperUserOrSuporte(string? role) => GetSuperUserOrSuporteRoles().Contains(role);

        public static bool IsSuperUserOrAdministrativoOrSuporte(string? role) => GetSuperUserOrAdministrativoOrSuporteRoles().Contains(role);
    }
}
