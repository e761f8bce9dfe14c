/*
 * Reads one Subiekt document by its id and turns it into a PreDokument: header fields, document
 * type, category, contractor and delivery address, warehouses, payment details and every position.
 * The single Pobierz method opens the document through DokManager, then fills the result step by
 * step using lookups on this.NormeTor (categories, clients, warehouses, payment forms, goods).
 * Optional fields are read inside empty catch blocks, so a failed read leaves that field at its
 * default. A missing contractor lookup or a missing warehouse is fatal, and the document is closed
 * before those exceptions are thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT;
using NormeTor.PreEncjeERP;

namespace NormeTor
{
	public partial class DokumentyHelper
	{
		/// <summary>
		/// Returns a filled PreDokument for an existing id. If Istnieje reports no such document,
		/// nothing is opened and the exception at the end of the method is thrown instead.
		/// </summary>
		public PreDokument Pobierz(int idDokSGT)
		{
			if (DokManager.Istnieje(idDokSGT))
			{
				SuDokument dok = DokManager.Wczytaj(idDokSGT);

				PreDokument preDok = new PreDokument();
				//Typ
				TypyDokumentow_HandloMag typDok = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ_GT == dok.Typ).FirstOrDefault();
				// If the Subiekt type code matches no known type, TypDokumentu keeps its default
				// here. Only the RR override below can still set it.
				if(typDok != null)
				{
					// A PA document that has a contractor id is reported as PAi. A PA without a
					// contractor stays PA.
					if(typDok.Typ == ETypDokumentu_HandloMag.PA && !DBNull.Value.Equals(dok.KontrahentId))
					{
						preDok.TypDokumentu = ETypDokumentu_HandloMag.PAi;
					}
					else
					{
						preDok.TypDokumentu = typDok.Typ;
					}
				}
				// Runs after the mapping above and overrides whatever it set. An RR code with
				// Podtyp 1 always ends as RR, even if no known type matched.
				if(dok.Typ == TypyDokumentow_HandloMag.RR.Typ_GT && dok.Podtyp == 1)
				{
					preDok.TypDokumentu = TypyDokumentow_HandloMag.RR.Typ;
				}
				//Daty
				preDok.DataUtworzenia = dok.DataWystawienia;
				//Data dostawy - ostatnia data z wszystkich dat okresu dostawy (jeśli taka istnieje)
				try { preDok.DataDostawy = dok.DataZakonczeniaDostawy; } catch(Exception ex) { }
				//Kategoria
				try
				{
					// If no category has the document's category id, Kategoria is left unset. Any
					// error during the lookup is ignored.
					KategoriaDokumentu kat = this.NormeTor.KategorieDokumentow().Where(k => k.ID == dok.KategoriaId).FirstOrDefault();
					if (kat != null)
					{
						preDok.Kategoria = kat.Nazwa;
					}
				}
				catch(Exception ex) { }
				//Klient i Adres dostawy
				if (!TypyDokumentow_HandloMag.Wewnetrzne().Any(t => t.Typ == preDok.TypDokumentu) && preDok.TypDokumentu != ETypDokumentu_HandloMag.PA)
				{
					// Reached only for types outside Wewnetrzne other than plain PA. PAi is not
					// excluded by the PA test, so a receipt with a contractor can get client data
					// here.
					if(!DBNull.Value.Equals(dok.KontrahentId))
					{
						//Klient
						try
						{
							//Dane z nazwą i adresem klienta
							PreKlient k = this.NormeTor.Klienci.Pobierz(dok.KontrahentId);
							// When the client lookup returns null, a blank PreKlient carrying only
							// NipPodmiotu() is used, so Klient is never left null on this path.
							if (k != null)
							{
								preDok.Klient = k;
							}
							else
							{
								//W przypadku gdy nie ma GIDu i nazwy podmiotu
								preDok.Klient = new PreKlient();
								preDok.Klient.NIP = this.NormeTor.NipPodmiotu();
							}
						}
						catch(Exception ex)
						{
							// Unlike the other optional reads, a client lookup failure aborts the
							// whole call. The document is closed first, and only the inner message
							// is kept in the new exception.
							dok.Zamknij();
							throw new Exception("Błąd podczas pobierania danych kontrahenta: " + ex.Message);
						}

						//AdresDostawy
						try
						{
							// Only positive address ids are looked up. A failed address lookup is
							// ignored and AdresDostawy stays unset.
							if (!DBNull.Value.Equals(dok.AdresDostawyId) && dok.AdresDostawyId > 0)
							{
								preDok.AdresDostawy = this.NormeTor.Klienci.PobierzAdres(dok.AdresDostawyId);
							}
						}
						catch(Exception ex) { }
					}
				}
				//Magazyn
				Magazyn magNad = this.NormeTor.Magazyny().Where(m => m.Id == dok.MagazynNadawczyId).FirstOrDefault();
				// The sending warehouse is mandatory. Its Symbol is what the result carries, not
				// its id.
				if (magNad != null)
				{
					//Skrót magazynu
					preDok.Magazyn = magNad.Symbol;
				}
				else
				{
					//Nie udało się pobrać symbolu magazynu, ponieważ nie istnieje w Subiekcie
					dok.Zamknij();
					throw new Exception("Magazyn o ID magazynu nadawczego dokumentu nie istnieje w Subiekcie");
				}
				//MagazynDo
				if (dok.Typ == TypyDokumentow_HandloMag.MM.Typ_GT)
				{
					// Only MM documents need a receiving warehouse. For every other type MagazynDo
					// is left unset.
					Magazyn magOdb = this.NormeTor.Magazyny().Where(m => m.Id == dok.MagazynOdbiorczyId).FirstOrDefault();
					if (magOdb != null)
					{
						//Skrót magazynu
						preDok.MagazynDo = magOdb.Symbol;
					}
					else
					{
						//Nie udało się pobrać symbolu magazynu, ponieważ nie istnieje w Subiekcie
						dok.Zamknij();
						throw new Exception("Magazyn o ID magazynu odbiorczego dokumentu MM nie istnieje w Subiekcie");
					}
				}
				//Numer
				preDok.Numer = dok.Numer;
				//NumerPelny
				preDok.NumerPelny = dok.NumerPelny;
				//Numer zewnętrzny
				preDok.NumerZewnetrzny = dok.NumerOryginalny;
				//PodzielonaPłatność
				try { preDok.PodzielonaPlatnosc = dok.PodzielonaPlatnosc; }
				catch (Exception ex) { }
				//Metoda kasowa
				try { preDok.MetodaKasowa = dok.MetodaKasowa; }
				catch (Exception ex) { }
				//Rodzaj transakcji VAT
				try { preDok.RodzajTransakcjiVAT = PobierzRodzajTransakcjiVAT(dok); }
				catch(Exception ex) { }
				//Kod Rodzaju Transakcji
				try { preDok.KodRodzajuTransakcji = dok.TransakcjaKod; }
				catch(Exception ex) { }
				//Flaga Nazwa
				try { preDok.FlagaNazwa = dok.FlagaNazwa; }
				catch(Exception ex) { }
				//Metody płatności
				try
				{
					// Stays at -1 for cash, transfer, or when no form id with a positive amount is
					// found. The checks run in order (cash, transfer, card, credit, installments),
					// and the first match wins.
					int idPlatnosci = -1;
					//Gotówka
					if (!DBNull.Value.Equals(dok.PlatnoscGotowkaKwota) && dok.PlatnoscGotowkaKwota > 0)
					{
						preDok.RodzajPlatnosci = "Gotówka";
					}
					else if(!DBNull.Value.Equals(dok.PlatnoscPrzelewKwota) && dok.PlatnoscPrzelewKwota > 0)
					{ //Przelew
						preDok.RodzajPlatnosci = "Przelew";
					}
					else if(!DBNull.Value.Equals(dok.PlatnoscKartaId) && dok.PlatnoscKartaKwota > 0)
					{ //Karta
						idPlatnosci = (int)dok.PlatnoscKartaId;
					}
					else if(!DBNull.Value.Equals(dok.PlatnoscKredytId) && dok.PlatnoscKredytKwota > 0)
					{ //Kredyt kupiecki
						idPlatnosci = (int)dok.PlatnoscKredytId;
					}
					else if(!DBNull.Value.Equals(dok.PlatnoscRatyId) && dok.PlatnoscRatyKwota > 0)
					{ //Raty
						idPlatnosci = (int)dok.PlatnoscRatyId;
					}
					// A card, credit or installment form id was found, so the name of that payment
					// form replaces the generic label.
					if(idPlatnosci > 0)
					{
						// First throws if no payment form has this id. The outer catch then
						// swallows it, leaving RodzajPlatnosci and TerminPlatnosci unset.
						FormaPlatnosci fp = this.NormeTor.FormyPlatnosci().Where(f => f.ID == idPlatnosci).First();
						preDok.RodzajPlatnosci = fp.Nazwa;
						// The credit term field is used as the payment term, whichever of the
						// three form ids was matched.
						preDok.TerminPlatnosci = dok.PlatnoscKredytTermin;
					}
					else
					{
						// Fallback used when no form id was taken. It copies the credit term and
						// picks a fixed label from whichever of the card, credit or installment
						// amounts is positive, in that order.
						try
						{
							//Termin płatności
							preDok.TerminPlatnosci = dok.PlatnoscKredytTermin;
							if (!DBNull.Value.Equals(dok.PlatnoscKartaKwota) && dok.PlatnoscKartaKwota > 0)
							{ //Karta
								preDok.RodzajPlatnosci = "Karta";
							}
							else if(!DBNull.Value.Equals(dok.PlatnoscKredytKwota) && dok.PlatnoscKredytKwota > 0)
							{ //Kredyt kupiecki
								preDok.RodzajPlatnosci = "Kredyt kupiecki";
							}
							else if(!DBNull.Value.Equals(dok.PlatnoscRatyKwota) && dok.PlatnoscRatyKwota > 0)
							{ //Raty
								preDok.RodzajPlatnosci = "Raty";
							}
						}
						catch (Exception ex) { }
					}
				}
				catch(Exception ex) { }
				//Uwagi
				preDok.Uwagi = dok.Uwagi;
				//Waluta
				preDok.Waluta = dok.WalutaSymbol;
				//WalutaKurs
				preDok.WalutaKurs = dok.WalutaKurs;
				//WartoscPoRabacieBrutto
				preDok.WartoscPoRabacieBrutto = dok.WartoscBrutto;
				//WartoscPoRabacieNetto
				preDok.WartoscPoRabacieNetto = dok.WartoscNetto;
				//WartoscWplacona
				preDok.WartoscWplacona = dok.WartoscBrutto - dok.KwotaDoZaplaty;
				//Produkty
				preDok.Produkty = new List<PrePozycja>();
				// Correction invoices (FSk, FZk) expose their positions as SuPozycjaKorekty, and
				// all other types as SuPozycja. Both loops copy the same fields.
				if(dok.Typ == TypyDokumentow_HandloMag.FSk.Typ_GT || dok.Typ == TypyDokumentow_HandloMag.FZk.Typ_GT)
				{
					// In this branch TowarId is passed straight to PobierzPodstawowe, with no
					// DBNull check as in the branch below.
					foreach(SuPozycjaKorekty poz in dok.Pozycje)
					{
						PrePozycja pre = new PrePozycja();
						//Towar
						pre.Towar = this.NormeTor.Towary.PobierzPodstawowe(poz.TowarId);
						//Ilość
						pre.Ilosc = poz.IloscJm;
						//Vat
						pre.Vat = poz.VatProcent;
						//CenaNettoPrzedRabatem
						pre.CenaNettoPrzedRabatem = poz.CenaNettoPrzedRabatem;
						//CenaBruttoPrzedRabatem
						pre.CenaBruttoPrzedRabatem = poz.CenaBruttoPrzedRabatem;
						//CenaNettoPoRabacie
						pre.CenaNettoPoRabacie = poz.CenaNettoPoRabacie;
						//CenaBruttoPoRabacie
						pre.CenaBruttoPoRabacie = poz.CenaBruttoPoRabacie;
						//WartoscCalejPozycjiNetto
						pre.WartoscCalejPozycjiNetto = poz.WartoscNettoPrzedRabatem;
						//WartoscCalejPozycjiBrutto
						pre.WartoscCalejPozycjiBrutto = poz.WartoscBruttoPrzedRabatem;
						//WartoscCalejPozycjiNettoZRabatem
						pre.WartoscCalejPozycjiNettoZRabatem = poz.WartoscNettoPoRabacie;
						//WartoscCalejPozycjiBruttoZRabatem
						pre.WartoscCalejPozycjiBruttoZRabatem = poz.WartoscBruttoPoRabacie;
						//Rabat
						pre.RabatProcent = poz.RabatProcent;
						// Delivery code and description are optional. A DBNull value or a read
						// error leaves the default on the position.
						try
						{
							//Kod dostawy
							if(!DBNull.Value.Equals(poz.KodDostawy))
								pre.KodDostawy = poz.KodDostawy;
							//Opis
							if (!DBNull.Value.Equals(poz.Opis))
								pre.OpisPozycji = poz.Opis;
						}
						catch { }

						// Positions are added in the order Pozycje returns them.
						preDok.Produkty.Add(pre);
					}
				}
				else
				{
					foreach (SuPozycja poz in dok.Pozycje)
					{
						PrePozycja pre = new PrePozycja();
						//Towar
						if(!DBNull.Value.Equals(poz.TowarId))
							pre.Towar = this.NormeTor.Towary.PobierzPodstawowe(poz.TowarId);
						else
						{
							//Towar bez powiązań w Subiekcie
							pre.Towar = new PreTowar();
							// Positions not linked to a Subiekt good get a new PreTowar holding
							// only the symbol and name stored on the position.
							pre.Towar.Symbol = poz.TowarSymbol;
							pre.Towar.Nazwa = poz.TowarNazwa;
						}
						//Ilość
						pre.Ilosc = poz.IloscJm;
						//Vat
						pre.Vat = poz.VatProcent;
						//CenaNettoPrzedRabatem
						pre.CenaNettoPrzedRabatem = poz.CenaNettoPrzedRabatem;
						//CenaBruttoPrzedRabatem
						pre.CenaBruttoPrzedRabatem = poz.CenaBruttoPrzedRabatem;
						//CenaNettoPoRabacie
						pre.CenaNettoPoRabacie = poz.CenaNettoPoRabacie;
						//CenaBruttoPoRabacie
						pre.CenaBruttoPoRabacie = poz.CenaBruttoPoRabacie;
						//WartoscCalejPozycjiNetto
						pre.WartoscCalejPozycjiNetto = poz.WartoscNettoPrzedRabatem;
						//WartoscCalejPozycjiBrutto
						pre.WartoscCalejPozycjiBrutto = poz.WartoscBruttoPrzedRabatem;
						//WartoscCalejPozycjiNettoZRabatem
						pre.WartoscCalejPozycjiNettoZRabatem = poz.WartoscNettoPoRabacie;
						//WartoscCalejPozycjiBruttoZRabatem
						pre.WartoscCalejPozycjiBruttoZRabatem = poz.WartoscBruttoPoRabacie;
						//Rabat
						pre.RabatProcent = poz.RabatProcent;
						try
						{
							//Kod dostawy
							if(!DBNull.Value.Equals(poz.KodDostawy))
								pre.KodDostawy = poz.KodDostawy;
							//Opis
							if (!DBNull.Value.Equals(poz.Opis))
								pre.OpisPozycji = poz.Opis;
						}
						catch { }

						preDok.Produkty.Add(pre);
					}
				}
				// The document is closed here on success, and before each of the three throws
				// above; an exception from the position reads still skips it.
				dok.Zamknij();

				// The returned object no longer depends on the closed document; every value was
				// copied out before Zamknij.
				return preDok;
			}
			// Reached only when Istnieje returned false, so no document was opened and none needs
			// closing.
			throw new Exception("Dokument o takim ID nie istnieje w bazie Subiekta");
		}
	}
}
