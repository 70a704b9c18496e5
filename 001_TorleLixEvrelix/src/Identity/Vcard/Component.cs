/*
 * Models one vCard property line made of a name, optional parameters and a value after a colon.
 * Export writes the stored name, content kind, binary format and data back into that form. Import
 * parses such a line into the same fields, so a line exported with BinaryEncoding or Uri can be
 * read back. Import replaces the name given to the constructor with the one found in the text.
 */
using System;

namespace TorleLix.Evrelix.Identity.Vcard
{
	public class Component
	{
		private string _binaryFormat = string.Empty;

		private string _contentData = string.Empty;

		private ComponentContent _contentType = ComponentContent.Uri;

		private string _name = string.Empty;

		public string BinaryFormat
		{
			get
			{
				return  _binaryFormat;
			}
			set
			{
				 _binaryFormat = value;
			}
		}

		public string Content
		{
			get
			{
				return  _contentData;
			}
			set
			{
				 _contentData = value;
			}
		}

		public ComponentContent ContentType
		{
			get
			{
				return  _contentType;
			}
			set
			{
				 _contentType = value;
			}
		}

		public string Name
		{
			get
			{
				return  _name;
			}
		}

		public Component(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name is null or empty.");
			}

			_name = name;
		}

		public void Clear()
		{
			_binaryFormat = string.Empty;
			_contentData = string.Empty;
			// Clear sets Unknown, not the Uri a new instance starts with, and Export then writes
			// only the name, a bare semicolon and the data.
			_contentType = ComponentContent.Unknown;
		}

		public string Export()
		{
			var builder = new System.Text.StringBuilder(_name + ";");

			if (_contentType == ComponentContent.BinaryEncoding)
			{
				builder.Append("ENCODING=b;TYPE=" + _binaryFormat);
			}

			if (_contentType == ComponentContent.Uri)
			{
				builder.Append("VALUE=uri");
			}

			builder.Append(":" + _contentData);
			return builder.ToString();
		}

		public void Import(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				throw new ArgumentException("text is null or empty.");
			}

			// Parameters matching neither form leave the type Unknown with empty data.
			Clear();
			// The name ends at the first semicolon, or at the colon of a line without parameters;
			// text with neither makes Substring get -1 and throw.
			_name = text.Substring(0, text.IndexOfAny(new[] { ';', ':' }));

			// A line without parameters holds a URI, as in "LOGO:http://example.org/a.png".
			if (text[_name.Length] == ':')
			{
				_contentType = ComponentContent.Uri;
				_contentData = text.Substring(_name.Length + 1);
			}

			// The encoding must start right after the name's semicolon, and only a lowercase b or
			// an uppercase B matches.
			if ((text.IndexOf("ENCODING=b", StringComparison.Ordinal) == _name.Length + 1) || (text.IndexOf("ENCODING=B", StringComparison.Ordinal) == _name.Length + 1))
			{
				var colonIndex = text.IndexOf(":", StringComparison.Ordinal);
				var typeIndex = text.IndexOf("TYPE=", StringComparison.Ordinal);

				if (typeIndex != -1)
				{
					// For "PHOTO;ENCODING=b;TYPE=JPEG:AAA" the first colon is at 26 and TYPE= is
					// at 17, so the format is the four characters from 22, "JPEG", and the data is
					// "AAA".
					_binaryFormat = text.Substring(typeIndex + 5, colonIndex - typeIndex - 5);
				}

				_contentType = ComponentContent.BinaryEncoding;
				_contentData = text.Substring(colonIndex + 1);
			}

			if ((text.IndexOf("VALUE=uri", StringComparison.Ordinal) == _name.Length + 1) || (text.IndexOf("VALUE=URI", StringComparison.Ordinal) == _name.Length + 1))
			{
				_binaryFormat = string.Empty;
				_contentType = ComponentContent.Uri;
				// Skips the semicolon, the nine characters of VALUE=uri and the colon, eleven
				// characters in all.
				_contentData = text.Substring(_name.Length + 11);
			}
		}
	}
}
