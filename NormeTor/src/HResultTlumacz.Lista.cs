/*
 * Adds thirteen HRESULT codes to HResultTlumacz's list, each paired with a Polish description that
 * ends with the code's symbolic name in parentheses, in the order written here.
 */
namespace NormeTor
{
    public partial class HResultTlumacz
    {
        /// <summary>
        /// Generic COM and Windows codes only; it runs while NormeTorCore is being built, so it
        /// must not throw.
        /// </summary>
        private void BudujListe()
        {
            lista.Add(new HResult("0x80004005", "nieokreślony błąd operacji (E_FAIL)."));
            lista.Add(new HResult("0x80004001", "operacja nie jest obsługiwana (E_NOTIMPL)."));
            lista.Add(new HResult("0x80004002", "obiekt nie obsługuje żądanego interfejsu (E_NOINTERFACE)."));
            lista.Add(new HResult("0x80004003", "nieprawidłowy wskaźnik (E_POINTER)."));
            // Codes starting 0x8007 wrap a Win32 error in an HRESULT; here 0x80070005 carries
            // Win32 error 5, access denied.
            lista.Add(new HResult("0x80070005", "odmowa dostępu (E_ACCESSDENIED)."));
            lista.Add(new HResult("0x80070057", "nieprawidłowa wartość parametru (E_INVALIDARG)."));
            lista.Add(new HResult("0x8007000E", "brak pamięci do wykonania operacji (E_OUTOFMEMORY)."));
            lista.Add(new HResult("0x80020009", "wyjątek zgłoszony przez obiekt automatyzacji (DISP_E_EXCEPTION)."));
            lista.Add(new HResult("0x80020005", "niezgodny typ wartości (DISP_E_TYPEMISMATCH)."));
            lista.Add(new HResult("0x80040154", "klasa nie jest zarejestrowana (REGDB_E_CLASSNOTREG)."));
            // Also a wrapped Win32 error: 0x6BA is 1722, the RPC server unavailable error.
            lista.Add(new HResult("0x800706BA", "serwer RPC jest niedostępny (RPC_S_SERVER_UNAVAILABLE)."));
            // Codes starting 0x8001 come from the COM RPC layer.
            lista.Add(new HResult("0x80010105", "serwer zgłosił wyjątek (RPC_E_SERVERFAULT)."));
            lista.Add(new HResult("0x80010108", "obiekt został odłączony od klientów (RPC_E_DISCONNECTED)."));
        }
    }
}
