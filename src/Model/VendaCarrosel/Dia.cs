/*
 * Adds no members to Periodo. VendaCarrosel holds one as its day entry.
 */
namespace DRAREZA.Model.VendaCarrosel
{
    public class Dia : Periodo
    {
    }
}
