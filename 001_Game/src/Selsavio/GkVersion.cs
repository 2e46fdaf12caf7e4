/*
 * Exposes version numbers as public static fields any code may read or reassign.
 */
namespace Selsavio
{
  public static class GkVersion
  {
    public static uint VERSION          = 65542u;
    public static uint VERSION_MAJOR  = 1;
    public static uint VERSION_MINOR      = 0;
    public static uint VERSION_RELEASE  = 6;
  }
}
