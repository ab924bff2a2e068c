// Stand-in for the Net.Sf.Pkcs11 wrapper library (no registry serves it): the PKCS#11 numbers
// that the program and this stand-in use.
namespace Net.Sf.Pkcs11.Wrapper;

public enum CKA : ulong
{
    CLASS = 0x00,
    LABEL = 0x03,
    VALUE = 0x11,
}

public enum CKO : ulong
{
    DATA = 0x00,
    CERTIFICATE = 0x01,
    PRIVATE_KEY = 0x03,
}

public enum CKM : ulong
{
    RSA_PKCS = 0x0001,
    ECDSA = 0x1041,
}

public enum CKR : ulong
{
    FUNCTION_CANCELED = 0x50,
}
