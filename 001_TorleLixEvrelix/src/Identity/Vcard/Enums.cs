using System;

namespace TorleLix.Evrelix.Identity.Vcard
{
	/// <summary>
	/// Lists the delivery types of an address or label.
	/// </summary>
	[Flags]
	public enum DeliveryOptions : int
	{
		/// <summary>
		/// No type.
		/// </summary>
		None = 0,
		/// <summary>
		/// A domestic address (DOM).
		/// </summary>
		Domestic = 1,
		/// <summary>
		/// A home address (HOME).
		/// </summary>
		Home = 2,
		/// <summary>
		/// An international address (INTL).
		/// </summary>
		International = 4,
		/// <summary>
		/// A parcel address (PARCEL).
		/// </summary>
		Parcel = 8,
		/// <summary>
		/// A postal address (POSTAL).
		/// </summary>
		Postal = 16,
		/// <summary>
		/// The preferred address (PREF).
		/// </summary>
		Preferred = 32,
		/// <summary>
		/// A vacation address (X-VACATION).
		/// </summary>
		Vacation = 64,
		/// <summary>
		/// A work address (WORK).
		/// </summary>
		Work = 128,
		/// <summary>
		/// The vCard default type: INTL, POSTAL, PARCEL and WORK.
		/// </summary>
		Default = International | Postal | Parcel | Work,
	}

	/// <summary>
	/// Lists the types of an email address.
	/// </summary>
	[Flags]
	public enum EmailOptions : int
	{
		/// <summary>
		/// No type.
		/// </summary>
		None = 0,
		/// <summary>
		/// An Internet address (INTERNET), the vCard default.
		/// </summary>
		Default = 1,
		/// <summary>
		/// The preferred address (PREF).
		/// </summary>
		Preferred = 2,
		/// <summary>
		/// An X.400 address (X400).
		/// </summary>
		X400 = 4,
	}

	/// <summary>
	/// Lists the types of a telephone number.
	/// </summary>
	[Flags]
	public enum TelephoneOptions : int
	{
		/// <summary>
		/// No type.
		/// </summary>
		None = 0,
		/// <summary>
		/// A voice number (VOICE), the vCard default.
		/// </summary>
		Default = 1,
		/// <summary>
		/// A bulletin board service number (BBS).
		/// </summary>
		Bbs = 2,
		/// <summary>
		/// A car phone (CAR).
		/// </summary>
		Car = 4,
		/// <summary>
		/// A cellular phone (CELL).
		/// </summary>
		Cellular = 8,
		/// <summary>
		/// A fax number (FAX).
		/// </summary>
		Fax = 16,
		/// <summary>
		/// A home number (HOME).
		/// </summary>
		Home = 32,
		/// <summary>
		/// An ISDN number (ISDN).
		/// </summary>
		Isdn = 64,
		/// <summary>
		/// A number with voice messaging (MSG).
		/// </summary>
		Message = 128,
		/// <summary>
		/// A modem number (MODEM).
		/// </summary>
		Modem = 256,
		/// <summary>
		/// A pager (PAGER).
		/// </summary>
		Pager = 512,
		/// <summary>
		/// A personal communication services number (PCS).
		/// </summary>
		PersonalCommunicationsService = 1024,
		/// <summary>
		/// The preferred number (PREF).
		/// </summary>
		Preferred = 2048,
		/// <summary>
		/// A text number (X-TEXT).
		/// </summary>
		Text = 4096,
		/// <summary>
		/// A vacation number (X-VACATION).
		/// </summary>
		Vacation = 8192,
		/// <summary>
		/// A video phone (VIDEO).
		/// </summary>
		Video = 16384,
		/// <summary>
		/// A work number (WORK).
		/// </summary>
		Work = 32768,
	}

	/// <summary>
	/// Lists how a component holds its content.
	/// </summary>
	public enum ComponentContent : int
	{
		/// <summary>
		/// No content.
		/// </summary>
		Unknown,
		/// <summary>
		/// Base64 encoded bytes.
		/// </summary>
		BinaryEncoding,
		/// <summary>
		/// A URI.
		/// </summary>
		Uri,
	}

	/// <summary>
	/// Lists the access classifications of a vCard (CLASS).
	/// </summary>
	public enum SecurityClassification : int
	{
		/// <summary>
		/// Not given.
		/// </summary>
		Unknown,
		/// <summary>
		/// Public.
		/// </summary>
		Public,
		/// <summary>
		/// Private.
		/// </summary>
		Private,
		/// <summary>
		/// Confidential.
		/// </summary>
		Confidential,
	}

	/// <summary>
	/// Lists the genders of a vCard (GENDER).
	/// </summary>
	public enum Gender : int
	{
		/// <summary>
		/// Not given.
		/// </summary>
		Unknown,
		/// <summary>
		/// Female.
		/// </summary>
		Female,
		/// <summary>
		/// Male.
		/// </summary>
		Male,
	}

	/// <summary>
	/// Lists the kinds of object a vCard stands for (KIND); the short names are the forms that Export writes.
	/// </summary>
	public enum BodyKind : int
	{
		/// <summary>
		/// Not given.
		/// </summary>
		Unknown,
		/// <summary>
		/// A person.
		/// </summary>
		Individual,
		/// <summary>
		/// A group.
		/// </summary>
		Group,
		/// <summary>
		/// An organization.
		/// </summary>
		Organization,
		/// <summary>
		/// A person, as written (IND).
		/// </summary>
		Ind = Individual,
		/// <summary>
		/// A group, as written (GRP).
		/// </summary>
		Grp = Group,
		/// <summary>
		/// An organization, as written (ORG).
		/// </summary>
		Org = Organization,
	}
}
