using System;

namespace TorleLix.Evrelix.Text
{
	/// <summary>
	/// Methods for converting to and from a URL safe Base 64 format.
	/// More info at http://en.wikipedia.org/wiki/Base64#URL_applications.
	/// </summary>
	public static class UrlSafeBase64
	{
		#region methods

		/// <summary>
		/// Converts a string to URL safe base 64.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>A URL safe base 64 formatted string.</returns>
		public static string FromBase64String(string value)
		{
			// This turns standard Base64 into the URL-safe form. '+' becomes '-', '/' becomes '_',
			// and output stops at the first '=', dropping padding. For example, "ab+/Yw==" becomes
			// "ab-_Yw".
			if (String.IsNullOrEmpty(value)) throw new ArgumentException("value is null or empty.");

			char[] chars = value.ToCharArray();
			int length = chars.Length;

			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] == '+') chars[i] = '-';
				if (chars[i] == '/') chars[i] = '_';
				if (chars[i] == '=')
				{
					length = i;
					break;
				}
			}

			return new string(chars, 0, length);
		}

		/// <summary>
		/// Decodes a URL safe base 64 string to a byte[] array.
		/// </summary>
		/// <param name="value">The value to decode.</param>
		/// <returns></returns>
		public static byte[] ToBytes(string value)
		{
			if (String.IsNullOrEmpty(value)) throw new ArgumentException("value is null or empty.");

			return Convert.FromBase64String(ToBase64String(value));
		}

		/// <summary>
		/// Converts a URL safe base 64 formatted string to a Base 64 valid string.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns></returns>
		public static string ToBase64String(string value)
		{
			if (String.IsNullOrEmpty(value)) throw new ArgumentException("value is null or empty.");

			int length = value.Length;
			// Padding is restored to a multiple of four. "ab-_Yw" has length 6 and becomes length
			// 8, "ab+/Yw==".
			if (value.Length % 4 > 0) length += 4 - (value.Length % 4);
			char[] chars = new char[length];

			if (value.Length != length)
			{
				for (int i = value.Length; i < length; i++) chars[i] = '=';
			}

			// The copy and the padding fill cover disjoint ranges, so their order does not matter.
			// The mapping loop leaves '=' untouched.
			value.CopyTo(0, chars, 0, value.Length);

			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] == '-') chars[i] = '+';
				if (chars[i] == '_') chars[i] = '/';
			}

			return new string(chars);
		}

		/// <summary>
		/// Decodes a URL safe base 64 formatted string to its DateTime object.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns></returns>
		public static DateTime ToDateTime(string value)
		{
			if (String.IsNullOrEmpty(value)) throw new ArgumentException("value is null or empty.");

			// ToInt64 reads the first 8 decoded bytes. ToString(DateTime) produces exactly 8
			// bytes, which is 11 URL-safe characters. Fewer than 8 bytes throws ArgumentException.
			// The BitConverter byte order is the machine's, so decoding expects the same
			// endianness.
			return DateTime.FromBinary(BitConverter.
				ToInt64(Convert.FromBase64String(
					UrlSafeBase64.ToBase64String(value)), 0));
		}

		/// <summary>
		/// Converts a byte[] array to a URL safe base 64 string.
		/// </summary>
		/// <param name="value">The byte[] array.</param>
		/// <returns>A URL safe base 64 string.</returns>
		public static string ToString(byte[] value)
		{
			if ((value == null) || (value.Length == 0)) throw new ArgumentException("value is null or empty.");

			return UrlSafeBase64.FromBase64String(Convert.ToBase64String(value));
		}

		/// <summary>
		/// Converts a DateTime object to its URL safe base 64 text encoded equivalent.
		/// </summary>
		/// <param name="value">The DateTime value to convert.</param>
		/// <returns>A URL safe base 64 string.</returns>
		public static string ToString(DateTime value)
		{
			// ToBinary keeps the DateTime Kind, so ToDateTime returns the same Kind.
			return UrlSafeBase64.FromBase64String(
				Convert.ToBase64String(
					BitConverter.GetBytes(value.ToBinary())));
		}

		#endregion methods
	}
}
