// Stands in for the Selsavio Cytatro cipher key (ENCODE.CYTATRO).
namespace Selsavio
{
    public class Cytatro : CryptoKey
    {
        public Cytatro(byte[] key, KEY_REQUEST request) : base(key, request, KEY_REQUEST.CYTATRO, ENCODE.CYTATRO)
        {
        }
    }
}
