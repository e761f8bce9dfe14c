/*
 * Builds ZD, purchase, warehouse and internal documents through the InsERT library from a
 * PreDokument, saves them and returns the new document's identifier and full number. The four
 * builders follow the same sequence: prepare the document, add items, the transport service, the
 * payment form and the status, check for a duplicate external number, then Zapisz and Zamknij. A
 * failure in the payment-form step is only reported as a warning. Any other failure closes the
 * document and is rethrown with a translated message. UtworzDokument maps a document type to its
 * DokManager factory call, and PodajKontrahenta finds or adds a counterparty and then updates it.
 */
using InsERT;
using NormeTor.PreEncjeERP;
using System;
using System.Linq;

namespace NormeTor
{
	public partial class DokumentyHelper
	{
		#region Tworzenie
		/// <summary>
		/// The duplicate check here is not limited to the document's counterparty: any document of
		/// the same type with the same external number in the warehouse blocks saving.
		/// </summary>
		private DbRetUni UtworzZD(PreDokument preDokument)
		{
			if (preDokument == null) throw new Exception("Nie podano danych dokumentu");

			InsERT.SuDokument dokument = null;
			try
			{
				dokument = PrzygotujDokument(preDokument);
				DodajPozycje(dokument, preDokument);

				DodajUslugeTransportu(dokument, preDokument);

				// A payment-form failure does not abort the document. The inner try keeps a
				// failure of the warning report itself from escaping too.
				try
				{
					DodajFormePlatnosci(dokument, preDokument);
				}
				catch (Exception ex)
				{
					try
					{
						Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania formy płatności: " + ex.Message, ERodzajInfo.Ostrzezenie));
					}
					catch { }
				}
				UstawStatus(dokument, preDokument);

				// The duplicate check runs only when an external number is given, and only when
				// the document type is found in TypyDokumentow_HandloMag. Otherwise saving goes
				// ahead unchecked.
				if (preDokument.NumerZewnetrzny != "")
				{
					var typ = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ == preDokument.TypDokumentu).FirstOrDefault();
					if (typ != null)
					{
						var znalezionyDok = ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId);

						if (znalezionyDok != null)
							throw new Exception("Istnieje już taki dokument na tym magazynie - " + znalezionyDok.Value);
					}
				}

				// Saving comes after the duplicate check, so a detected duplicate leaves nothing
				// saved. The identifier and full number are read after Zapisz and before Zamknij.
				dokument.Zapisz();
				var ret = new DbRetUni
				{
					ID = dokument.Identyfikator,
					Value = dokument.NumerPelny
				};
				dokument.Zamknij();

				return ret;
			}
			catch (Exception e)
			{
				// If PrzygotujDokument failed, dokument is still null. Zamknij then throws, and
				// that exception is swallowed so the original error is the one reported. The
				// duplicate-number exception is also rewrapped here with the ZD prefix.
				try
				{
					dokument.Zamknij();
				}
				catch { }
				throw new Exception("Błąd podczas tworzenia/zapisu dokumentu ZD: " + NormeTor.HResultTlumacz.ZnajdzBlad(e.Message));
			}
		}
		/// <summary>
		/// Unlike ZD, the duplicate lookup is narrowed to the document's counterparty.
		/// </summary>
		private DbRetUni UtworzDokZakupu(PreDokument preDokument)
		{
			if (preDokument == null) throw new Exception("Nie podano danych dokumentu");

			InsERT.SuDokument dokument = null;
			try
			{
				dokument = PrzygotujDokument(preDokument);
				DodajPozycje(dokument, preDokument);

				DodajUslugeTransportu(dokument, preDokument);

				try
				{
					DodajFormePlatnosci(dokument, preDokument);
				}
				catch (Exception ex)
				{
					try
					{
						Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania formy płatności: " + ex.Message, ERodzajInfo.Ostrzezenie));
					}
					catch { }
				}
				UstawStatus(dokument, preDokument);

				if (preDokument.NumerZewnetrzny != "")
				{
					var typ = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ == preDokument.TypDokumentu).FirstOrDefault();
					if (typ != null)
					{
						var znalezionyDok = ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId, dokument.KontrahentId);

						// Only a result with a positive ID counts as a duplicate. A non-null
						// result with ID 0 or below lets saving continue.
						if (znalezionyDok != null && znalezionyDok.ID > 0)
							throw new Exception("Istnieje już taki dokument na tym magazynie - " + znalezionyDok.Value);
					}
				}

				dokument.Zapisz();
				var ret = new DbRetUni
				{
					ID = dokument.Identyfikator,
					Value = dokument.NumerPelny
				};
				dokument.Zamknij();

				return ret;
			}
			catch (Exception e)
			{
				try
				{
					dokument.Zamknij();
				}
				catch { }
				throw new Exception("Błąd podczas tworzenia/zapisu dokumentu zakupu: " + NormeTor.HResultTlumacz.ZnajdzBlad(e.Message));
			}
		}
		/// <summary>
		/// This builder checks duplicates per counterparty like the purchase builder, but any
		/// non-null result blocks saving, whatever its ID.
		/// </summary>
		private DbRetUni UtworzMagazynowy(PreDokument preDokument)
		{
			if (preDokument == null) throw new Exception("Nie podano danych dokumentu");

			InsERT.SuDokument dokument = null;
			try
			{
				dokument = PrzygotujDokument(preDokument);
				DodajPozycje(dokument, preDokument);

				DodajUslugeTransportu(dokument, preDokument);

				try
				{
					DodajFormePlatnosci(dokument, preDokument);
				}
				catch (Exception ex)
				{
					try
					{
						Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania formy płatności: " + ex.Message, ERodzajInfo.Ostrzezenie));
					}
					catch { }
				}
				UstawStatus(dokument, preDokument);

				if (preDokument.NumerZewnetrzny != "")
				{
					var typ = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ == preDokument.TypDokumentu).FirstOrDefault();
					if (typ != null)
					{
						var znalezionyDok = ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId, dokument.KontrahentId);

						if (znalezionyDok != null)
							throw new Exception("Istnieje już taki dokument na tym magazynie - " + znalezionyDok.Value);
					}
				}

				dokument.Zapisz();
				var ret = new DbRetUni
				{
					ID = dokument.Identyfikator,
					Value = dokument.NumerPelny
				};
				dokument.Zamknij();

				return ret;
			}
			catch (Exception e)
			{
				try
				{
					dokument.Zamknij();
				}
				catch { }
				throw new Exception("Błąd podczas tworzenia/zapisu dokumentu magazynowego: " + NormeTor.HResultTlumacz.ZnajdzBlad(e.Message));
			}
		}
		private DbRetUni UtworzWewnetrzny(PreDokument preDokument)
		{
			if (preDokument == null) throw new Exception("Nie podano danych dokumentu");

			InsERT.SuDokument dokument = null;
			try
			{
				dokument = PrzygotujDokument(preDokument);
				// The price level is set before DodajPozycje runs, so it is already in place when
				// the items are added.
				dokument.PoziomCenyId = (int)EPoziomCen.CenaNajstarszejIstniejącejDostawy;
				DodajPozycje(dokument, preDokument);

				DodajUslugeTransportu(dokument, preDokument);

				try
				{
					DodajFormePlatnosci(dokument, preDokument);
				}
				catch (Exception ex)
				{
					try
					{
						Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania formy płatności: " + ex.Message, ERodzajInfo.Ostrzezenie));
					}
					catch { }
				}
				UstawStatus(dokument, preDokument);

				if (preDokument.NumerZewnetrzny != "")
				{
					var typ = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ == preDokument.TypDokumentu).FirstOrDefault();
					if (typ != null)
					{
						// As in UtworzZD, the duplicate lookup ignores the counterparty.
						var znalezionyDok = ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId);

						if (znalezionyDok != null)
							throw new Exception("Istnieje już taki dokument na tym magazynie - " + znalezionyDok.Value);
					}
				}

				dokument.Zapisz();
				var ret = new DbRetUni
				{
					ID = dokument.Identyfikator,
					Value = dokument.NumerPelny
				};
				dokument.Zamknij();

				return ret;
			}
			catch (Exception e)
			{
				try
				{
					dokument.Zamknij();
				}
				catch { }
				throw new Exception("Błąd podczas tworzenia/zapisu dokumentu wewnętrznego: " + NormeTor.HResultTlumacz.ZnajdzBlad(e.Message));
			}
		}
		/// <summary>
		/// Returns null for any type without a case here, for example a type not in this switch.
		/// The corrective types FSk and FZk map to DodajKFS and DodajKFZ.
		/// </summary>
		private InsERT.SuDokument UtworzDokument(ETypDokumentu_HandloMag typDokumentu)
		{
			InsERT.SuDokument ret = null;

			switch (typDokumentu)
			{
				case ETypDokumentu_HandloMag.FS:
					ret = DokManager.DodajFS();
					break;
				case ETypDokumentu_HandloMag.FSk:
					ret = DokManager.DodajKFS();
					break;
				case ETypDokumentu_HandloMag.FZ:
					ret = DokManager.DodajFZ();
					break;
				case ETypDokumentu_HandloMag.FZk:
					ret = DokManager.DodajKFZ();
					break;
				case ETypDokumentu_HandloMag.MM:
					ret = DokManager.DodajMM();
					break;
				case ETypDokumentu_HandloMag.PA:
					ret = DokManager.DodajPA();
					break;
				case ETypDokumentu_HandloMag.PAi:
					ret = DokManager.DodajPAi();
					break;
				case ETypDokumentu_HandloMag.PW:
					ret = DokManager.DodajPW();
					break;
				case ETypDokumentu_HandloMag.PZ:
					ret = DokManager.DodajPZ();
					break;
				case ETypDokumentu_HandloMag.PZv:
					ret = DokManager.DodajPZv();
					break;
				case ETypDokumentu_HandloMag.RW:
					ret = DokManager.DodajRW();
					break;
				case ETypDokumentu_HandloMag.WZ:
					ret = DokManager.DodajWZ();
					break;
				case ETypDokumentu_HandloMag.WZv:
					ret = DokManager.DodajWZv();
					break;
				case ETypDokumentu_HandloMag.ZK:
					ret = DokManager.DodajZK();
					break;
				case ETypDokumentu_HandloMag.ZD:
					ret = DokManager.DodajZD();
					break;
				case ETypDokumentu_HandloMag.RR:
					ret = DokManager.DodajRR();
					break;
			}

			return ret;
		}
		/// <summary>
		/// Returns the counterparty identifier, either found or newly added, and updates its data
		/// in both cases.
		/// </summary>
		private int PodajKontrahenta(PreKlient preKlient)
		{
			var id = -1;
			var k = NormeTor.Klienci.Znajdz(preKlient);
			if (k == null)
			{
				// With automatic adding disabled, an unknown counterparty stops document creation.
				if (!NormeTor.Ustawienia.Kontrahenci_DodawajAutomatycznie)
					throw new Exception("Nie znaleziono kontrahenta");

				id = NormeTor.Klienci.Dodaj(preKlient, true);

				// An identifier below 1 from Dodaj is treated as a failed insert.
				if (id < 1)
					throw new Exception("Wystąpił błąd podczas dodawania kontrahenta.");

				// Progress is reported only while the worker exists and is running.
				if (Worker != null && Worker.IsBusy)
					Worker.ReportProgress(-1, new WiadomoscLoga("Dodano kontrahenta " + preKlient.Nazwa, ERodzajInfo.Sukces));
			}
			else if (id < 0)
				id = k.Identyfikator;

			// Update also runs for a counterparty added just above. For example, a found
			// counterparty with Identyfikator 42 gives id 42, is updated, and 42 is returned.
			NormeTor.Klienci.Aktualizuj(id, preKlient, true);

			return id;
		}

		#endregion Tworzenie
	}
}
