namespace NFSe.Model;

/// <summary>
/// Its signature is placed after InfPedidoCancelamento.
/// </summary>
public class PedidoCancelamento
{
    public InfPedidoCancelamento InfPedidoCancelamento { get; set; }
}
