#region Namespace Imports

using System;
using System.Collections.Generic;
using System.Text;

#endregion

namespace TorleLix.Evrelix.Identity.Vcard
{
  /// <summary>
  /// Class for ADR field.
  /// </summary>
  public sealed class AddressInfo
  {
    #region Member Variables

    private string _country = string.Empty;
    private DeliveryOptions _deliveryType = DeliveryOptions.Default;
    private string _extended = string.Empty;
    private string _locality = string.Empty;
    private string _poBox = string.Empty;
    private string _postalCode = string.Empty;
    private string _region = string.Empty;
    private string _street = string.Empty;

    #endregion

    #region Public Properties

    /// <summary>
    /// Country name.
    /// </summary>
    public string Country
    {
      get { return _country; }
      set { _country = value; }
    }

    /// <summary>
    /// Delivery type.
    /// </summary>
    public DeliveryOptions DeliveryType
    {
      get { return _deliveryType; }
      set { _deliveryType = value; }
    }

    /// <summary>
    /// Extended address, depends on application.
    /// </summary>
    public string Extended
    {
      get { return _extended; }
      set { _extended = value; }
    }

    /// <summary>
    /// City.
    /// </summary>
    public string Locality
    {
      get { return _locality; }
      set { _locality = value; }
    }

    /// <summary>
    /// PO box number.
    /// </summary>
    public string POBox
    {
      get { return _poBox; }
      set { _poBox = value; }
    }

    /// <summary>
    /// Postal code.
    /// </summary>
    public string PostalCode
    {
      get { return _postalCode; }
      set { _postalCode = value; }
    }

    /// <summary>
    /// State or province.
    /// </summary>
    public string Region
    {
      get { return _region; }
      set { _region = value; }
    }

    /// <summary>
    /// Street lines.
    /// </summary>
    public string Street
    {
      get { return _street; }
      set { _street = value; }
    }

    #endregion

    /// <summary>
    /// Clears all properties.
    /// </summary>
    public void Clear()
    {
      _country = string.Empty;
      // Clear resets to None, not to the field initializer's Default, so Import builds the flags
      // only from the tags found.
      _deliveryType = DeliveryOptions.None;
      _extended = string.Empty;
      _locality = string.Empty;
      _poBox = string.Empty;
      _postalCode = string.Empty;
      _region = string.Empty;
      _street = string.Empty;
    }

    /// <summary>
    /// Export object data as text.
    /// </summary>
    /// <returns>The text output.</returns>
    public string Export()
    {
      // Create string builder;
      var builder = new StringBuilder("ADR;TYPE=");

      // Create array list for delivery type.
      var collection = new List<string>();

      // Check for delivery.
      if ( ( _deliveryType & DeliveryOptions.Domestic ) == DeliveryOptions.Domestic )
        collection.Add( "DOM" );
      // The checks are independent, so every set flag adds its own tag. The tags are joined with
      // commas in this fixed order.
      if ( ( _deliveryType & DeliveryOptions.Home ) == DeliveryOptions.Home )
        collection.Add( "HOME" );
      if ( ( _deliveryType & DeliveryOptions.International ) == DeliveryOptions.International )
        collection.Add( "INTL" );
      if ( ( _deliveryType & DeliveryOptions.Parcel ) == DeliveryOptions.Parcel )
        collection.Add( "PARCEL" );
      if ( ( _deliveryType & DeliveryOptions.Postal ) == DeliveryOptions.Postal )
        collection.Add( "POSTAL" );
      if ( ( _deliveryType & DeliveryOptions.Preferred ) == DeliveryOptions.Preferred )
        collection.Add( "PREF" );
      if ( ( _deliveryType & DeliveryOptions.Vacation ) == DeliveryOptions.Vacation )
        collection.Add( "X-VACATION" );
      if ( ( _deliveryType & DeliveryOptions.Work ) == DeliveryOptions.Work )
        collection.Add( "WORK" );

      // Append.
      builder.Append( string.Join( ",", collection.ToArray() ) + ":" );
      // The seven fields are written in the same fixed order that Import reads them back in, so
      // the two must change together.
      builder.Append( VcardInfo.EncodeText( _poBox ) + ";" );
      builder.Append( VcardInfo.EncodeText( _extended ) + ";" );
      builder.Append( VcardInfo.EncodeText( _street ) + ";" );
      builder.Append( VcardInfo.EncodeText( _locality ) + ";" );
      builder.Append( VcardInfo.EncodeText( _region ) + ";" );
      builder.Append( VcardInfo.EncodeText( _postalCode ) + ";" );
      builder.Append( VcardInfo.EncodeText( _country ) );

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

      // Check to see if encoding is on.
      var encoding = false;

      // Create tag array.
      string[] tags = null;

      // Get the type of address.
      var index = text.IndexOf( "TYPE=", StringComparison.Ordinal );
      // Tags come from the text between "TYPE=" and the next colon, split on commas and on the
      // ';' before any further parameter. For "ADR;TYPE=HOME,WORK:..." this gives HOME and WORK.
      // If no colon follows, Substring gets a negative length and throws.
      if ( index != -1 )
      {
        // Get the type then split.
        tags = text.Substring( index + 5, text.IndexOf( ':', index + 5 ) - ( index + 5 ) ).Split( new[] { ',', ';' } );
      }
      else
      {
        // Get the type then split. Only a ';' before the first colon starts parameters.
        index = text.IndexOf( ";", 0, System.Math.Max( text.IndexOf( ':' ), 0 ), StringComparison.Ordinal );
        // Without "TYPE=", every ';'-separated parameter after the first semicolon is a tag. For
        // "ADR;HOME;ENCODING=QUOTED-PRINTABLE:..." this gives HOME and the encoding flag.
        tags = text.Substring( index + 1, text.IndexOf( ':', index + 1 ) - ( index + 1 ) ).Split( new[] { ';' } );
      }

      // Get each tag.
      foreach ( var tag in tags )
      {
        // Get type.
        if ( tag.ToUpperInvariant() == "DOM" )
          _deliveryType |= DeliveryOptions.Domestic;
        // The encoding flag is only recognised when it stands as a whole tag. Matching is
        // case-insensitive, and tags that are not recognised are ignored.
        if ( tag.ToUpperInvariant() == "ENCODING=QUOTED-PRINTABLE" )
          encoding = true;
        if ( tag.ToUpperInvariant() == "HOME" )
          _deliveryType |= DeliveryOptions.Home;
        if ( tag.ToUpperInvariant() == "INTL" )
          _deliveryType |= DeliveryOptions.International;
        if ( tag.ToUpperInvariant() == "PARCEL" )
          _deliveryType |= DeliveryOptions.Parcel;
        if ( tag.ToUpperInvariant() == "POSTAL" )
          _deliveryType |= DeliveryOptions.Postal;
        if ( tag.ToUpperInvariant() == "PREF" )
          _deliveryType |= DeliveryOptions.Preferred;
        if ( tag.ToUpperInvariant() == "X-VACATION" )
          _deliveryType |= DeliveryOptions.Vacation;
        if ( tag.ToUpperInvariant() == "WORK" )
          _deliveryType |= DeliveryOptions.Work;
      }

      // Get the format.
      index = text.IndexOf( ":", StringComparison.Ordinal );
      // Without a colon there is no content, and the address fields stay empty after Clear.
      if ( index != -1 )
      {
        // Get the content.
        var contents = text.Substring( index + 1 ).Split( new[] { ';' } );

        // Transfer.
        _poBox = VcardInfo.DecodeText( contents[0], encoding );
        // The content must hold at least seven ';'-separated parts, otherwise indexing throws
        // IndexOutOfRangeException. Parts beyond the seventh are ignored.
        _extended = VcardInfo.DecodeText( contents[1], encoding );
        _street = VcardInfo.DecodeText( contents[2], encoding );
        _locality = VcardInfo.DecodeText( contents[3], encoding );
        _region = VcardInfo.DecodeText( contents[4], encoding );
        _postalCode = VcardInfo.DecodeText( contents[5], encoding );
        _country = VcardInfo.DecodeText( contents[6], encoding );
      }
    }

  }
}
