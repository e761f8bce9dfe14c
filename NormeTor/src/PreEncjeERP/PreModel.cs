/*
 * Product model that groups variant products and carries text fields, a list of image bytes and a
 * default image. The constructor calls BudujObiekt, so a new model has empty strings and empty
 * lists rather than null, and callers can add to Zdjecia and Warianty at once. ZdjecieDomyslne is
 * not set there and starts null.
 */
using System.Collections.Generic;

namespace NormeTor.PreEncjeERP
{
    public class PreModel
    {
        public PreModel()
        {
            BudujObiekt();
        }

        /// <summary>
        /// Symbol modelu.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Nazwa modelu.
        /// </summary>
        public string Nazwa { get; set; }

        /// <summary>
        /// Opis modelu.
        /// </summary>
        public string Opis { get; set; }

        /// <summary>
        /// Zdjęcia dla modelu.
        /// </summary>
        public List<byte[]> Zdjecia { get; set; }

        /// <summary>
        /// Warianty produktów na modelu.
        /// </summary>
        public List<PreWariantModelu> Warianty { get; set; }

        /// <summary>
        /// Domyślne zdjęcie.
        /// </summary>
        public byte[] ZdjecieDomyslne { get; set; }

        private void BudujObiekt()
        {
            this.Symbol = "";
            this.Nazwa = "";
            this.Opis = "";
            this.Zdjecia = new List<byte[]>();
            this.Warianty = new List<PreWariantModelu>();
        }
    }
}
