namespace NormeTor.PreEncjeERP
{
    /// <summary>
    /// Klasa PoleWlasne posiada pola nazwa i wartosc, dopuszczanych do wypelnienia w strukturze GIDTYP 2021,4  oraz wartosc informuje, jaka ma to byc wartosc.
    /// Pole wlasne  3 czesci skladowych:
    /// Klasa.Pole w odniesieniu do standardu SGT 2019 np.TOW.ostatniaCenaSzczegolowaZak (gdzie TOW to klasa w standardzie Gidytp 2021, a ostatniaCenaSzczegolowaZak to pole w klasie TOW).
    /// Typ – określenie 3 wielkich liter dopuszczalnych w standardzie InsERT np.INT,BOL (klasa typów wlasnych EFieldType).
    /// Nazwa – (klasa wykorzystywana w standardzie ERP) Alais pola. W przypadku tworzenia pola przez Inserta sam generuje alias, w przypadku tworzenia przez wsad, musimy sami zadbać o to, aby np. pole STATUS UŻYTKOWNIK (TYP_PKL) miał nazwę pola ST:U (jak piszę, w słowniku występuje nazwa SWW:U)
    /// </summary>
    public class PoleWlasne
    {
        /// <summary>
        /// Pole wlasne  3 czesci skladowych:
        /// Klasa.Pole w odniesieniu do standardu SGT 2019 np.TOW.ostatniaCenaSzczegolowaZak (gdzie TOW to klasa w standardzie Gidytp 2021, a ostatniaCenaSzczegolowaZak to pole w klasie TOW).
        /// Typ – określenie 3 wielkich liter dopuszczalnych w standardzie InsERT np.INT,BOL (klasa typów wlasnych EFieldType).
        /// Nazwa – (klasa wykorzystywana w standardzie ERP) Alais pola. W przypadku tworzenia pola przez Inserta sam generuje alias, w przypadku tworzenia przez wsad, musimy sami zadbać o to, aby np. pole STATUS UŻYTKOWNIK (TYP_PKL) miał nazwę pola ST:U (jak piszę, w słowniku występuje nazwa SWW:U)
        /// </summary>
        public string Nazwa { get; set; }
        
        /// <summary>
        /// Informuje o wartości jka ma być wypełnione pole wlasne okreslone powyzej.
        /// </summary>
        public string Wartosc { get; set; }
    }
}
