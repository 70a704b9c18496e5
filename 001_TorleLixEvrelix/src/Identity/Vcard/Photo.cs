/*
 * Specialises Component to the PHOTO property, and its methods only forward to the base ones.
 */
namespace TorleLix.Evrelix.Identity.Vcard
{
	public sealed class Photo : Component
	{
		public Photo() : base("PHOTO")
		{
		}

		public new void Clear()
		{
			base.Clear();
		}

		public new string Export()
		{
			return base.Export();
		}

		public new void Import(string text)
		{
			base.Import(text);
		}
	}
}
