/*
 * The two card versions a caller can tell apart; no other values exist.
 */
namespace eIDSigner.Enums;

public enum CardVersion
{
    V17,
    V18
}
