namespace TorleLix.Evrelix.Identity
{
  /// <summary>
  /// An event in the life of a contact, kept in its events dictionary.
  /// </summary>
  public sealed class IdentityEvent
  {
  }
}
