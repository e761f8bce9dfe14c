/*
 * Product kinds as the ERP codes them in tw_Rodzaj (PobierzProduct compares Rodzaj with these).
 * The ERP has goods (1), services (2), packaging (4) and sets (8). It has no separate service kept
 * in stock, nor a version kind, so UslugaZEwidencja and Wersja carry codes no product has.
 */
namespace NormeTor
{
    public enum TypTowaru
    {
        Towar = 1,
        UslugaBezEwidencji = 2,
        UslugaZEwidencja = -1,
        Wersja = -2,
    }
}
