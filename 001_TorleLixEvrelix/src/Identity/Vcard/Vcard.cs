using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using TorleLix.Evrelix.Text;
using Label = TorleLix.Evrelix.Identity.Vcard.LabelInfo;

namespace TorleLix.Evrelix.Identity.Vcard
{
    /// <summary>
    /// vCard business card. Implemented based on the specification outlined 
    /// at http://www.imc.org/pdi/vcard-21.txt, which contains the 
    /// unofficial definition of this format.
    /// Additional information can be obtained from RFC2426, which describes
    /// the vCard specification.
    /// </summary>
    public sealed class Vcard
    {
        /// <summary>
        /// Backing store for Addresses property.
        /// </summary>
        private Collection<Address> _addresses = new Collection<Address>();

        /// <summary>
        /// Backing store for Agent property.
        /// </summary>
        private Component _agent = new Component("AGENT");

        /// <summary>
        /// Backing store for Birthday property.
        /// </summary>
        private DateTime _birthday = DateTime.Now;

        /// <summary>
        /// Backing store for BirthPlace property.
        /// </summary>
        private string _birthPlace = string.Empty;

        /// <summary>
        /// Backing store for Categories property.
        /// </summary>
        private Collection<string> _categories = new Collection<string>();

        /// <summary>
        /// Backing store for the Class property.
        /// </summary>
        private SecurityClassification _class = SecurityClassification.Unknown;

        /// <summary>
        /// Backing store for Deathday property.
        /// </summary>
        private DateTime _deathday = DateTime.Now;

        /// <summary>
        /// Backing store for DeathPlace property.
        /// </summary>
        private string _deathPlace = string.Empty;

        /// <summary>
        /// Backing store for Emails property.
        /// </summary>
        private Collection<Email> _emails = new Collection<Email>();

        /// <summary>
        /// Backing store for Gender property.
        /// </summary>
        private Gender _gender = Gender.Unknown;

        /// <summary>
        /// Backing store for GeoLatitude property.
        /// </summary>
        private float _geoLatitude = 0;

        /// <summary>
        /// Backing store for GeoLongitude property.
        /// </summary>
        private float _geoLongitude = 0;

        /// <summary>
        /// Backing store for Id property.
        /// </summary>
        private string _id = string.Empty;

        /// <summary>
        /// Backing store for IdFormat property.
        /// </summary>
        private string _idFormat = string.Empty;

        /// <summary>
        /// Backing store for Kind property.
        /// </summary>
        private BodyKind _kind = BodyKind.Individual;

        /// <summary>
        /// Backing store for Labels property.
        /// </summary>
        private Collection<Label> _labels = new Collection<Label>();

        /// <summary>
        /// Backing store for Language property.
        /// </summary>
        private string _language = string.Empty;

        /// <summary>
        /// Backing store for the Logo property.
        /// </summary>
        private Component _logo = new Component("LOGO");

        /// <summary>
        /// Backing store for NameAdditional property.
        /// </summary>
        private string _nameAdditional = string.Empty;

        /// <summary>
        /// Backing store for NameFamily property.
        /// </summary>
        private string _nameFamily = string.Empty;

        /// <summary>
        /// Backing store for NameFormatted property.
        /// </summary>
        private string _nameFormatted = string.Empty;

        /// <summary>
        /// Backing store for NameGiven property.
        /// </summary>
        private string _nameGiven = string.Empty;

        /// <summary>
        /// Backing store for NameHonorificPrefixes property.
        /// </summary>
        private string _nameHonorificPrefixes = string.Empty;

        /// <summary>
        /// Backing store for NameHonorificSuffixes property.
        /// </summary>
        private string _nameHonorificSuffixes = string.Empty;

        /// <summary>
        /// Backing store for NameNickname property.
        /// </summary>
        private string _nameNickname = string.Empty;

        /// <summary>
        /// Backing store for NameSortAs property.
        /// </summary>
        private string _nameSortAs = string.Empty;

        /// <summary>
        /// Backing store for NameSound property.
        /// </summary>
        private Component _nameSound = new Component("SOUND");

        /// <summary>
        /// Backing store for Note property.
        /// </summary>
        private string _note = string.Empty;

        /// <summary>
        /// Backing store for Organization property.
        /// </summary>
        private string _organization = string.Empty;

        /// <summary>
        /// Backing store for OrganizationSubunit property.
        /// </summary>
        private string _organizationSubunit = string.Empty;

        /// <summary>
        /// Backing store for OrganizationUnit property.
        /// </summary>
        private string _organizationUnit = string.Empty;

        /// <summary>
        /// Backing store for Photos property.
        /// </summary>
        private Collection<Photo> _photos = new Collection<Photo>();

        /// <summary>
        /// Backing store for ProductId property.
        /// </summary>
        private string _productId = string.Empty;

        /// <summary>
        /// Backing store for Revision property.
        /// </summary>
        private DateTime _revision = DateTime.Now;

        /// <summary>
        /// Backing store for Role property.
        /// </summary>
        private string _role = string.Empty;

        /// <summary>
        /// Backing store for Telephones property.
        /// </summary>
        private Collection<Telephone> _telephones = new Collection<Telephone>();

        /// <summary>
        /// Backing store for TimeZoneOffset property.
        /// </summary>
        private string _timeZoneOffset = string.Empty;

        /// <summary>
        /// Backing store for Title property.
        /// </summary>
        private string _title = string.Empty;

        /// <summary>
        /// Backing store for Url property.
        /// </summary>
        private Uri _url = null;

        /// <summary>
        /// Backing store for Version property.
        /// </summary>
        private string _version = "4.0";

        /// <summary>
        /// Get collection of Address objects associated with this vCard.
        /// </summary>
        public Collection<Address> Addresses
        {
            get
            {
                return _addresses;
            }
        }

        /// <summary>
        /// Get or set the Agent object associated with this vCard.
        /// </summary>
        public Component Agent
        {
            get
            {
                return _agent;
            }

            set
            {
                _agent = value;
            }
        }

        /// <summary>
        /// Gey or set the birthday of the card holder.
        /// </summary>
        public DateTime Birthday
        {
            get
            {
                return _birthday;
            }

            set
            {
                _birthday = value;
            }
        }

        /// <summary>
        /// Get or set the birthplace of the card holder.
        /// </summary>
        public string Birthplace
        {
            get
            {
                return _birthPlace;
            }

            set
            {
                _birthPlace = value;
            }
        }

        /// <summary>
        /// Get collection of categories associated with this vCard.
        /// </summary>
        public Collection<string> Categories
        {
            get
            {
                return _categories;
            }
        }

        /// <summary>
        /// Gey or set the class (security classification) of the card.
        /// </summary>
        public SecurityClassification Class
        {
            get
            {
                return _class;
            }

            set
            {
                _class = value;
            }
        }

        /// <summary>
        /// Gey or set the holder's date of death.
        /// </summary>
        public DateTime DeathDay
        {
            get
            {
                return _deathday;
            }

            set
            {
                _deathday = value;
            }
        }

        /// <summary>
        /// Get or set the holder's place of death.
        /// </summary>
        public string DeathPlace
        {
            get
            {
                return _deathPlace;
            }

            set
            {
                _deathPlace = value;
            }
        }

        /// <summary>
        /// Get collection of Email objects associated with this vCard.
        /// </summary>
        public Collection<Email> Emails
        {
            get
            {
                return _emails;
            }
        }

        /// <summary>
        /// Get or set the gender of the card holder.
        /// </summary>
        public Gender Gender
        {
            get
            {
                return _gender;
            }

            set
            {
                _gender = value;
            }
        }

        /// <summary>
        /// Get or set the latitude of the card holder (does not apply for a group).
        /// </summary>
        public float GeoLatitude
        {
            get
            {
                return _geoLatitude;
            }

            set
            {
                _geoLatitude = value;
            }
        }

        /// <summary>
        /// Get or set the longitude of the card holder (does not apply for a group).
        /// </summary>
        public float GeoLongitude
        {
            get
            {
                return _geoLongitude;
            }

            set
            {
                _geoLongitude = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's unique identifier.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Get or set the format of the card holder's unique identifier.
        /// </summary>
        public string IdFormat
        {
            get
            {
                return _idFormat;
            }

            set
            {
                _idFormat = value;
            }
        }

        /// <summary>
        /// Get or set the body kind.
        /// </summary>
        public BodyKind Kind
        {
            get
            {
                return _kind;
            }

            set
            {
                _kind = value;
            }
        }

        /// <summary>
        /// Get collection of Label objects associated with this vCard.
        /// </summary>
        public Collection<Label> Labels
        {
            get
            {
                return _labels;
            }
        }

        /// <summary>
        /// Get or set the language of the card holder.
        /// </summary>
        public string Language
        {
            get
            {
                return _language;
            }

            set
            {
                _language = value;
            }
        }

        /// <summary>
        /// Get or set the Logo object associated with this vCard.
        /// </summary>
        public Component Logo
        {
            get
            {
                return _logo;
            }

            set
            {
                _logo = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's name additional part.
        /// For example a middle name.
        /// </summary>
        public string NameAdditional
        {
            get
            {
                return _nameAdditional;
            }

            set
            {
                _nameAdditional = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's name surname part.
        /// </summary>
        public string NameFamily
        {
            get
            {
                return _nameFamily;
            }

            set
            {
                _nameFamily = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's name which is formatted as
        /// per their preference for formatting.
        /// </summary>
        public string NameFormatted
        {
            get
            {
                return _nameFormatted;
            }

            set
            {
                _nameFormatted = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's name given name part.
        /// </summary>
        public string NameGiven
        {
            get
            {
                return _nameGiven;
            }

            set
            {
                _nameGiven = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's name honorific prefixes part.
        /// </summary>
        public string NameHonorificPrefixes
        {
            get
            {
                return _nameHonorificPrefixes;
            }

            set
            {
                _nameHonorificPrefixes = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's name honorific suffizes part.
        /// </summary>
        public string NameHonorificSuffixes
        {
            get
            {
                return _nameHonorificSuffixes;
            }

            set
            {
                _nameHonorificSuffixes = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's nickname.
        /// </summary>
        public string NameNickname
        {
            get
            {
                return _nameNickname;
            }

            set
            {
                _nameNickname = value;
            }
        }

        /// <summary>
        /// Get or set how the card holder's name should be sorted, particularly
        /// applicable for group resources.
        /// </summary>
        public string NameSortAs
        {
            get
            {
                return _nameSortAs;
            }

            set
            {
                _nameSortAs = value;
            }
        }

        /// <summary>
        /// Get or set the Name Sound object associated with this vCard.
        /// </summary>
        public Component NameSound
        {
            get
            {
                return _nameSound;
            }

            set
            {
                _nameSound = value;
            }
        }

        /// <summary>
        /// Get or set a note for the card.
        /// </summary>
        public string Note
        {
            get
            {
                return _note;
            }

            set
            {
                _note = value;
            }
        }

        /// <summary>
        /// Get or set the card holder's organization.
        /// </summary>
        public string Organization
        {
            get
            {
                return _organization;
            }

            set
            {
                _organization = value;
            }
        }

        /// <summary>
        /// Gey or set the card holder's organization subunit. Note that
        /// the subunit is also known as the sub-name in some documentation.
        /// </summary>
        public string OrganizationSubunit
        {
            get
            {
                return _organizationSubunit;
            }

            set
            {
                _organizationSubunit = value;
            }
        }

        /// <summary>
        /// Gey or set the card holder's organization unit.
        /// </summary>
        public string OrganizationUnit
        {
            get
            {
                return _organizationUnit;
            }

            set
            {
                _organizationUnit = value;
            }
        }

        /// <summary>
        /// Get collection of Photo objects associated with this vCard.
        /// </summary>
        public Collection<Photo> Photos
        {
            get
            {
                return _photos;
            }
        }

        /// <summary>
        /// Get or set the product that generated the card.
        /// </summary>
        public string ProductId
        {
            get
            {
                return _productId;
            }

            set
            {
                _productId = value;
            }
        }

        /// <summary>
        /// Get or set the revision of the setting.
        /// </summary>
        public DateTime Revision
        {
            get
            {
                return _revision;
            }

            set
            {
                _revision = value;
            }
        }

        /// <summary>
        /// Get or set the role of the card holder.
        /// </summary>
        public string Role
        {
            get
            {
                return _role;
            }

            set
            {
                _role = value;
            }
        }

        /// <summary>
        /// Get collection of Telephone objects associated with this vCard.
        /// </summary>
        public Collection<Telephone> Telephones
        {
            get
            {
                return _telephones;
            }
        }

        /// <summary>
        /// Get or set the time zone offset (in UTC format) associated with 
        /// this card.
        /// This should have a format of +XX
        /// </summary>
        public string TimeZoneOffset
        {
            get
            {
                return _timeZoneOffset;
            }

            set
            {
                _timeZoneOffset = value;
            }
        }

        /// <summary>
        /// Get or set the title of the card holder.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Get or set the URL associated with the card holder or group.
        /// </summary>
        public Uri Url
        {
            get
            {
                return _url;
            }

            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// Get the version number for the vCard standard associated with
        /// this resource. This defaults to 4.0.
        /// </summary>
        public string Version
        {
            get
            {
                // Changed only by Import and Deserialize. Clear leaves it as it was.
                return this._version;
            }
        }

        /// <summary>
        /// Clear all values for this vCard.
        /// </summary>
        public void Clear()
        {
            // Collections and components are emptied in place rather than replaced, so references
            // obtained earlier through the properties stay live. Dates reset to the current time,
            // not to a fixed value.
            _addresses.Clear();

            _agent.Clear();
            _birthday = DateTime.Now;
            _birthPlace = string.Empty;

            _categories.Clear();
            _class = SecurityClassification.Unknown;

            _deathday = DateTime.Now;
            _deathPlace = string.Empty;

            _emails.Clear();

            _gender = Gender.Unknown;

            _geoLatitude = 0;
            _geoLongitude = 0;

            _id = string.Empty;
            _idFormat = string.Empty;

            _kind = BodyKind.Individual;

            _labels.Clear();
            _language = string.Empty;

            _logo.Clear();

            _nameAdditional = string.Empty;
            _nameFamily = string.Empty;
            _nameFormatted = string.Empty;
            _nameGiven = string.Empty;
            _nameHonorificPrefixes = string.Empty;
            _nameHonorificSuffixes = string.Empty;
            _nameNickname = string.Empty;
            _nameSortAs = string.Empty;
            _nameSound.Clear();

            _note = string.Empty;

            _organization = string.Empty;
            _organizationSubunit = string.Empty;
            _organizationUnit = string.Empty;

            _photos.Clear();
            _productId = string.Empty;

            _revision = DateTime.Now;
            _role = string.Empty;

            _telephones.Clear();

            _timeZoneOffset = string.Empty;
            _title = string.Empty;
            _url = null;
        }

        /// <summary>
        /// Decode the specified text, replacing the necessary character sequences.
        /// </summary>
        /// <param name="text">Specify the encoded text to decode.</param>
        /// <param name="isQuotedPrintable">True if the text was encoded using
        /// quoted printable notation, false if it was encoded as per unencoded notation.
        /// QUOTED-PRINTABLE replacements are outlined in section 2 of RFC 2045.</param>
        /// <returns>Returns the decoded text string.</returns>
        public static string DecodeText(string text, bool isQuotedPrintable)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            string decoded = string.Empty;

            if (text.Length == 0)
            {
                return decoded;
            }

            // Escapes are undone in this order, reversing EncodeText. For example, "a\,b\;c\nd"
            // becomes "a,b;c", a line break, then "d".
            decoded = text.Replace(@"\n", "\n");
            decoded = decoded.Replace(@"\,", ",");
            decoded = decoded.Replace(@"\;", ";");

            if (isQuotedPrintable)
            {
                // Both "=0D" and "=0A" map to a line feed, and doubled line feeds are then
                // collapsed. So "=0D=0A" yields a single line break, and "=0D=0A=0D=0A" yields
                // two. This is a single left-to-right pass and not repeated until stable.
                decoded = decoded.Replace("=0A", "\n");
                decoded = decoded.Replace("=0D", "\n");
                decoded = decoded.Replace("\n\n", "\n");
            }

            return decoded;
        }

        /// <summary>
        /// Deserialize an XML string.
        /// </summary>
        /// <param name="value">String containing serialized content that 
        /// conforms to the XML Schema Definition, to deserialize to this object.</param>
        /// <returns>Returns true if successful, else false.</returns>
        public bool Deserialize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null or empty.");
            }

            // Clearing first keeps items from accumulating in the collections across calls. Any
            // element absent from the XML leaves the Clear default; for dates that default is the
            // current time.
            this.Clear();

            bool success = false;

            using (StringReader sr = new StringReader(value))
            {
                XmlReader reader = XmlReader.Create(sr);

                while (reader.Read())
                {
                    // Container elements carry no data of their own. Their items are picked up
                    // when the reader reaches each child element.
                    if ((reader.Name == "Addresses") ||
                        (reader.Name == "Categories") ||
                        (reader.Name == "Emails") ||
                        (reader.Name == "Labels") ||
                        (reader.Name == "Photos") ||
                        (reader.Name == "Telephones"))
                    {
                        //
                        // Skip to next element in the list.
                        //
                        continue;
                    }
                    else if ((reader.Name == "Vcard") && (reader.IsStartElement()))
                    {
                        // Get version number which this uses.
                        _version = reader.GetAttribute("version");
                    }
                    else if (reader.Name == "Address")
                    {
                        Address address = new Address();
                        address.Clear();

                        // GetAttribute returns null for a missing attribute. Every field read this
                        // way becomes null rather than the empty string that Clear sets.
                        address.Country = reader.GetAttribute("country");

                        // Serialize writes this value with the enum's ToString, so a combined
                        // value comes back as comma-separated names. Splitting on ',' and trimming
                        // each piece undoes that, and each name is OR-ed in. The attribute must be
                        // present: GetAttribute returns null when it is absent, and Split on null
                        // throws NullReferenceException.
                        foreach (string delivery in reader.GetAttribute("deliveryType").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (delivery.Trim().Length > 0)
                            {
                                address.DeliveryType |=
                                    (DeliveryOptions)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                                        typeof(DeliveryOptions), 
                                        delivery.Trim(), 
                                        true, 
                                        DeliveryOptions.None);
                            }
                        }

                        if (address.DeliveryType == DeliveryOptions.Default)
                        {
                            address.DeliveryType = DeliveryOptions.Default;
                        }

                        address.Extended = reader.GetAttribute("extended");
                        address.Locality = reader.GetAttribute("locality");
                        address.POBox = reader.GetAttribute("poBox");
                        address.PostalCode = reader.GetAttribute("postalCode");
                        address.Region = reader.GetAttribute("region");
                        address.Street = reader.GetAttribute("street");

                        this._addresses.Add(address);
                    }
                    else if (reader.Name == "Agent")
                    {
                        this._agent.ContentType = (ComponentContent)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(ComponentContent), reader.GetAttribute("type"), true, ComponentContent.Unknown);
                        // Attributes are read before ReadString, because ReadString moves the
                        // reader off the start tag and GetAttribute would no longer see them.
                        this._agent.BinaryFormat = reader.GetAttribute("format");
                        this._agent.Content = reader.ReadString();
                    }
                    else if (reader.Name == "BirthDay")
                    {
                        // XmlDateTimeSerializationMode.Utc matches how Serialize writes the value,
                        // so the instant round-trips as a UTC DateTime. Missing or malformed text
                        // throws FormatException.
                        this._birthday = XmlConvert.ToDateTime(reader.ReadString(), XmlDateTimeSerializationMode.Utc);
                    }
                    else if (reader.Name == "BirthPlace")
                    {
                        this._birthPlace = reader.ReadString();
                    }
                    else if (reader.Name == "Category")
                    {
                        this._categories.Add(reader.ReadString());
                    }
                    else if (reader.Name == "Class")
                    {
                        this._class = (SecurityClassification)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(SecurityClassification), reader.ReadString(), true, SecurityClassification.Unknown);
                    }
                    else if (reader.Name == "DeathDay")
                    {
                        this._deathday = XmlConvert.ToDateTime(reader.ReadString(), XmlDateTimeSerializationMode.Utc);
                    }
                    else if (reader.Name == "DeathPlace")
                    {
                        this._deathPlace = reader.ReadString();
                    }
                    else if (reader.Name == "Email")
                    {
                        Email email = new Email();
                        email.Clear();

                        foreach (string type in reader.GetAttribute("type").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (type.Trim().Length > 0)
                            {
                                email.EmailType |= (EmailOptions)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                                    typeof(EmailOptions), type.Trim(), true, EmailOptions.None);
                            }
                        }

                        if (email.EmailType == EmailOptions.Default)
                        {
                            email.EmailType = EmailOptions.Default;
                        }

                        // The type attribute is read before this call, since ReadString moves the
                        // reader past the start tag. As with addresses, a missing type attribute
                        // makes Split throw.
                        email.Address = reader.ReadString();
                        this._emails.Add(email);
                    }
                    else if (reader.Name == "FormattedName")
                    {
                        this._nameFormatted = reader.ReadString();
                    }
                    else if (reader.Name == "Gender")
                    {
                        this._gender = (Gender)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(Gender), reader.ReadString(), true, Gender.Unknown);
                    }
                    else if (reader.Name == "GlobalPosition")
                    {
                        // The invariant culture matches Serialize, so a decimal point written on
                        // one machine parses on a machine whose culture uses a comma. A missing
                        // attribute passes null and leaves 0.
                        if (!float.TryParse(reader.GetAttribute("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out this._geoLatitude))
                        {
                            this._geoLatitude = 0;
                        }

                        if (!float.TryParse(reader.GetAttribute("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out this._geoLongitude))
                        {
                            this._geoLongitude = 0;
                        }
                    }
                    else if (reader.Name == "Identifier")
                    {
                        this._idFormat = reader.GetAttribute("format");
                        this._id = reader.ReadString();
                    }
                    else if (reader.Name == "Kind")
                    {
                        // The fallback here is BodyKind.Unknown, while Clear and the field
                        // initializer use BodyKind.Individual.
                        this._kind = (BodyKind)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(BodyKind), reader.ReadString(), true, BodyKind.Unknown);
                    }
                    else if (reader.Name == "Label")
                    {
                        Label label = new Label();
                        label.Clear();

                        foreach (string type in reader.GetAttribute("type").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (type.Trim().Length > 0)
                            {
                                label.DeliveryType |= (DeliveryOptions)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                                        typeof(DeliveryOptions), type.Trim(), true, DeliveryOptions.None);
                            }
                        }

                        if (label.DeliveryType == DeliveryOptions.Default)
                        {
                            label.DeliveryType = DeliveryOptions.Default;
                        }

                        label.DeliveryAddress = reader.ReadString();
                        this._labels.Add(label);
                    }
                    else if (reader.Name == "Language")
                    {
                        this._language = reader.ReadString();
                    }
                    else if (reader.Name == "Logo")
                    {
                        this._logo.ContentType = (ComponentContent)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(ComponentContent), reader.GetAttribute("type"), true, ComponentContent.Unknown);
                        this._logo.BinaryFormat = reader.GetAttribute("format");
                        this._logo.Content = reader.ReadString();
                    }
                    else if (reader.Name == "Name")
                    {
                        this._nameFamily = reader.GetAttribute("family");
                        this._nameGiven = reader.GetAttribute("given");
                        this._nameAdditional = reader.GetAttribute("additional");
                        this._nameHonorificPrefixes = reader.GetAttribute("prefixes");
                        this._nameHonorificSuffixes = reader.GetAttribute("suffixes");
                        _nameNickname = reader.GetAttribute("nickname");
                        // The sort-as value is the element's text, and the other name parts are
                        // attributes, mirroring Serialize.
                        _nameSortAs = reader.ReadString();
                    }
                    else if (reader.Name == "NameSound")
                    {
                        this._nameSound.ContentType = (ComponentContent)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(ComponentContent), reader.GetAttribute("type"), true, ComponentContent.Unknown);
                        this._nameSound.BinaryFormat = reader.GetAttribute("format");
                        this._nameSound.Content = reader.ReadString();
                    }
                    else if (reader.Name == "Note")
                    {
                        this._note = reader.ReadString();
                    }
                    else if (reader.Name == "Organization")
                    {
                        this._organization = reader.GetAttribute("name");
                        this._organizationUnit = reader.GetAttribute("unit");
                        this._organizationSubunit = reader.GetAttribute("subunit");
                    }
                    else if (reader.Name == "Photo")
                    {
                        Photo photo = new Photo();
                        photo.Clear();
                        photo.ContentType = (ComponentContent)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(ComponentContent), reader.GetAttribute("type"), true, ComponentContent.Unknown);
                        photo.BinaryFormat = reader.GetAttribute("format");
                        photo.Content = reader.ReadString();
                        this._photos.Add(photo);
                    }
                    else if (reader.Name == "ProductId")
                    {
                        this._productId = reader.ReadString();
                    }
                    else if (reader.Name == "Revision")
                    {
                        this._revision = XmlConvert.ToDateTime(reader.ReadString(), XmlDateTimeSerializationMode.Utc);
                    }
                    else if (reader.Name == "Role")
                    {
                        this._role = reader.ReadString();
                    }
                    else if (reader.Name == "Telephone")
                    {
                        Telephone telephone = new Telephone();
                        telephone.Clear();

                        foreach (string type in reader.GetAttribute("type").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (type.Trim().Length > 0)
                            {
                                telephone.PhoneType |= 
                                    (TelephoneOptions)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                                        typeof(TelephoneOptions), type.Trim(), true, TelephoneOptions.None);
                            }
                        }

                        if (telephone.PhoneType == TelephoneOptions.Default)
                        {
                            telephone.PhoneType = TelephoneOptions.Default;
                        }
                        
                        telephone.PhoneNumber = reader.ReadString();
                        this._telephones.Add(telephone);
                    }
                    else if (reader.Name == "TimeZoneOffset")
                    {
                        this._timeZoneOffset = reader.ReadString();
                    }
                    else if (reader.Name == "Title")
                    {
                        this._title = reader.ReadString();
                    }
                    else if (reader.Name == "Url")
                    {
                        // new Uri throws UriFormatException when the text is not a valid absolute
                        // URI. Serialize writes this element only when Url is set, so a card
                        // without a URL never reaches this branch.
                        this._url = new Uri(reader.ReadString());
                    }
                    else
                    {
                        //
                        // Ignore the unknown element.
                        //
                    }
                }

                // Reached only when the whole document was read. Parse errors propagate as
                // exceptions rather than producing false.
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Encode the specified text, replacing the necessary character sequences.
        /// </summary>
        /// <param name="text">Specify the text to encode.</param>
        /// <returns>Returns the encoded text string.</returns>
        public static string EncodeText(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            string encoded = string.Empty;

            if (text.Length == 0)
            {
                return encoded;
            }

            // Carriage returns are dropped before line feeds are escaped, so a CRLF pair becomes a
            // single "\n" escape. For example, "a,b;c\r\nd" becomes "a\,b\;c\nd". Because of this,
            // DecodeText(EncodeText(x)) equals x with its carriage returns removed.
            encoded = text.Replace("\r", string.Empty);
            encoded = encoded.Replace("\n", @"\n");
            encoded = encoded.Replace(",", @"\,");
            encoded = encoded.Replace(";", @"\;");

            return encoded;
        }

        /// <summary>
        /// Export this vCard.
        /// </summary>
        /// <returns>Returns the string containing sequenced content that conforms
        /// to the vCard specification.</returns>
        public string Export()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("BEGIN:VCARD");
            sb.AppendLine("VERSION:4.0");
            // Every single-valued property produces a line even when its value is empty. Import
            // matches lines by tag, not by position, so the order here is free.
            sb.AppendLine("FN:" + Vcard.EncodeText(this._nameFormatted));

            foreach (Address address in this._addresses)
            {
                sb.AppendLine(address.Export());
            }

            sb.AppendLine(this._agent.Export());
            sb.AppendLine("BDAY:" + XmlConvert.ToString(this._birthday, XmlDateTimeSerializationMode.Utc));
            sb.AppendLine("BIRTH:" + Vcard.EncodeText(this._birthPlace));

            List<string> cats = new List<string>();
            foreach (string cat in this._categories)
            {
                cats.Add(Vcard.EncodeText(cat));
            }

            // Each category is escaped on its own before joining, so a comma inside a category
            // stays escaped and is not taken as a separator.
            sb.AppendLine("CATEGORIES:" + string.Join(",", cats.ToArray()));
            sb.AppendLine("CLASS:" + this._class.ToString());
            sb.AppendLine("DDAY:" + XmlConvert.ToString(this._deathday, XmlDateTimeSerializationMode.Utc));
            sb.AppendLine("DEATH:" + Vcard.EncodeText(this._deathPlace));

            foreach (Email email in this._emails)
            {
                sb.AppendLine(email.Export());
            }

            // Only Female and Male produce a GENDER line. Any other value writes nothing.
            if (this._gender == Gender.Female)
            {
                sb.AppendLine("GENDER:F");
            }

            if (this._gender == Gender.Male)
            {
                sb.AppendLine("GENDER:M");
            }

            sb.AppendLine("GEO:" + this._geoLatitude + ";" + this._geoLongitude);
            sb.AppendLine("UID;TYPE=" + this._idFormat + ":" + _id);

            // Only Group, Individual and Organization produce a KIND line.
            if (_kind == BodyKind.Group)
            {
                sb.AppendLine("KIND:GRP");
            }

            if (_kind == BodyKind.Individual)
            {
                sb.AppendLine("KIND:IND");
            }
            
            if (_kind == BodyKind.Organization)
            {
                sb.AppendLine("KIND:ORG");
            }

            foreach (Label label in this._labels)
            {
                sb.AppendLine(label.Export());
            }

            sb.AppendLine("LANG:" + this._language);
            sb.AppendLine(this.Logo.Export());
            // Part order family;given;additional;prefixes;suffixes is what Import reads back by
            // index.
            sb.AppendLine("N:" + this._nameFamily + ";" + this._nameGiven + ";" + this._nameAdditional + ";" + Vcard.EncodeText(this._nameHonorificPrefixes) + ";" + Vcard.EncodeText(this._nameHonorificSuffixes));
            sb.AppendLine("NICKNAME:" + Vcard.EncodeText(this._nameNickname));
            sb.AppendLine("SORT-STRING:" + Vcard.EncodeText(this._nameSortAs));
            sb.AppendLine(this._nameSound.Export());
            sb.AppendLine("NOTE:" + Vcard.EncodeText(this._note));
            // Part order name;unit;subunit is what Import reads back by index.
            sb.AppendLine("ORG:" + this._organization + ";" + this._organizationUnit + ";" + _organizationSubunit);

            foreach (Component photo in this._photos)
            {
                sb.AppendLine(photo.Export());
            }

            sb.AppendLine("PRODID:" + this._productId);
            sb.AppendLine("REV:" + XmlConvert.ToString(this._revision, XmlDateTimeSerializationMode.Utc));
            sb.AppendLine("ROLE:" + Vcard.EncodeText(this._role));

            foreach (Telephone tel in this._telephones)
            {
                sb.AppendLine(tel.Export());
            }

            sb.AppendLine("TZ:" + this._timeZoneOffset);
            sb.AppendLine("TITLE:" + Vcard.EncodeText(this._title));
            sb.AppendLine("URL:" + this._url);
            sb.AppendLine("END:VCARD");

            return sb.ToString();
        }

        /// <summary>
        /// Reformat the formatted date text passed in, formatting the date text
        /// with the separator characters vCard expects.
        /// </summary>
        /// <param name="date">Specify the formatted date text.</param>
        /// <returns>Returns the newly reformatted formatted date.</returns>
        private static string ReformatDate(string date)
        {
            // Callers pass whatever follows the tag, so a date line with nothing after the colon
            // throws here instead of falling back to the current time.
            if (string.IsNullOrEmpty(date))
            {
                throw new ArgumentException("date is null or empty.");
            }

            // A compact date with no dashes is split as four year digits, two month digits and the
            // rest. For example, "yyyyMMdd" becomes "yyyy-MM-dd". Text shorter than six characters
            // makes Substring throw ArgumentOutOfRangeException. Text written by Export already
            // has both dashes and colons, so it passes through both steps unchanged.
            if (!date.Contains("-"))
            {
                date = date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6);
            }

            // The first step has already inserted dashes, so a 'T' here sits at index 10 and
            // Substring(0, 13) keeps the date, the 'T' and the two hour digits. For example,
            // "yyyyMMddTHHmmss" becomes "yyyy-MM-ddTHHmmss" after the first step, and then
            // "yyyy-MM-ddTHH:mm:ss". Time text without colons must be at least 15 characters long
            // at this point, or Substring throws ArgumentOutOfRangeException.
            if ((date.Length > 10) && (date.Contains("T")) && (!date.Contains(":")))
            {
                date = date.Substring(0, 13) + ":" + date.Substring(13, 2) + ":" + date.Substring(15);
            }

            return date;
        }

        /// <summary>
        /// Parse the vCard contact information within the specified string.
        /// 
        /// The input is split into lines, and each line is compared against the
        /// recognized tags (comparisons are sensitive to case). Lines that match
        /// no recognized tag are ignored.
        /// </summary>
        /// <param name="text">String containing the card to import settings from.</param>
        /// <returns>Returns true if successful, otherwise returns false.</returns>
        public bool Import(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("text is null or empty.");
            }

            // Carriage returns become line feeds first, and doubled line feeds are then collapsed,
            // so a CRLF pair ends up as a single line break. Only after that does removing "=\n"
            // join quoted-printable soft line breaks. If the order were swapped, a soft break
            // written as "=\r\n" would not match and would be left in place. Blank lines also
            // disappear in this step, which matters nothing because an empty line matches no tag.
            text = text.Replace("\r", "\n");
            text = text.Replace("\n\n", "\n");
            text = text.Replace("=\n", string.Empty);

            bool success = false;

            // Clearing first means only the lines present in the text set values. Everything else
            // keeps the Clear default, including the current time for the three dates.
            this.Clear();

            using (StringReader sr = new StringReader(text))
            {
                string input = sr.ReadLine();

                while (input != null)
                {
                    // Every tag is tested with its own independent if, using an ordinal,
                    // case-sensitive prefix that includes its delimiter. So "EMAIL:" with no
                    // parameters, or "FN;" with parameters, matches nothing and is ignored. No
                    // recognized prefix is a prefix of another; "N:" does not match "NICKNAME:" or
                    // "NOTE:".
                    if (input.StartsWith("FN:", StringComparison.Ordinal))
                    {
                        this._nameFormatted = Vcard.DecodeText(input.Substring(3), false);
                    }

                    if (input.StartsWith("ADR;", StringComparison.Ordinal))
                    {
                        Address address = new Address();
                        address.Import(input);
                        this._addresses.Add(address);
                    }

                    if (input.StartsWith("AGENT;", StringComparison.Ordinal))
                    {
                        this._agent.Import(input);
                    }

                    if (input.StartsWith("BDAY:", StringComparison.Ordinal))
                    {
                        // The date text is reformatted and then parsed with the current culture.
                        // The trailing "Z" that Export writes makes DateTime.TryParse return the
                        // instant converted to local time, whereas Deserialize keeps it as UTC. A
                        // value that cannot be parsed falls back to the current time, since there
                        // is no "unset" date.
                        if (!DateTime.TryParse(Vcard.ReformatDate(input.Substring(5)), out this._birthday))
                        {
                            this._birthday = DateTime.Now;
                        }
                    }

                    if (input.StartsWith("BIRTH:", StringComparison.Ordinal))
                    {
                        // BIRTH, DEATH and NOTE are decoded as quoted-printable. The other text
                        // fields are decoded with plain escapes only.
                        this._birthPlace = Vcard.DecodeText(input.Substring(6), true);
                    }

                    if (input.StartsWith("CATEGORIES:", StringComparison.Ordinal))
                    {
                        // Splitting on each ',' without an escaping backslash always yields at least
                        // one entry. An empty list after the colon therefore still adds one
                        // empty-string category. The escapes Export wrote are decoded.
                        string[] cats = System.Text.RegularExpressions.Regex.Split(input.Substring(11), @"(?<!\\),");

                        foreach (string cat in cats)
                        {
                            this._categories.Add(Vcard.DecodeText(cat, false));
                        }
                    }

                    if (input.StartsWith("CLASS:", StringComparison.Ordinal))
                    {
                        this._class = (SecurityClassification)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(SecurityClassification), input.Substring(6), true, SecurityClassification.Unknown);
                    }

                    if (input.StartsWith("DDAY:", StringComparison.Ordinal))
                    {
                        if (!DateTime.TryParse(Vcard.ReformatDate(input.Substring(5)), out this._deathday))
                        {
                            this._deathday = DateTime.Now;
                        }
                    }

                    if (input.StartsWith("DEATH:", StringComparison.Ordinal))
                    {
                        this._deathPlace = Vcard.DecodeText(input.Substring(6), true);
                    }
                    
                    if (input.StartsWith("EMAIL;", StringComparison.Ordinal))
                    {
                        Email em = new Email();
                        em.Import(input);
                        this._emails.Add(em);
                    }

                    if (input.StartsWith("GENDER:", StringComparison.Ordinal))
                    {
                        // Only "F" and "M" are recognized. Any other value leaves Gender as
                        // Unknown.
                        if (input.Substring(7) == "F")
                        {
                            this._gender = Gender.Female;
                        }

                        if (input.Substring(7) == "M")
                        {
                            this._gender = Gender.Male;
                        }
                    }

                    if (input.StartsWith("GEO:", StringComparison.Ordinal))
                    {
                        // A line with no ';' leaves only one entry, and the longitude is then 0.
                        // Export and this parse both use the current culture, unlike the XML
                        // path, which uses the invariant culture.
                        string[] g = input.Substring(4).Split(new char[] { ';' });

                        if (!float.TryParse(g[0], out this._geoLatitude))
                        {
                            this._geoLatitude = 0;
                        }

                        if (g.Length < 2 || !float.TryParse(g[1], out this._geoLongitude))
                        {
                            this._geoLongitude = 0;
                        }
                    }

                    if (input.StartsWith("UID;", StringComparison.Ordinal))
                    {
                        // Given "UID;TYPE=X:abc", the format is the text between "TYPE=" and the
                        // next colon ("X"), and the id is "abc". Without "TYPE=", the text between
                        // "UID;" and the first colon is the format, so "UID;X:abc" also gives "X".
                        // With "UID;:abc" the colon is at index 4, so the format keeps its earlier
                        // value.
                        int offset = 0;
                        offset = input.IndexOf("TYPE=", StringComparison.Ordinal);

                        if (offset != -1)
                        {
                            this._idFormat = input.Substring(offset + 5, (input.IndexOf(':', offset + 5)) - (offset + 5));
                        }
                        else
                        {
                            // Support for non-IMC standard, where format is not submitted.
                            offset = input.IndexOf(":", StringComparison.Ordinal);

                            if (offset > 4)
                            {
                                this._idFormat = input.Substring(4, offset - 4);
                            }
                        }

                        // The id is everything after the first colon, so an id that itself
                        // contains colons is kept whole.
                        this._id = input.Substring(input.IndexOf(":", StringComparison.Ordinal) + 1);
                    }

                    // The fallback here is BodyKind.Unknown, while Clear sets Individual.
                    if (input.StartsWith("KIND:", StringComparison.Ordinal))
                    {
                        this._kind = (BodyKind)TorleLix.Evrelix.Text.Utility.TryParseEnumeration(
                            typeof(BodyKind), input.Substring(5), true, BodyKind.Unknown);
                    }

                    if (input.StartsWith("LABEL;", StringComparison.Ordinal))
                    {
                        Label lbl = new Label();
                        lbl.Import(input);
                        this._labels.Add(lbl);
                    }

                    if (input.StartsWith("LANG:", StringComparison.Ordinal))
                    {
                        this._language = input.Substring(5);
                    }

                    if (input.StartsWith("LOGO;", StringComparison.Ordinal))
                    {
                        this._logo.Import(input);
                    }

                    // Field positions match Export: family;given;additional;prefixes;suffixes. A
                    // line with no ';' gives the family name alone. Only the honorific parts are
                    // decoded, matching the parts Export encodes.
                    if (input.StartsWith("N:", StringComparison.Ordinal))
                    {
                        string[] names = input.Substring(2).Split(new char[] { ';' });

                        this._nameFamily = names[0];

                        if (names.Length > 1)
                        {
                            this._nameGiven = names[1];
                        }

                        if (names.Length > 2)
                        {
                            this._nameAdditional = names[2];
                        }

                        if (names.Length > 3)
                        {
                            this._nameHonorificPrefixes = Vcard.DecodeText(names[3], false);
                        }

                        if (names.Length > 4)
                        {
                            this._nameHonorificSuffixes = Vcard.DecodeText(names[4], false);
                        }
                    }

                    if (input.StartsWith("NICKNAME:", StringComparison.Ordinal))
                    {
                        this._nameNickname = Vcard.DecodeText(input.Substring(9), false);
                    }

                    if (input.StartsWith("SORT-STRING:", StringComparison.Ordinal))
                    {
                        this._nameSortAs = Vcard.DecodeText(input.Substring(12), false);
                    }

                    if (input.StartsWith("SOUND;", StringComparison.Ordinal))
                    {
                        this._nameSound.Import(input);
                    }

                    if (input.StartsWith("NOTE:", StringComparison.Ordinal))
                    {
                        this._note = Vcard.DecodeText(input.Substring(5), true);
                    }

                    if (input.StartsWith("ORG:", StringComparison.Ordinal))
                    {
                        // Missing trailing parts leave the unit and subunit empty. The part order
                        // name;unit;subunit matches Export.
                        string[] orgs = input.Substring(4).Split(new char[] { ';' });

                        this._organization = orgs[0];

                        if (orgs.Length > 1)
                        {
                            this._organizationUnit = orgs[1];
                        }

                        if (orgs.Length > 2)
                        {
                            this._organizationSubunit = orgs[2];
                        }
                    }

                    if (input.StartsWith("PHOTO;", StringComparison.Ordinal))
                    {
                        Photo photo = new Photo();
                        photo.Import(input);
                        this._photos.Add(photo);
                    }

                    if (input.StartsWith("PRODID:", StringComparison.Ordinal))
                    {
                        this._productId = input.Substring(7);
                    }

                    if (input.StartsWith("REV:", StringComparison.Ordinal))
                    {
                        if (!DateTime.TryParse(Vcard.ReformatDate(input.Substring(4)), out this._revision))
                        {
                            this._revision = System.DateTime.Now;
                        }
                    }

                    if (input.StartsWith("ROLE:", StringComparison.Ordinal))
                    {
                        this._role = Vcard.DecodeText(input.Substring(5), false);
                    }

                    if (input.StartsWith("TEL;", StringComparison.Ordinal))
                    {
                        Telephone tel = new Telephone();
                        tel.Import(input);
                        this._telephones.Add(tel);
                    }

                    if (input.StartsWith("TZ:", StringComparison.Ordinal))
                    {
                        this._timeZoneOffset = input.Substring(3);
                    }

                    if (input.StartsWith("TITLE:", StringComparison.Ordinal))
                    {
                        this._title = Vcard.DecodeText(input.Substring(6), false);
                    }

                    // Export writes a bare "URL:" when no URL is set, so the line must be longer
                    // than the prefix.
                    if (input.StartsWith("URL:", StringComparison.Ordinal) && input.Length > 4)
                    {
                        this._url = new Uri(input.Substring(4));
                    }

                    if (input.StartsWith("VERSION:", StringComparison.Ordinal))
                    {
                        _version = input.Substring(8);
                    }

                    input = sr.ReadLine();
                }

                // The method either returns true after reading every line or throws. Nothing is
                // caught here.
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Serialize this vCard object.
        /// </summary>
        /// <returns>Returns the XML serialized content that conforms to the 
        /// XML Schema Definition.</returns>
        public string Serialize()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Fragment conformance lets the writer emit a bare element with no XML declaration.
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);

            writer.WriteStartElement("Vcard");
            writer.WriteAttributeString("version", "4.0");

            // Container elements are written even when empty. Deserialize skips them and reads
            // only their children.
            writer.WriteStartElement("Addresses");

            foreach (Address address in this._addresses)
            {
                writer.WriteStartElement("Address");
                writer.WriteAttributeString("country", address.Country);
                writer.WriteAttributeString("deliveryType", address.DeliveryType.ToString());
                writer.WriteAttributeString("extended", address.Extended);
                writer.WriteAttributeString("locality", address.Locality);
                writer.WriteAttributeString("poBox", address.POBox);
                writer.WriteAttributeString("postalCode", address.PostalCode);
                writer.WriteAttributeString("region", address.Region);
                writer.WriteAttributeString("street", address.Street);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteStartElement("Agent");
            writer.WriteAttributeString("type", this._agent.ContentType.ToString());
            writer.WriteAttributeString("format", this._agent.BinaryFormat);
            writer.WriteString(this._agent.Content);
            writer.WriteEndElement();

            writer.WriteElementString("BirthDay", XmlConvert.ToString(this._birthday, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("BirthPlace", this._birthPlace);

            writer.WriteStartElement("Categories");

            foreach (string cat in this._categories)
            {
                writer.WriteElementString("Category", cat);
            }

            writer.WriteEndElement();

            writer.WriteElementString("Class", this._class.ToString());
            writer.WriteElementString("DeathDay", XmlConvert.ToString(this._deathday, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("DeathPlace", this._deathPlace);

            writer.WriteStartElement("Emails");

            foreach (Email email in this._emails)
            {
                writer.WriteStartElement("Email");
                writer.WriteAttributeString("type", email.EmailType.ToString());
                writer.WriteString(email.Address);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteElementString("FormattedName", this._nameFormatted);
            writer.WriteElementString("Gender", this._gender.ToString());

            writer.WriteStartElement("GlobalPosition");
            // The invariant culture keeps the decimal point fixed, matching the parse in
            // Deserialize.
            writer.WriteAttributeString("latitude", this._geoLatitude.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("longitude", this._geoLongitude.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("Identifier");
            writer.WriteAttributeString("format", this._idFormat);
            writer.WriteString(this._id);
            writer.WriteEndElement();

            writer.WriteElementString("Kind", this._kind.ToString());

            writer.WriteStartElement("Labels");

            foreach (Label label in this._labels)
            {
                writer.WriteStartElement("Label");
                writer.WriteAttributeString("type", label.DeliveryType.ToString());
                writer.WriteString(label.DeliveryAddress);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteElementString("Language", this._language);

            writer.WriteStartElement("Logo");
            writer.WriteAttributeString("type", this._logo.ContentType.ToString());
            writer.WriteAttributeString("format", this._logo.BinaryFormat);
            writer.WriteString(this._logo.Content);
            writer.WriteEndElement();

            writer.WriteStartElement("Name");
            writer.WriteAttributeString("family", this._nameFamily);
            writer.WriteAttributeString("given", this._nameGiven);
            writer.WriteAttributeString("additional", this._nameAdditional);
            writer.WriteAttributeString("prefixes", this._nameHonorificPrefixes);
            writer.WriteAttributeString("suffixes", this._nameHonorificSuffixes);
            writer.WriteAttributeString("nickname", this._nameNickname);
            writer.WriteString(this._nameSortAs);
            writer.WriteEndElement();

            writer.WriteStartElement("NameSound");
            writer.WriteAttributeString("type", this._nameSound.ContentType.ToString());
            writer.WriteAttributeString("format", this._nameSound.BinaryFormat);
            writer.WriteString(this._nameSound.Content);
            writer.WriteEndElement();

            writer.WriteElementString("Note", this._note);

            writer.WriteStartElement("Organization");
            writer.WriteAttributeString("name", this._organization);
            writer.WriteAttributeString("unit", this._organizationUnit);
            writer.WriteAttributeString("subunit", this._organizationSubunit);
            writer.WriteEndElement();

            writer.WriteStartElement("Photos");

            foreach (Photo photo in this._photos)
            {
                writer.WriteStartElement("Photo");
                writer.WriteAttributeString("type", photo.ContentType.ToString());
                writer.WriteAttributeString("format", photo.BinaryFormat);
                writer.WriteString(photo.Content);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteElementString("ProductId", this._productId);
            writer.WriteElementString("Revision", XmlConvert.ToString(this._revision, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("Role", this._role);

            writer.WriteStartElement("Telephones");

            foreach (Telephone telephone in this._telephones)
            {
                writer.WriteStartElement("Telephone");
                writer.WriteAttributeString("type", telephone.PhoneType.ToString());
                writer.WriteString(telephone.PhoneNumber);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteElementString("TimeZoneOffset", _timeZoneOffset);

            writer.WriteElementString("Title", this._title);

            // With no URL the element is left out entirely, and Deserialize then leaves Url null.
            if (this._url != null)
            {
                writer.WriteElementString("Url", this._url.AbsoluteUri);
            }

            writer.WriteEndElement();
            // The writer is never closed, so Flush is what pushes its buffered output into the
            // StringBuilder before it is read.
            writer.Flush();

            return sb.ToString();
        }
    }
}
