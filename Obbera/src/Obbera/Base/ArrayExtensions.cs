using System;

namespace Obbera.Base
{
  /// <summary>
  /// Small helpers on arrays and flag words used by the instrument classes.
  /// </summary>
  public static class ArrayExtensions
  {
    // A copy of the array with 'offset' empty places in front.
    public static T[] CopyFromOffsetToLarger<T>(this T[] source, int offset)
    {
      T[] result = new T[source.Length + offset];
      Array.Copy(source, 0, result, offset, source.Length);
      return result;
    }

    // A copy of the array from 'offset' on (the elements before it left out).
    public static T[] CopyFromOffsetToSmaller<T>(this T[] source, int offset)
    {
      T[] result = new T[source.Length - offset];
      Array.Copy(source, offset, result, 0, result.Length);
      return result;
    }

    public static bool IsFlagSet(this uint flags, uint flag)
    {
      return (flags & flag) == flag;
    }
  }
}
