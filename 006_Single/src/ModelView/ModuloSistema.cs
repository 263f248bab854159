/*
 * Holds a description and a list of ModuloAcaoUsuario. Replacing the list calls
 * RaisePropertyChanged, but Descricao and changes within the list call nothing.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using System;
using System.Collections.Generic;

namespace Single.ModelView
{
    public class ModuloSistema : EntityDTO
    {
        List<ModuloAcaoUsuario> modulos { get; set; }
        public string Descricao { get; set; }

        public List<ModuloAcaoUsuario> Modulos
        {
            get { return modulos; }
            set
            {
                modulos = value;
                RaisePropertyChanged();
            }
        }
    }
}
