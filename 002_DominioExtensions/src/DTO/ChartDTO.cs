namespace Dominio.DTO
{
    public class ChartDTO : EntityDTO
    {

    }
}
