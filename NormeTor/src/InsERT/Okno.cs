using InsERT;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InsERT
{
    // Summary:
    //     Rozszerza interfejs _GTA o zwracanie/ustawianie informacji o aktualnie wyświetlanym
    //     oknie standardowym Systemu Subiekt GT

    [TypeIdentifier]
    [Guid("280260B3-08A8-4634-9729-0071888FABFD")]
    [ComImport]
    public interface Okno : _GTA
    {
        // Summary:
        //     Sprawdza/Ustawia widoczność okna
        [DispId(2)] 
        bool Widoczne { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)] 
            get;
            // The setter takes the value as an input-only argument under the same dispatch id as
            // the getter.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)] 
            [param: In]
            set; }
    }

}
