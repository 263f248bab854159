/*
 * Balance summary for one company, with a negative-balance flag and a list of transfers. Each
 * transfer is wrapped with a flag that marks it as a credit. The constructor creates an empty
 * list, so callers can add transfers without a null check.
 */
using Dominio.DTO;

namespace Single.Model
{
    public class MutuoModel
    {
        public MutuoModel()
        {
            Transferencias = new List<TransferenciaModel>();
        }

        public decimal Saldo { get; set; }
        /// <summary>
        /// Set on its own; it is not derived from Saldo.
        /// </summary>
        public bool SaldoNegativo { get; set; }

        public EmpresaDTO? Empresa { get; set; }
        public List<TransferenciaModel> Transferencias { get; set; }

        public class TransferenciaModel
        {
            public TransferenciaModel(TransferenciaDTO transferencia, bool credito)
            {
                Transferencia = transferencia;
                Credito = credito;
            }

            public TransferenciaDTO Transferencia { get; set; }
            public bool Credito { get; set; }
        }
    }
}
