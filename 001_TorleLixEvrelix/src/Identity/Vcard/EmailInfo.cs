using System;
using System.Collections.Generic;

namespace TorleLix.Evrelix.Identity.Vcard {
    /// <summary>
    /// Encapsulates vCard Email type.
    /// </summary>
    public sealed class EmailInfo {
        #region Fields
        private string _address = string.Empty;
        private EmailOptions _emailType = EmailOptions.Default;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets/sets a specific email address.
        /// </summary>
        public string Address {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// Gets/sets the email type options.
        /// </summary>
        public EmailOptions EmailType {
            get { return _emailType; }
            set { _emailType = value; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Resets properties to defaults.
        /// </summary>
        public void Clear() {
            _address = string.Empty;
            // None rather than Default, so an imported line without INTERNET does not keep the
            // flag that INTERNET maps to.
            _emailType = EmailOptions.None;
        }

        /// <summary>
        /// Creates a complete, valid vCard (version 3.0) version of the text in properties for this instance.
        /// </summary>
        /// <returns>A string.</returns>
        public string Export() {
            // Options are written in the fixed order INTERNET, PREF, X400, regardless of import
            // order.
            var result = new System.Text.StringBuilder("EMAIL;TYPE=");
            var optionList = new List<string>();
            if ((_emailType & EmailOptions.Default) == EmailOptions.Default) { optionList.Add("INTERNET"); }
            if ((_emailType & EmailOptions.Preferred) == EmailOptions.Preferred) { optionList.Add("PREF"); }
            if ((_emailType & EmailOptions.X400) == EmailOptions.X400) { optionList.Add("X400"); }
            result.Append(string.Join(",", optionList.ToArray()) + ":" + VcardInfo.EncodeText(_address));
            return result.ToString();
        }

        /// <summary>
        /// Reads a vCard 3.0 formatted text and imports information. This method will clear information currently in properties.
        /// </summary>
        /// <param name="text">The content to read and convert.</param>
        public void Import(string text) {
            if (string.IsNullOrEmpty(text)) { throw new ArgumentException("text is null or empty."); }
            // Runs only after the argument check, so rejected input leaves the current values as
            // they were.
            Clear();
            // EXAMPLE: EMAIL;TYPE=INTERNET:someone@mail.example
            var quotedPrintable = false;
            string[] options = null;
            // Try vCard v3.0 definition first
            var posValue = text.IndexOf("TYPE=", StringComparison.Ordinal);
            if (posValue != -1) {
                options = text.Substring(posValue + 5, text.IndexOf(':', posValue + 5) - (posValue + 5)).Split(new[] { ',' });
            } else {
                // Next, try vCard v2.1 definition
                posValue = text.IndexOf(";", StringComparison.Ordinal);
                // 2.1 style: parameters are split on ';', so "EMAIL;PREF;INTERNET:..." gives PREF
                // and INTERNET.
                options = text.Substring(posValue + 1, text.IndexOf(':', posValue + 1) - (posValue + 1)).Split(new[] { ';' });
            }
            foreach (var option in options) {
                // Comparison ignores case; unknown options are skipped.
                if (option.ToUpperInvariant() == "ENCODING=QUOTED-PRINTABLE") { quotedPrintable = true; }
                if (option.ToUpperInvariant() == "INTERNET") { _emailType |= EmailOptions.Default; }
                if (option.ToUpperInvariant() == "PREF") { _emailType |= EmailOptions.Preferred; }
                if (option.ToUpperInvariant() == "X400") { _emailType |= EmailOptions.X400; }
            }
            // Everything after the first colon is the address; later colons are kept.
            _address = VcardInfo.DecodeText(text.Substring(text.IndexOf(":", StringComparison.Ordinal) + 1), quotedPrintable);
        }
        #endregion Methods
    }
}
