using eIDSigner.Constants;
using eIDSigner.Enums;

namespace eIDSigner.Models;

public class EidCardModel
{
    public byte[] ATR { get; }
    public CardVersion Version { get; }

    public EidCardModel(byte[] atr)
    {
        ATR = atr;

        // Only an exact ATR match counts as version two; any other ATR is treated as version one.
        Version = atr.SequenceEqual(ATRConstants.BytesV18) ? CardVersion.TWO : CardVersion.ONE;
    }
}
