using System;
using System.Collections.Generic;
using System.Text;

namespace TorleLix.Evrelix.Identity.Vcard
{
    ////////////////////////////////////////////////////////////
    // Telephone Class
    ////////////////////////////////////////////////////////////
    //
    /// <summary>
    /// Provides methods to handle basic Vcard Telephone storage.
    /// This specific class only handles the default format of the Vcard.
    /// </summary>
    public sealed class Telephone
    {
        #region Private Fields

        private string _phoneNumber = string.Empty;
        /// <summary>
        /// A new instance starts as Default, while Clear sets None. A fresh entry therefore exports
        /// VOICE, but one that was cleared or imported without VOICE does not.
        /// </summary>
        private TelephoneOptions _phoneType = TelephoneOptions.Default;

        #endregion Private Fields

        #region Public Properties

        ////////////////////////////////////////////////////////////
        // PhoneNumber Property
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Gets or sets the phone number of the telephone entry.
        /// The value of the property is System.String type.
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
            }
        }

        ////////////////////////////////////////////////////////////
        // PhoneType Property
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Gets or sets the telephone entry type enumeration.
        /// The value of the property is type
        /// TorleLix.Evrelix.Identity.Vcard.TelephoneOptions.
        /// </summary>
        public TelephoneOptions PhoneType
        {
            get
            {
                return _phoneType;
            }
            set
            {
                _phoneType = value;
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
            _phoneNumber = string.Empty;
            _phoneType = TelephoneOptions.None;
        }

        ////////////////////////////////////////////////////////////
        // Export Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Exports the telephone entry to a Google Maps API based
        /// Vcard compatible data telephone export record.
        /// </summary>
        /// <returns>
        /// A System.String containing the telephone export record.
        /// </returns>
        public string Export()
        {
            // The "TYPE=" prefix is always written, so an entry with no flags exports "TEL;TYPE=:"
            // followed by the number.
            StringBuilder sb = new StringBuilder("TEL;TYPE=");
            List<string> telephoneTypes = new List<string>();

            // Each check requires all bits of the flag, and a flag whose value is zero would
            // always pass. Tokens are written in this fixed order, not in the order they were
            // imported. "Bbs" is mixed case, but Import upper-cases tokens, so it still
            // round-trips.
            if ((_phoneType & TelephoneOptions.Bbs) == TelephoneOptions.Bbs)
            {
                telephoneTypes.Add("Bbs");
            }

            if ((_phoneType & TelephoneOptions.Car) == TelephoneOptions.Car)
            {
                telephoneTypes.Add("CAR");
            }

            if ((_phoneType & TelephoneOptions.Cellular) == TelephoneOptions.Cellular)
            {
                telephoneTypes.Add("CELL");
            }

            if ((_phoneType & TelephoneOptions.Fax) == TelephoneOptions.Fax)
            {
                telephoneTypes.Add("FAX");
            }

            if ((_phoneType & TelephoneOptions.Home) == TelephoneOptions.Home)
            {
                telephoneTypes.Add("HOME");
            }

            if ((_phoneType & TelephoneOptions.Isdn) == TelephoneOptions.Isdn)
            {
                telephoneTypes.Add("ISDN");
            }

            if ((_phoneType & TelephoneOptions.Message) == TelephoneOptions.Message)
            {
                telephoneTypes.Add("MSG");
            }

            if ((_phoneType & TelephoneOptions.Modem) == TelephoneOptions.Modem)
            {
                telephoneTypes.Add("MODEM");
            }

            if ((_phoneType & TelephoneOptions.Pager) == TelephoneOptions.Pager)
            {
                telephoneTypes.Add("PAGER");
            }

            if ((_phoneType & TelephoneOptions.PersonalCommunicationsService) == TelephoneOptions.PersonalCommunicationsService)
            {
                telephoneTypes.Add("PCS");
            }

            if ((_phoneType & TelephoneOptions.Preferred) == TelephoneOptions.Preferred)
            {
                telephoneTypes.Add("PREF");
            }

            if ((_phoneType & TelephoneOptions.Text) == TelephoneOptions.Text)
            {
                telephoneTypes.Add("X-TEXT");
            }

            if ((_phoneType & TelephoneOptions.Vacation) == TelephoneOptions.Vacation)
            {
                telephoneTypes.Add("X-VACATION");
            }

            if ((_phoneType & TelephoneOptions.Video) == TelephoneOptions.Video)
            {
                telephoneTypes.Add("VIDEO");
            }

            if ((_phoneType & TelephoneOptions.Default) == TelephoneOptions.Default)
            {
                telephoneTypes.Add("VOICE");
            }

            if ((_phoneType & TelephoneOptions.Work) == TelephoneOptions.Work)
            {
                telephoneTypes.Add("WORK");
            }

            // Add the telephone type values.
            sb.Append(string.Join(",", telephoneTypes.ToArray()) + ":" + _phoneNumber);

            return sb.ToString();
        } // Export

        ////////////////////////////////////////////////////////////
        // Import Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Imports a Google Maps API based Vcard data telephone
        /// entry returned by the search to attempt to map
        /// the data to this instance of the object.
        /// </summary>
        /// <param name="text">
        /// A System.String that specifies the Google Maps API Vcard
        /// data telephone entry to be mapped to this instance.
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

            // The meta data declarations.
            string[] metaDatas = null;
            // The "TYPE=" search is ordinal and case-sensitive. "type=CELL" takes the other
            // branch, yields the token "type=CELL" and matches nothing.
            int offset = text.IndexOf("TYPE=", StringComparison.Ordinal);

            // Search for the meta datas.
            if (offset != -1)
            {
                // Tokens after "TYPE=" are split only on commas. A ';'-separated parameter after
                // the list stays attached to the last token, which then matches nothing. For
                // example, "TEL;TYPE=CELL,PREF:555" gives CELL, PREF and the number "555".
                string metaData = text.Substring(offset + 5, text.IndexOf(':', offset + 5) - (offset + 5));
                metaDatas = metaData.Split(',');
            }
            else
            {
                // The telephone entry has an extended parameters.
                offset = text.IndexOf(";", StringComparison.Ordinal);
                // For example, "TEL;HOME;VOICE:123" gives HOME and VOICE. With no ';' the span
                // starts at 0 and yields "TEL", which matches nothing. Text with no ':' makes
                // Substring throw ArgumentOutOfRangeException.
                string metaData = text.Substring(offset + 1, text.IndexOf(':', offset + 1) - (offset + 1));
                metaDatas = metaData.Split(';');
            }

            // Tokens are not trimmed, so " CELL" does not match. Unknown tokens are ignored, and
            // flags accumulate from the None set by Clear.
            foreach (string metaData in metaDatas)
            {
                // The telephone entry type.

                if (metaData.ToUpperInvariant() == "BBS")
                {
                    _phoneType |= TelephoneOptions.Bbs;
                }

                if (metaData.ToUpperInvariant() == "CAR")
                {
                    _phoneType |= TelephoneOptions.Car;
                }

                if (metaData.ToUpperInvariant() == "CELL")
                {
                    _phoneType |= TelephoneOptions.Cellular;
                }

                if (metaData.ToUpperInvariant() == "FAX")
                {
                    _phoneType |= TelephoneOptions.Fax;
                }

                if (metaData.ToUpperInvariant() == "HOME")
                {
                    _phoneType |= TelephoneOptions.Home;
                }

                if (metaData.ToUpperInvariant() == "ISDN")
                {
                    _phoneType |= TelephoneOptions.Isdn;
                }

                if (metaData.ToUpperInvariant() == "MSG")
                {
                    _phoneType |= TelephoneOptions.Message;
                }

                if (metaData.ToUpperInvariant() == "MODEM")
                {
                    _phoneType |= TelephoneOptions.Modem;
                }

                if (metaData.ToUpperInvariant() == "PAGER")
                {
                    _phoneType |= TelephoneOptions.Pager;
                }

                if (metaData.ToUpperInvariant() == "PCS")
                {
                    _phoneType |= TelephoneOptions.PersonalCommunicationsService;
                }

                if (metaData.ToUpperInvariant() == "PREF")
                {
                    _phoneType |= TelephoneOptions.Preferred;
                }

                if (metaData.ToUpperInvariant() == "X-TEXT")
                {
                    _phoneType |= TelephoneOptions.Text;
                }

                if (metaData.ToUpperInvariant() == "X-VACATION")
                {
                    _phoneType |= TelephoneOptions.Vacation;
                }

                if (metaData.ToUpperInvariant() == "VIDEO")
                {
                    _phoneType |= TelephoneOptions.Video;
                }

                if (metaData.ToUpperInvariant() == "VOICE")
                {
                    _phoneType |= TelephoneOptions.Default;
                }

                if (metaData.ToUpperInvariant() == "WORK")
                {
                    _phoneType |= TelephoneOptions.Work;
                }
            }

            // Set the phone number.
            _phoneNumber = text.Substring(text.IndexOf(":", StringComparison.Ordinal) + 1);
        } // Import

        #endregion Public Methods
    }
}
