// A list whose enumeration wraps around at both ends.
using System.Collections.Generic;

namespace Test.Scene
{
    public interface IRepeatList<T> : IEnumerable<T>
    {
    }
}
