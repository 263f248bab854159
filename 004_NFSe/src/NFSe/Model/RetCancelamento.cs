namespace NFSe.Model;

/// <summary>
/// Present when the cancellation was accepted; its content is not read.
/// </summary>
public class RetCancelamento
{
}
