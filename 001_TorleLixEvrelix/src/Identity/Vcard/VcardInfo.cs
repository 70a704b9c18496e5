using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using TorleLix.Evrelix.Text;

namespace TorleLix.Evrelix.Identity.Vcard {
    using Utility = TorleLix.Evrelix.Text.Utility;

    /// <summary>
    /// This class is used to implement all properties for a person.  It can be
    /// serialized as XML or vCard and deserialized from either format.  The
    /// property names are as specified in the version 4 specification of that data
    /// format available at http://ietf.org/html.charters/vcarddav-charter.html .
    /// </summary>
    public sealed class VcardInfo {

        #region class data

        /// <summary>
        /// This holds addresses.
        /// </summary>
        private Collection<AddressInfo> _addresses = new Collection<AddressInfo>();

        /// <summary>
        /// This holds a reference to an agent for this person.
        /// </summary>
        private ComponentInfo _agent = new ComponentInfo("AGENT");

        /// <summary>
        /// This holds the birth day.
        /// </summary>
        private DateTime _birthday = DateTime.Now;

        /// <summary>
        /// This holds the birth place.
        /// </summary>
        private string _birthPlace = String.Empty;

        /// <summary>
        /// This holds categories.
        /// </summary>
        private Collection<string> _categories = new Collection<string>();

        /// <summary>
        /// This holds the security classification.
        /// </summary>
        private SecurityClassification _class = SecurityClassification.Unknown;

        /// <summary>
        /// This holds the death day.
        /// </summary>
        private DateTime _deathday = DateTime.Now;

        /// <summary>
        /// This holds the place of death.
        /// </summary>
        private string _deathPlace = string.Empty;

        /// <summary>
        /// This holds emails.
        /// </summary>
        private Collection<EmailInfo> _emails = new Collection<EmailInfo>();

        /// <summary>
        /// This holds gender.
        /// </summary>
        private Gender _gender = Gender.Unknown;

        /// <summary>
        /// This holds the latitude of the accepted association.
        /// </summary>
        private float _geoLatitude = 00.0f;

        /// <summary>
        /// This holds the longitude of the accepted association.
        /// </summary>
        private float _geoLongitude = 00.0f;

        /// <summary>
        /// This holds the unique identifier.
        /// </summary>
        private string _id = string.Empty;

        /// <summary>
        /// This holds the how the identifier was generated.
        /// </summary>
        private string _idFormat = String.Empty;

        /// <summary>
        /// This holds the kind.
        /// </summary>
        private BodyKind _kind = BodyKind.Individual;

        /// <summary>
        /// This holds labels.
        /// </summary>
        private Collection<LabelInfo> _labels = new Collection<LabelInfo>();

        /// <summary>
        /// This holds the language.
        /// </summary>
        private string _language = string.Empty;

        /// <summary>
        /// This holds the logo.
        /// </summary>
        private ComponentInfo _logo = new ComponentInfo("LOGO");

        /// <summary>
        /// This holds any additional names.
        /// </summary>
        private string _nameAdditional = string.Empty;

        /// <summary>
        /// This holds a family's name.
        /// </summary>
        private string _nameFamily = string.Empty;

        /// <summary>
        /// This holds a name as it is to be formatted.
        /// </summary>
        private string _nameFormatted = string.Empty;

        /// <summary>
        /// This holds the given name.
        /// </summary>
        private string _nameGiven = string.Empty;

        /// <summary>
        /// This holds any honorific prefixes.
        /// </summary>
        private string _nameHonorificPrefixes = string.Empty;

        /// <summary>
        /// This holds any honorific suffixes.
        /// </summary>
        private string _nameHonorificSuffixes = string.Empty;

        /// <summary>
        /// This holds any nicknames.
        /// </summary>
        private string _nameNickname = string.Empty;

        /// <summary>
        /// This holds a string to sort a name with.
        /// </summary>
        private string _nameSortAs = string.Empty;

        /// <summary>
        /// This holds a representation of how to pronunce a name.
        /// </summary>
        private ComponentInfo _nameSound = new ComponentInfo("SOUND");

        /// <summary>
        /// This holds notes
        /// </summary>
        private string _note = string.Empty;

        /// <summary>
        /// This holds the overall organization.
        /// </summary>
        private string _organization = string.Empty;

        /// <summary>
        /// This holds the organizational subunit.
        /// </summary>
        private string _organizationSubunit = string.Empty;

        /// <summary>
        /// This holds the organizational unit.
        /// </summary>
        private string _organizationUnit = string.Empty;

        /// <summary>
        /// This holds photographs of the person.
        /// </summary>
        private Collection<PhotoInfo> _photos = new Collection<PhotoInfo>();

        /// <summary>
        /// This holds a product identifier.
        /// </summary>
        private string _productId = string.Empty;

        /// <summary>
        /// This holds the revision date.
        /// </summary>
        private DateTime _revision = DateTime.Now;

        /// <summary>
        /// This holds the person's role.
        /// </summary>
        private string _role = string.Empty;

        /// <summary>
        /// This holds the telephone numbers.
        /// </summary>
        private Collection<TelephoneInfo> _telephones = new Collection<TelephoneInfo>();

        /// <summary>
        /// This holds the time zone offset.
        /// </summary>
        private string _timeZoneOffset = string.Empty;

        /// <summary>
        /// This holds the job title.
        /// </summary>
        private string _title = string.Empty;

        /// <summary>
        /// This holds the URL.
        /// </summary>
        private Uri _url = null;

        /// <summary>
        /// This holds the vCard format version.
        /// </summary>
        private string _version = "4.0";

        #endregion

        #region instance properties

        /// <summary>
        /// This gets the set of addresses.
        /// </summary>
        public Collection<AddressInfo> Addresses {
            get {
                // The live collection is returned, and Clear, Import and Deserialize empty this
                // same instance.
                return _addresses;
            }
        }

        /// <summary>
        /// This gets and sets the agent.  The content is the address to a vCard
        /// representing an agent that can act on behalf of this person.
        /// vCard %s2.7.3
        /// </summary>
        /// <value>This is a reference to this person's agent.</value>
        public ComponentInfo Agent {
            get {
                return _agent;
            }
            set {
                _agent = value;
            }
        }

        /// <summary>
        /// This gets and sets the date of birth.
        /// vCard %s2.6.2
        /// </summary>
        /// <value>This is the date of birth.</value>
        public DateTime Birthday {
            get {
                // Holds the time of construction or of the last Clear until set. After Deserialize
                // it is UTC.
                return _birthday;
            }
            set {
                _birthday = value;
            }
        }

        /// <summary>
        /// This gets and sets the place of birth
        /// vCard %s2.6.1
        /// </summary>
        /// <value>This is the birthplace.</value>
        public string Birthplace {
            get {
                return _birthPlace;
            }
            set {
                _birthPlace = value;
            }
        }

        /// <summary>
        /// This gets the set of categories.  Categories are arbitrarily defined
        /// taxonomies that can be applied to people or companies.  They may be
        /// proprietary or standardized.
        /// vCard %s2.7.1
        /// </summary>
        public Collection<string> Categories {
            get {
                return _categories;
            }
        }

        /// <summary>
        /// This gets and sets the security classification.
        /// vCard %s4.2
        /// </summary>
        /// <value>This is the security classification.</value>
        public SecurityClassification Class {
            get {
                return _class;
            }
            set {
                _class = value;
            }
        }

        /// <summary>
        /// This gets and sets the date of death.
        /// vCard %s2.6.4
        /// </summary>
        /// <value>the date of death.</value>
        public DateTime DeathDay {
            get {
                return _deathday;
            }
            set {
                _deathday = value;
            }
        }

        /// <summary>
        /// This gets and sets the place of death.
        /// vCard 2.6.3
        /// </summary>
        /// <value>The place of death.</value>
        public string DeathPlace {
            get {
                return _deathPlace;
            }
            set {
                _deathPlace = value;
            }
        }

        /// <summary>
        /// This gets the set of emails.
        /// vCard %s2.1.2
        /// </summary>
        public Collection<EmailInfo> Emails {
            get {
                return _emails;
            }
        }

        /// <summary>
        /// This gets and sets gender.
        /// vCard 2.5.1
        /// </summary>
        /// <value>This is the gender.</value>
        public Gender Gender {
            get {
                return _gender;
            }
            set {
                _gender = value;
            }
        }

        /// <summary>
        /// This gets and sets the geographical latitude.
        /// vCard %s2.7.6
        /// </summary>
        public float GeoLatitude {
            get {
                return _geoLatitude;
            }
            set {
                _geoLatitude = value;
            }
        }

        /// <summary>
        /// This gets and sets the geographical longitude.
        /// vCard %s2.7.6
        /// </summary>
        public float GeoLongitude {
            get {
                return _geoLongitude;
            }
            set {
                _geoLongitude = value;
            }
        }

        /// <summary>
        /// This gets and sets the unique identifier.
        /// vCard %s3.3
        /// </summary>
        public string Id {
            get {
                return _id;
            }
            set {
                _id = value;
            }
        }

        /// <summary>
        /// This gets and sets the id format.
        /// vCard %s3.3
        /// </summary>
        public string IdFormat {
            get {
                return _idFormat;
            }
            set {
                _idFormat = value;
            }
        }

        /// <summary>
        /// This gets and sets the kind.
        /// vCard %s4.1
        /// </summary>
        public BodyKind Kind {
            get {
                return _kind;
            }
            set {
                _kind = value;
            }
        }

        /// <summary>
        /// This gets the set of pre-formatted addresses.
        /// vCard %s2.3.1
        /// </summary>
        public Collection<LabelInfo> Labels {
            get {
                return _labels;
            }
        }

        /// <summary>
        /// This gets and sets the language.
        /// vCard %s2.7.4
        /// </summary>
        public string Language {
            get {
                return _language;
            }
            set {
                _language = value;
            }
        }

        /// <summary>
        /// This gets and sets the logo.
        /// vCard %s2.7.5
        /// </summary>
        public ComponentInfo Logo {
            get {
                return _logo;
            }
            set {
                _logo = value;
            }
        }


        /// <summary>
        /// This gets and sets additional names.
        /// vCard %s1.2
        /// </summary>
        /// <value>These are the additional names.</value>
        public string NameAdditional {
            get {
                return _nameAdditional;
            }
            set {
                _nameAdditional = value;
            }
        }

        /// <summary>
        /// This gets and sets the family name.
        /// vCard %s1.2
        /// </summary>
        public string NameFamily {
            get {
                return _nameFamily;
            }
            set {
                _nameFamily = value;
            }
        }

        /// <summary>
        /// This gets and sets the name as it is formatted.
        /// vCard %s2.1
        /// </summary>
        public string NameFormatted {
            get {
                return _nameFormatted;
            }
            set {
                _nameFormatted = value;
            }
        }

        /// <summary>
        /// This gets and sets the given names.
        /// vCard %s1.2
        /// </summary>
        public string NameGiven {
            get {
                return _nameGiven;
            }
            set {
                _nameGiven = value;
            }
        }

        /// <summary>
        /// This gets and sets the name honorific prefixes.
        /// vCard %s1.2
        /// </summary>
        public string NameHonorificPrefixes {
            get {
                return _nameHonorificPrefixes;
            }
            set {
                _nameHonorificPrefixes = value;
            }
        }

        /// <summary>
        /// This gets and sets the name honorific suffixes.
        /// vCard %s1.2
        /// </summary>
        public string NameHonorificSuffixes {
            get {
                return _nameHonorificSuffixes;
            }
            set {
                _nameHonorificSuffixes = value;
            }
        }

        /// <summary>
        /// This gets and sets the nicknames.
        /// vCard %s2.8.3
        /// </summary>
        public string NameNickname {
            get {
                return _nameNickname;
            }
            set {
                _nameNickname = value;
            }
        }

        /// <summary>
        /// This gets and sets the string to use for sorting.
        /// vCard %s2.6.1
        /// </summary>
        public string NameSortAs {
            get {
                return _nameSortAs;
            }
            set {
                _nameSortAs = value;
            }
        }

        /// <summary>
        /// This gets and sets the sound(s) for the name.
        /// vCard %s1.2
        /// </summary>
        public ComponentInfo NameSound {
            get {
                return _nameSound;
            }
            set {
                _nameSound = value;
            }
        }

        /// <summary>
        /// This gets and sets the note.
        /// vCard 2.7.2
        /// </summary>
        public string Note {
            get {
                return _note;
            }
            set {
                _note = value;
            }
        }

        /// <summary>
        /// This gets and sets the company.
        /// vCard %s2.5.5
        /// </summary>
        public string Organization {
            get {
                return _organization;
            }
            set {
                _organization = value;
            }
        }

        /// <summary>
        /// This gets and sets the subunit.
        /// vCard %s2.5.5
        /// </summary>
        public string OrganizationSubunit {
            get {
                return _organizationSubunit;
            }
            set {
                _organizationSubunit = value;
            }
        }

        /// <summary>
        /// This gets and sets the unit.
        /// vCard %s2.5.5
        /// </summary>
        public string OrganizationUnit {
            get {
                return _organizationUnit;
            }
            set {
                _organizationUnit = value;
            }
        }

        /// <summary>
        /// This gets the set of photographs.
        /// vCard %s2.2.1
        /// </summary>
        public Collection<PhotoInfo> Photos {
            get {
                return _photos;
            }
        }

        /// <summary>
        /// This gets and sets the product identifier.
        /// vCard %s2.7.3
        /// </summary>
        public string ProductId {
            get {
                return _productId;
            }
            set {
                _productId = value;
            }
        }

        /// <summary>
        /// This gets and sets the revision date.
        /// vCard %s2.7.4
        /// </summary>
        public DateTime Revision {
            get {
                return _revision;
            }
            set {
                _revision = value;
            }
        }

        /// <summary>
        /// This gets and sets the role.
        /// vCard %s2.5.5
        /// </summary>
        public string Role {
            get {
                return _role;
            }
            set {
                _role = value;
            }
        }

        /// <summary>
        /// This gets the set of telephones.
        /// vCard %s2.4.2
        /// </summary>
        public Collection<TelephoneInfo> Telephones {
            get {
                return _telephones;
            }
        }

        /// <summary>
        /// This gets and sets the time zone offset.
        /// vCard %s2.7.1
        /// </summary>
        public string TimeZoneOffset {
            get {
                return _timeZoneOffset;
            }
            set {
                _timeZoneOffset = value;
            }
        }

        /// <summary>
        /// This gets and sets the title.
        /// vCard %s2.5.5
        /// </summary>
        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
            }
        }

        /// <summary>
        /// This gets and sets the is URL
        /// vCard 2.8.6
        /// </summary>
        public Uri Url {
            get {
                // Null until set; Export writes an empty value for null and Serialize an empty
                // element.
                return _url;
            }
            set {
                _url = value;
            }
        }

        /// <summary>
        /// This gets the version of the vCard format used for this person.
        /// </summary>
        public string Version {
            get {
                // Holds the last VERSION line read or the Vcard version attribute. Export and
                // Serialize write 4.0 regardless.
                return _version;
            }
        }

        #endregion

        #region class methods

        /// <summary>
        /// This method resets this block to an empty state.
        /// </summary>
        public void Clear() {
            // Collections and components are cleared in place rather than replaced, so references
            // handed out earlier through Addresses, Agent, Logo, NameSound and the like see the
            // reset. The dates become the current local time, not an empty value.
            _addresses.Clear();
            _agent.Clear();
            _birthday = DateTime.Now;
            _birthPlace = String.Empty;
            _categories.Clear();
            _class = SecurityClassification.Unknown;
            _deathday = DateTime.Now;
            _deathPlace = String.Empty;
            _emails.Clear();
            _gender = Gender.Unknown;
            _geoLatitude = 0.0f;
            _geoLongitude = 0.0f;
            _id = String.Empty;
            _idFormat = String.Empty;
            _kind = BodyKind.Individual;
            _labels.Clear();
            _language = String.Empty;
            _logo.Clear();
            _nameAdditional = String.Empty;
            _nameFamily = string.Empty;
            _nameFormatted = string.Empty;
            _nameGiven = string.Empty;
            _nameHonorificPrefixes = String.Empty;
            _nameHonorificSuffixes = String.Empty;
            _nameNickname = string.Empty;
            _nameSortAs = string.Empty;
            _nameSound.Clear();
            _note = String.Empty;
            _organization = String.Empty;
            _organizationSubunit = String.Empty;
            _organizationUnit = String.Empty;
            _photos.Clear();
            _productId = string.Empty;
            _revision = DateTime.Now;
            _role = String.Empty;
            _telephones.Clear();
            _timeZoneOffset = String.Empty;
            _title = String.Empty;
            _url = null;
        }

        /// <summary>
        /// This method is used to convert escaped vCard text into its raw form.
        /// vCard %s4.3
        /// </summary>
        /// <param name="text">This is the text to decode.</param>
        /// <param name="isQuotedPrintable">
        /// A value of true means the text is in vCard version 2.1 quoted
        /// printable form.  A value of false is for normal text.
        /// </param>
        /// <returns>This is the decoded text.</returns>
        public static string DecodeText(string text, bool isQuotedPrintable) {
            if (text == null) { // validate the argument
                throw new ArgumentNullException("text");
            }
            string value = string.Empty;
            // An empty string returns empty; null throws.
            if (text.Length == 0) { // handle an empty string
                return value;
            }
            // decode the string
            value = text.Replace("\\n", "\n");
            value = value.Replace("\\,", ",");
            value = value.Replace("\\;", ";");
            // Quoted-printable mode only handles the CR and LF codes, and both become "\n". Other
            // "=XX" sequences are left as they are. Import uses this mode for BIRTH, DEATH and
            // NOTE.
            if (isQuotedPrintable) { // need to convert quoted printables as well
                value = value.Replace("=0A", "\n");
                value = value.Replace("=0D", "\n");
                // "=0D=0A" first becomes "\n\n" and then one "\n". Any two breaks in a row merge
                // here, including two that came from "\\n" escapes.
                value = value.Replace("\n\n", "\n");
            }
            return value;
        }

        /// <summary>
        /// This method loads the data from the XML format.
        /// </summary>
        /// <param name="value">This is the XML string.</param>
        /// <returns>
        /// A value of true means the deserialization was successful.
        /// </returns>
        public bool Deserialize(string value) {
            if (string.IsNullOrEmpty(value)) { // validate the argument
                throw new ArgumentException("value is null or empty.");
            }
            // Clear runs only after the argument check, so an empty argument leaves the current
            // data alone.
            Clear();
            bool retStatus = false;
            using (StringReader streamReader = new StringReader(value)) {
                XmlReader xmlReader = XmlReader.Create(streamReader);
                while (xmlReader.Read()) { // read in all nodes
                    // The list wrappers are passed over, and their child elements are matched by
                    // name one by one. Whitespace nodes have an empty name and fall through to the
                    // last branch.
                    if (xmlReader.Name == "Addresses" | xmlReader.Name == "Categories" | xmlReader.Name == "Emails" |
                        xmlReader.Name == "Labels" | xmlReader.Name == "Photos" | xmlReader.Name == "Telephones") { // not interested in these
                        continue;
                    }
                    // IsStartElement keeps the closing Vcard tag out of this branch; GetAttribute
                    // there would give null.
                    if (xmlReader.Name == "Vcard" && xmlReader.IsStartElement()) { // found the file header node
                        _version = xmlReader.GetAttribute("version");
                    }
                    else if (xmlReader.Name == "Address") { // found an address
                        AddressInfo location = new AddressInfo();
                        location.Clear();
                        // GetAttribute returns null for an attribute that is absent, so such a
                        // property comes back null, not empty.
                        location.Country = xmlReader.GetAttribute("country");
                        // Serialize writes a combined flag value through ToString as a
                        // comma-and-space list, such as "A, B". The text is split on ',' and each
                        // part trimmed, and each part is ORed in. A part that names no option adds
                        // None. Serialize always writes this attribute, and the Split depends on
                        // it.
                        string[] dtypes = xmlReader.GetAttribute("deliveryType").Split(new char[] { ',' },
                                                                                       StringSplitOptions.
                                                                                           RemoveEmptyEntries);
                        foreach (string pOption in dtypes) {
                            if (pOption.Trim().Length > 0) {
                                location.DeliveryType |= (DeliveryOptions)
                                                         Utility.TryParseEnumeration(typeof(DeliveryOptions),
                                                                                     pOption.Trim(), true,
                                                         DeliveryOptions.None);
                            }
                        }
                        if (location.DeliveryType == DeliveryOptions.Default) {
                            location.DeliveryType = DeliveryOptions.Default;
                        }
                        location.Extended = xmlReader.GetAttribute("extended");
                        location.Locality = xmlReader.GetAttribute("locality");
                        location.POBox = xmlReader.GetAttribute("poBox");
                        location.PostalCode = xmlReader.GetAttribute("postalCode");
                        location.Region = xmlReader.GetAttribute("region");
                        location.Street = xmlReader.GetAttribute("street");
                        _addresses.Add(location);
                    }
                    else if (xmlReader.Name == "Agent") { // found an agent
                        _agent.ContentType = (ComponentContent)
                                             Utility.TryParseEnumeration(typeof(ComponentContent),
                                                                         xmlReader.GetAttribute("type"), true,
                                             ComponentContent.Unknown);
                        _agent.BinaryFormat = xmlReader.GetAttribute("format");
                        _agent.Content = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Birthday" || xmlReader.Name == "BirthDay") { // found a birthday
                        _birthday = XmlConvert.ToDateTime(xmlReader.ReadString(), XmlDateTimeSerializationMode.Utc);
                    }
                    else if (xmlReader.Name == "BirthPlace") { // found a location of birth
                        _birthPlace = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Category") { // found a category
                        _categories.Add(xmlReader.ReadString());
                    }
                    else if (xmlReader.Name == "Class") { // found a security classification
                        _class = (SecurityClassification)
                                 Utility.TryParseEnumeration(typeof(SecurityClassification), xmlReader.ReadString(),
                                                             true, SecurityClassification.Unknown);
                    }
                    else if (xmlReader.Name == "Deathday" || xmlReader.Name == "DeathDay") { // found the day of death
                        _deathday = XmlConvert.ToDateTime(xmlReader.ReadString(), XmlDateTimeSerializationMode.Utc);
                    }
                    else if (xmlReader.Name == "DeathPlace") { // found the location of death
                        _deathPlace = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Email") { // found an email
                        EmailInfo email = new EmailInfo();
                        email.Clear();
                        string[] eTypes = xmlReader.GetAttribute("type").Split(new char[] {','},
                                                                               StringSplitOptions.RemoveEmptyEntries);
                        foreach (string pOption in eTypes) {
                            if (pOption.Trim().Length > 0) {
                                email.EmailType |= (EmailOptions)
                                                   Utility.TryParseEnumeration(typeof(EmailOptions), pOption.Trim(),
                                                                               true, EmailOptions.None);
                            }
                        }
                        if (email.EmailType == EmailOptions.Default) {
                            email.EmailType = EmailOptions.Default;
                        }
                        email.Address = xmlReader.ReadString();
                        _emails.Add(email);
                    }
                    else if (xmlReader.Name == "FormattedName") { // found the formatted name
                        _nameFormatted = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Gender") { // found the gender
                        _gender = (Gender)
                                  Utility.TryParseEnumeration(typeof(Gender), xmlReader.ReadString(), true,
                                                              Gender.Unknown);
                    }
                    else if (xmlReader.Name == "GlobalPosition") { // found a location
                        // The invariant culture matches Serialize, so "1.5" reads the same in
                        // every culture. A missing or unreadable attribute gives 0.
                        if (!float.TryParse(xmlReader.GetAttribute("latitude"), NumberStyles.Float,
                                            CultureInfo.InvariantCulture, out _geoLatitude)) {
                            _geoLatitude = 0.0f;
                        }
                        if (!float.TryParse(xmlReader.GetAttribute("longitude"), NumberStyles.Float,
                                            CultureInfo.InvariantCulture, out _geoLongitude)) {
                            _geoLongitude = 0.0f;
                        }
                    }
                    else if (xmlReader.Name == "Identifier") { // found an identifier
                        _idFormat = xmlReader.GetAttribute("format");
                        _id = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Kind") { // found the kind
                        // Serialize writes the enumeration name here, not the short forms Export
                        // uses.
                        _kind = (BodyKind)
                                Utility.TryParseEnumeration(typeof(BodyKind), xmlReader.ReadString(), true,
                                                            BodyKind.Unknown);
                    }
                    else if (xmlReader.Name == "Label") { // found a label
                        LabelInfo label = new LabelInfo();
                        label.Clear();
                        string[] pTypes = xmlReader.GetAttribute("type").Split(new char[] { ',' },
                                                                               StringSplitOptions.RemoveEmptyEntries);
                        foreach (string pOption in pTypes) {
                            if (pOption.Trim().Length > 0) {
                                label.DeliveryType |= (DeliveryOptions)
                                                      Utility.TryParseEnumeration(typeof(DeliveryOptions),
                                                                                  pOption.Trim(), true,
                                                      DeliveryOptions.None);
                            }
                        }
                        if (label.DeliveryType == DeliveryOptions.Default) {
                            label.DeliveryType = DeliveryOptions.Default;
                        }
                        label.DeliveryAddress = xmlReader.ReadString();
                        _labels.Add(label);
                    }
                    else if (xmlReader.Name == "Language") { // found the language
                        _language = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Logo") { // found a logo
                        _logo.ContentType = (ComponentContent)
                                            Utility.TryParseEnumeration(typeof(ComponentContent),
                                                                        xmlReader.GetAttribute("type"), true,
                                            ComponentContent.Unknown);
                        _logo.BinaryFormat = xmlReader.GetAttribute("format");
                        _logo.Content = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Name") { // found a name field
                        // Missing name attributes come back null. The element text is the sort
                        // string, which Serialize writes as the element's content.
                        _nameFamily = xmlReader.GetAttribute("family");
                        _nameGiven = xmlReader.GetAttribute("given");
                        _nameAdditional = xmlReader.GetAttribute("additional");
                        _nameHonorificPrefixes = xmlReader.GetAttribute("prefixes");
                        _nameHonorificSuffixes = xmlReader.GetAttribute("suffixes");
                        _nameNickname = xmlReader.GetAttribute("nickname");
                        _nameSortAs = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "NameSound") { // found a sound
                        _nameSound.ContentType = (ComponentContent)
                                                 Utility.TryParseEnumeration(typeof(ComponentContent),
                                                                             xmlReader.GetAttribute("type"), true,
                                                 ComponentContent.Unknown);
                        _nameSound.BinaryFormat = xmlReader.GetAttribute("format");
                        _nameSound.Content = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Note") { // found a note
                        _note = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Organization") { // found an organization
                        _organization = xmlReader.GetAttribute("name");
                        _organizationUnit = xmlReader.GetAttribute("unit");
                        _organizationSubunit = xmlReader.GetAttribute("subunit");
                    }
                    else if (xmlReader.Name == "Photo") { // found a photo
                        PhotoInfo photo = new PhotoInfo();
                        photo.Clear();
                        photo.ContentType = (ComponentContent)
                                            Utility.TryParseEnumeration(typeof(ComponentContent),
                                                                        xmlReader.GetAttribute("type"), true,
                                            ComponentContent.Unknown);
                        photo.BinaryFormat = xmlReader.GetAttribute("format");
                        photo.Content = xmlReader.ReadString();
                        _photos.Add(photo);
                    }
                    else if (xmlReader.Name == "ProductId") { // found a product id
                        _productId = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Revision") { // found the revision number
                        _revision = XmlConvert.ToDateTime(xmlReader.ReadString(), XmlDateTimeSerializationMode.Utc);
                    }
                    else if (xmlReader.Name == "Role") { // found a role
                        _role = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Telephone") { // found a telephone
                        TelephoneInfo phone = new TelephoneInfo();
                        phone.Clear();
                        string[] pTypes = xmlReader.GetAttribute("type").Split(new char[] { ',' },
                                                                               StringSplitOptions.RemoveEmptyEntries);
                        foreach (string pOption in pTypes) {
                            if (pOption.Trim().Length > 0) {
                                phone.PhoneType |= (TelephoneOptions)
                                                   Utility.TryParseEnumeration(typeof(TelephoneOptions),
                                                                               pOption.Trim(), true,
                                                   TelephoneOptions.None);
                            }
                        }
                        if (phone.PhoneType == TelephoneOptions.Default) {
                            phone.PhoneType = TelephoneOptions.Default;
                        }
                        phone.PhoneNumber = xmlReader.ReadString();
                        _telephones.Add(phone);
                    }
                    else if (xmlReader.Name == "TimeZoneOffset") { // found the time zone offset
                        _timeZoneOffset = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Title") { // found the title
                        _title = xmlReader.ReadString();
                    }
                    else if (xmlReader.Name == "Url") { // found a url
                        string urlText = xmlReader.ReadString();
                        // An empty Url element leaves the URL null, matching Serialize, which
                        // writes empty for null.
                        if (urlText.Length > 0) {
                            _url = new Uri(urlText);
                        }
                    }
                    else { // found an unknown item
                    }
                }
                // Deserialize only ever returns true. Any failure shows up as an exception
                // instead.
                retStatus = true;
            }
            return retStatus;
        }

        /// <summary>
        /// This method escapes specific characters in a vCard value.
        /// vCard %s4.3 - actually section 6.3.11 in version 4.0
        /// </summary>
        /// <param name="text">This is the text to escape.</param>
        /// <returns>This is the escaped text.</returns>
        public static string EncodeText(string text) {
            if (text == null) { // validate the argument
                throw new ArgumentNullException("text");
            }
            string value = string.Empty;
            // An empty string returns empty; null throws.
            if (text.Length == 0) { // handle an empty string
                return value;
            }
            // Carriage returns are removed before line feeds are escaped, so "a\r\nb" becomes
            // "a\\nb" with one escape. A comma or semicolon gains a backslash: "a,b;c" becomes
            // "a\\,b\\;c", and DecodeText turns that back into "a,b;c".
            value = text.Replace("\r", string.Empty);
            value = value.Replace("\n", "\\n");
            value = value.Replace(",", "\\,");
            value = value.Replace(";", "\\;");
            return value;
        }

        /// <summary>
        /// This method converts the info in this class to vCard syntax.
        /// Version 4.0
        /// </summary>
        /// <returns>This provides the vCard definition.</returns>
        public string Export() {
            System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
            // AppendLine ends lines with Environment.NewLine; Import folds CRLF and lone CR or LF
            // into single breaks.
            textBuilder.AppendLine("BEGIN:VCARD");
            textBuilder.AppendLine("VERSION:4.0");
            textBuilder.AppendLine("FN:" + EncodeText(_nameFormatted));
            foreach (AddressInfo location in _addresses) {
                textBuilder.AppendLine(location.Export());
            }
            textBuilder.AppendLine(_agent.Export());
            // The dates are always written. A card whose date was never set carries the moment it
            // was created or cleared.
            textBuilder.AppendLine("BDAY:" + XmlConvert.ToString(_birthday, XmlDateTimeSerializationMode.Utc));
            textBuilder.AppendLine("BIRTH:" + EncodeText(_birthPlace));
            System.Collections.Generic.List<string> clist = new System.Collections.Generic.List<string>();
            foreach (string category in _categories) {
                clist.Add(EncodeText(category));
            }
            // Each category is escaped before joining, so ["a,b", "c"] becomes "a\\,b,c".
            textBuilder.AppendLine("CATEGORIES:" + string.Join(",", clist.ToArray()));
            textBuilder.AppendLine("CLASS:" + _class);
            textBuilder.AppendLine("DDAY:" + XmlConvert.ToString(_deathday, XmlDateTimeSerializationMode.Utc));
            textBuilder.AppendLine("DEATH:" + EncodeText(_deathPlace));
            foreach (EmailInfo email in _emails) {
                textBuilder.AppendLine(email.Export());
            }
            // Only Female and Male produce a GENDER line, and Import reads back only "F" and "M".
            if (_gender == Gender.Female) {
                textBuilder.AppendLine("GENDER:F");
            }
            if (_gender == Gender.Male) {
                textBuilder.AppendLine("GENDER:M");
            }
            // Concatenation formats the floats in the current culture. With a comma as the decimal
            // mark, 1.5 is written "1,5", and Import parses it in that same culture.
            textBuilder.AppendLine("GEO:" + _geoLatitude + ";" + _geoLongitude);
            textBuilder.AppendLine("UID;TYPE=" + _idFormat + ":" + _id);
            // Unknown writes no KIND line, and Import then leaves Individual from Clear.
            if (_kind == BodyKind.Group) {
                textBuilder.AppendLine("KIND:GRP");
            }
            if (_kind == BodyKind.Individual) {
                textBuilder.AppendLine("KIND:IND");
            }
            if (_kind == BodyKind.Organization) {
                textBuilder.AppendLine("KIND:ORG");
            }
            foreach (LabelInfo label in _labels) {
                textBuilder.AppendLine(label.Export());
            }
            textBuilder.AppendLine("LANG:" + _language);
            textBuilder.AppendLine(_logo.Export());
            // Only the prefixes and suffixes are escaped; the first three fields are written as
            // they stand. Import mirrors this by decoding only fields 3 and 4.
            textBuilder.AppendLine("N:" + _nameFamily + ";" + _nameGiven + ";" + _nameAdditional + ";" +
                                   EncodeText(_nameHonorificPrefixes) + ";" + EncodeText(_nameHonorificSuffixes));
            textBuilder.AppendLine("NICKNAME:" + EncodeText(_nameNickname));
            textBuilder.AppendLine("SORT-STRING:" + EncodeText(_nameSortAs));
            textBuilder.AppendLine(_nameSound.Export());
            textBuilder.AppendLine("NOTE:" + EncodeText(_note));
            textBuilder.AppendLine("ORG:" + _organization + ";" + _organizationUnit + ";" + _organizationSubunit);
            foreach (ComponentInfo photo in _photos) {
                textBuilder.AppendLine(photo.Export());
            }
            textBuilder.AppendLine("PRODID:" + _productId);
            textBuilder.AppendLine("REV:" + XmlConvert.ToString(_revision, XmlDateTimeSerializationMode.Utc));
            textBuilder.AppendLine("ROLE:" + EncodeText(_role));
            foreach (TelephoneInfo phone in _telephones) {
                textBuilder.AppendLine(phone.Export());
            }
            textBuilder.AppendLine("TZ:" + _timeZoneOffset);
            textBuilder.AppendLine("TITLE:" + EncodeText(_title));
            // A null URL concatenates as empty, giving "URL:", which Import skips.
            textBuilder.AppendLine("URL:" + _url);
            textBuilder.AppendLine("END:VCARD");
            return textBuilder.ToString();
        }

        /// <summary>
        /// This method converts a date in vCard format to something that will
        /// properly convert to a DateTime value.
        /// vCard %s4.3
        /// </summary>
        /// <param name="date">This is the date string to convert.</param>
        /// <returns>This is the converted date string.</returns>
        private static string ReformatDate(string date) {
            // An empty value throws, so an empty "BDAY:", "DDAY:" or "REV:" line ends Import with
            // an exception. Export writes dates through XmlConvert with dashes and colons already
            // present, so its output passes through here unchanged.
            if (string.IsNullOrEmpty(date)) { // validate the argument
                throw new ArgumentException("date is null or empty.");
            }
            if (!date.Contains("-")) { // add the dashes
                // Compact dates get their dashes here: "19900501" becomes "1990-05-01". The
                // compact form needs at least six characters for Substring(4, 2).
                date = date.Substring(0, 4) + '-' + date.Substring(4, 2) + '-' + date.Substring(6);
            }
            if (date.Length > 10 && date.Contains("T") && !date.Contains(":")) { // add the colons
                // A compact time gets its colons once the dashes are in. "1990-05-01T123000Z"
                // becomes "1990-05-01T12" + ":30:" + "00Z", which is "1990-05-01T12:30:00Z".
                // Hours, minutes and seconds must directly follow the T.
                date = date.Substring(0, 13) + ':' + date.Substring(13, 2) + ':' + date.Substring(15);
            }
            return date;
        }

        /// <summary>
        /// This method parses vCard definitions into this class.
        /// </summary>
        /// <param name="text">This is the text to parse.</param>
        /// <returns>A value of true means the text was parsed successfully.</returns>
        public bool Import(string text) {
            if (string.IsNullOrEmpty(text)) {  // validate the argument
                throw new ArgumentException("text is null or empty.");
            }
            // Turning every "\r" into "\n" makes a CRLF pair into two breaks, and the next line
            // folds each pair back into one. So "A\r\nB" becomes "A\nB". "\r\n\r\n" becomes four
            // breaks and then two, which leaves one empty line; an empty line matches no prefix
            // and is skipped.
            text = text.Replace("\r", "\n"); // normalize embedded line formats
            text = text.Replace("\n\n", "\n");
            // An "=" at the end of a line is removed together with the break after it, so the next
            // line is joined onto this one before lines are read. This is the quoted-printable
            // soft break. It runs after the break normalisation so that CRLF and LF endings are
            // both caught. A value that really ends in "=" is joined to the following line as
            // well.
            text = text.Replace("=\n", string.Empty); // there are multiple-line fields - join them together
            bool retStatus = false;
            // Clear runs only after the argument check, so an empty argument throws and leaves the
            // current data alone. Otherwise everything is replaced. A property with no line in the
            // text keeps its value from Clear, and for the three dates that is the current time.
            Clear();
            using (StringReader streamReader = new StringReader(text)) {
                string inputLine = streamReader.ReadLine();
                while (inputLine != null) { // go through the file
                    // Each prefix gets its own if rather than an else-if. Because every prefix
                    // ends in ':' or ';', "N:" never matches "NICKNAME:" or "NOTE:". Matching is
                    // ordinal, so lowercase property names are not recognised. A property tested
                    // with a trailing colon is also missed when it carries parameters, as in
                    // "FN;...".
                    if (inputLine.StartsWith("FN:", StringComparison.Ordinal)) {
                        _nameFormatted = DecodeText(inputLine.Substring(3), false);
                    }
                    if (inputLine.StartsWith("ADR;", StringComparison.Ordinal)) {
                        AddressInfo location = new AddressInfo();
                        location.Import(inputLine);
                        _addresses.Add(location);
                    }
                    if (inputLine.StartsWith("AGENT;", StringComparison.Ordinal)) {
                        _agent.Import(inputLine);
                    }
                    if (inputLine.StartsWith("BDAY:", StringComparison.Ordinal)) {
                        // DateTime.TryParse uses the current culture. Text it cannot read leaves
                        // the birthday at the current time, the same value Clear gives.
                        if (!DateTime.TryParse(ReformatDate(inputLine.Substring(5)), out _birthday)) {
                            _birthday = DateTime.Now;
                        }
                    }
                    if (inputLine.StartsWith("BIRTH:", StringComparison.Ordinal)) {
                        _birthPlace = DecodeText(inputLine.Substring(6), true);
                    }
                    // Each item separated by a comma that is not escaped becomes one category, and
                    // its escapes are decoded. Split keeps empty entries, so "CATEGORIES:" alone
                    // adds one empty category and "a,,b" adds three.
                    if (inputLine.StartsWith("CATEGORIES:", StringComparison.Ordinal)) {
                        string[] categories = System.Text.RegularExpressions.Regex.Split(inputLine.Substring(11), @"(?<!\\),");
                        foreach (string category in categories) {
                            _categories.Add(DecodeText(category, false));
                        }
                    }
                    if (inputLine.StartsWith("CLASS:", StringComparison.Ordinal)) {
                        _class = (SecurityClassification)
                                 Utility.TryParseEnumeration(typeof(SecurityClassification), inputLine.Substring(6),
                                                             true, SecurityClassification.Unknown);
                    }
                    if (inputLine.StartsWith("DDAY:", StringComparison.Ordinal)) {
                        if (!DateTime.TryParse(ReformatDate(inputLine.Substring(5)), out _deathday)) {
                            _deathday = DateTime.Now;
                        }
                    }
                    if (inputLine.StartsWith("DEATH:", StringComparison.Ordinal)) {
                        _deathPlace = DecodeText(inputLine.Substring(6), true);
                    }
                    if (inputLine.StartsWith("EMAIL;", StringComparison.Ordinal)) {
                        EmailInfo email = new EmailInfo();
                        email.Import(inputLine);
                        _emails.Add(email);
                    }
                    // Only an exact "F" or "M" changes the gender; anything else keeps Unknown
                    // from Clear. Export writes no GENDER line for other values, which matches.
                    if (inputLine.StartsWith("GENDER:", StringComparison.Ordinal)) {
                        if (inputLine.Substring(7) == "F") {
                            _gender = Gender.Female;
                        }
                        if (inputLine.Substring(7) == "M") {
                            _gender = Gender.Male;
                        }
                    }
                    // "GEO:1.5;2.5" gives latitude 1.5 and longitude 2.5. These values are parsed
                    // in the current culture, just as Export writes them, unlike the XML path,
                    // which uses the invariant culture.
                    if (inputLine.StartsWith("GEO:", StringComparison.Ordinal)) {
                        string[] coordinates = inputLine.Substring(4).Split(new char[] {';'});
                        if (!float.TryParse(coordinates[0], out _geoLatitude)) {
                            _geoLatitude = 0.0f;
                        }
                        if (coordinates.Length < 2 || !float.TryParse(coordinates[1], out _geoLongitude)) {
                            _geoLongitude = 0.0f;
                        }
                    }
                    if (inputLine.StartsWith("UID;", StringComparison.Ordinal)) {
                        // "UID;TYPE=uuid:1234" gives a format of "uuid" (from index 9 up to the
                        // colon at 13) and an id of "1234". Export always writes "UID;TYPE=" +
                        // format + ":", so an empty format reads back as empty. A plain "UID:"
                        // line has no ';' and is not matched.
                        int index = inputLine.IndexOf("TYPE=", StringComparison.Ordinal);
                        if (index != -1) {
                            _idFormat = inputLine.Substring(index + 5, inputLine.IndexOf(':', index + 5) - (index + 5));
                        }
                        else {
                            // Without "TYPE=", whatever lies between "UID;" and the first colon
                            // becomes the format: "UID;x:abc" gives "x".
                            index = inputLine.IndexOf(":", StringComparison.Ordinal);
                            if (index > 4) {
                                _idFormat = inputLine.Substring(4, index - 4);
                            }
                        }
                        // The id is everything after the first colon, so any later colons stay
                        // part of the id.
                        _id = inputLine.Substring(inputLine.IndexOf(":", StringComparison.Ordinal) + 1);
                    }
                    // The text is looked up in BodyKind with Unknown as the fallback. With no KIND
                    // line at all, the value stays Individual from Clear.
                    if (inputLine.StartsWith("KIND:", StringComparison.Ordinal)) {
                        _kind = (BodyKind)
                                Utility.TryParseEnumeration(typeof(BodyKind), inputLine.Substring(5), true,
                                                            BodyKind.Unknown);
                    }
                    if (inputLine.StartsWith("LABEL;", StringComparison.Ordinal)) {
                        LabelInfo label = new LabelInfo();
                        label.Import(inputLine);
                        _labels.Add(label);
                    }
                    if (inputLine.StartsWith("LANG:", StringComparison.Ordinal)) {
                        _language = inputLine.Substring(5);
                    }
                    if (inputLine.StartsWith("LOGO;", StringComparison.Ordinal)) {
                        _logo.Import(inputLine);
                    }
                    if (inputLine.StartsWith("N:", StringComparison.Ordinal)) {
                        // "N:Doe;Jane;;Dr.;Jr." gives family "Doe", given "Jane", additional "",
                        // prefixes "Dr." and suffixes "Jr.". Only the prefixes and suffixes are
                        // decoded, matching Export, which escapes only those two.
                        string[] names = inputLine.Substring(2).Split(new char[] { ';' });
                        _nameFamily = names[0];
                        if (names.Length > 1) {
                            _nameGiven = names[1];
                        }
                        if (names.Length > 2) {
                            _nameAdditional = names[2];
                        }
                        if (names.Length > 3) {
                            _nameHonorificPrefixes = DecodeText(names[3], false);
                        }
                        if (names.Length > 4) {
                            _nameHonorificSuffixes = DecodeText(names[4], false);
                        }
                    }
                    if (inputLine.StartsWith("NICKNAME:", StringComparison.Ordinal)) {
                        _nameNickname = DecodeText(inputLine.Substring(9), false);
                    }
                    if (inputLine.StartsWith("SORT-STRING:", StringComparison.Ordinal)) {
                        _nameSortAs = DecodeText(inputLine.Substring(12), false);
                    }
                    if (inputLine.StartsWith("SOUND;", StringComparison.Ordinal)) {
                        _nameSound.Import(inputLine);
                    }
                    if (inputLine.StartsWith("NOTE:", StringComparison.Ordinal)) {
                        _note = DecodeText(inputLine.Substring(5), true);
                    }
                    if (inputLine.StartsWith("ORG:", StringComparison.Ordinal)) {
                        // "ORG:Acme;Sales;East" fills all three parts. With fewer parts, the
                        // missing ones keep the empty strings from Clear.
                        string[] organizations = inputLine.Substring(4).Split(new char[] { ';' });
                        _organization = organizations[0];
                        if (organizations.Length > 1) {
                            _organizationUnit = organizations[1];
                        }
                        if (organizations.Length > 2) {
                            _organizationSubunit = organizations[2];
                        }
                    }
                    if (inputLine.StartsWith("PHOTO;", StringComparison.Ordinal)) {
                        PhotoInfo photo = new PhotoInfo();
                        photo.Import(inputLine);
                        _photos.Add(photo);
                    }
                    if (inputLine.StartsWith("PRODID:", StringComparison.Ordinal)) {
                        _productId = inputLine.Substring(7);
                    }
                    if (inputLine.StartsWith("REV:", StringComparison.Ordinal)) {
                        if (!DateTime.TryParse(ReformatDate(inputLine.Substring(4)), out _revision)) {
                            _revision = DateTime.Now;
                        }
                    }
                    if (inputLine.StartsWith("ROLE:", StringComparison.Ordinal)) {
                        _role = DecodeText(inputLine.Substring(5), false);
                    }
                    if (inputLine.StartsWith("TEL;", StringComparison.Ordinal)) {
                        TelephoneInfo phone = new TelephoneInfo();
                        phone.Import(inputLine);
                        _telephones.Add(phone);
                    }
                    if (inputLine.StartsWith("TZ:", StringComparison.Ordinal)) {
                        _timeZoneOffset = inputLine.Substring(3);
                    }
                    if (inputLine.StartsWith("TITLE:", StringComparison.Ordinal)) {
                        _title = DecodeText(inputLine.Substring(6), false);
                    }
                    // Export writes a bare "URL:" when no URL is set. The length check keeps that
                    // line from building a Uri, so the URL stays null.
                    if (inputLine.StartsWith("URL:", StringComparison.Ordinal) && inputLine.Length > 4) {
                        _url = new Uri(inputLine.Substring(4));
                    }
                    if (inputLine.StartsWith("VERSION:", StringComparison.Ordinal)) {
                        // The version read here shows only through Version. Export and Serialize
                        // always write 4.0.
                        _version = inputLine.Substring(8);
                    }
                    inputLine = streamReader.ReadLine();
                }
                // Import only ever returns true. Any failure shows up as an exception instead.
                retStatus = true;
            }
            return retStatus;
        }

        /// <summary>
        /// This method converts the info in this class to an XML string.
        /// </summary>
        /// <returns>This provides the XML string.</returns>
        public string Serialize() {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Fragment conformance keeps the writer from emitting an XML declaration, so the text
            // starts at the Vcard element.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            System.Text.StringBuilder retText = new System.Text.StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(retText, settings);
            xmlWriter.WriteStartElement("Vcard");
            // The attribute is always "4.0", whatever Version holds.
            xmlWriter.WriteAttributeString("version", "4.0");

            // Deserialize skips this wrapper and the other list wrappers, and it reads each child
            // element on its own.
            xmlWriter.WriteStartElement("Addresses");
            foreach (AddressInfo location in _addresses) {
                xmlWriter.WriteStartElement("Address");
                // A null attribute value is written as an empty attribute. Nulls left by
                // Deserialize therefore come back as empty strings on the next round.
                xmlWriter.WriteAttributeString("country", location.Country);
                xmlWriter.WriteAttributeString("deliveryType", location.DeliveryType.ToString());
                xmlWriter.WriteAttributeString("extended", location.Extended);
                xmlWriter.WriteAttributeString("locality", location.Locality);
                xmlWriter.WriteAttributeString("poBox", location.POBox);
                xmlWriter.WriteAttributeString("postalCode", location.PostalCode);
                xmlWriter.WriteAttributeString("region", location.Region);
                xmlWriter.WriteAttributeString("street", location.Street);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Agent");
            xmlWriter.WriteAttributeString("type", _agent.ContentType.ToString());
            xmlWriter.WriteAttributeString("format", _agent.BinaryFormat);
            xmlWriter.WriteString(_agent.Content);
            xmlWriter.WriteEndElement();

            // Dates are written in XmlConvert's UTC form, which Deserialize reads back with the
            // matching mode.
            xmlWriter.WriteElementString("BirthDay", XmlConvert.ToString(_birthday, XmlDateTimeSerializationMode.Utc));
            xmlWriter.WriteElementString("BirthPlace", _birthPlace);

            xmlWriter.WriteStartElement("Categories");
            foreach (string category in _categories) {
                xmlWriter.WriteElementString("Category", category);
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("Class", _class.ToString());

            xmlWriter.WriteElementString("DeathDay", XmlConvert.ToString(_deathday, XmlDateTimeSerializationMode.Utc));
            xmlWriter.WriteElementString("DeathPlace", _deathPlace);

            xmlWriter.WriteStartElement("Emails");
            foreach (EmailInfo email in _emails) {
                xmlWriter.WriteStartElement("Email");
                xmlWriter.WriteAttributeString("type", email.EmailType.ToString());
                xmlWriter.WriteString(email.Address);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("FormattedName", _nameFormatted);
            xmlWriter.WriteElementString("Gender", _gender.ToString());

            xmlWriter.WriteStartElement("GlobalPosition");
            // Invariant culture, so 1.5 is written as "1.5" in every culture, matching
            // Deserialize.
            xmlWriter.WriteAttributeString("latitude", _geoLatitude.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteAttributeString("longitude", _geoLongitude.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Identifier");
            xmlWriter.WriteAttributeString("format", _idFormat);
            xmlWriter.WriteString(_id);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("Kind", _kind.ToString());

            xmlWriter.WriteStartElement("Labels");
            foreach (LabelInfo label in _labels) {
                xmlWriter.WriteStartElement("Label");
                xmlWriter.WriteAttributeString("type", label.DeliveryType.ToString());
                xmlWriter.WriteString(label.DeliveryAddress);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("Language", _language);

            xmlWriter.WriteStartElement("Logo");
            xmlWriter.WriteAttributeString("type", _logo.ContentType.ToString());
            xmlWriter.WriteAttributeString("format", _logo.BinaryFormat);
            xmlWriter.WriteString(_logo.Content);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Name");
            xmlWriter.WriteAttributeString("family", _nameFamily);
            xmlWriter.WriteAttributeString("given", _nameGiven);
            xmlWriter.WriteAttributeString("additional", _nameAdditional);
            xmlWriter.WriteAttributeString("prefixes", _nameHonorificPrefixes);
            xmlWriter.WriteAttributeString("suffixes", _nameHonorificSuffixes);
            xmlWriter.WriteAttributeString("nickname", _nameNickname);
            xmlWriter.WriteString(_nameSortAs);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("NameSound");
            xmlWriter.WriteAttributeString("type", _nameSound.ContentType.ToString());
            xmlWriter.WriteAttributeString("format", _nameSound.BinaryFormat);
            xmlWriter.WriteString(_nameSound.Content);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("Note", _note);

            xmlWriter.WriteStartElement("Organization");
            xmlWriter.WriteAttributeString("name", _organization);
            xmlWriter.WriteAttributeString("unit", _organizationUnit);
            xmlWriter.WriteAttributeString("subunit", _organizationSubunit);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Photos");
            foreach (PhotoInfo photo in _photos) {
                xmlWriter.WriteStartElement("Photo");
                xmlWriter.WriteAttributeString("type", photo.ContentType.ToString());
                xmlWriter.WriteAttributeString("format", photo.BinaryFormat);
                xmlWriter.WriteString(photo.Content);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("ProductId", _productId);
            xmlWriter.WriteElementString("Revision", XmlConvert.ToString(_revision, XmlDateTimeSerializationMode.Utc));
            xmlWriter.WriteElementString("Role", _role);

            xmlWriter.WriteStartElement("Telephones");
            foreach (TelephoneInfo phone in _telephones) {
                xmlWriter.WriteStartElement("Telephone");
                xmlWriter.WriteAttributeString("type", phone.PhoneType.ToString());
                xmlWriter.WriteString(phone.PhoneNumber);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteElementString("TimeZoneOffset", _timeZoneOffset);
            xmlWriter.WriteElementString("Title", _title);
            // A null URL is written as an empty element, which Deserialize maps back to null.
            xmlWriter.WriteElementString("Url", _url == null ? string.Empty : _url.AbsoluteUri);
            xmlWriter.WriteEndElement();
            // The writer is never closed, so this flush is what pushes the buffered text into the
            // StringBuilder.
            xmlWriter.Flush();
            return retText.ToString();
        }

        #endregion
    }
}
