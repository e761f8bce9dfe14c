/*
 * Declares managed views of COM automation interfaces in the InsERT namespace, then plain
 * enumerations in two NormeTor namespaces. Each interface carries ComImport, a fixed GUID and
 * TypeIdentifier, so the runtime treats it as equivalent to any other declaration with the same
 * GUID, and its members have no managed bodies: every call goes through COM interop. Values cross
 * the boundary as VARIANTs exposed as dynamic, as IDispatch objects bound late by name, as typed
 * interface pointers or as BSTR strings. The collection interfaces share one pattern of an Element
 * indexer, a Liczba count, Dodaj and an enumerator, though not every collection declares all of
 * them. The enumerations carry no behaviour; their numbers come either from declaration order or
 * from the values written.
 */
namespace InsERT
{
    
    /// <summary>
    /// Casting a COM object to TowaryManager makes the runtime ask that object for this GUID; if
    /// the object does not implement it, the cast throws InvalidCastException, so the GUID must
    /// stay exactly as the server defines it.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("96B9E19D-6BC9-4715-9D2A-A2D01B6458CF")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TowaryManager : _GTA {
        
        /// <summary>
        /// Val is passed as a VARIANT, so whatever the dynamic holds at run time, such as an int or
        /// a string, decides the VARIANT type the server receives; the bool result comes back
        /// through default VARIANT_BOOL marshalling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61436)]
        bool Istnieje([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Val);
        
        /// <summary>
        /// Takes the same kind of VARIANT key as Istnieje but returns an IDispatch object typed as
        /// dynamic, so each member used on the result is bound by name only when that line runs,
        /// and a wrong name fails then rather than at build time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61437)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        dynamic Wczytaj([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Id);
        
        /// <summary>
        /// Returns a typed Towar interface pointer instead of dynamic; DodajUsluge, DodajOpakowanie
        /// and DodajKomplet below have the same shape and differ only in their dispatch ids, 110 to
        /// 112.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(109)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Towar DodajTowar();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(110)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Towar DodajUsluge();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(111)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Towar DodajOpakowanie();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(112)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Towar DodajKomplet();
    }

    /// <summary>
    /// Dispatch id 0 is the COM default-value id and DefaultMember names the same property, so
    /// late-bound code reading the object itself as a value gets Id; only a getter is declared, so
    /// Id cannot be set through this interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("F56A7741-43C3-40A6-8131-EDADC30A1610")]
    [System.Reflection.DefaultMemberAttribute("Id")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwCecha : _GTA {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic Id {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get; }
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("6C69700E-3BDB-41C3-8154-199CABB2A0BA")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwCechy : _Kolekcja {
        /// <summary>
        /// IndexerName makes the indexer appear as a property named Element instead of Item,
        /// matching the member at dispatch id 0; the int index goes to the server with no managed
        /// bounds check, and the element comes back as IDispatch for late binding.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("Element")]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic this[[System.Runtime.InteropServices.InAttribute()] int idx] {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get; }

        /// <summary>
        /// Read-only count fetched from the server on each access; with the indexer it supports a
        /// counted loop, though which index range is valid is whatever the server accepts.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61439)]
        int Liczba {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(61439)]
            get; }

        /// <summary>
        /// Val is marked Optional, so a caller may call Dodaj without it; the added element is
        /// returned as an IDispatch object typed dynamic.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61438)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        dynamic Dodaj([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Val);

        /// <summary>
        /// Dispatch id -4 is the standard COM id for the new-enumerator member, and
        /// EnumeratorToEnumVariantMarshaler wraps the IEnumVARIANT the server returns as an
        /// IEnumerator, which is what lets a foreach loop walk the collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMa" +
            "rshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
    }

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("Netto")]
    [System.Runtime.InteropServices.GuidAttribute("FB9FAC97-02FF-4E45-977E-B00A1F6B2860")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwCena : _GTA {
        /// <summary>
        /// Netto is both DefaultMember and dispatch id 0, so it is the object's default value;
        /// unlike TwCecha.Id it has a setter as well as a getter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic Netto {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
            // A value assigned here is packed into a VARIANT whose type follows the runtime type,
            // so a decimal crosses as VT_DECIMAL and a double as VT_R8, and the server receives
            // that difference.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)][System.Runtime.InteropServices.DispIdAttribute(0)][param: System.Runtime.InteropServices.InAttribute()][param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }    
    }

    /// <summary>
    /// Declares only the Element indexer and Wczytaj, with no count or enumerator of its own;
    /// dispatch ids are scoped per interface, so its Wczytaj reuses 61437 from TowaryManager
    /// without clashing.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("B2C3A7F1-A7A6-4EC5-98A9-46D22FCF3EEB")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwCeny : _Kolekcja {
        
        [System.Runtime.CompilerServices.IndexerNameAttribute("Element")]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic this[[System.Runtime.InteropServices.InAttribute()] int idx] {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get; }
        
        /// <summary>
        /// Looks up one element by an Id passed as a VARIANT and returns it as an IDispatch object
        /// typed dynamic.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61437)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        dynamic Wczytaj([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Id);
    }

    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0AC71810-E0F8-47B1-9B97-B35ADB80768B")]
    [System.Reflection.DefaultMemberAttribute("Kod")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwJm : _GTA {
        /// <summary>
        /// Kod is the default member at dispatch id 0 and is both readable and writable, each way
        /// as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic Kod {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }    
        
        /// <summary>
        /// Przelicznik is a separate read and write VARIANT at dispatch id 101; no type is fixed on
        /// the managed side, so assigning an int or a decimal sends different VARIANT types.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        dynamic Przelicznik {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(101)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(101)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }

        /// <summary>
        /// A bool without MarshalAs on a COM interface travels as VARIANT_BOOL, where true is -1
        /// and false is 0, and the interop layer converts in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(103)]
        bool JednostkaPorownawcza {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            [param: System.Runtime.InteropServices.InAttribute()]set; }
    }

    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("Kod")]
    [System.Runtime.InteropServices.GuidAttribute("E2595136-69A4-4C5B-A004-C202BC0AFC4C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwKodKreskowy : _GTA {
        /// <summary>
        /// Kod is the default member, read and written as a VARIANT, so the value type of the code
        /// is not fixed by this declaration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic Kod {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }
    }

    /// <summary>
    /// Barcode collection. Elements are returned as IDispatch and must be cast to TwKodKreskowy by
    /// the caller.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0F61514B-EE6C-4D13-92DB-074545D23C87")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwKodyKreskowe : _Kolekcja {
        
        /// <summary>
        /// Same Element indexer shape as TwCechy: dispatch id 0, an int index and an IDispatch
        /// result.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("Element")]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic this[[System.Runtime.InteropServices.InAttribute()] int idx] {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get; }
        
        /// <summary>
        /// Read-only count fetched from the server each time it is read.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61439)]
        int Liczba {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(61439)]
            get; }

        /// <summary>
        /// Val may be omitted; the added entry is returned as IDispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61438)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        dynamic Dodaj([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Val);

        /// <summary>
        /// Dispatch id -4 together with the enumerator marshaler allows foreach over this
        /// collection, each item arriving as an object wrapping the COM element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMa" +
            "rshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Podstawowy is a read and write VARIANT at dispatch id 100; TwMiary.Podstawowa uses the
        /// same id on its own interface without conflict.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        dynamic Podstawowy {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }
    }

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("37F07B97-6102-40C6-B9DF-0AE2C1FF16BB")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwMiary : _Kolekcja {
        
        /// <summary>
        /// Element indexer at dispatch id 0 returning IDispatch, as in the other collections here.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("Element")]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic this[[System.Runtime.InteropServices.InAttribute()] int idx] {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get; }
        
        /// <summary>
        /// Read-only count at the same dispatch id 61439 as the other counted collections.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61439)]
        int Liczba {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(61439)]
            get; }

        /// <summary>
        /// Adds an entry from an optional VARIANT argument and returns it as IDispatch; unlike
        /// TwCechy and TwKodyKreskowe, this interface declares no GetEnumerator of its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61438)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        dynamic Dodaj([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Val);

        /// <summary>
        /// Podstawowa is a read and write VARIANT at dispatch id 100.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        dynamic Podstawowa {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }
    }

    
    /// <summary>
    /// DefaultMember names Element, while the interface itself declares only Dodaj and
    /// GetEnumerator.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("Element")]
    [System.Runtime.InteropServices.GuidAttribute("A12005BB-E13D-4FD2-BD05-E1A6A9B21055")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwZdjecia : _Kolekcja {
        /// <summary>
        /// Val may be omitted; the added element is returned as IDispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61438)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        dynamic Dodaj([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] dynamic Val);

        /// <summary>
        /// The custom marshaler turns the server's IEnumVARIANT into an IEnumerator, so foreach
        /// works over this collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMa" +
            "rshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C53E19F6-6014-4FBE-86BC-341BC6096B25")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface TwZdjecie : _GTA {

        /// <summary>
        /// Glowne is read and written as a VARIANT at dispatch id 100, so its value type is not
        /// fixed on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        dynamic Glowne {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]set; }

        /// <summary>
        /// Takes no arguments and returns nothing; a failing HRESULT from the server is raised as a
        /// managed exception, typically COMException, by the interop layer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        void Usun();
    }
    
    /// <summary>
    /// Unlike the other interfaces here, _GT does not derive from _GTA; it pairs a set of string
    /// and enum properties with Uruchom, which returns an Aplikacja.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("A60CB276-B0FB-498E-8885-33B01B4525E9")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface _GT {
        /// <summary>
        /// An enum property marshals as its underlying integer, so the numeric values of the
        /// ProduktEnum members are what the server receives.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        ProduktEnum Produkt {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [param: System.Runtime.InteropServices.InAttribute()]set; }

        /// <summary>
        /// Every string property of _GT is marshalled as BSTR on both get and set.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string Serwer {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
        
        /// <summary>
        /// Same BSTR get and set pattern, at dispatch id 5.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string Baza {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }

        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Uzytkownik {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }

        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string UzytkownikHaslo {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        string Operator {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }

        [System.Runtime.InteropServices.DispIdAttribute(9)]
        string OperatorHaslo {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(9)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(9)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }

        /// <summary>
        /// Like Produkt, this crosses as the integer value of the AutentykacjaEnum member.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        AutentykacjaEnum Autentykacja {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            get;  [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            [param: System.Runtime.InteropServices.InAttribute()]set; }

        /// <summary>
        /// Both int parameters default to 0, so a call written as Uruchom() sends 0 and 0; the
        /// result is a typed Aplikacja interface rather than an IDispatch object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Aplikacja Uruchom([System.Runtime.InteropServices.InAttribute()] int TypDopasowania = 0, [System.Runtime.InteropServices.InAttribute()] int TypUruchomienia = 0);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("Identyfikator")]
    [System.Runtime.InteropServices.GuidAttribute("BA076A35-78AF-4343-8511-14AEEAB126F9")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface _Obiekt : _GTA {
        /// <summary>
        /// Identyfikator is read-only, sits at dispatch id 0 and is named as DefaultMember, so
        /// late-bound code that reads the object as a value gets this VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        dynamic Identyfikator {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get; }
    }
}

namespace NormeTor.PreEncjeERP
{

    /// <summary>
    /// No explicit values, so members number from 0 in order: Nabywca is 0, Odbiorca is 1, and
    /// default(EPreKlientRodzajNaDok) is Nabywca.
    /// </summary>
    public enum EPreKlientRodzajNaDok
    {
        Nabywca,
        Odbiorca,
    }
    /// <summary>
    /// Firma is 0 and Osoba is 1, so a field of this type left unset reads as Firma.
    /// </summary>
    public enum EPreKlientTyp
    {
        Firma,
        Osoba,
    }
    /// <summary>
    /// Kartotekowa is 0, SprzedazyNetto 1 and SprzedazyBrutto 2; inserting a member before the last
    /// renumbers every member after it, which matters wherever these numbers are stored.
    /// </summary>
    public enum ERodzajCenyTowaru
    {
        Kartotekowa,
        SprzedazyNetto,
        SprzedazyBrutto,
    }
    
    /// <summary>
    /// Values run 0 to 4 in declaration order, so Blad is both the first member and the default
    /// value.
    /// </summary>
    public enum ERodzajInfo {
        Blad,
        Ostrzezenie,
        Sukces,
        Naglowek,
        Zwykly,
    }
    /// <summary>
    /// Eighteen members numbered 0 to 17: the eight SP_ members take 0 to 7 and the ten ZAK_
    /// members 8 to 17, so a test such as value &gt;= ZAK_Krajowy separates the two prefixes only
    /// while this order holds.
    /// </summary>
    public enum ERodzajTransakcjiVAT {
        SP_Krajowa,
        SP_WDT,
        SP_EX,
        SP_WTTD,
        SP_EXU,
        SP_SPTK,
        SP_OOs,
        SP_OOu,
        ZAK_Krajowy,
        ZAK_WNT,
        ZAK_IM,
        ZAK_WTTN,
        ZAK_IMU,
        ZAK_OOz,
        ZAK_ITPU,
        ZAK_OODT,
        ZAK_WNTST,
        ZAK_WNTPS,
    }

    /// <summary>
    /// Sixteen members numbered 0 to 15 by position, FS being 0 and ZD 15; since none has an
    /// explicit value, reordering them renumbers them.
    /// </summary>
    public enum ETypDokumentu_HandloMag
    {
        FS,
        PA,
        PAi,
        ZK,
        WZ,
        WZv,
        PZ,
        PZv,
        FZ,
        PW,
        RW,
        MM,
        FSk,
        FZk,
        RR,
        ZD,
    }
}

namespace NormeTor
{
    /// <summary>
    /// Values are explicit and not contiguous (1, 3, 5), and none is 0, so
    /// default(EGdyNieRozpoznanoTowaru) or a cast from 2 or 4 gives a value with no named member,
    /// for which Enum.IsDefined returns false.
    /// </summary>
    public enum EGdyNieRozpoznanoTowaru
    {
        DodajAutomatycznie = 1,
        DodajJakoUslJednorazowa = 3,
        ZglosBlad = 5,
    }
    /// <summary>
    /// Numbered 1 to 4 with no member at 0, so an unset field of this type holds a value outside
    /// the named set.
    /// </summary>
    public enum ERodzajCenIndywidualnych
    {
        Cennik = 1,
        Rabat = 2,
        Narzut = 3,
        NarzutDoKartotekowej = 4,
    }
    /// <summary>
    /// Explicit values 1 to 5, Dowolne being 5; 0, the default, has no name.
    /// </summary>
    public enum ERozpoznajKontrahentaWg
    {
        NIP = 1,
        Symbol = 2,
        EMail = 3,
        Nazwa = 4,
        Dowolne = 5,
    }
    /// <summary>
    /// Gaps at 0, 4 and 6: Symbol 1, SymbolDostawcy 2, KodKreskowy 3, Dowolny 5, NazwaTowaru 7,
    /// Opis 8, so converting an arbitrary int can yield an unnamed value.
    /// </summary>
    public enum ERozpoznajTowarWg
    {
        Symbol = 1,
        SymbolDostawcy = 2,
        KodKreskowy = 3,
        Dowolny = 5,
        NazwaTowaru = 7,
        Opis = 8,
    }
    /// <summary>
    /// Wywolaj is 0, so it is also what an unset field of this type holds; Wycofaj is 1.
    /// </summary>
    public enum ESkutekMagazynowy
    {
        Wywolaj = 0,
        Wycofaj = 1,
    }

    /// <summary>
    /// Explicit odd values 1, 3 and 5 with no member at 0, so the default value of this type is
    /// none of the three.
    /// </summary>
    public enum EStatusZk
    {
        NieRezerwuj = 1,
        Rezerwuj = 3,
        Zrealizowane = 5,
    }
    /// <summary>
    /// Explicit values 1, 5, 6, 7 and 10; values such as 2 or 8 are legal for the type but unnamed,
    /// and ToString on them prints the bare number.
    /// </summary>
    public enum EWysylajTowary
    {
        Wszystkie = 1,
        DoSklepuInternetowego = 5,
        DoSerwisuAukcyjnego = 6,
        DoSprzedazyMobilnej = 7,
        ZCecha = 10,
    }
}
