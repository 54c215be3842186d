/*
 * Adds no members to Periodo. VendaCarrosel holds one as its month entry.
 */
namespace DRAREZA.Model.VendaCarrosel
{
    public class Mes : Periodo
    {
    }
}
