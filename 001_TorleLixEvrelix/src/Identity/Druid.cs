#region Namespace Imports

using System;

#endregion

namespace TorleLix.Evrelix.Identity
{
  /// <summary>
  /// A 24-byte identifier.
  /// </summary>
  public sealed class Druid
  {
    /// <summary>
    /// The number of bytes in a Druid.
    /// </summary>
    public const int Length = 24;

    /// <summary>
    /// Creates a Druid from the first 24 bytes of value.
    /// </summary>
    public Druid(byte[] value)
    {
      // The bytes are copied, so the caller may reuse its buffer.
      Array.Copy( value, _value, Length );
    }

    private byte[] _value = new byte[Length];

    /// <summary>
    /// Writes the 24 bytes to array, starting at index.
    /// </summary>
    public void CopyTo(byte[] array, int index)
    {
      Array.Copy( _value, 0, array, index, Length );
    }
  }
}
