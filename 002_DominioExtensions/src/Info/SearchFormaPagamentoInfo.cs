namespace Dominio.Info
{
    public class SearchFormaPagamentoInfo : SearchInfo
    {

    }
}
