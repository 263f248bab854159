/*
 * Role checks on a possibly null UsuarioDTO, each comparing its Role string to "SuperUser" or to a
 * role list from Roles. A null user gives false.
 */
using System.Linq;
using Dominio.DTO;
using Dominio.Enumerations;

namespace Single.Extensions
{
    public static class UsuarioExtensions
    {
        public static bool SuperUser(this UsuarioDTO? usuario) 
        { 
            // The comparison is exact, so a role of "superuser" does not match.
            return usuario is not null ? usuario.Role == "SuperUser" : false;
        }

        public static bool SuperUserOrAdministrativo(this UsuarioDTO? usuario)
        {
            // A null, empty or whitespace Role returns false before the role list is read.
            // Otherwise the Role must equal one list entry exactly.
            return usuario is not null && !string.IsNullOrWhiteSpace(usuario.Role)
                ? Roles.GetSuperUserOrAdministrativoRoles().Any(x => x.Equals(usuario.Role))
                : false;
        }

        public static bool SuperUserOrSuporte(this UsuarioDTO? usuario)
        {
            return usuario is not null && !string.IsNullOrWhiteSpace(usuario.Role)
                ? Roles.GetSuperUserOrSuporteRoles().Any(x => x.Equals(usuario.Role))
                : false;
        }

        public static bool SuperUserOrAdministrativoOrSuporte(this UsuarioDTO? usuario)
        {
            return usuario is not null && !string.IsNullOrWhiteSpace(usuario.Role)
                ? Roles.GetSuperUserOrAdministrativoOrSuporteRoles().Any(x => x.Equals(usuario.Role))
                : false;
        }
    }
}
