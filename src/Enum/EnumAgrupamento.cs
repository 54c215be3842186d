/*
 * Lists three grouping kinds, matching the three lists a VendaModel carries.
 */
namespace DRAREZA.Enum
{
    public enum EnumAgrupamento
    {
        EMPRESA,
        MODELO,
        VENDEDOR
    }
}
