/*
 * Product kinds as COM integer codes 1 to 6; none is 0, so default(ProduktEnum) names no member.
 */
using System.Runtime.InteropServices;

namespace InsERT
{
    // Summary:
    //     Identyfikator rodzaju produktu
    [TypeIdentifier("F1E91071-83CC-4766-90BA-E038B005ACE5", "InsERT.ProduktEnum")]
    public enum ProduktEnum
    {
        gtaProduktSubiekt = 1,
        gtaProduktRachmistrz = 2,
        gtaProduktRewizor = 3,
        gtaProduktGratyfikant = 4,
        gtaProduktMikroGratyfikant = 5,
        gtaProduktGestor = 6,
    }
}
