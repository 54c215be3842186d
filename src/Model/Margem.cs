/*
 * Request body for the margin POST: grouping type, start date and end date, all sent as strings.
 */
namespace DRAREZA.Model
{
    public class Margem
    {
        public string TPAGRUPAMENTO { get; set; }
        public string DTINICIO { get; set; }
        public string DTFIM { get; set; }
    }
}
