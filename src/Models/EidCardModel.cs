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

        // Only an exact match with the V18 ATR counts as V18; any other ATR is treated as V17.
        Version = atr.SequenceEqual(ATRConstants.BytesV18) ? CardVersion.V18 : CardVersion.V17;
    }
}
