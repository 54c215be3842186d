/*
 * Adds no members to Periodo. VendaCarrosel holds one as its quarter entry.
 */
namespace DRAREZA.Model.VendaCarrosel
{
    public class Trimestre : Periodo
    {
    }
}
