using System;
using System.Linq;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        /// <summary>
        /// Builds a PreKlient from the contractor with this ID, loading it through KhManager and
        /// closing it before returning; throws when the ID does not exist.
        /// </summary>
        public  PreEncjeERP.PreKlient Pobierz(int idKhSGT)
        {
            if (KhManager.Istnieje(idKhSGT))
            {//Istnieje
                //POBRANIE KLIENTA
                InsERT.Kontrahent kh = KhManager.Wczytaj(idKhSGT);
                PreEncjeERP.PreKlient preKlient = null;
                //Ustalanie typu klienta
                if (kh.Osoba == true)
                {

                    // A contractor flagged as a person gets the Osoba type with first and last
                    // name; any other gets Firma with short and full name.
                    preKlient = new PreEncjeERP.PreKlient(PreEncjeERP.EPreKlientTyp.Osoba);
                    preKlient.OsobaImie = kh.OsobaImie;
                    preKlient.OsobaNazwisko = kh.OsobaNazwisko;
                }
                else
                {
                    preKlient = new PreEncjeERP.PreKlient(PreEncjeERP.EPreKlientTyp.Firma);
                    preKlient.Nazwa = kh.Nazwa;
                    preKlient.NazwaPelna = kh.NazwaPelna;
                }

                preKlient.Email = kh.Email;
                preKlient.NIP = kh.NIP;

                //BIERZEMY DO FAKTURY RACHUNEK KTORY JEDNAK JEST GLowny
                foreach (InsERT.KhRachunek rachK in kh.Rachunki)
                {

                    // Only the first account marked primary is copied; if none is marked,
                    // RachunekNumer is left unassigned.
                    if (rachK.Podstawowy)
                    {
                        preKlient.RachunekNumer = rachK.Numer;
                        break;
                    }
                }

                preKlient.Symbol = kh.Symbol;

                foreach (InsERT.KhTelefon telefonK in kh.Telefony)
                {
                    // Same rule as accounts: the first primary phone wins, otherwise Telefon stays
                    // unassigned.
                    if (telefonK.Podstawowy)
                    {
                        preKlient.Telefon = telefonK.Numer;
                        break;
                    }
                }




                preKlient.AdresDostawy = new PreEncjeERP.PreAdres();

                // The delivery name takes Nazwa unless it equals the empty string, then falls back
                // to NazwaPelna.
                preKlient.AdresDostawy.Nazwa = preKlient.Nazwa != "" ? preKlient.Nazwa : preKlient.NazwaPelna;



                preKlient.AdresDostawy.Ulica = kh.Ulica;
                // House and unit numbers are appended only when neither DBNull nor empty, e.g.
                // Ulica "Lipowa", NrDomu "5", NrLokalu "3" gives "Lipowa 5/3".
                if (!DBNull.Value.Equals(kh.NrDomu) && kh.NrDomu != "")
                {
                    preKlient.AdresDostawy.Ulica += " " + kh.NrDomu;
                }//if
                if (!DBNull.Value.Equals(kh.NrLokalu) && kh.NrLokalu != "")
                {
                    preKlient.AdresDostawy.Ulica += "/" + kh.NrLokalu;
                }//if

                preKlient.AdresDostawy.Kod = kh.KodPocztowy;
                preKlient.AdresDostawy.Miasto = kh.Miejscowosc;
                // Country is matched by ID against NormeTor.Panstwa(); with no match, Panstwo is
                // left unassigned.
                var panstwoDlaPlatnika = NormeTor.Panstwa().Where(p => p.ID == kh.Panstwo).FirstOrDefault();
                if (panstwoDlaPlatnika != null) preKlient.AdresDostawy.Panstwo = panstwoDlaPlatnika.Nazwa;



                // Called only after every field has been read from kh.
                kh.Zamknij();


                return preKlient;
            }
            else
            {
                throw new Exception("Kontrahent o takim ID nie istnieje w kartotece Subiekta");
            }
        }//Fun



    }
}
