/*
 * Lists goods markings as integer codes for a COM library, made type-equivalent to the library's
 * own enum through the scope GUID and name given in TypeIdentifier.
 */
using System.Runtime.InteropServices;

namespace InsERT
{
    [TypeIdentifier("F1E91071-83CC-4766-90BA-E038B005ACE5", "InsERT.OznaczenieTowJpkVatEnum")]
    public enum OznaczenieTowJpkVatEnum
    {
        gtaOznaczTowJpkVatBrak = -1,
        /// <summary>
        /// From 0 upward each member's two-digit prefix equals its value, so 13 is the member with
        /// prefix 13, while -1 has no prefix.
        /// </summary>
        gtaOznaczTowJpkVat00_NieOznaczaj = 0,
        gtaOznaczTowJpkVat01_NapojeAlk = 1,
        gtaOznaczTowJpkVat02_Paliwa = 2,
        gtaOznaczTowJpkVat03_OlejeOpal = 3,
        gtaOznaczTowJpkVat04_Tyton = 4,
        gtaOznaczTowJpkVat05_Odpady = 5,
        gtaOznaczTowJpkVat06_UrzElektr = 6,
        gtaOznaczTowJpkVat07_Pojazdy = 7,
        gtaOznaczTowJpkVat08_MetSzla = 8,
        gtaOznaczTowJpkVat09_Leki = 9,
        gtaOznaczTowJpkVat10_Budynki = 10,
        gtaOznaczTowJpkVat11_UslPrzenoUprGaz = 11,
        gtaOznaczTowJpkVat12_UslNiemat = 12,
        gtaOznaczTowJpkVat13_UslTransIMag = 13,
    }
}
