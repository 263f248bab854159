/*
 * Picks the PDV implementation for the session: service sales get PdvServico, and everything else,
 * including a missing PDV configuration, gets PdvMovimento.
 */
using Dominio.Enumerations;
using Single.Interfaces;
using Single.Pdv;
using Single.Services;
using System;

namespace Single.Factory
{
    public class PdvFactory
    {
        public static IPdvBus? CreatePdv(ISessionService session)
        {
            if (session.ConfiguracaoPdv?.TipoVenda == TipoVendaPdv.Servico)
            {
                return new PdvServico(session);
            }

            return new PdvMovimento(session);
        }
    }
}
