/*
 * One known COM error code and its Polish description, as HResultTlumacz.ZnajdzBlad looks it up.
 * Kod is written the way .NET prints an HRESULT: "0x" and eight upper-case hex digits.
 */
namespace NormeTor
{
    public class HResult
    {
        public HResult(string kod, string opis)
        {
            Kod = kod;
            Opis = opis;
        }

        public string Kod { get; set; }

        public string Opis { get; set; }
    }
}
