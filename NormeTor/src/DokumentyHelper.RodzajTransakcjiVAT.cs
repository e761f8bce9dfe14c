/*
 * Maps a document's numeric VAT operation code to a transaction-kind enum value, choosing between
 * sales and purchase values by the document's type.
 */
using InsERT;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;

namespace NormeTor
{
    public partial class DokumentyHelper
    {
        /// <summary>
        /// Returns null when the code matches no branch, so callers must handle a missing value.
        /// </summary>
        private NormeTor.PreEncjeERP.ERodzajTransakcjiVAT? PobierzRodzajTransakcjiVAT(SuDokument dok)
        {
            // The checks run in order and the first match returns. Codes 0, 1, 2, 3, 4 and 6
            // appear twice: a purchase document (FZ, RR, ZD) skips their SP_ lines and gets the
            // ZAK_ value checked later, any other document gets the SP_ value.
            bool zakup = TypyDokumentow_HandloMag.Zakupowe().Any(t => t.Typ_GT == dok.Typ) || dok.Typ == TypyDokumentow_HandloMag.ZD.Typ_GT;
            // A document counts as a purchase when its type matches any type returned by
            // Zakupowe(), or the ZD type.
            if (!zakup && dok.TransakcjaRodzajOperacjiVat == 0) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_Krajowa;
            if (!zakup && dok.TransakcjaRodzajOperacjiVat == 1) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_EX;
            if (!zakup && dok.TransakcjaRodzajOperacjiVat == 4) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_EXU;
            if (!zakup && dok.TransakcjaRodzajOperacjiVat == 6) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_OOs;
            // Codes 21 and 12 have no purchase guard, so a purchase document with these codes
            // still gets an SP_ value.
            if (dok.TransakcjaRodzajOperacjiVat == 21) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_OOu;
            if (dok.TransakcjaRodzajOperacjiVat == 12) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_SPTK;
            if (!zakup && dok.TransakcjaRodzajOperacjiVat == 2) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_WDT;
            if (!zakup && dok.TransakcjaRodzajOperacjiVat == 3) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.SP_WTTD;
            // Example: a purchase document with code 1 skipped the check for SP_EX and returns
            // ZAK_IM here. A sales document with code 1 has already returned SP_EX.
            if (dok.TransakcjaRodzajOperacjiVat == 1) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_IM;
            if (dok.TransakcjaRodzajOperacjiVat == 4) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_IMU;
            // Codes 7, 8, 20 and 19 have no SP_ branch, so sales documents with them also get ZAK_
            // values.
            if (dok.TransakcjaRodzajOperacjiVat == 7) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_ITPU;
            if (dok.TransakcjaRodzajOperacjiVat == 0) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_Krajowy;
            if (dok.TransakcjaRodzajOperacjiVat == 8) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_OODT;
            if (dok.TransakcjaRodzajOperacjiVat == 6) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_OOz;
            if (dok.TransakcjaRodzajOperacjiVat == 2) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_WNT;
            if (dok.TransakcjaRodzajOperacjiVat == 20) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_WNTPS;
            if (dok.TransakcjaRodzajOperacjiVat == 19) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_WNTST;
            if (dok.TransakcjaRodzajOperacjiVat == 3) return global::NormeTor.PreEncjeERP.ERodzajTransakcjiVAT.ZAK_WTTN;
            // Reached for any other code, for example 5, 9, 13 or a negative value.
            return null;
        }
    }
}
