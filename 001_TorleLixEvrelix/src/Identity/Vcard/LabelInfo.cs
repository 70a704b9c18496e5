using System;
using System.Collections.Generic;

namespace TorleLix.Evrelix.Identity.Vcard {
    /// <summary>
    /// Encapsulates vCard Label type.
    /// </summary>
    public sealed class LabelInfo {
        #region Fields
        private string _deliveryAddress = string.Empty;
        private DeliveryOptions _deliveryType = DeliveryOptions.Default;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets/sets the formatted text of the delivery address.
        /// </summary>
        public string DeliveryAddress {
            get { return _deliveryAddress; }
            set { _deliveryAddress = value; }
        }

        /// <summary>
        /// Gets/sets the delivery address type options.
        /// </summary>
        public DeliveryOptions DeliveryType {
            get { return _deliveryType; }
            set { _deliveryType = value; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Resets properties to defaults.
        /// </summary>
        public void Clear() {
            _deliveryAddress = string.Empty;
            // Clear leaves no flags set (None), not the Default the field starts with, so after
            // Import the type holds only the options read from the text.
            _deliveryType = DeliveryOptions.None;
        }

        /// <summary>
        /// Creates a complete, valid vCard (version 3.0) version of the text in properties for this instance.
        /// </summary>
        /// <returns>A string.</returns>
        public string Export() {
            var result = new System.Text.StringBuilder("LABEL;TYPE=");
            var optionList = new List<string>();
            // Options are written in this fixed order whatever order they were imported in;
            // Home|Work gives "LABEL;TYPE=HOME,WORK:" followed by the encoded address.
            if ((_deliveryType & DeliveryOptions.Domestic) == DeliveryOptions.Domestic) { optionList.Add("DOM"); }
            if ((_deliveryType & DeliveryOptions.Home) == DeliveryOptions.Home) { optionList.Add("HOME"); }
            if ((_deliveryType & DeliveryOptions.International) == DeliveryOptions.International) { optionList.Add("INTL"); }
            if ((_deliveryType & DeliveryOptions.Parcel) == DeliveryOptions.Parcel) { optionList.Add("PARCEL"); }
            if ((_deliveryType & DeliveryOptions.Postal) == DeliveryOptions.Postal) { optionList.Add("POSTAL"); }
            if ((_deliveryType & DeliveryOptions.Preferred) == DeliveryOptions.Preferred) { optionList.Add("PREF"); }
            if ((_deliveryType & DeliveryOptions.Vacation) == DeliveryOptions.Vacation) { optionList.Add("X-VACATION"); }
            if ((_deliveryType & DeliveryOptions.Work) == DeliveryOptions.Work) { optionList.Add("WORK"); }
            result.Append(string.Join(",", optionList.ToArray()) + ":" + VcardInfo.EncodeText(_deliveryAddress));
            return result.ToString();
        }

        /// <summary>
        /// Reads a vCard 3.0 formatted text and imports information. This method will clear information currently in properties.
        /// </summary>
        /// <param name="text">The content to read and convert.</param>
        public void Import(string text) {
            // Clear runs only after this check, so a rejected call leaves the current values
            // untouched.
            if (string.IsNullOrEmpty(text)) { throw new ArgumentException("text is null or empty."); }
            Clear();
            // EXAMPLE: LABEL;TYPE=DOM,HOME,INTL,PARCEL,POSTAL,PREF,WORK:Mr. John Q. Public\, Esq.\n Mail Drop: TNE QB\n 123 Main Street\n Any Town\, CA 91921-1234\n U.S.A
            var quotedPrintable = false;
            string[] options = null;
            // Try vCard v3.0 definition first
            var posValue = text.IndexOf("TYPE=", StringComparison.Ordinal);
            if (posValue != -1) {
                // The 5 skips "TYPE=". For "LABEL;TYPE=DOM,HOME:..." the match is at 6, so the
                // text from 11 up to the colon at 19 gives "DOM,HOME". With no colon after TYPE=
                // the length is negative and Substring throws ArgumentOutOfRangeException.
                options = text.Substring(posValue + 5, text.IndexOf(':', posValue + 5) - (posValue + 5)).Split(new[] { ',' });
            } else {
                // Next, try vCard v2.1 definition
                posValue = text.IndexOf(";", StringComparison.Ordinal);
                // The 2.1 style lists options as separate parameters split on ';', e.g.
                // "LABEL;HOME;ENCODING=QUOTED-PRINTABLE:...". With no ';' at all the search starts
                // at 0, and the single option is the property name, which matches no flag.
                options = text.Substring(posValue + 1, text.IndexOf(':', posValue + 1) - (posValue + 1)).Split(new[] { ';' });
            }
            foreach (var option in options) {
                // Matching ignores case and unknown options are skipped; flags are OR-ed, so a
                // repeated option is harmless.
                if (option.ToUpperInvariant() == "DOM") { _deliveryType |= DeliveryOptions.Domestic; }
                if (option.ToUpperInvariant() == "ENCODING=QUOTED-PRINTABLE") { quotedPrintable = true; }
                if (option.ToUpperInvariant() == "HOME") { _deliveryType |= DeliveryOptions.Home; }
                if (option.ToUpperInvariant() == "INTL") { _deliveryType |= DeliveryOptions.International; }
                if (option.ToUpperInvariant() == "PARCEL") { _deliveryType |= DeliveryOptions.Parcel; }
                if (option.ToUpperInvariant() == "POSTAL") { _deliveryType |= DeliveryOptions.Postal; }
                if (option.ToUpperInvariant() == "PREF") { _deliveryType |= DeliveryOptions.Preferred; }
                if (option.ToUpperInvariant() == "X-VACATION") { _deliveryType |= DeliveryOptions.Vacation; }
                if (option.ToUpperInvariant() == "WORK") { _deliveryType |= DeliveryOptions.Work; }
            }
            // The value is everything after the first colon in the whole line, so later colons
            // stay in the address.
            _deliveryAddress = VcardInfo.DecodeText(text.Substring(text.IndexOf(":", StringComparison.Ordinal) + 1), quotedPrintable);
        }
        #endregion Methods
    }
}
