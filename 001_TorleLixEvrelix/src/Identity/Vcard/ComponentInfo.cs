#region Namespace Imports

using System;
using System.Text;

#endregion

namespace TorleLix.Evrelix.Identity.Vcard
{
  /// <summary>
  /// Component info file.
  /// </summary>
  public class ComponentInfo
  {
    #region Member Variables

    private string _binaryFormat = string.Empty;
    private string _contentData = string.Empty;
    private ComponentContent _contentType = ComponentContent.Uri;
    private string _name = string.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">The component name.</param>
    public ComponentInfo( string name )
    {
      // Check parameter.
      if ( string.IsNullOrEmpty( name ) )
        throw new ArgumentException( "name is null or empty." );

      // Store name.
      _name = name;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Binary format for content (ie. image format - GIF, JPEG, PNG, etc.)
    /// </summary>
    public string BinaryFormat
    {
      get { return _binaryFormat; }
      set { _binaryFormat = value; }
    }

    /// <summary>
    /// Byte data of object or URI location.
    /// </summary>
    public string Content
    {
      // This holds either encoded data or a URI, depending on ContentType. It is written after the
      // colon exactly as stored.
      get { return _contentData; }
      set { _contentData = value; }
    }

    /// <summary>
    /// Gets type of content.
    /// </summary>
    public ComponentContent ContentType
    {
      get { return _contentType; }
      set { _contentType = value; }
    }

    /// <summary>
    /// Name of component.
    /// </summary>
    public string Name
    {
      // The name is set once by the constructor and is overwritten by Import with the text before
      // the first semicolon or colon.
      get { return _name; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Clears all properties.
    /// </summary>
    public void Clear()
    {
      _binaryFormat = string.Empty;
      _contentData = string.Empty;
      // Clear leaves the name in place and sets the type to Unknown. Export then writes only the
      // name, a semicolon, a colon and the content.
      _contentType = ComponentContent.Unknown;
    }

    /// <summary>
    /// Export object data as text.
    /// </summary>
    /// <returns>The text output.</returns>
    public string Export()
    {
      // Create string builder;
      var builder = new StringBuilder( _name + ";" );

      // Check for binary.
      if ( _contentType == ComponentContent.BinaryEncoding )
        builder.Append( "ENCODING=b;TYPE=" + _binaryFormat );

      // Check for URI.
      if ( _contentType == ComponentContent.Uri )
        builder.Append( "VALUE=uri" );
      
      // Append the content.
      builder.Append( ":" + _contentData );

      // Return value.
      return builder.ToString();
    }

    /// <summary>
    /// Import string text into the object.
    /// </summary>
    /// <param name="text">The Command string to import.</param>
    public void Import( string text )
    {
      // Check text.
      if ( string.IsNullOrEmpty( text ) )
        throw new ArgumentException( "text is null or empty." );

      // Clear anything previously stored.
      Clear();

      // Get the type.
      _name = text.Substring( 0, text.IndexOfAny( new[] { ';', ':' } ) );

      // A line without parameters holds a URI, as in "LOGO:http://example.org/a.png".
      if ( text[_name.Length] == ':' )
      {
        _contentType = ComponentContent.Uri;
        _contentData = text.Substring( _name.Length + 1 );
      }

      // Get encoding type.
      if ( ( text.IndexOf( "ENCODING=b", StringComparison.Ordinal ) == _name.Length + 1 ) ||
        ( text.IndexOf( "ENCODING=B", StringComparison.Ordinal ) == _name.Length + 1 ) )
      {
        // Get binary type.
        var index = text.IndexOf( ":", StringComparison.Ordinal );
        // The binary format is the text between "TYPE=" and the first colon. For
        // "PHOTO;ENCODING=b;TYPE=JPEG:..." it is "JPEG".
        var typeIndex = text.IndexOf( "TYPE=", StringComparison.Ordinal );
        // Binary is only detected when "ENCODING=b" or "ENCODING=B" directly follows the name's
        // semicolon. Other parameter orders are not treated as binary.
        if ( typeIndex != -1 )
          _binaryFormat = text.Substring( typeIndex + 5, index - typeIndex - 5 );

        // Get type.
        _contentType = ComponentContent.BinaryEncoding;

        // Content is the rest.
        _contentData = text.Substring( index + 1 );
      }

      // Get uri type.
      if ( ( text.IndexOf( "VALUE=uri", StringComparison.Ordinal ) == _name.Length + 1 ) ||
        ( text.IndexOf( "VALUE=URI", StringComparison.Ordinal ) == _name.Length + 1 ) )
      {
        // We don't define the type.
        _binaryFormat = string.Empty;

        // Get type.
        _contentType = ComponentContent.Uri;

        // Content is the rest.
        _contentData = text.Substring( _name.Length + 11 );
      }
    }

    #endregion
  }
}
