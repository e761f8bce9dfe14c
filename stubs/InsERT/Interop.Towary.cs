// Stand-in declaration of the ERP's COM automation interface for a product card, written from
// NormeTor's calls: only the members the code uses. VARIANT members are dynamic.
namespace InsERT
{
    public interface Towar
    {
        dynamic Identyfikator { get; }

        // 1 towar, 2 usługa, 4 opakowanie, 8 komplet.
        int Rodzaj { get; }

        string Symbol { get; set; }

        string Nazwa { get; set; }

        dynamic Opis { get; set; }

        dynamic WWW { get; set; }

        dynamic Charakterystyka { get; set; }

        dynamic Uwagi { get; set; }

        dynamic GrupaId { get; set; }

        bool DoSklepuInternetowego { get; set; }

        dynamic PKWiU { get; set; }

        dynamic KontrolaTerminu { get; set; }

        dynamic DniWaznosci { get; }

        dynamic StanMin { get; set; }

        dynamic SWW { get; set; }

        bool PodlegaAkcyzie { get; set; }

        decimal KwotaAkcyzy { get; set; }

        dynamic PLU { get; set; }

        dynamic SymbolUDostawcy { get; set; }

        dynamic KodUProducenta { get; set; }

        dynamic DostawcaId { get; set; }

        dynamic ProducentId { get; set; }

        dynamic SprzedazVatId { get; set; }

        dynamic SprzedazJm { get; }

        dynamic IntrastatKodWgCN { get; set; }

        dynamic IntrastatKrajPochodzeniaId { get; }

        OznaczenieTowJpkVatEnum OznaczenieJpkVat { get; set; }

        dynamic Objetosc { get; set; }

        dynamic Szerokosc { get; set; }

        dynamic Wysokosc { get; set; }

        dynamic Glebokosc { get; set; }

        dynamic Masa { get; set; }

        dynamic Pole1 { get; set; }

        dynamic Pole2 { get; set; }

        dynamic Pole3 { get; set; }

        dynamic Pole4 { get; set; }

        dynamic Pole5 { get; set; }

        dynamic Pole6 { get; set; }

        dynamic Pole7 { get; set; }

        dynamic Pole8 { get; set; }

        decimal CenaKartotekowa { get; set; }

        TwCeny Ceny { get; }

        TwMiary Miary { get; }

        TwKodyKreskowe KodyKreskowe { get; }

        TwCechy Cechy { get; }

        TwZdjecia Zdjecia { get; }

        void Zapisz();

        void Zamknij();
    }
}
