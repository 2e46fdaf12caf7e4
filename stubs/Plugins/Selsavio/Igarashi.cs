// Stands in for the Selsavio Igarashi cipher key (ENCODE.IGARASHI, IGARASHI_CBC with an IV).
namespace Selsavio
{
    public class Igarashi : CryptoKey
    {
        public Igarashi(byte[] key, KEY_REQUEST request) : base(key, request, KEY_REQUEST.IGARASHI, ENCODE.IGARASHI)
        {
        }
    }
}
