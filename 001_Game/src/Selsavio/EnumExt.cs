using System;

namespace Selsavio
{
  /// <summary>
  /// Enum拡張.
  /// </summary>
  public static class EnumExt
  {
    /// <summary>
    /// Enumのフラグ判定.
    /// </summary>
    /// <returns><c>true</c>, if flag was hased, <c>false</c> otherwise.</returns>
    /// <param name="self">Self.</param>
    /// <param name="flag">Flag.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static bool HasFlag<T>(T self, T flag)
      where T : IConvertible
    {
      // Values of different types never match, even when their numbers are equal.
      if (self.GetType() != flag.GetType())
      {
        return false;
      }

      // Convert.ToUInt64 throws on negative values, so enums with negative members are not
      // supported.
      var value = Convert.ToUInt64(self);
      var checkValue = Convert.ToUInt64(flag);
      // A zero flag always returns true.
      return (value & checkValue) == checkValue;
    }
  }
}
