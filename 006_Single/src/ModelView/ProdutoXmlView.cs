/*
 * Product row with text codes, quantities and values, plus an optional link to a matched
 * ProdutoDTO. FatorConversao starts at 1 instead of 0.
 */
using Dominio.DTO;
using System;

namespace Single.ModelView
{
    public class ProdutoXmlView : EntityDTO
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Unidade { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal FatorConversao { get; set; } = 1;
        public decimal? ValorUnitario { get; set; }
        public decimal ValorTotal { get; set; }
        public string Gtin { get; set; }
        public string Ncm { get; set; }
        public string Cest { get; set; }
        public string Cfop { get; set; }
        public Guid? FornecedorProdutoId { get; set; }

        public int NItem { get; set; }

        ProdutoDTO syncedProduto;
        public ProdutoDTO SyncedProduto
        {
            get
            {
                return syncedProduto;
            }
            set
            {
                syncedProduto = value;
                // Assigning a product sets Synced to true, but assigning null leaves Synced as it
                // was, so Synced can only be cleared by setting it directly. SyncedProduto itself
                // raises no notification.
                if (value != null)
                    Synced = true;
            }
        }


        bool synced;
        public bool Synced
        {
            get
            {
                return synced;
            }
            set
            {
                synced = value;
                RaisePropertyChanged();
            }
        }
    }
}
