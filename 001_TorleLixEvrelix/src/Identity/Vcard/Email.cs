using System;
using System.Text;
using System.Collections.Generic;

namespace TorleLix.Evrelix.Identity.Vcard
{
    ////////////////////////////////////////////////////////////
    // Email Class
    ////////////////////////////////////////////////////////////
    //
    /// <summary>
    /// Provides methods to hande basic Vcard Email storage.
    /// This specific class only handles the default format of the Vcard.
    /// </summary>
    public sealed class Email
    {
        #region Private Fields

        private string _address = string.Empty;
        /// <summary>
        /// A new instance starts as Default, which exports INTERNET, while Clear and Import start
        /// from None.
        /// </summary>
        private EmailOptions _emailType = EmailOptions.Default;

        #endregion Private Fields

        #region Public Properties

        ////////////////////////////////////////////////////////////
        // Address Property
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Gets or sets the email address of the email entry.
        /// The value of the property is System.String type.
        /// </summary>
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        ////////////////////////////////////////////////////////////
        // EmailType Property
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Gets or sets the email entry type enumeration.
        /// The value of the property is type
        /// TorleLix.Evrelix.Identity.Vcard.EmailOptions.
        /// </summary>
        public EmailOptions EmailType
        {
            get
            {
                return _emailType;
            }
            set
            {
                _emailType = value;
            }
        }

        #endregion Public Properties

        #region Public Methods

        ////////////////////////////////////////////////////////////
        // Clear Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Clears the entry and sets it to its default,
        /// empty, state.
        /// </summary>
        public void Clear()
        {
            _address = string.Empty;
            _emailType = EmailOptions.None;
        }

        ////////////////////////////////////////////////////////////
        // Export Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Exports the email entry to a Google Maps API based
        /// Vcard compatible data email export record.
        /// </summary>
        /// <returns>
        /// A System.String containing the email export record.
        /// </returns>
        public string Export()
        {
            // The "TYPE=" prefix is always written, and an entry with no flags exports
            // "EMAIL;TYPE=:" followed by the encoded address. Export never writes an ENCODING
            // parameter.
            StringBuilder sb = new StringBuilder("EMAIL;TYPE=");
            List<string> emailTypes = new List<string>();

            if ((_emailType & EmailOptions.Default) == EmailOptions.Default)
            {
                emailTypes.Add("INTERNET");
            }

            if ((_emailType & EmailOptions.Preferred) == EmailOptions.Preferred)
            {
                emailTypes.Add("PREF");
            }

            if ((_emailType & EmailOptions.X400) == EmailOptions.X400)
            {
                emailTypes.Add("X400");
            }

            // Add the email type values.
            sb.Append(string.Join(",", emailTypes.ToArray()) + ":" + Vcard.EncodeText(_address));

            return sb.ToString();
        } // Export

        ////////////////////////////////////////////////////////////
        // Import Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Imports a Google Maps API based Vcard data email
        /// entry returned by the search to attempt to map
        /// the data to this instance of the object.
        /// </summary>
        /// <param name="text">
        /// A System.String that specifies the Google Maps API Vcard
        /// data email entry to be mapped to this instance.
        /// </param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when text is null or empty.
        /// </exception>
        public void Import(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            // Clear all previous data.
            Clear();

            bool isQuotedPrintable = false;

            // The meta data declarations.
            string[] metaDatas = null;
            // The parameters are parsed the same way as in Telephone.Import: comma-split after
            // "TYPE=", otherwise ';'-split after the first ';'. The same
            // ArgumentOutOfRangeException follows when no ':' is present.
            int offset = text.IndexOf("TYPE=", StringComparison.Ordinal);

            // Search for the meta datas.
            if (offset != -1)
            {
                string metaData = text.Substring(offset + 5, text.IndexOf(':', offset + 5) - (offset + 5));
                metaDatas = metaData.Split(',');
            }
            else
            {
                // The email entry has an extended parameters.
                offset = text.IndexOf(";", StringComparison.Ordinal);
                string metaData = text.Substring(offset + 1, text.IndexOf(':', offset + 1) - (offset + 1));
                metaDatas = metaData.Split(';');
            }

            foreach (string metaData in metaDatas)
            {
                // The quoted-printable flag is set only by a separate token. In the "TYPE=" branch
                // it must be comma-joined to be seen, because "INTERNET;ENCODING=QUOTED-PRINTABLE"
                // stays one token and sets neither flag.
                if (metaData.ToUpperInvariant() == "ENCODING=QUOTED-PRINTABLE")
                {
                    isQuotedPrintable = true;
                }

                if (metaData.ToUpperInvariant() == "INTERNET")
                {
                    _emailType |= EmailOptions.Default;
                }

                if (metaData.ToUpperInvariant() == "PREF")
                {
                    _emailType |= EmailOptions.Preferred;
                }

                if (metaData.ToUpperInvariant() == "X400")
                {
                    _emailType |= EmailOptions.X400;
                }
            }

            // Setup the email entry address.
            _address = Vcard.DecodeText(text.Substring(
                text.IndexOf(":", StringComparison.Ordinal) + 1), isQuotedPrintable);
        } // Import

        #endregion Public Methods
    }
}
