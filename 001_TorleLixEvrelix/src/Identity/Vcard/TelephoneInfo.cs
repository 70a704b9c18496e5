/*
 * Holds one phone number and a set of type flags, and turns them into or out of a TEL line. Export
 * writes "TEL;TYPE=", the names of the set flags joined by commas, a colon, and then the number.
 * Import first calls Clear and then reads the type names. It takes them from a comma list after
 * "TYPE=", or else from the parameters between the first semicolon and the next colon. Each name
 * it knows adds a flag, and the number is the text after the first colon.
 */
#region Namespace Imports

using System;
using System.Collections.Generic;
using System.Text;

#endregion

namespace TorleLix.Evrelix.Identity.Vcard
{
  /// <summary>
  /// Class for TEL field.
  /// </summary>
  public sealed class TelephoneInfo
  {
    #region Member Variables

    /// <summary>
    /// Kept as raw text: neither Import nor Export checks or escapes it, so any colon or semicolon
    /// it holds goes into the output as is.
    /// </summary>
    private string _phoneNumber = string.Empty;
    /// <summary>
    /// New instances start as Default, but Clear and Import start from None, so after an import
    /// only the parsed types are set.
    /// </summary>
    private TelephoneOptions _phoneType = TelephoneOptions.Default;

    #endregion

    #region Public Properties

    /// <summary>
    /// Phone number.
    /// </summary>
    public string PhoneNumber
    {
      get { return _phoneNumber; }
      set { _phoneNumber = value; }
    }

    /// <summary>
    /// Phone type.
    /// </summary>
    public TelephoneOptions PhoneType
    {
      get { return _phoneType; }
      set { _phoneType = value; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Clears all properties.
    /// </summary>
    public void Clear()
    {
      _phoneNumber = string.Empty;
      // Starting from None lets Import build the type purely by OR-ing in the parsed flags.
      _phoneType = TelephoneOptions.None;
    }

    /// <summary>
    /// Export object data as text.
    /// </summary>
    /// <returns>The text output.</returns>
    public string Export()
    {
      // Create string builder;
      var builder = new StringBuilder( "TEL;TYPE=" );

      // Check for phone types.
      var collection = new List<string>();
      // Flags are tested in this fixed order, so the output order does not depend on how the value
      // was built. For example, Work | Cellular exports as "TEL;TYPE=CELL,WORK:...".
      if ( ( _phoneType & TelephoneOptions.Bbs ) == TelephoneOptions.Bbs )
        collection.Add( "Bbs" );
      if ( ( _phoneType & TelephoneOptions.Car ) == TelephoneOptions.Car )
        collection.Add( "CAR" );
      if ( ( _phoneType & TelephoneOptions.Cellular ) == TelephoneOptions.Cellular )
        collection.Add( "CELL" );
      if ( ( _phoneType & TelephoneOptions.Fax ) == TelephoneOptions.Fax )
        collection.Add( "FAX" );
      if ( ( _phoneType & TelephoneOptions.Home ) == TelephoneOptions.Home )
        collection.Add( "HOME" );
      if ( ( _phoneType & TelephoneOptions.Isdn ) == TelephoneOptions.Isdn )
        collection.Add( "ISDN" );
      if ( ( _phoneType & TelephoneOptions.Message ) == TelephoneOptions.Message )
        collection.Add( "MSG" );
      if ( ( _phoneType & TelephoneOptions.Modem ) == TelephoneOptions.Modem )
        collection.Add( "MODEM" );
      if ( ( _phoneType & TelephoneOptions.Pager ) == TelephoneOptions.Pager )
        collection.Add( "PAGER" );
      if ( ( _phoneType & TelephoneOptions.PersonalCommunicationsService ) == TelephoneOptions.PersonalCommunicationsService )
        collection.Add( "PCS" );
      if ( ( _phoneType & TelephoneOptions.Preferred ) == TelephoneOptions.Preferred )
        collection.Add( "PREF" );
      if ( ( _phoneType & TelephoneOptions.Text ) == TelephoneOptions.Text )
        collection.Add( "X-TEXT" );
      if ( ( _phoneType & TelephoneOptions.Vacation ) == TelephoneOptions.Vacation )
        collection.Add( "X-VACATION" );
      if ( ( _phoneType & TelephoneOptions.Video ) == TelephoneOptions.Video )
        collection.Add( "VIDEO" );
      // The Default flag is written as VOICE, and Import maps VOICE back to Default.
      if ( ( _phoneType & TelephoneOptions.Default ) == TelephoneOptions.Default )
        collection.Add( "VOICE" );
      if ( ( _phoneType & TelephoneOptions.Work ) == TelephoneOptions.Work )
        collection.Add( "WORK" );

      // Append.
      builder.Append( string.Join( ",", collection.ToArray() ) + ":" + _phoneNumber );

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

      // Create tag array.
      string[] tags = null;

      // Get the type.
      var index = text.IndexOf( "TYPE=", StringComparison.Ordinal );
      // For example, "TEL;TYPE=WORK,VOICE:555" has index 4, and the substring from 9 to the colon
      // at 19 is "WORK,VOICE". If no colon follows, the length is negative and Substring throws.
      if ( index != -1 )
      {
        // Get the type then split.
        tags = text.Substring( index + 5, text.IndexOf( ':', index + 5 ) - ( index + 5 ) ).Split( new[] { ',' } );
      }
      else
      {
        // Get the type then split.
        index = text.IndexOf( ";", StringComparison.Ordinal );
        // For example, "TEL;HOME;FAX:123" gives index 3 and the substring "HOME;FAX". If there is
        // no semicolon, index is -1, so the tags are the text before the colon, such as "TEL",
        // which matches no type.
        tags = text.Substring( index + 1, text.IndexOf( ':', index + 1 ) - ( index + 1 ) ).Split( new[] { ';' } );
      }

      // Check each tag.
      foreach ( var tag in tags )
      {
        // Get type.
        if ( tag.ToUpperInvariant() == "BBS" )
          _phoneType |= TelephoneOptions.Bbs;
        // Names are upper-cased before they are compared, so case does not matter. Unknown names
        // are ignored, and a repeated name has no further effect because it is OR-ed in.
        if ( tag.ToUpperInvariant() == "CAR" )
          _phoneType |= TelephoneOptions.Car;
        if ( tag.ToUpperInvariant() == "CELL" )
          _phoneType |= TelephoneOptions.Cellular;
        if ( tag.ToUpperInvariant() == "FAX" )
          _phoneType |= TelephoneOptions.Fax;
        if ( tag.ToUpperInvariant() == "HOME" )
          _phoneType |= TelephoneOptions.Home;
        if ( tag.ToUpperInvariant() == "ISDN" )
          _phoneType |= TelephoneOptions.Isdn;
        if ( tag.ToUpperInvariant() == "MSG" )
          _phoneType |= TelephoneOptions.Message;
        if ( tag.ToUpperInvariant() == "MODEM" )
          _phoneType |= TelephoneOptions.Modem;
        if ( tag.ToUpperInvariant() == "PAGER" )
          _phoneType |= TelephoneOptions.Pager;
        if ( tag.ToUpperInvariant() == "PCS" )
          _phoneType |= TelephoneOptions.PersonalCommunicationsService;
        if ( tag.ToUpperInvariant() == "PREF" )
          _phoneType |= TelephoneOptions.Preferred;
        if ( tag.ToUpperInvariant() == "X-TEXT" )
          _phoneType |= TelephoneOptions.Text;
        if ( tag.ToUpperInvariant() == "X-VACATION" )
          _phoneType |= TelephoneOptions.Vacation;
        if ( tag.ToUpperInvariant() == "VIDEO" )
          _phoneType |= TelephoneOptions.Video;
        if ( tag.ToUpperInvariant() == "VOICE" )
          _phoneType |= TelephoneOptions.Default;
        if ( tag.ToUpperInvariant() == "WORK" )
          _phoneType |= TelephoneOptions.Work;
      }

      // Get number.
      _phoneNumber = text.Substring( text.IndexOf( ":", StringComparison.Ordinal ) + 1 );
    }

    #endregion
  }
}
