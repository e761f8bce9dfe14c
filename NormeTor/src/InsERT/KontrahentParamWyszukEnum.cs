using System.Runtime.InteropServices;

namespace InsERT
{
    // Summary:
    //     Rodzaj wyszukiwania kontrahenta w danych
    [TypeIdentifier("F1E91071-83CC-4766-90BA-E038B005ACE5", "InsERT.KontrahentParamWyszukEnum")]
    public enum KontrahentParamWyszukEnum
    {
        // Summary:
        //     Ignorowane wszystkie wybrane parametry (zawsze występuje tylko jeden rezultat
        //     lub brak rezultatu)
        gtaKontrahentWszystko = 1,
        //
        // Summary:
        //     Wyszukiwanie wg NIP
        gtaKontrahentWgNip = 2,
        //
        // Summary:
        //     Wyszukiwanie wg Symbolu
        gtaKontrahentWgSymbolu = 3,
        //
        // Summary:
        //     Wyszukiwanie wg Identyfikatora
        gtaKontrahentWgIdentyfikatora = 4,
    }
}
