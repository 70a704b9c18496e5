using System;
using System.Collections.Generic;
using System.Text;

namespace TorleLix.Evrelix.Identity.Vcard
{
	/// <summary>
	/// Represents an Address in vCard 2.1.
	/// </summary>
	public sealed class Address
	{
		#region methods

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			_country = String.Empty;
			_deliveryType = DeliveryOptions.None;
			_extended = String.Empty;
			_locality = String.Empty;
			_poBox = String.Empty;
			_postalCode = String.Empty;
			_region = String.Empty;
			_street = String.Empty;
		}

		/// <summary>
		/// Exports this instance to a vCard line.
		/// </summary>
		/// <returns></returns>
		public string Export()
		{
			// The TYPE= prefix is always written, so an address with no delivery flags exports as
			// "ADR;TYPE=:" followed by the components.
			var output = new StringBuilder("ADR;TYPE=");
			var deliveryTypes = new List<string>();

			// The flags are tested in a fixed order, so the output order does not depend on how
			// they were combined. Home|Work gives "ADR;TYPE=HOME,WORK:".
			if ((_deliveryType & DeliveryOptions.Domestic) == DeliveryOptions.Domestic) deliveryTypes.Add("DOM");
			if ((_deliveryType & DeliveryOptions.Home) == DeliveryOptions.Home) deliveryTypes.Add("HOME");
			if ((_deliveryType & DeliveryOptions.International) == DeliveryOptions.International) deliveryTypes.Add("INTL");
			if ((_deliveryType & DeliveryOptions.Parcel) == DeliveryOptions.Parcel) deliveryTypes.Add("PARCEL");
			if ((_deliveryType & DeliveryOptions.Postal) == DeliveryOptions.Postal) deliveryTypes.Add("POSTAL");
			if ((_deliveryType & DeliveryOptions.Preferred) == DeliveryOptions.Preferred) deliveryTypes.Add("PREF");
			if ((_deliveryType & DeliveryOptions.Vacation) == DeliveryOptions.Vacation) deliveryTypes.Add("X-VACATION");
			if ((_deliveryType & DeliveryOptions.Work) == DeliveryOptions.Work) deliveryTypes.Add("WORK");

			output.Append(String.Join(",", deliveryTypes.ToArray()) + ":");

			// Seven components in a fixed order: PO box, extended, street, locality, region,
			// postal code and country. Import reads them back by the same positions. Country is
			// last and has no trailing ';'.
			output.Append(Vcard.EncodeText(_poBox) + ";");
			output.Append(Vcard.EncodeText(_extended) + ";");
			output.Append(Vcard.EncodeText(_street) + ";");
			output.Append(Vcard.EncodeText(_locality) + ";");
			output.Append(Vcard.EncodeText(_region) + ";");
			output.Append(Vcard.EncodeText(_postalCode) + ";");
			output.Append(Vcard.EncodeText(_country));
			return output.ToString();
		}

		/// <summary>
		/// Imports the specified vCard line.
		/// </summary>
		/// <param name="text">The text.</param>
		public void Import(string text)
		{
			if (String.IsNullOrEmpty(text)) throw new ArgumentException("text is null or empty.");

			// Clear resets the delivery type to None, not to the Default used for a new instance,
			// so only the flags found in the line are set.
			Clear();

			bool decode = false;
			string[] property = null;

			// Two parameter forms are accepted. "ADR;TYPE=HOME,WORK:..." is split on commas, and
			// "ADR;HOME;WORK:..." is split on ';'. Both give ["HOME", "WORK"].
			int startIndex = text.IndexOf("TYPE=", StringComparison.Ordinal);
			if (startIndex == -1)
			{
				// Only a ';' before the first ':' starts parameters. With none, IndexOf returns -1
				// and the scan starts at index 0, so "ADR:..." yields the single parameter "ADR",
				// which matches nothing. Both branches throw ArgumentOutOfRangeException from
				// Substring when no ':' follows.
				startIndex = text.IndexOf(";", 0, System.Math.Max(text.IndexOf(':'), 0), StringComparison.Ordinal);
				string temp = text.Substring(startIndex + 1, text.IndexOf(':', startIndex + 1) - (startIndex + 1));
				property = temp.Split(';');
			}
			else
			{
				// The offset 5 skips the length of "TYPE=". Parameters that follow the types after
				// a ';' are split off as well.
				string temp = text.Substring(startIndex + 5, text.IndexOf(':', startIndex + 5) - (startIndex + 5));
				property = temp.Split(',', ';');
			}

			foreach (string para in property)
			{
				// Matching ignores case through ToUpperInvariant. Unknown parameters are ignored,
				// and repeated ones change nothing because flags are OR-ed.
				if (para.ToUpperInvariant() == "DOM") _deliveryType |= DeliveryOptions.Domestic;
				if (para.ToUpperInvariant() == "ENCODING=QUOTED-PRINTABLE") decode = true;
				if (para.ToUpperInvariant() == "HOME") _deliveryType |= DeliveryOptions.Home;
				if (para.ToUpperInvariant() == "INTL") _deliveryType |= DeliveryOptions.International;
				if (para.ToUpperInvariant() == "PARCEL") _deliveryType |= DeliveryOptions.Parcel;
				if (para.ToUpperInvariant() == "POSTAL") _deliveryType |= DeliveryOptions.Postal;
				if (para.ToUpperInvariant() == "PREF") _deliveryType |= DeliveryOptions.Preferred;
				if (para.ToUpperInvariant() == "X-VACATION") _deliveryType |= DeliveryOptions.Vacation;
				if (para.ToUpperInvariant() == "WORK") _deliveryType |= DeliveryOptions.Work;
			}

			// The value part starts after the first ':' in the whole line. Quoted-printable
			// decoding applies only if ENCODING=QUOTED-PRINTABLE was among the parameters.
			startIndex = text.IndexOf(":", StringComparison.Ordinal);

			if (startIndex != -1)
			{
				property = text.Substring(startIndex + 1).Split(';');
				// At least seven ';'-separated components are required, or indexing throws
				// IndexOutOfRangeException. Extra components are ignored.
				_poBox = Vcard.DecodeText(property[0], decode);
				_extended = Vcard.DecodeText(property[1], decode);
				_street = Vcard.DecodeText(property[2], decode);
				_locality = Vcard.DecodeText(property[3], decode);
				_region = Vcard.DecodeText(property[4], decode);
				_postalCode = Vcard.DecodeText(property[5], decode);
				_country = Vcard.DecodeText(property[6], decode);
			}
		}

		#endregion methods

		#region properties

		/// <summary>
		/// Gets or sets the delivery address country.
		/// </summary>
		/// <value>The delivery address country.</value>
		public string Country
		{
			get
			{
				return _country;
			}
			set
			{
				_country = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the delivery.
		/// </summary>
		/// <value>The type of the delivery.</value>
		public DeliveryOptions DeliveryType
		{
			get
			{
				return _deliveryType;
			}
			set
			{
				_deliveryType = value;
			}
		}

		/// <summary>
		/// Gets or sets the delivery address extended.
		/// </summary>
		/// <value>The delivery address extended.</value>
		public string Extended
		{
			get
			{
				return _extended;
			}
			set
			{
				_extended = value;
			}
		}

		/// <summary>
		/// Gets or sets the delivery address locality.
		/// </summary>
		/// <value>The delivery address locality.</value>
		public string Locality
		{
			get
			{
				return _locality;
			}
			set
			{
				_locality = value;
			}
		}

		/// <summary>
		/// Gets or sets the delivery address PO box.
		/// </summary>
		/// <value>The delivery address PO box.</value>
		public string POBox
		{
			get
			{
				return _poBox;
			}
			set
			{
				_poBox = value;
			}
		}

		/// <summary>
		/// Gets or sets the delivery address postal code.
		/// </summary>
		/// <value>The delivery address postal code.</value>
		public string PostalCode
		{
			get
			{
				return _postalCode;
			}
			set
			{
				_postalCode = value;
			}
		}

		/// <summary>
		/// Gets or sets the delivery address region.
		/// </summary>
		/// <value>The delivery address region.</value>
		public string Region
		{
			get
			{
				return _region;
			}
			set
			{
				_region = value;
			}
		}

		/// <summary>
		/// Gets or sets the delivery address street.
		/// </summary>
		/// <value>The delivery address street.</value>
		public string Street
		{
			get
			{
				return _street;
			}
			set
			{
				_street = value;
			}
		}

		#endregion properties

		#region fields

		private string _country = String.Empty;
		/// <summary>
		/// A new instance starts with DeliveryOptions.Default, whereas Clear sets None.
		/// </summary>
		private DeliveryOptions _deliveryType = DeliveryOptions.Default;
		private string _extended = String.Empty;
		private string _locality = String.Empty;
		private string _poBox = String.Empty;
		private string _postalCode = String.Empty;
		private string _region = String.Empty;
		private string _street = String.Empty;

		#endregion fields
	}
}
