/*
 * Gives this partial helper class its lookups and writes against the ERP database reached through
 * SubConn. The data covered is feature and group dictionaries, products, VAT rates, origin
 * countries, contractors, stock and reservations, plus a PW document builder. Most methods build
 * an SQL string, open a client-side, forward-only, read-only ADODB recordset on the shared
 * SubConn, copy one column and close it. Id and name lookups fall back to -1, an empty string or
 * an empty list, and most of them turn exceptions into those same defaults. The two add methods
 * take their new identifier from a counter row in ins_ident and then write that counter back
 * raised by one. The GTU pair maps free text to the JPK VAT enum and maps the enum back to numeric
 * codes.
 */
using ADODB;
using InsERT;
using NormeTor.PreEncjeERP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NormeTor
{
	public partial class TowaryHelper
	{
		/// <summary>
		/// Metoda służy do dodawania nowej cechy do tabeli "sl_CechaTw"
		/// </summary>
		/// <param name="nazwa">Nazwa cechy (maksymalnie 50 znaków)</param>
		public bool DodajCeche(string nazwa)
		{
			// The name is cut to 50 characters to fit the 50-character adVarChar parameter below.
			// A null name throws here, outside the try, so the exception reaches the caller
			// instead of producing false.
			if (nazwa.Length > 50)
			{
				nazwa = nazwa.Substring(0, 50);
			}

			// The recordset is created before the try so that the catch block can close it if a
			// later step fails.
			ADODB.Recordset rs = new ADODB.Recordset();
			try
			{
				// Reads the counter row for the feature dictionary. Its current value becomes the
				// id of the new row.
				string sql = "SELECT " + "ido_wartosc" + " FROM " +
								 "ins_ident" + " WHERE " + "ido_nazwa" + " = 'sl_CechaTw'";
				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);
				// If the counter row is missing, id stays 0 and the insert uses 0. The break means
				// only the first row is ever read.
				int id = 0;
				while (!rs.EOF)
				{
					id = (int)(rs.Fields["ido_wartosc"].Value);
					break;
				}

				string SqlCommand = "INSERT INTO sl_CechaTW (ctw_Id,ctw_Nazwa) VALUES(?,?);";

				ADODB.Command objCommand = new ADODB.Command();
				objCommand.ActiveConnection = SubConn;
				objCommand.CommandText = SqlCommand;
				objCommand.CommandType = ADODB.CommandTypeEnum.adCmdText;

				// ADO binds parameters by position to the ? placeholders, so the Append order must
				// stay id first, then name.
				ADODB.Parameter CtwId = objCommand.CreateParameter("ctw_Id", ADODB.DataTypeEnum.adInteger,
						ADODB.ParameterDirectionEnum.adParamInput, 10000, id);
				objCommand.Parameters.Append(CtwId);
				ADODB.Parameter CtwNazwa = objCommand.CreateParameter("ctw_Nazwa", ADODB.DataTypeEnum.adVarChar,
					ADODB.ParameterDirectionEnum.adParamInput, 50, nazwa);
				objCommand.Parameters.Append(CtwNazwa);
				// Type.Missing fills the optional out/ref arguments of Execute. adExecuteNoRecords
				// means no result set is built.
				object objRecordsAffected = System.Type.Missing;
				object objParams = System.Type.Missing;
				objCommand.Execute(out objRecordsAffected, ref objParams, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

				//Dodajemy inkrementację o jeden
				ADODB.Command objCommand2 = new ADODB.Command();
				// The counter is written back as the value just used plus one. For example,
				// counter 7 gives a row with ctw_Id 7 and leaves the counter at 8, ready for the
				// next call.
				objCommand2.ActiveConnection = SubConn;
				string SqlCommand2 = "UPDATE ins_ident SET ido_wartosc = ? " +
									 "WHERE ido_nazwa = 'sl_CechaTw';";
				objCommand2.CommandText = SqlCommand2;
				objCommand2.CommandType = ADODB.CommandTypeEnum.adCmdText;
				ADODB.Parameter IdoWartosc = objCommand2.CreateParameter("ido_wartosc", ADODB.DataTypeEnum.adInteger,
					ADODB.ParameterDirectionEnum.adParamInput, 10000, id + 1);

				objRecordsAffected = System.Type.Missing;
				objParams = System.Type.Missing;
				objCommand2.Parameters.Append(IdoWartosc);
				objCommand2.Execute(out objRecordsAffected, ref objParams, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

				// The recordset stays open through both commands and is closed here only on
				// success. The catch block closes it on the failure path.
				rs.Close();
				return true;

			}
			catch (Exception)
			{
				// Any exception after the name check ends in false. Nothing is rethrown or logged.
				if (rs != null && rs.State == (int)ADODB.ObjectStateEnum.adStateOpen)
				{
					rs.Close();
				}
				return false;
			}
		}

		/// <summary>
		/// Metoda służy do dodawania nowej grupy do tabeli "sl_GrupaTw"
		/// </summary>
		/// <param name="nazwa">Nazwa grupy (maksymalnie 50 znaków)</param>
		public bool DodajGrupe(string nazwa)
		{
			// Same steps as DodajCeche, but using the sl_GrupaTw counter and the group table. The
			// same truncation and null behaviour applies.
			if (nazwa.Length > 50)
			{
				nazwa = nazwa.Substring(0, 50);
			}

			ADODB.Recordset rs = new ADODB.Recordset();
			try
			{
				string sql = "SELECT " + "ido_wartosc" + " FROM " +
								 "ins_ident" + " WHERE " + "ido_nazwa" + " = 'sl_GrupaTw'";
				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);
				// With no counter row the new group gets id 0, and only the first row is read.
				int id = 0;
				while (!rs.EOF)
				{
					id = (int)(rs.Fields["ido_wartosc"].Value);
					break;
				}

				string SqlCommand = "INSERT INTO sl_GrupaTW (grt_Id,grt_Nazwa) VALUES(?,?);";

				ADODB.Command objCommand = new ADODB.Command();
				objCommand.ActiveConnection = SubConn;
				objCommand.CommandText = SqlCommand;
				objCommand.CommandType = ADODB.CommandTypeEnum.adCmdText;

				ADODB.Parameter GrtId = objCommand.CreateParameter("grt_Id", ADODB.DataTypeEnum.adInteger,
						ADODB.ParameterDirectionEnum.adParamInput, 10000, id);
				objCommand.Parameters.Append(GrtId);
				ADODB.Parameter GrtNazwa = objCommand.CreateParameter("grt_Nazwa", ADODB.DataTypeEnum.adVarChar,
					ADODB.ParameterDirectionEnum.adParamInput, 50, nazwa);
				objCommand.Parameters.Append(GrtNazwa);
				object objRecordsAffected = System.Type.Missing;
				object objParams = System.Type.Missing;
				objCommand.Execute(out objRecordsAffected, ref objParams, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

				//Dodajemy inkrementację o jeden
				ADODB.Command objCommand2 = new ADODB.Command();
				// Raises the group counter to id + 1 after the insert, so the next group gets the
				// following number.
				objCommand2.ActiveConnection = SubConn;
				string SqlCommand2 = "UPDATE ins_ident SET ido_wartosc = ? " +
									 "WHERE ido_nazwa = 'sl_GrupaTw';";
				objCommand2.CommandText = SqlCommand2;
				objCommand2.CommandType = ADODB.CommandTypeEnum.adCmdText;
				ADODB.Parameter IdoWartosc = objCommand2.CreateParameter("ido_wartosc", ADODB.DataTypeEnum.adInteger,
					ADODB.ParameterDirectionEnum.adParamInput, 10000, id + 1);

				objRecordsAffected = System.Type.Missing;
				objParams = System.Type.Missing;
				objCommand2.Parameters.Append(IdoWartosc);
				objCommand2.Execute(out objRecordsAffected, ref objParams, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

				rs.Close();
				return true;

			}
			catch (Exception)
			{
				if (rs != null && rs.State == (int)ADODB.ObjectStateEnum.adStateOpen)
				{
					rs.Close();
				}
				return false;
			}

		}

		/// <summary>
		/// Pobiera ID cechy wzgledem nazwy
		/// </summary>
		public int PobierzIdCechy(string nazwa)
		{
			// -1 is returned when no feature has this exact name or when the query throws.
			int id = -1;
			try
			{
				// Doubling single quotes keeps the name inside the SQL literal, so O'Neil is sent
				// as 'O''Neil'.
				nazwa = nazwa.Replace("'", "''");
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT ctw_Id FROM sl_CechaTw WHERE ctw_Nazwa = '" + nazwa + "'";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				// The loop walks every row, so if several features share the name, the id of the
				// last row returned wins.
				while (!rs.EOF)
				{
					id = (int)(rs.Fields["ctw_Id"].Value);
					rs.MoveNext();
				}
				rs.Close();
			}
			catch (Exception)
			{
			}
			return id;
		}

		/// <summary>
		/// Pobiera nazkew Cechy
		/// </summary>
		public string PobierzCeche(int id)
		{
			string value = "";
			// Ids of zero or below skip the query and give an empty string. The same empty string
			// comes back for an unknown id or an error.
			if (id > 0)
				try
				{
					ADODB.Recordset rs = new ADODB.Recordset();
					string sql = "SELECT ctw_Id, ctw_Nazwa FROM sl_CechaTw WHERE ctw_Id = " + id;

					rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
					rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
									ADODB.LockTypeEnum.adLockReadOnly, -1);

					while (!rs.EOF)
					{
						value = rs.Fields["ctw_Nazwa"].Value.ToString();
						rs.MoveNext();
					}
					rs.Close();
				}
				catch (Exception)
				{
				}
			return value;
		}

		/// <summary>
		/// Returns every feature sorted by name. If reading fails partway, the items gathered so
		/// far are returned instead of an exception.
		/// </summary>
		public List<Cecha> PobierzCechy()
		{
			List<Cecha> cechy = new List<Cecha>();
			try
			{
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT ctw_Id, ctw_Nazwa FROM sl_CechaTw ORDER BY ctw_Nazwa";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					cechy.Add(new Cecha
					{
						ID = (int)(rs.Fields["ctw_Id"].Value),
						Nazwa = rs.Fields["ctw_Nazwa"].Value.ToString()
					});

					rs.MoveNext();
				}
				rs.Close();
			}
			catch (Exception)
			{
			}
			return cechy;
		}

		/// <summary>
		/// Pobiera ID grupy wzgledem nazwy
		/// </summary>
		public int PobierzIdGrupy(string nazwa)
		{
			// Group id by exact name. Quotes are doubled and the last matching row wins, as in
			// PobierzIdCechy; -1 means no match or an error.
			int id = -1;
			try
			{
				nazwa = nazwa.Replace("'", "''");
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT grt_Id FROM sl_GrupaTw WHERE grt_Nazwa = '" + nazwa + "'";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					id = (int)(rs.Fields["grt_Id"].Value);
					rs.MoveNext();
				}
				rs.Close();
			}
			catch (Exception)
			{
			}
			return id;
		}

		/// <summary>
		/// Pobiera nazkew grupy
		/// </summary>
		public string PobierzGrupe(int id)
		{
			// Group name by id. Ids of zero or below give an empty string without a query.
			string value = "";
			if (id > 0)
				try
				{
					ADODB.Recordset rs = new ADODB.Recordset();
					string sql = "SELECT grt_Id, grt_Nazwa FROM sl_GrupaTw WHERE grt_Id = " + id;

					rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
					rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
									ADODB.LockTypeEnum.adLockReadOnly, -1);

					while (!rs.EOF)
					{
						value = rs.Fields["grt_Nazwa"].Value.ToString();
						rs.MoveNext();
					}
					rs.Close();
				}
				catch (Exception)
				{
				}
			return value;
		}

		/// <summary>
		/// Znajduje ID towaru wzgledem przekazanej nazwy
		/// </summary>
		/// <param name="nazwaTowaru">Nazwa towaru do znalezienia  </param>
		public int PobierzId(string nazwaTowaru)
		{
			// Finds a product by exact name in tw__Towar. With duplicate names the last row read
			// decides; no match or an error gives -1.
			int id = -1;
			try
			{
				nazwaTowaru = nazwaTowaru.Replace("'", "''");
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT tw_Id FROM tw__Towar WHERE tw_Nazwa = '" + nazwaTowaru + "'";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					id = (int)(rs.Fields["tw_Id"].Value);
					rs.MoveNext();
				}
				rs.Close();
			}
			catch (Exception)
			{
			}
			return id;
		}

		/// <summary>
		/// Metoda służy do pobrania identyfikatora obiektu anstępującej stawki VAT z tabeli sl_StawkaVAT
		/// </summary>
		/// <param name="wartoscStawki">Wartość stawki VAT, której idVAT szukamy np. 23 </param>
		public int PobierzIdVAT(int wartoscStawki)
		{
			// This lookup has no try, so database errors reach the caller and the recordset is
			// left open. A missing rate gives -1.
			int idVat = -1;
			ADODB.Recordset rs = new ADODB.Recordset();
			// The rate is compared as text against vat_Symbol, so 23 becomes the literal '23'.
			string sql = "SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Symbol = '" + wartoscStawki.ToString() + "'";

			rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

			rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
							ADODB.LockTypeEnum.adLockReadOnly, -1);

			while (!rs.EOF)
			{
				idVat = (int)(rs.Fields["vat_Id"].Value);
				rs.MoveNext();
			}
			rs.Close();
			return idVat;
		}

		/// <summary>
		/// Metoda służy do pobierania identyfikatora kraju pochodzenia z tabeli sl_KrajPochodzenia
		/// </summary>
		/// <param name="kod">Kod kraju pochodzenia (2 znakowy)</param>
		private int PobierzIdKrajuPochodzenia(string kod)
		{
			// Only the first matching row is read, because of the break. No match or an error
			// gives -1.
			int id = -1;
			try
			{
				kod = kod.Replace("'", "''");
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT krp_Id FROM sl_KrajPochodzenia WHERE krp_Kod = '" + kod + "'";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					id = (int)(rs.Fields["krp_Id"].Value);
					break;
				}
				rs.Close();
			}
			catch (Exception)
			{
			}
			return id;
		}

		/// <summary>
		/// Metoda pozwala na wyszukiwanie w bazie dopasowanego kontrahenta według podanego symbolu
		/// </summary>
		/// <param name="symbol">Symbol/kod kontrahenta</param>
		/// <returns>Identyfikator kontrahenta (-1 - jeśli kontrahent z podaną wartością nie istnieje bądź nastąpił wyjątek)</returns>
		public int ZnajdzKhWgSymbolu(string symbol)
		{
			int idKh = -1;
			try
			{
				// Quote doubling keeps the symbol inside the literal. With several matches the
				// last kh_Id read is returned.
				symbol = symbol.Replace("'", "''");
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = '" + symbol + "'";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					idKh = (int)(rs.Fields["kh_Id"].Value);
					rs.MoveNext();
				}
				rs.Close();

			}
			catch (Exception)
			{
			}
			return idKh;
		}

		/// <summary>
		/// Finds a contractor by the name on its address of type 1. The filters sit in the ON
		/// clause of an inner join, so they limit the rows just as a WHERE would.
		/// </summary>
		public int ZnajdzKhWgNazwy(string nazwa)
		{
			int idKh = -1;
			try
			{
				nazwa = nazwa.Replace("'", "''");
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT kh_Id FROM kh__Kontrahent INNER JOIN adr__Ewid ON kh_Id = adr_IdObiektu AND adr_TypAdresu=1 AND adr_Nazwa = '" + nazwa + "'";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					idKh = (int)(rs.Fields["kh_Id"].Value);
					rs.MoveNext();
				}
				rs.Close();

			}
			catch (Exception)
			{
			}
			return idKh;
		}

		/// <summary>
		/// Sums stock for one product over the warehouses named in the list. An empty list, or
		/// symbols that match nothing, gives 0.
		/// </summary>
		public decimal PobierzStanSumaryczny(int idTw, List<string> symboleMagazynu, bool pomniejszajORezerwacje = false)
		{
			// Matching uses List.Contains, which is case-sensitive, unlike the string overload of
			// PobierzStan. Because the filter runs over the warehouse list, a symbol given twice
			// still counts its warehouse once.
			List<int> idMagazynow = NormeTor.Magazyny()
				.Where(m => symboleMagazynu.Contains(m.Symbol))
				.Select(m => m.Id).ToList();

			decimal stanSumaryczny = 0;
			for (int i = 0; i < idMagazynow.Count; i++)
			{
				decimal stan = PobierzStan(idTw, idMagazynow[i]);
				if (pomniejszajORezerwacje)
				{
					decimal ilRez = PobierzIloscRezerwacji(idTw, idMagazynow[i]);

					// Each warehouse is floored at zero separately. For example, stock 10 with 12
					// reserved adds 0, and stock 10 with 3 reserved adds 7. A shortfall in one
					// warehouse therefore never lowers another's total.
					if (stan - ilRez >= 0)
					{
						stanSumaryczny += stan - ilRez;
					}
					else
					{
						stanSumaryczny += 0;
					}
				}
				else
				{
					stanSumaryczny += stan;
				}
			}

			return stanSumaryczny;
		}

		/// <summary>
		/// This single-warehouse overload compares symbols without regard to case. Whether
		/// reservations are subtracted depends on the global Stany_UwzgledniajRezerwacje setting,
		/// not on a parameter.
		/// </summary>
		public decimal PobierzStan(int idTw, string symbolMagazynu)
		{
			int idMagazynu = NormeTor.Magazyny().Where(m => m.Symbol.ToLower() == symbolMagazynu.ToLower()).FirstOrDefault().Id;
			decimal stan = PobierzStan(idTw, idMagazynu);

			if (NormeTor.Ustawienia.Stany_UwzgledniajRezerwacje)
			{
				decimal ilRez = PobierzIloscRezerwacji(idTw, idMagazynu);

				// Free stock is floored at zero. For example, 5 in stock with 8 reserved returns
				// 0, while 8 in stock with 5 reserved returns 3.
				return stan - ilRez >= 0 ? stan - ilRez : 0;
			}
			else
			{
				return stan;
			}
		}

		/// <summary>
		/// Metoda służy do pobrania stanu dla podanego towaru i magazynu z tabeli tw_Stan
		/// </summary>
		/// <param name="idTw">Identyfikator towaru</param>
		/// <param name="idMag">Identyfikator magazynu</param>
		public decimal PobierzStan(int idTw, int idMag)
		{
			// Returns 0 when tw_Stan has no row for the pair. There is no try, so query errors go
			// to the caller.
			decimal stan = 0;
			ADODB.Recordset rs = new ADODB.Recordset();
			string sql = "SELECT st_Stan, st_StanRez FROM tw_Stan WHERE st_TowId="
				+ idTw + " AND st_MagId=" + idMag;

			rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

			rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
							ADODB.LockTypeEnum.adLockReadOnly, -1);

			// Only the first row is read. st_StanRez is selected but read only by
			// PobierzIloscRezerwacji.
			while (!rs.EOF)
			{
				stan = (decimal)(rs.Fields["st_Stan"].Value);
				break;
			}
			rs.Close();
			return stan;
		}

		public decimal PobierzIloscRezerwacji(int idTw, int idMag)
		{
			// Runs the same query as PobierzStan(int, int) as a separate database round trip and
			// returns st_StanRez. With no row the result is 0.
			decimal iloscRez = 0;
			ADODB.Recordset rs = new ADODB.Recordset();
			string sql = "SELECT st_Stan, st_StanRez FROM tw_Stan WHERE st_TowId="
				+ idTw + " AND st_MagId=" + idMag;

			rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

			rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
							ADODB.LockTypeEnum.adLockReadOnly, -1);

			while (!rs.EOF)
			{
				iloscRez = (decimal)(rs.Fields["st_StanRez"].Value);
				break;
			}
			rs.Close();
			return iloscRez;
		}

		public bool CzyWlaczonyAutoSymbol()
		{
			// Defaults to false when the parameter row is missing or the read fails.
			bool wlaczony = false;
			try
			{
				ADODB.Recordset rs = new ADODB.Recordset();
				string sql = "SELECT twp_SymbolAuto FROM tw_Parametr";

				rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

				rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly,
								ADODB.LockTypeEnum.adLockReadOnly, -1);

				while (!rs.EOF)
				{
					// Every row is visited, so with several rows in tw_Parametr the last one
					// decides.
					wlaczony = (bool)(rs.Fields["twp_SymbolAuto"].Value);
					rs.MoveNext();
				}
				rs.Close();
			}
			catch (Exception ex)
			{
				// The error is reported only while the background worker is running. Otherwise it
				// is dropped and false is returned.
				if (Worker != null && Worker.IsBusy)
				{
					Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas pobierania parametru automatycznego nadawania symboli dla towarów: " + ex.Message, ERodzajInfo.Blad));
				}
			}
			return wlaczony;
		}

		/// <summary>
		/// Odnajduje wartość enuma obiektu GTU z subiekta, na bazie zdefiniowanego opisu w arkuszu XLS.
		/// </summary>
		public static OznaczenieTowJpkVatEnum? ZnajdzGTU(string wartosc)
		{
			// A null or empty value gives null without any matching.
			if (!string.IsNullOrEmpty(wartosc))
			{
				// Lowercasing comes before the diacritic replacements, so uppercase Polish letters
				// are normalised too. For example, " Paliwa " becomes "paliwa".
				wartosc = wartosc.ToLower().Trim()
					   .Replace("ą", "a")
					   .Replace("ć", "c")
					   .Replace("ę", "e")
					   .Replace("ś", "s")
					   .Replace("ń", "n")
					   .Replace("ó", "o")
					   .Replace("ż", "z")
					   .Replace("ź", "z")
					   .Replace("ł", "l");

				// The checks run in order and use substring matches, so the first hit wins. For
				// example, "gtu_10" fails the 01–09 tests and then matches "10", while a text such
				// as "2010" already matches "01" in this first test.
				if (wartosc == "1" || wartosc.Contains("01") || wartosc.Contains("napoje alkoholowe"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat01_NapojeAlk;
				}
				else if (wartosc == "2" || wartosc.Contains("02") || wartosc.Contains("paliwa"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat02_Paliwa;
				}
				else if (wartosc == "3" || wartosc.Contains("03") || wartosc.Contains("oleje opalowe") || wartosc.Contains("olejeopal"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat03_OlejeOpal;
				}
				else if (wartosc == "4" || wartosc.Contains("04") || wartosc.Contains("wyroby tytoniowe") || wartosc.Contains("tyton"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat04_Tyton;
				}
				else if (wartosc == "5" || wartosc.Contains("05") || wartosc.Contains("odpady") || wartosc.Contains("odpady"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat05_Odpady;
				}
				else if (wartosc == "6" || wartosc.Contains("06") || wartosc.Contains("urzadzenia elektroniczne") || wartosc.Contains("urzelektr"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat06_UrzElektr;
				}
				else if (wartosc == "7" || wartosc.Contains("07") || wartosc.Contains("pojazy oraz czesci samochodowe") || wartosc.Contains("pojazdy"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat07_Pojazdy;
				}
				else if (wartosc == "8" || wartosc.Contains("08") || wartosc.Contains("metale szlachetne oraz nieszlachetne") || wartosc.Contains("metszla"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat08_MetSzla;
				}
				else if (wartosc == "9" || wartosc.Contains("09") || wartosc.Contains("leki i wyroby medyczne") || wartosc.Contains("leki"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat09_Leki;
				}
				else if (wartosc == "10" || wartosc.Contains("10") || wartosc.Contains("budynki, budowlne i grunty") || wartosc.Contains("budynki"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat10_Budynki;
				}
				else if (wartosc == "11" || wartosc.Contains("11") || wartosc.Contains("uslugi przenoszenia uprawnien do emisji gazow cieplarnianych") || wartosc.Contains("uslprzenouprgaz"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat11_UslPrzenoUprGaz;
				}
				else if (wartosc == "12" || wartosc.Contains("12") || wartosc.Contains("uslugi niematerialne") || wartosc.Contains("uslniemat"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat12_UslNiemat;
				}
				else if (wartosc == "13" || wartosc.Contains("13") || wartosc.Contains("uslugi transportowe i magazynowe") || wartosc.Contains("usltransimag"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat13_UslTransIMag;
				}
				else if (wartosc == "0" || wartosc.Contains("nie wymaga") || wartosc.Contains("nie oznaczaj") || wartosc.Contains("brak"))
				{
					return OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat00_NieOznaczaj;
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Reverses ZnajdzGTU and returns codes without leading zeros. Each result is matched again
		/// by the exact-value test there, so for example "0" goes back to NieOznaczaj. Null or an
		/// unlisted value gives null.
		/// </summary>
		public static string PobierzKodGTU(OznaczenieTowJpkVatEnum? oznaczenieSgt)
		{
			if (oznaczenieSgt != null)
			{
				if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat01_NapojeAlk)
				{
					return "1";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat02_Paliwa)
				{
					return "2";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat03_OlejeOpal)
				{
					return "3";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat04_Tyton)
				{
					return "4";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat05_Odpady)
				{
					return "5";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat06_UrzElektr)
				{
					return "6";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat07_Pojazdy)
				{
					return "7";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat08_MetSzla)
				{
					return "8";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat09_Leki)
				{
					return "9";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat10_Budynki)
				{
					return "10";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat11_UslPrzenoUprGaz)
				{
					return "11";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat12_UslNiemat)
				{
					return "12";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat13_UslTransIMag)
				{
					return "13";
				}
				else if (oznaczenieSgt == OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVat00_NieOznaczaj)
				{
					return "0";
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}

		public string DodajStanyPw(int idMag, string kodPartnera, List<TwStanInfo> towary)
		{
			// The warehouse id is set on Sub before the PW document is created, so it is already
			// in place when DodajPW runs.
			Sub.MagazynId = idMag;
			SuDokument objSuDokument = NormeTor.Dokumenty.DokManager.DodajPW();
			objSuDokument.Podtytul = kodPartnera;
			SuPozycje objSuPozycje = objSuDokument.Pozycje;
			for (int i = 0; i < towary.Count; i++)
			{
				// A row that fails to add, for example because of an unknown TwId, closes the
				// unsaved document and passes the error on, so no document with fewer positions
				// than the list is saved.
				try
				{
					// Dodaj returns the new position, and the product's stock value is written
					// into its IloscJm quantity.
					objSuPozycje.Dodaj(towary[i].TwId).IloscJm = towary[i].Stan;
				}
				catch (Exception)
				{
					objSuDokument.Zamknij();
					throw;
				}

				try
				{
					// Progress is reported as the share of rows done, i + 1 of Count. Any failure
					// here, such as a null Worker or one that does not report progress, is ignored
					// so that adding continues.
					Worker.ReportProgress(Funkcje.LiczProcent(i + 1, towary.Count));
				}
				catch { }
			}

			string numer = "";
			try
			{
				// The full number is read after Zapisz and before Zamknij, while the saved
				// document is still open.
				objSuDokument.Zapisz();
				numer = objSuDokument.NumerPelny;
				objSuDokument.Zamknij();
				objSuDokument = null;
			}
			catch (Exception)
			{
				// If saving fails, the document is closed, the error is not passed on, and the
				// method returns an empty number.
				try
				{
					objSuDokument.Zamknij();
					objSuDokument = null;
				}
				catch { }
			}
			objSuPozycje = null;

			// An empty string means saving failed. A non-empty one is the full number of the saved
			// PW.
			return numer;
		}
	}
}
