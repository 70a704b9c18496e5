using System;
using System.Text;

namespace TorleLix.Evrelix.Media
{
	/// <summary>
	/// <para>Represents a SMPTE timecode.</para>
	/// </summary>
	public sealed class SmpteTimecode
	{
		/// <summary>
		/// Largest total frame count accepted; every constructor and arithmetic method rejects
		/// results above it.
		/// </summary>
		private const int _maximumFrames = 21599999;
		private bool _dropFrames = false;
		private VideoFramerate _framerate = VideoFramerate.Fps30;
		/// <summary>
		/// Integer frames per second used by all hour, minute, second and frame arithmetic; kept in
		/// step with _framerate.
		/// </summary>
		private int _framerateValue = 30;
		private int _frames = 0;

		/// <summary>
		/// <para>Constructor for the <see cref="SmpteTimecode"/> structure.</para>
		/// </summary>
		/// <param name="bytes">The serialized data from which to reconstitute the <see cref="SmpteTimecode"/>.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="bytes"/> parameter length does not equal four bytes.</exception>
		/// <exception cref="System.ArgumentNullException">The <paramref name="bytes"/> parameter is a null reference.</exception>
		public SmpteTimecode(byte[] bytes)
		{
			if(bytes == null)
			{
				throw new ArgumentNullException("bytes");
			}

			if(bytes.Length != 4)
			{
				throw new ArgumentException("bytes length must be four bytes.");
			}

			// Binary layout: frames in the low 28 bits little-endian, frame rate in bits 28 to 30,
			// drop-frame flag in bit 31; ToBinary writes the same layout.
			_frames = bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | ((bytes[3] & 0x0F) << 24);
			// The top nibble is masked off, so the count cannot be negative here.
			if(_frames < 0)
			{
				throw new ArgumentException("total frames is less than '00:00:00:00'");
			}

			if(_frames > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}

			_dropFrames = false;
			if(((bytes[3] >> 7) & 0x01) == 1)
			{
				_dropFrames = true;
			}

			_framerate = (VideoFramerate) ((bytes[3] >> 4) & 0x07);
			// The numeric rate is rounded to the nearest integer by Convert.ToInt32.
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));
		}

		/// <summary>
		/// <para>Constructor for the <see cref="SmpteTimecode"/> structure.</para>
		/// </summary>
		/// <param name="bytes">The array of bytes from which to initialize the <see cref="SmpteTimecode"/>.</param>
		/// <param name="framerate">The frames per second of the <see cref="SmpteTimecode"/>.</param>
		/// <param name="dropFrames">The drop frame boolean for the <see cref="SmpteTimecode"/>.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="bytes"/> length does not equal four.</exception>
		/// <exception cref="System.ArgumentException">The total frames is less than '00:00:00:00'.</exception>
		/// <exception cref="System.ArgumentException">The total frames is greater than '99:59:59:59'.</exception>
		/// <exception cref="System.ArgumentNullException">The <paramref name="bytes"/> parameter is a null reference.</exception>
		/// <remarks>This constructor converts to a four byte BCD.  The hours byte has bit two and three masked out.  Set frame rate and drop frames independantly.</remarks>
		public SmpteTimecode(byte[] bytes, VideoFramerate framerate, bool dropFrames)
		{
			if(bytes == null)
			{
				throw new ArgumentNullException("bytes");
			}

			if(bytes.Length != 4)
			{
				throw new ArgumentException("bytes length must be four bytes.");
			}

			_dropFrames = dropFrames;
			_framerate = framerate;
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));

			// Each byte holds two decimal digits, tens in the high nibble; for example 0x23 gives
			// 23.
			int h = ((bytes[0] & 0xF0) >> 4) * 10 + (bytes[0] & 0x0F);
			int m = ((bytes[1] & 0xF0) >> 4) * 10 + (bytes[1] & 0x0F);
			int s = ((bytes[2] & 0xF0) >> 4) * 10 + (bytes[2] & 0x0F);
			// Only the low two bits of the frames tens nibble are read, so the frames tens digit
			// is limited to 0 to 3 and the upper bits are ignored.
			int f = (((bytes[3] & 0xF0) >> 4) & 0x03) * 10 + (bytes[3] & 0x0F);
			// The total depends on _framerateValue, so the rate must be set before this call.
			_frames = ConvertToTotalFrames(h, m, s, f);
			if(_frames < 0)
			{
				throw new ArgumentException("total frames is less than '00:00:00:00'");
			}

			if(_frames > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}
		}

		/// <summary>
		/// <para>Constructor for the <see cref="SmpteTimecode"/> structure.</para>
		/// </summary>
		/// <param name="value">The initial frame value.</param>
		/// <param name="framerate">The frames per second.</param>
		/// <param name="dropFrames">Whether this value represents drop frames.</param>
		/// <exception cref="System.ArgumentException">The total frames is greater than '99:59:59:59'.</exception>
		/// <exception cref="System.Exception">The <paramref name="value"/> parameter is less than zero.</exception>
		public SmpteTimecode(int value, VideoFramerate framerate, bool dropFrames)
		{
			if(value < 0)
			{
				throw new Exception("value less than zero.");
			}

			_dropFrames = dropFrames;
			_framerate = framerate;
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));

			_frames = value;
			if(_frames > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}
		}

		/// <summary>
		/// <para>Constructor for the <see cref="SmpteTimecode"/> structure.</para>
		/// </summary>
		/// <param name="hours">The hour value.</param>
		/// <param name="minutes">The minute value.</param>
		/// <param name="seconds">The second value.</param>
		/// <param name="frames">The frame value.</param>
		/// <param name="framerate">The frames per second.</param>
		/// <param name="dropFrames">Whether this value represents drop frames.</param>
		/// <exception cref="System.ArgumentException">The total frames is greater than '99:59:59:59'.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The calculated frames overflow.</exception>
		/// <exception cref="System.Exception">One of the paremters is less than zero.</exception>
		public SmpteTimecode(int hours, int minutes, int seconds, int frames, VideoFramerate framerate, bool dropFrames)
		{
			if(hours < 0)
			{
				throw new Exception("hours less than zero.");
			}

			if(minutes < 0)
			{
				throw new Exception("minutes less than zero.");
			}

			if(seconds < 0)
			{
				throw new Exception("seconds less than zero.");
			}

			if(frames < 0)
			{
				throw new Exception("frames less than zero.");
			}

			_dropFrames = dropFrames;
			_framerate = framerate;
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));

			// ConvertToTotalFrames refuses a total beyond int, so the first check can never be true.
			int totalFrames = ConvertToTotalFrames(hours, minutes, seconds, frames);
			if(totalFrames < Int32.MinValue || totalFrames > Int32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("total frames", "Overflow - result too long.");
			}

			if(totalFrames > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}

			_frames = totalFrames;
		}

		/// <summary>
		/// <para>Constructor for the <see cref="SmpteTimecode"/> structure.</para>
		/// </summary>
		/// <param name="value">The existing <see cref="SmpteTimecode"/> to base this object on.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> frames is less than '00:00:00:00'.</exception>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> frames is greater than '99:59:59:59'.</exception>
		public SmpteTimecode(SmpteTimecode value)
		{
			// The source argument is not checked for null and throws NullReferenceException if it
			// is missing.
			if(value._frames < 0)
			{
				throw new ArgumentException("value frames is less than '00:00:00:00'");
			}

			if(value._frames > _maximumFrames)
			{
				throw new ArgumentException("value frames is greater than '99:59:59:59'");
			}

			_dropFrames = value._dropFrames;
			_framerate = value._framerate;
			_framerateValue = value._framerateValue;
			_frames = value._frames;
		}

		/// <summary>
		/// <para>Constructor for the <see cref="SmpteTimecode"/> structure.</para>
		/// </summary>
		/// <param name="framerate">The frames per second.</param>
		/// <param name="dropFrames">Whether this value represents drop frames.</param>
		public SmpteTimecode(VideoFramerate framerate, bool dropFrames)
		{
			_dropFrames = dropFrames;
			_framerate = framerate;
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));

			_frames = 0;
		}

		/// <summary>
		/// <para>Gets whether the current instance of <see cref="SmpteTimecode"/> is drop frame timecode.</para>
		/// </summary>
		public bool DropFrames
		{
			get
			{
				return _dropFrames;
			}
		}

		/// <summary>
		/// <para>Gets the <see cref="VideoFramerate"/> used by the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public VideoFramerate Framerate
		{
			get
			{
				return _framerate;
			}
		}

		/// <summary>
		/// <para>Gets the frames portion of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int Frames
		{
			get
			{
				return ConvertToFrames();
			}
		}

		/// <summary>
		/// <para>Gets the hours portion of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int Hours
		{
			get
			{
				return ConvertToHours();
			}
		}

		/// <summary>
		/// <para>Gets the maximum number of frames acceptable by the <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int MaximumFrames
		{
			get
			{
				return _maximumFrames;
			}
		}

		/// <summary>
		/// <para>Gets the minutes portion of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int Minutes
		{
			get
			{
				return ConvertToMinutes();
			}
		}

		/// <summary>
		/// <para>Gets the seconds portion of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int Seconds
		{
			get
			{
				return ConvertToSeconds();
			}
		}

		/// <summary>
		/// <para>Gets the total number of frames of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int TotalFrames
		{
			get
			{
				return _frames;
			}
		}

		/// <summary>
		/// <para>Gets the total number of hours in the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int TotalHours
		{
			get
			{
				// Whole hours, truncated; at 30 fps, 108000 frames gives 1.
				return _frames / (3600 * _framerateValue);
			}
		}

		/// <summary>
		/// <para>Gets the total number of minutes in the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int TotalMinutes
		{
			get
			{
				return _frames / (60 * _framerateValue);
			}
		}

		/// <summary>
		/// <para>Gets the total number of seconds in the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		public int TotalSeconds
		{
			get
			{
				return _frames / _framerateValue;
			}
		}

		/// <summary>
		/// <para>Adds values to the hours, minutes, seconds, and frames portion of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		/// <param name="hours">The hours value.</param>
		/// <param name="minutes">The minutes value.</param>
		/// <param name="seconds">The seconds value.</param>
		/// <param name="frames">The frames value.</param>
		/// <exception cref="System.Exception">The <paramref name="hours"/> parameter is less than zero. -or- The <paramref name="minutes"/> parameter is less than zero. -or- The <paramref name="seconds"/> parameter is less than zero. -or- The <paramref name="frames"/> parameter is less than zero.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The calculated frames overflow or underflow.</exception>
		/// <exception cref="System.ArgumentException">The total frames is less than '00:00:00:00'. -or- The total frames is greater than '99:59:59:59'.</exception>
		public void Add(int hours, int minutes, int seconds, int frames)
		{
			if(hours < 0)
			{
				throw new Exception("hours less than zero.");
			}

			if(minutes < 0)
			{
				throw new Exception("minutes less than zero.");
			}

			if(seconds < 0)
			{
				throw new Exception("seconds less than zero.");
			}

			if(frames < 0)
			{
				throw new Exception("frames less than zero.");
			}

			int value = ConvertToTotalFrames(hours, minutes, seconds, frames);
			// Both operands are int and the sum is computed in int, so this comparison alone
			// cannot detect a wrapped result.
			if(_frames + value < Int32.MinValue || _frames + value > Int32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("total frames", "Overflow - result too long.");
			}

			if(_frames + value < 0)
			{
				throw new ArgumentException("total frames is less than '00:00:00:00'");
			}

			if(_frames + value > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}

			_frames += value;
		}

		/// <summary>
		/// <para>Adds the frames value of the current instance of <see cref="SmpteTimecode"/> to an existing instance.</para>
		/// </summary>
		/// <param name="value">The <see cref="SmpteTimecode"/> to add.</param>
		/// <exception cref="System.ArgumentException">The total frames is less than '00:00:00:00'. -or- The total frames is greater than '99:59:59:59'.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The calculated frames overflow or underflow.</exception>
		public void Add(SmpteTimecode value)
		{
			// The frame counts are added as is, whatever the frame rates of the two timecodes.
			if(_frames + value._frames < Int32.MinValue || _frames + value._frames > Int32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("value", "Overflow - result too long.");
			}

			if(_frames + value._frames < 0)
			{
				throw new ArgumentException("total frames is less than '00:00:00:00'");
			}

			if(_frames + value._frames > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}

			_frames += value._frames;
		}

		/// <summary>
		/// <para>Compares the frame value of the current instance of <see cref="SmpteTimecode"/> to an existing instance.</para>
		/// </summary>
		/// <param name="value">The <see cref="SmpteTimecode"/> to compare.</param>
		/// <returns>1, If the current instance is greater than <paramref name="value"/>.  0, If the current instance is equal to <paramref name="value"/>.  -1, If the current instance is less than <paramref name="value"/>.</returns>
		public int Compare(SmpteTimecode value)
		{
			if(_frames > value._frames)
			{
				return 1;
			}
			else if(_frames < value._frames)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// <para>Converts frame rate of the current instance of <see cref="SmpteTimecode"/> to the specified frame rate.</para>
		/// </summary>
		/// <param name="value">The <see cref="VideoFramerate"/> to convert.</param>
		/// <remarks>Conversion is preformed by multiplying the total number of frames by the ratio of the new frame rate with the old frame rate.</remarks>
		public void ConvertFramerate(VideoFramerate value)
		{
			// Every count is scaled; zero stays zero.
			if(_frames > 0)
			{
				// For example 300 frames from 30 to 25 fps gives floor(300 * 25 / 30) = 250; the
				// result is not checked against the maximum.
				_frames = Convert.ToInt32(System.Math.Floor(_frames * (Utility.ConvertVideoFramerateToValue(value, _dropFrames) / Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames))));
			}

			_framerate = value;
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));
		}

		private int ConvertToFrames()
		{
			return ConvertToLabelFrames() % _framerateValue;
		}

		private int ConvertToHours()
		{
			// Hours wrap modulo 100 so they always fit two digits in text and BCD output.
			return ConvertToLabelFrames() / (3600 * _framerateValue) % 100;
		}

		/// <summary>
		/// Drop-frame numbering skips the first frame numbers of every minute but each tenth: two
		/// at 30 fps, four at 60 fps. Returns the frame count as those numbers count it.
		/// </summary>
		private int ConvertToLabelFrames()
		{
			int drop = DropFramesPerMinute();
			int tenMinutes = 600 * _framerateValue - 9 * drop;
			return _frames + 9 * drop * (_frames / tenMinutes) + drop * ((_frames % tenMinutes - drop) / (60 * _framerateValue - drop));
		}

		private int ConvertToMinutes()
		{
			return ConvertToLabelFrames() / (60 * _framerateValue) % 60;
		}

		private int ConvertToSeconds()
		{
			return ConvertToLabelFrames() / (_framerateValue) % 60;
		}

		private int ConvertToTotalFrames(int hours, int minutes, int seconds, int frames)
		{
			// Fields are not limited to their usual ranges, so 0:0:90:0 at 30 fps gives 2700, the
			// same as 0:1:30:0. Drop-frame numbers skipped before this minute are taken off. The sum
			// is taken in long, so large inputs are refused instead of wrapping.
			long totalMinutes = (long)hours * 60 + minutes;
			long totalFrames = ((long)hours * 3600 * _framerateValue) + ((long)minutes * 60 * _framerateValue) + ((long)seconds * _framerateValue) + frames - DropFramesPerMinute() * (totalMinutes - totalMinutes / 10);
			if(totalFrames > Int32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("total frames", "Overflow - result too long.");
			}

			return (int)totalFrames;
		}

		private int DropFramesPerMinute()
		{
			// Only the NTSC rates 30, 60 and 120 drop frame numbers.
			return (_dropFrames && _framerateValue % 30 == 0) ? _framerateValue / 15 : 0;
		}

		/// <summary>
		/// <para>Subtracts values to the hours, minutes, seconds, and frames portion of the current instance of <see cref="SmpteTimecode"/>.</para>
		/// </summary>
		/// <param name="hours">The hours value.</param>
		/// <param name="minutes">The minutes value.</param>
		/// <param name="seconds">The seconds value.</param>
		/// <param name="frames">The frames value.</param>
		/// <exception cref="System.Exception">The <paramref name="hours"/> parameter is less than zero. -or- The <paramref name="minutes"/> parameter is less than zero. -or- The <paramref name="seconds"/> parameter is less than zero. -or- The <paramref name="frames"/> parameter is less than zero.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The calculated frames overflow or underflow.</exception>
		/// <exception cref="System.ArgumentException">The total frames is less than '00:00:00:00'. -or- The total frames is greater than '99:59:59:59'.</exception>
		public void Subtract(int hours, int minutes, int seconds, int frames)
		{
			if(hours < 0)
			{
				throw new Exception("hours less than zero.");
			}

			if(minutes < 0)
			{
				throw new Exception("minutes less than zero.");
			}

			if(seconds < 0)
			{
				throw new Exception("seconds less than zero.");
			}

			if(frames < 0)
			{
				throw new Exception("frames less than zero.");
			}

			// The numeric rate is recomputed from _framerate before the arithmetic, so it matches
			// the current rate and drop flag.
			_framerateValue = Convert.ToInt32(Utility.ConvertVideoFramerateToValue(_framerate, _dropFrames));

			int value = ConvertToTotalFrames(hours, minutes, seconds, frames);
			if(_frames - value < Int32.MinValue || _frames - value > Int32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("total frames", "Overflow - result too long.");
			}

			if(_frames - value < 0)
			{
				throw new ArgumentException("total frames is less than '00:00:00:00'");
			}

			if(_frames - value > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}

			_frames -= value;
			// Unreachable after the negative check above, but it keeps the count at 0 or more.
			if(_frames < 0)
			{
				_frames = 0;
			}
		}

		/// <summary>
		/// <para>Subtracts the frames value of the current instance of <see cref="SmpteTimecode"/> to an existing instance.</para>
		/// </summary>
		/// <param name="value">The <see cref="SmpteTimecode"/> to subtract.</param>
		/// <exception cref="System.ArgumentException">The total frames is less than '00:00:00:00'. -or- The total frames is greater than '99:59:59:59'.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">The calculated frames overflow or underflow.</exception>
		public void Subtract(SmpteTimecode value)
		{
			if(_frames - value._frames < Int32.MinValue || _frames - value._frames > Int32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("value", "Overflow - result too long.");
			}

			if(_frames - value._frames < 0)
			{
				throw new ArgumentException("total frames is less than '00:00:00:00'");
			}

			if(_frames - value._frames > _maximumFrames)
			{
				throw new ArgumentException("total frames is greater than '99:59:59:59'");
			}

			_frames -= value._frames;
		}

		/// <summary>
		/// <para>Converts the numeric value of the current instance of <see cref="SmpteTimecode"/> to its equivalent byte array representation.</para>
		/// </summary>
		/// <returns>A four byte array that represents the total frames value, frame rate and drop frame flag of the current instance of <see cref="SmpteTimecode"/>.</returns>
		public byte[] ToBinary()
		{
			byte[] buffer = new byte[4];
			buffer[0] = (byte) _frames;
			buffer[1] = (byte) (_frames >> 8);
			buffer[2] = (byte) (_frames >> 16);
			// The frame rate fills bits 4 to 6 of the top byte and drop frame adds bit 7 (128),
			// matching the byte-array constructor.
			int framerateByte = ((int) _framerate) << 4;
			if(_dropFrames)
			{
				framerateByte += 128;
			}

			// The high frame bits are at most 0x01 because the count never exceeds the maximum, so
			// adding the flags never carries into them.
			buffer[3] = (byte) ((_frames >> 24) + framerateByte);
			return buffer;
		}

		/// <summary>
		/// <para>Converts the numeric value of the current instance of <see cref="SmpteTimecode"/> to its equivalent Binary Coded Decimal byte array representation.</para>
		/// </summary>
		/// <returns>A four byte array that represents the hours, minutes, seconds, and frames value of the current instance of <see cref="SmpteTimecode"/> in BCD format.</returns>
		public byte[] ToBinaryCodedDecimal()
		{
			byte[] buffer = new byte[4];
			// Each field becomes two BCD digits; for example 45 minutes gives 0x45.
			buffer[0] = Convert.ToByte(((ConvertToHours() / 10) << 4) + ConvertToHours() % 10);
			buffer[1] = Convert.ToByte(((ConvertToMinutes() / 10) << 4) + ConvertToMinutes() % 10);
			buffer[2] = Convert.ToByte(((ConvertToSeconds() / 10) << 4) + ConvertToSeconds() % 10);
			// The frames byte carries no rate or drop-frame flags; the BCD constructor needs them
			// passed separately.
			buffer[3] = Convert.ToByte(((ConvertToFrames() / 10) << 4) + ConvertToFrames() % 10);
			return buffer;
		}

		/// <summary>
		/// <para>Converts the value of the current instance of <see cref="SmpteTimecode"/> to its equivalent string representation.</para>
		/// </summary>
		/// <returns>A string that represents the hours, minutes, seconds, and frames value of the current instance of <see cref="SmpteTimecode"/>.</returns>
		public override string ToString()
		{
			string timecodeSeparator = ":";
			// Drop-frame values use '.' between fields and non-drop values use ':'.
			if(_dropFrames)
			{
				timecodeSeparator = ".";
			}

			return ConvertToHours().ToString("00") + timecodeSeparator + ConvertToMinutes().ToString("00") + timecodeSeparator + ConvertToSeconds().ToString("00") + timecodeSeparator + ConvertToFrames().ToString("00");
		}

		/// <summary>
		/// <para>Converts the value of the current instance of <see cref="SmpteTimecode"/> to its equivalent string representation.</para>
		/// </summary>
		/// <param name="format">The format string, using h, m, s and f placeholders.</param>
		/// <returns>A string that represents the hours, minutes, seconds, and frames value of the current instance of <see cref="SmpteTimecode"/>.</returns>
		/// <exception cref="System.ArgumentException">The <paramref name="format"/> parameter is a null reference. -or- The <paramref name="format"/> parameter is an empty string.</exception>
		public string ToString(string format)
		{
			if(string.IsNullOrEmpty(format))
			{
				throw new ArgumentException("format is null or empty.");
			}

			StringBuilder value = new StringBuilder();
			int i = 0;
			string s = String.Empty;
			while(i < format.Length)
			{
				s = format.Substring(i, 1);
				// A backslash and the following character are copied as a pair, so an escaped
				// letter is not replaced with a value.
				if(s == "\\" && i < format.Length - 1)
				{
					s = format.Substring(i, 2);
					i++;
				}
				// In drop-frame mode every unescaped ':' becomes '.', matching ToString().
				if(_dropFrames)
				{
					if(s == ":")
					{
						s = ".";
					}
				}
				// "h" gives the hours without padding and "hh" gives two digits; three letters in
				// a row read as "hh" followed by "h".
				if(s == "h")
				{
					if(i < format.Length - 1)
					{
						if(format[i + 1] == 'h')
						{
							s = format.Substring(i, 2);
						}
					}
					if(s == "h")
					{
						s = Convert.ToString(ConvertToHours());
					}
					if(s == "hh")
					{
						s = ConvertToHours().ToString("00");
						// Skips the second letter of the pair; the loop's own increment then moves
						// past the first.
						i++;
					}
				}
				if(s == "m")
				{
					if(i < format.Length - 1)
					{
						if(format[i + 1] == 'm')
						{
							s = format.Substring(i, 2);
						}
					}
					if(s == "m")
					{
						s = Convert.ToString(ConvertToMinutes());
					}
					if(s == "mm")
					{
						s = ConvertToMinutes().ToString("00");
						i++;
					}
				}
				if(s == "s")
				{
					if(i < format.Length - 1)
					{
						if(format[i + 1] == 's')
						{
							s = format.Substring(i, 2);
						}
					}
					if(s == "s")
					{
						s = Convert.ToString(ConvertToSeconds());
					}
					if(s == "ss")
					{
						s = ConvertToSeconds().ToString("00");
						i++;
					}
				}
				if(s == "f")
				{
					if(i < format.Length - 1)
					{
						if(format[i + 1] == 'f')
						{
							s = format.Substring(i, 2);
						}
					}
					if(s == "f")
					{
						s = Convert.ToString(ConvertToFrames());
					}
					if(s == "ff")
					{
						s = ConvertToFrames().ToString("00");
						i++;
					}
				}
				value.Append(s);
				i++;
			}
			return value.ToString();
		}
	}
}
