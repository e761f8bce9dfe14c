/*
 * Pairs a product ID with its stock quantity as a decimal.
 */
namespace NormeTor.PreEncjeERP
{
    public class TwStanInfo
    {
        public int TwId { get; set; }
        public decimal Stan { get; set; }
    }
}
