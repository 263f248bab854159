/*
 * Links one ItemTituloDTO to one LancamentoFinanceiroDTO. Both start out null.
 */
using Dominio.DTO;
using System;

namespace Single.ModelView
{
    public class ItemTituloReferencia : EntityDTO
    {
        public ItemTituloDTO ItemTitulo { get; set; }
        public LancamentoFinanceiroDTO Lancamento { get; set; }
    }
}
