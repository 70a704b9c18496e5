#region Namespace Imports

using System;

#endregion

namespace TorleLix.Evrelix.Net
{
  /// <summary>
  /// Link structure class.
  /// </summary>
  public sealed class LinkInfo
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public LinkInfo(Uri uri)
    {
      // Store values.
      _uri = uri;
    }

    private Uri _uri;

    /// <summary>
    /// Get the uri.
    /// </summary>
    public Uri Uri
    {
      get { return _uri; }
    }

    /// <summary>
    /// Get or set the category.
    /// </summary>
    public string Category { get; set; }

    /// <summary>
    /// Get or set the description.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Get or set the creation time.
    /// </summary>
    public DateTime CreationTime { get; set; }

    /// <summary>
    /// Get or set the last access time.
    /// </summary>
    public DateTime LastAccessTime { get; set; }

    /// <summary>
    /// Get or set the expiration time.
    /// </summary>
    public DateTime ExpirationTime { get; set; }
  }
}
