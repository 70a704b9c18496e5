namespace TorleLix.Evrelix.Text
{
	/// <summary>
	/// Lists where char symbols are searched for in a buffer.
	/// </summary>
	public enum FindCharSymbolsLocation : int
	{
		/// <summary>
		/// Every occurrence in the buffer.
		/// </summary>
		Any,
		/// <summary>
		/// From the start of the buffer.
		/// </summary>
		Prefix,
		/// <summary>
		/// The last occurrence, from the end of the buffer.
		/// </summary>
		Suffix,
	}
}
