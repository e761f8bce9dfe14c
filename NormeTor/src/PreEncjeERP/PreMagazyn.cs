/*
 * Warehouse identified by symbol and name. The parameterless constructor fills both with "MAG", so
 * they start null only if the two-argument constructor is given null.
 */
namespace NormeTor.PreEncjeERP
{
    public class PreMagazyn
    {
        /// <summary>
        /// Symbol magazynu.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Nazwa magazynu.
        /// </summary>
        public string Nazwa { get; set; }

        public PreMagazyn()
        {
            this.Symbol = "MAG";
            this.Nazwa = "MAG";
        }

        /// <summary>
        /// Tworzy magazyn o podanym symbolu i nazwie.
        /// </summary>
        public PreMagazyn(string symbol, string nazwa)
        {
            this.Symbol = symbol;
            this.Nazwa = nazwa;
        }

        
    }
}
