/*
 * Local settings of one partner, kept in UIManager.Ustawienia.Odbiorcy. A new object holds the
 * defaults used for a partner with no saved settings.
 */
using erpLinkerApiConn.Entities;
using NormeTor;
using NormeTor.PreEncjeERP;

namespace erpLinker
{
    public class OdbiorcaUstawienia
    {
        public Partner Partner { get; set; }

        public string Nazwa
        {
            get { return Partner?.Name; }
        }

        public bool SyncProdStany { get; set; }
        public bool SyncProdCenyIndywidualne { get; set; }
        public UstawienieCenIndywidualnych UstawieniaCenIndywidualnych { get; set; } = new UstawienieCenIndywidualnych();

        /// <summary>
        /// Name of the ERP document category of imported orders.
        /// </summary>
        public string SyncDocKategoria { get; set; }
        /// <summary>
        /// Symbol of the ERP warehouse of imported orders.
        /// </summary>
        public string SyncDocMagazyn { get; set; }
        public ERozpoznajTowarWg SyncDocRozponawanieProduktow { get; set; } = ERozpoznajTowarWg.Symbol;
        public EGdyNieRozpoznanoTowaru SyncDocGdyNieZnalezionoTw { get; set; } = EGdyNieRozpoznanoTowaru.DodajAutomatycznie;
        public EStatusZk SyncDocUstawStatusZk { get; set; } = EStatusZk.NieRezerwuj;
    }
}
