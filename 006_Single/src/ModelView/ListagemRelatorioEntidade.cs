/*
 * Groups RelatorioDTO reports into one ListagemRelatorioEntidade per distinct Entidade value, with
 * each group titled from that enum value's description.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Single.ModelView
{
    public class ListagemRelatorioEntidade : EntityDTO
    {
        public ListagemRelatorioEntidade()
        {
            Relatorios = new List<RelatorioDTO>();
        }

        public string Title { get; set; }
        public EntidadeRelatorio Entidade { get; set; }
        public List<RelatorioDTO> Relatorios { get; set; }

        /// <summary>
        /// Walks the reports in order and drops any whose Entidade has no value. The first report
        /// with a given value creates a group; later ones are appended to it, so groups appear in
        /// first-seen order. For example, the sequence A, null, B, A yields A with two reports and
        /// B with one. A null list throws when enumerated.
        /// </summary>
        public static List<ListagemRelatorioEntidade> GetRelatoriosEntidades(List<RelatorioDTO> relatorios)
        {
            List<ListagemRelatorioEntidade> entidades = new();
            foreach (var relatorio in relatorios)
            {
                if (relatorio.Entidade.HasValue)
                {
                    var find = entidades.FirstOrDefault(x => x.Entidade == relatorio.Entidade);
                    if (find != null)
                    {
                        find.Relatorios.Add(relatorio);
                    }
                    else
                    {
                        find = new ListagemRelatorioEntidade()
                        {
                            Entidade = relatorio.Entidade.Value,
                            Title = relatorio.Entidade.Value.GetDescriptionEnum()
                        };

                        find.Relatorios.Add(relatorio);

                        entidades.Add(find);
                    }
                }
            }
            return entidades;
        }
    }
}
