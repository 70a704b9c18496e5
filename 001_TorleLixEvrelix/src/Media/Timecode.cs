using System;
using System.Drawing;
using System.Text;

namespace TorleLix.Evrelix.Media {
	#region 'Timecode' Class Code

	/// <summary>
	/// 'Timecode' class.
	/// </summary>
	public sealed class Timecode {

		/// <summary>
		/// The upper bound is 99:59:59.000 in milliseconds: 99*3600000 + 59*60000 + 59*1000 =
		/// 359999000.
		/// </summary>
		private const int _maximumMilliseconds = 359999000;

		private int _milliseconds = 0;

		/// <summary>
		/// Gets the hours component of this instance.
		/// </summary>
		public int Hours
		{
			get { return ConvertToHours(); }
		}

		/// <summary>
		/// Gets the maximum possible milliseconds of this timecode.
		/// </summary>
		public long MaximumMilliseconds
		{
			get { return _maximumMilliseconds; }
		}

		/// <summary>
		/// Gets the milliseconds component of this instance.
		/// </summary>
		public int Milliseconds
		{
			get { return ConvertToMilliseconds(); }
		}

		/// <summary>
		/// Gets the minutes component of this instance.
		/// </summary>
		public int Minutes
		{
			get { return ConvertToMinutes(); }
		}

		/// <summary>
		/// Gets the seconds component of this instance.
		/// </summary>
		public int Seconds
		{
			get { return ConvertToSeconds(); }
		}

		/// <summary>
		/// Gets the value of this instance in whole hours.
		/// </summary>
		public int TotalHours
		{
			get { return _milliseconds / (60 * 1000 * 60); }
		}

		/// <summary>
		/// Gets the value of this instance in milliseconds.
		/// </summary>
		public int TotalMilliseconds
		{
			get { return _milliseconds; }
		}

		/// <summary>
		/// Gets the value of this instance in whole minutes.
		/// </summary>
		public int TotalMinutes
		{
			get { return _milliseconds / (60 * 1000); }
		}

		/// <summary>
		/// Gets the value of this instance in whole seconds.
		/// </summary>
		public int TotalSeconds
		{
			get { return _milliseconds / (1000); }
		}

		#region 'Constructors' Region

		/// <summary>
		/// Initializes a new instance of the 'Timecode' class.
		/// </summary>
		public Timecode()
		{
			_milliseconds = 0;
		}

		/// <summary>
		/// Initializes a new instance of the 'Timecode' class.
		/// </summary>
		/// <param name="bytes">Four bytes holding the total milliseconds, low byte first.</param>
		public Timecode(byte[] bytes)
		{
			if (bytes == null) { throw new ArgumentNullException("bytes"); }

			if (bytes.Length != 4) { throw new ArgumentException("bytes length must be four bytes."); }

			// The four bytes are joined low byte first; a set top bit makes the value negative,
			// which the next check rejects.
			_milliseconds = (bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24);

			if (_milliseconds < 0) { throw new ArgumentException("total milliseconds is less than '00:00:00:00'"); }

			if (_milliseconds > _maximumMilliseconds) { throw new ArgumentException("total milliseconds is greater than '99:59:59:59'"); }
		}

		/// <summary>
		/// Initializes a new instance of the 'Timecode' class.
		/// </summary>
		public Timecode(int hours, int minutes, int seconds, int milliseconds)
		{
			#region Verify Arguments

			if (hours < 0) { throw new Exception("hours less than zero."); }

			if (minutes < 0) { throw new Exception("minutes less than zero."); }

			if (seconds < 0) { throw new Exception("seconds less than zero."); }

			if (milliseconds < 0) { throw new Exception("milliseconds less than zero."); }

			int totalMilliseconds = ConvertToTotalMilliseconds(hours, minutes, seconds, milliseconds);

			// Both sides compare an int to its own limits, so this can never be true; an overflowing
			// sum is refused by ConvertToTotalMilliseconds instead.
			if (totalMilliseconds < int.MinValue || totalMilliseconds > int.MaxValue) { throw new ArgumentOutOfRangeException("total milliseconds", "Overflow - result too long."); }

			if (totalMilliseconds < 0) { throw new ArgumentException("total milliseconds is less than '00:00:00:00'"); }

			if (totalMilliseconds > _maximumMilliseconds) { throw new ArgumentException("total milliseconds is greater than '99:59:59:59'"); }

			#endregion 'Verify Arguments'

			_milliseconds = totalMilliseconds;
		}

		/// <summary>
		/// Initializes a new instance of the 'Timecode' class.
		/// </summary>
		public Timecode(Timecode value)
		{
			// A null value throws NullReferenceException here rather than an ArgumentException.
			if (value._milliseconds < 0) { throw new ArgumentException("value.Milliseconds is less than '00:00:00:00'"); }

			if (value._milliseconds > _maximumMilliseconds) { throw new ArgumentException("value.Milliseconds is greater than '99:59:59:59'"); }

			_milliseconds = value._milliseconds;

		}

		#endregion 'Constructors' Region

		/// <summary>
		/// Adds specified hours, minutes, seconds and milliseconds to this 'Timecode' instance.
		/// </summary>
		public void Add(int hours, int minutes, int seconds, int milliseconds)
		{
			#region Verify Arguments

			if (hours < 0) { throw new Exception("hours less than zero."); }

			if (minutes < 0) { throw new Exception("minutes less than zero."); }

			if (seconds < 0) { throw new Exception("seconds less than zero."); }

			if (milliseconds < 0) { throw new Exception("milliseconds less than zero."); }

			int totalMilliseconds = ConvertToTotalMilliseconds(hours, minutes, seconds, milliseconds);

			if (_milliseconds + totalMilliseconds < int.MinValue || _milliseconds + totalMilliseconds > int.MaxValue) { throw new ArgumentOutOfRangeException("total milliseconds", "Overflow - result too long."); }

			if (_milliseconds + totalMilliseconds < 0) { throw new ArgumentException("total milliseconds is less than '00:00:00:00'"); }

			if (_milliseconds + totalMilliseconds > _maximumMilliseconds) { throw new ArgumentException("total milliseconds is greater than '99:59:59:59'"); }

			#endregion 'Verify Arguments'

			_milliseconds += totalMilliseconds;
		}

		/// <summary>
		/// Adds specified 'Timecode' to this instance.
		/// </summary>
		public void Add(Timecode value)
		{
			#region Verify Arguments

			if (_milliseconds + value._milliseconds < int.MinValue || _milliseconds + value._milliseconds > int.MaxValue) { throw new ArgumentOutOfRangeException("value", "Overflow - result too long."); }

			if (_milliseconds + value._milliseconds < 0) { throw new ArgumentException("total milliseconds is less than '00:00:00:00'"); }

			if (_milliseconds + value._milliseconds > _maximumMilliseconds) { throw new ArgumentException("total milliseconds is greater than '99:59:59:59'"); }

			#endregion 'Verify Arguments'

			_milliseconds += value._milliseconds;
		}

		/// <summary>
		/// Compares specified 'Timecode'.
		/// </summary>
		public int Compare(Timecode value)
		{
			if (this._milliseconds > value._milliseconds)
			{
				return 1;
			}
			else if (this._milliseconds < value._milliseconds)
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Converts this instance to hours.
		/// </summary>
		private int ConvertToHours()
		{
			// Hours wrap at 100, which matches the maximum of 99 hours; TotalHours does not wrap.
			return _milliseconds / (60 * 1000 * 60) % 100;
		}

		/// <summary>
		/// Converts this instance to milliseconds.
		/// </summary>
		private int ConvertToMilliseconds()
		{
			return _milliseconds % 1000;
		}

		/// <summary>
		/// Converts this instance to minutes.
		/// </summary>
		private int ConvertToMinutes()
		{
			return _milliseconds / (60 * 1000) % 60;
		}

		/// <summary>
		/// Converts this instance to seconds.
		/// </summary>
		private int ConvertToSeconds()
		{
			return _milliseconds / (1000) % 60;
		}

		/// <summary>
		/// Converts the components of this instance to milliseconds.
		/// </summary>
		private int ConvertToTotalMilliseconds(int hours, int minutes, int seconds, int milliseconds)
		{
			// The sum is taken in long, so large inputs are refused instead of wrapping.
			long totalMilliseconds = ((long)hours * (60 * 1000 * 60)) + ((long)minutes * (60 * 1000)) + ((long)seconds * 1000) + milliseconds;
			if (totalMilliseconds > int.MaxValue) { throw new ArgumentOutOfRangeException("total milliseconds", "Overflow - result too long."); }
			return (int)totalMilliseconds;
		}

		/// <summary>
		/// Subtracts with bounds checking the specified hours, minutes, seconds and milliseconds from this 'Timecode' instance.
		/// </summary>
		public void Subtract(int hours, int minutes, int seconds, int milliseconds)
		{
			#region Verify Arguments

			if (hours < 0) { throw new Exception("hours less than zero."); }

			if (minutes < 0) { throw new Exception("minutes less than zero."); }

			if (seconds < 0) { throw new Exception("seconds less than zero."); }

			if (milliseconds < 0) { throw new Exception("milliseconds less than zero."); }

			int totalMilliseconds = ConvertToTotalMilliseconds(hours, minutes, seconds, milliseconds);

			if (_milliseconds - totalMilliseconds < int.MinValue || _milliseconds - totalMilliseconds > int.MaxValue) { throw new ArgumentOutOfRangeException("total milliseconds", "Overflow - result too long."); }

			// The lower check uses the sum, so a value that would go below zero passes here and is
			// clamped to zero below; the upper check uses the difference.
			if (_milliseconds + totalMilliseconds < 0) { throw new ArgumentException("total milliseconds is less than '00:00:00:00'"); }

			if (_milliseconds - totalMilliseconds > _maximumMilliseconds) { throw new ArgumentException("total milliseconds is greater than '99:59:59:59'"); }

			#endregion 'Verify Arguments'

			_milliseconds -= totalMilliseconds;

			// A result below zero becomes 00:00:00.000.
			if (_milliseconds < 0) { _milliseconds = 0; }

		}

		/// <summary>
		/// Subtracts with bounds checking specified 'Timecode' from this instance.
		/// </summary>
		public void Subtract(Timecode value)
		{
			#region Verify Arguments

			if (_milliseconds - value._milliseconds < int.MinValue || _milliseconds - value._milliseconds > int.MaxValue) { throw new ArgumentOutOfRangeException("value", "Overflow - result too long."); }

			// Unlike the component overload, subtracting a larger Timecode throws rather than
			// clamping to zero.
			if (_milliseconds - value._milliseconds < 0) { throw new ArgumentException("total milliseconds is less than '00:00:00:00'"); }

			if (_milliseconds - value._milliseconds > _maximumMilliseconds) { throw new ArgumentException("total milliseconds is greater than '99:59:59:59'"); }

			#endregion 'Verify Arguments'

			_milliseconds -= value._milliseconds;
		}

		/// <summary>
		/// Converts this instance to four bytes, low byte first.
		/// </summary>
		public byte[] ToBinary()
		{
			// The layout matches the byte constructor, so new Timecode(t.ToBinary()) restores the
			// same value.
			byte[] bytes = new byte[4];

			bytes[0] = (byte)_milliseconds;
			bytes[1] = (byte)(_milliseconds >> 8);
			bytes[2] = (byte)(_milliseconds >> 16);
			bytes[3] = (byte)(_milliseconds >> 24);

			return bytes;
		}

		/// <summary>
		/// Converts the value of the current 'Timecode' object to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			// For example, 3723004 ms is shown as "01:02:03.004".
			return ConvertToHours().ToString("00") + ":" + ConvertToMinutes().ToString("00") + ":" + ConvertToSeconds().ToString("00") + "." + ConvertToMilliseconds().ToString("000");
		}

		/// <summary>
		/// Converts the value of the current 'Timecode' object to its equivalent string representation using the specified format.
		/// </summary>
		public string ToString(string format)
		{
			if (string.IsNullOrEmpty(format)) { throw new ArgumentException("format is null or empty."); }

			StringBuilder returnValue = new StringBuilder();

			int x = 0;

			string c = string.Empty;

			while (x < format.Length)
			{
				c = format.Substring(x, 1);

				// A backslash and the next character are kept together as a two-character token,
				// so they match no specifier and the backslash stays in the output.
				if (c == @"\" && x < (format.Length - 1))
				{
					c = format.Substring(x, 2);
					x += 1;
				}

				if (c == "h")
				{
					// Single letters give the value with no padding and doubled letters pad to two
					// digits; for example, "h:mm" at 1 h 5 min gives "1:05".
					if (x < (format.Length - 1) && format[x + 1] == 'h') { c = format.Substring(x, 2); }

					if (c == "h") { c = ConvertToHours().ToString(); }

					if (c == "hh")
					{
						c = ConvertToHours().ToString("00");
						x += 1;
					}
				}

				if (c == "m")
				{
					if (x < (format.Length - 1) && format[x + 1] == 'm') { c = format.Substring(x, 2); }

					if (c == "m") { c = ConvertToMinutes().ToString(); }

					if (c == "mm")
					{
						c = ConvertToMinutes().ToString("00");
						x += 1;
					}
				}

				if (c == "s")
				{
					if (x < (format.Length - 1) && format[x + 1] == 's') { c = format.Substring(x, 2); }

					if (c == "s") { c = ConvertToSeconds().ToString(); }

					if (c == "ss")
					{
						c = ConvertToSeconds().ToString("00");
						x += 1;
					}
				}

				if (c == "f")
				{
					if (x < (format.Length - 1) && format[x + 1] == 'f') { c = format.Substring(x, 2); }

					// The three-letter check runs after the two-letter one so "fff" overrides
					// "ff"; for example, 7 ms gives "7", "07" or "007".
					if (x < (format.Length - 2) && format[x + 1] == 'f' && format[x + 2] == 'f') { c = format.Substring(x, 3); }

					if (c == "f") { c = ConvertToMilliseconds().ToString(); }

					if (c == "ff")
					{
						c = ConvertToMilliseconds().ToString("00");
						x += 1;
					}

					if (c == "fff")
					{
						c = ConvertToMilliseconds().ToString("000");
						x += 2;
					}
				}

				returnValue.Append(c);

				// This moves past the current character; the extra steps inside the branches skip
				// the rest of a multi-character token.
				x += 1;
			}

			return returnValue.ToString();
		}
	}

	#endregion 'Timecode' Class Code
}
