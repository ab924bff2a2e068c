// The namespace eIDSigner.Utils is imported by several files; it holds nothing that they use.
namespace eIDSigner.Utils
{
}
