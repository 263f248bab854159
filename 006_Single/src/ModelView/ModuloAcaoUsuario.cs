/*
 * Groups SubModuloAcaoUsuario entries under an optional Modules value and a parent ModuloSistema.
 * The submodule list starts empty, while the other references start null.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using System;
using System.Collections.Generic;

namespace Single.ModelView
{
    public class ModuloAcaoUsuario : EntityDTO
    {
        public ModuloAcaoUsuario()
        {
            SubModulos = new List<SubModuloAcaoUsuario>();
        }
        public Modules? Module { get; set; }
        public ModuloSistema ModuloSistema { get; set; }
        public List<SubModuloAcaoUsuario> SubModulos { get; set; }
    }
}
