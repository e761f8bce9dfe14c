/*
 * Data for one extra unit of measure of a product: its symbol, whether it is used for comparison,
 * and its conversion factor, which starts at 1.
 */
namespace NormeTor.PreEncjeERP
{
    public class PreDodatkowaJm
    {
        /// <summary>
        /// Symbol dodatkowej jednostki miary.
        /// </summary>
        public string DodJm { get; set; }

        /// <summary>
        /// Określa, czy przelicznik zostanie zastosowany do porównania jednostek miar.
        /// </summary>
        public bool CzyPorownawcza { get; set; }

        /// <summary>
        /// Pole określa przelicznik dla danej jednostki miary.
        /// </summary>
        public decimal Przelicznik { get; set; } = 1;
    }
}
