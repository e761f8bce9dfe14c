/*
 * The saved settings of one user: window, service login, SQL connection, ERP operator, the three
 * syncs and the local settings of each partner. The defaults are those of a first run.
 */
using System.Collections.Generic;
using NormeTor;

namespace erpLinker
{
    public class UstawieniaUzytkownika
    {
        public bool Window_StateMaxim { get; set; }
        public double Window_height { get; set; }
        public double Window_width { get; set; }
        public double Window_posX { get; set; }
        public double Window_posY { get; set; }

        public string ApiKod { get; set; } = "";
        public string ApiLogin { get; set; } = "";
        public string ApiHaslo { get; set; } = "";
        /// <summary>
        /// Host of the service, without the scheme; the customer panel is ApiKod + "." + ApiAddress.
        /// </summary>
        public string ApiAddress { get; set; } = "erplinker.example";
        /// <summary>
        /// Scheme including "://".
        /// </summary>
        public string ApiProtocol { get; set; } = "https://";

        public string SQL_Server { get; set; } = "";
        public string SQL_User { get; set; } = "";
        public string SQL_Pass { get; set; } = "";
        public string SQL_Database { get; set; } = "";
        public bool SQL_Authentication { get; set; }
        public bool SQL_ConfiguredOk { get; set; }
        public string SGT_Operator { get; set; } = "";
        public string SGT_OperatorPass { get; set; } = "";

        public bool Prod_Synchronizuj { get; set; }
        /// <summary>
        /// Minutes.
        /// </summary>
        public int Prod_SynchronizujInterwal { get; set; } = 15;
        public string Prod_CennikZakupu { get; set; } = "";
        public string Prod_CennikSprzedazy { get; set; } = "";
        public EWysylajTowary Prod_WysylajProdukty { get; set; } = EWysylajTowary.Wszystkie;
        public string Prod_WysylajProdukty_Cecha { get; set; } = "";
        public bool Prod_WysylajStany { get; set; }
        public List<WybraneMagazynyUstawienia> Prod_Stany_WybraneMagazyny { get; set; } = new List<WybraneMagazynyUstawienia>();
        public bool Prod_Stany_UwzgledniajRezerwacje { get; set; }
        public int Prod_Stany_Pomniejszaj { get; set; }
        public bool Prod_WysylajZdjecia { get; set; }
        public int Prod_ZdjeciaMaxDo { get; set; }

        public bool Kh_Synchronizuj { get; set; }
        public int Kh_SynchronizujInterwal { get; set; } = 15;

        public bool Doc_Synchronizuj { get; set; }
        public int Doc_SynchronizujInterwal { get; set; } = 15;

        public List<OdbiorcaUstawienia> Odbiorcy { get; set; } = new List<OdbiorcaUstawienia>();
    }
}
