/*
 * Report entry with a title, name, file name, an EntidadeRelatorio value and an EntityIdDTO. It
 * nests child RelatorioEntidade items and a RelatorioDTO list that can be assigned only within
 * this assembly.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using System;
using System.Collections.Generic;

namespace Single.ModelView
{
    public class RelatorioEntidade : EntityDTO
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public EntidadeRelatorio EntidadeRelatorio { get; set; }
        public EntityIdDTO Entidade { get; set; }
        public string FileName { get; set; }

        public List<RelatorioEntidade> RelatoriosEntidade { get; set; }
        public List<RelatorioDTO> Relatorios { get; internal set; }
    }
}
