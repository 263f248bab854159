/*
 * DTO pairing one ItemTituloDTO with two lists of ItemTituloReferencia, BaixadosReferencias and
 * ABaixarReferencias. Neither list is created by default.
 */
using Dominio.DTO;
using System;
using System.Collections.Generic;

namespace Single.ModelView
{
    public class ItemTituloBaixa : EntityDTO
    {
        public ItemTituloDTO ItemTitulo { get; set; }

        public List<ItemTituloReferencia> BaixadosReferencias { get; set; }
        public List<ItemTituloReferencia> ABaixarReferencias { get; set; }
    }
}
