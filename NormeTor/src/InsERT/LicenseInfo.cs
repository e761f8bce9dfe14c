/*
 * Exposes a COM library's licence object as an interface with one read-only property, which
 * returns the authorised product's name marshaled as a BSTR string.
 */
using InsERT;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InsERT
{
    [TypeIdentifier]
    [Guid("A724C9CA-6F33-4B6A-87F6-70CE22573079")]
    [ComImport]
    public interface LicenseInfo
    {
        // Summary:
        //     Zwraca nazwę produktu autoryzowanego zezwoleniem.
        [DispId(1)]
        string Produkt { [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1)]
        get; }
    }
}
