/*
 * Result of the vehicle-sales GET: one Periodo-shaped entry each for day, month and quarter. Any
 * entry stays null if absent from the JSON.
 */
namespace DRAREZA.Model.VendaCarrosel
{
    public class VendaCarrosel
    {
        #region Propriedades

        public Dia Dia { get; set; }
        public Mes Mes { get; set; }
        public Trimestre Trimestre { get; set; }
        #endregion
    }
}
