/*
 * Lists AcaoUsuario entries for one SubModules value and keeps a reference to its parent
 * ModuloAcaoUsuario. The action list starts empty.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using System;
using System.Collections.Generic;

namespace Single.ModelView
{
    public class SubModuloAcaoUsuario : EntityDTO
    {
        public SubModuloAcaoUsuario()
        {
            AcaoUsuario = new List<AcaoUsuario>();
        }
        public SubModules SubModule { get; set; }
        public ModuloAcaoUsuario Modulo { get; set; }
        public List<AcaoUsuario> AcaoUsuario { get; set; }
    }
}
