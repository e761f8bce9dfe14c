/*
 * One warehouse in the stock settings grid, ticked or not.
 */
namespace erpLinker
{
    public class WybraneMagazynyUstawienia
    {
        public string Symbol { get; set; }
        public bool Wybrany { get; set; }
    }
}
