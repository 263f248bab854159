/*
 * Three modes numbered 0 to 2; an unset MainMode holds Gerencial.
 */
namespace Single.Model
{
    public enum MainMode
    {
        Gerencial,
        Pdv,
        Mesa
    }
}
