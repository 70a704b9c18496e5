#region Namespace Imports


#endregion

namespace TorleLix.Evrelix.Identity.Vcard
{
  /// <summary>
  /// Photo component info.
  /// </summary>
  public sealed class PhotoInfo
    : ComponentInfo
  {
    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public PhotoInfo()
      : base( "PHOTO" )
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Clears all properties.
    /// </summary>
    public new void Clear()
    {
      // These methods hide the base ones with "new". A call through a ComponentInfo reference goes
      // straight to the base, and since the bodies only delegate, the behaviour is the same either
      // way.
      base.Clear();
    }

    /// <summary>
    /// Export object data as text.
    /// </summary>
    /// <returns>The text output.</returns>
    public new string Export()
    {
      // Return value.
      return base.Export();
    }

    /// <summary>
    /// Import string text into the object.
    /// </summary>
    /// <param name="text">The Command string to import.</param>
    public new void Import( string text )
    {
      // Import string.
      base.Import( text );
    }

    #endregion
  }
}
