/*
 * Pairs a company's id, name, identification document and optional DTO; ToString shows name and
 * document joined by a dash.
 */
using System;

namespace Single.ModelView;

public class EmpresaLogin : ModelBase
{
    public Guid IdEmpresa { get; set; }
    public string? Nome { get; set; }
    public string? DocIdentificacao { get; set; }
    public Dominio.DTO.EmpresaDTO? Empresa { get; set; }

    public override string ToString() => $"{Nome} - {DocIdentificacao}";
}
