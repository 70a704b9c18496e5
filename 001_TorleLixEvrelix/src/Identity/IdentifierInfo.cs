#region Namespace Imports

using System;

#endregion

namespace TorleLix.Evrelix.Identity
{
  /// <summary>
  /// Identifier structure class.
  /// </summary>
  public sealed class IdentifierInfo
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public IdentifierInfo(string name, string scheme, string value)
    {
      // Check data.
      if ( string.IsNullOrEmpty( name ) )
        throw new ArgumentException( "name is null or empty." );
      // All three values are required and must be non-empty. Null and "" are both rejected before
      // anything is stored.
      if ( string.IsNullOrEmpty( scheme ) )
        throw new ArgumentException( "scheme is null or empty." );
      if ( string.IsNullOrEmpty( value ) )
        throw new ArgumentException( "value is null or empty." );

      // Store values.
      _name = name;
      // The fields have no setters, so the values are fixed once the constructor returns.
      _scheme = scheme;
      _value = value;
    }

    private string _name = string.Empty;
    private string _scheme = string.Empty;
    private string _value = string.Empty;

    /// <summary>
    /// Get the name.
    /// </summary>
    public string Name
    {
      get { return _name; }
    }

    /// <summary>
    /// Get the scheme.
    /// </summary>
    public string Scheme
    {
      get { return _scheme; }
    }

    /// <summary>
    /// Get the value.
    /// </summary>
    public string Value
    {
      get { return _value; }
    }
  }
}
