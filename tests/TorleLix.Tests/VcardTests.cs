/*
 * Checks the two vCard models, VcardInfo and Vcard, against the same inputs: a 2.1 card with bare
 * type parameters and quoted-printable text, a 3.0 card with TYPE= lists, and a 4.0 card with
 * short forms. Cards are imported from text, exported, re-imported and sent through XML, and
 * single property lines are imported and exported on their own. Four of the tests run under the
 * invariant culture.
 */
using System;
using System.Globalization;
using System.Linq;
using TorleLix.Evrelix.Identity.Vcard;
using Xunit;

namespace TorleLix.Tests
{
    public class VcardTests
    {
        /// <summary>
        /// Version 2.1 card whose type parameters stand alone without TYPE= and whose label is
        /// quoted-printable. Its address holds an extended part before the street.
        /// </summary>
        private const string Card21 =
            "BEGIN:VCARD\r\n" +
            "VERSION:2.1\r\n" +
            "N:Public;John;Q.;Mr.;Esq.\r\n" +
            "FN:John Q. Public\r\n" +
            "ORG:Acme\r\n" +
            "TEL;WORK;VOICE:+1-555-0100\r\n" +
            "EMAIL;PREF;INTERNET:john@example.org\r\n" +
            "ADR;WORK;PARCEL:;Suite 5;1 Main St;Springfield;IL;62701;USA\r\n" +
            "LABEL;HOME;ENCODING=QUOTED-PRINTABLE:1 Main St=0D=0ASpringfield\r\n" +
            "GENDER:F\r\n" +
            "CLASS:private\r\n" +
            "PHOTO;VALUE=URL:http://example.org/john.jpg\r\n" +
            "GEO:1.5;2.5\r\n" +
            "END:VCARD\r\n";

        /// <summary>
        /// Version 3.0 card with types given as TYPE= lists and no KIND line.
        /// </summary>
        private const string Card30 =
            "BEGIN:VCARD\r\n" +
            "VERSION:3.0\r\n" +
            "FN:Jane Roe\r\n" +
            "N:Roe;Jane;;;\r\n" +
            "TEL;TYPE=HOME,VOICE:+1-555-0199\r\n" +
            "ADR;TYPE=HOME:;;2 Side St;Shelbyville;IL;62565;USA\r\n" +
            "END:VCARD\r\n";

        /// <summary>
        /// Version 4.0 card with a family name only, a geo URI and an escaped comma inside one
        /// category.
        /// </summary>
        private const string CardShortForms =
            "BEGIN:VCARD\r\n" +
            "VERSION:4.0\r\n" +
            "N:Roe\r\n" +
            "GEO:geo:1.5,2.5\r\n" +
            "CATEGORIES:a\\,b,c\r\n" +
            "END:VCARD\r\n";

        /// <summary>
        /// Swaps in the invariant culture so decimals such as 1.5 parse the same on any machine.
        /// The caller's culture is restored in finally, even when an assertion throws.
        /// </summary>
        private static void WithInvariantCulture(Action action)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try { action(); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void VcardInfoParsesAVersion21Card()
        {
            WithInvariantCulture(() =>
            {
                VcardInfo card = new VcardInfo();
                card.Import(Card21);

                Assert.Equal("John Q. Public", card.NameFormatted);
                TelephoneInfo phone = Assert.Single(card.Telephones);
                Assert.Equal("+1-555-0100", phone.PhoneNumber);
                // WORK;VOICE comes out as Work plus Default, and PREF;INTERNET on the email comes
                // out as Preferred plus Default.
                Assert.Equal(TelephoneOptions.Work | TelephoneOptions.Default, phone.PhoneType);
                EmailInfo email = Assert.Single(card.Emails);
                Assert.Equal("john@example.org", email.Address);
                Assert.Equal(EmailOptions.Preferred | EmailOptions.Default, email.EmailType);
                AddressInfo address = Assert.Single(card.Addresses);
                Assert.Equal("1 Main St", address.Street);
                Assert.Equal("Springfield", address.Locality);
                // WORK;PARCEL sets both flags. Street and locality are the third and fourth
                // address fields.
                Assert.Equal(DeliveryOptions.Work | DeliveryOptions.Parcel, address.DeliveryType);
                LabelInfo label = Assert.Single(card.Labels);
                Assert.Equal(DeliveryOptions.Home, label.DeliveryType);
                // Only the start is checked, which leaves out the decoded line break that follows.
                Assert.StartsWith("1 Main St", label.DeliveryAddress);
                Assert.Equal(Gender.Female, card.Gender);
                Assert.Equal(SecurityClassification.Private, card.Class);
                Assert.Single(card.Photos);
                // The first GEO value is the latitude.
                Assert.Equal(1.5f, card.GeoLatitude);
            });
        }

        [Fact]
        public void VcardParsesAVersion21Card()
        {
            WithInvariantCulture(() =>
            {
                Vcard card = new Vcard();
                card.Import(Card21);

                Assert.Equal("John Q. Public", card.NameFormatted);
                Assert.Equal("+1-555-0100", Assert.Single(card.Telephones).PhoneNumber);
                Assert.Equal(EmailOptions.Preferred | EmailOptions.Default, Assert.Single(card.Emails).EmailType);
                Address address = Assert.Single(card.Addresses);
                Assert.Equal("1 Main St", address.Street);
                Assert.Equal("Springfield", address.Locality);
                Assert.Equal(DeliveryOptions.Work | DeliveryOptions.Parcel, address.DeliveryType);
                Assert.Equal(DeliveryOptions.Home, Assert.Single(card.Labels).DeliveryType);
                Assert.Equal(Gender.Female, card.Gender);
                Assert.Equal(SecurityClassification.Private, card.Class);
                Assert.Single(card.Photos);
                // A card with no URL line leaves Url null.
                Assert.Null(card.Url);
            });
        }

        [Fact]
        public void CardsAreWrittenAndReadBack()
        {
            WithInvariantCulture(() =>
            {
                VcardInfo info = new VcardInfo();
                info.Import(Card30);
                string infoText = info.Export();
                Vcard card = new Vcard();
                card.Import(Card30);
                string cardText = card.Export();

                foreach (string text in new[] { infoText, cardText })
                {
                    Assert.Contains("TEL;TYPE=HOME,VOICE:+1-555-0199", text);
                    Assert.Contains("ADR;TYPE=HOME:;;2 Side St;Shelbyville;IL;62565;USA", text);
                    // Export adds KIND:IND although the source card has no KIND line, and it keeps
                    // the 3.0 TYPE= form.
                    Assert.Contains("KIND:IND", text);
                }

                VcardInfo infoAgain = new VcardInfo();
                infoAgain.Import(infoText);
                Assert.Equal("2 Side St", Assert.Single(infoAgain.Addresses).Street);
                // The added KIND comes back as Individual.
                Assert.Equal(BodyKind.Individual, infoAgain.Kind);
                Vcard cardAgain = new Vcard();
                cardAgain.Import(cardText);
                Assert.Equal("Shelbyville", Assert.Single(cardAgain.Addresses).Locality);
                Assert.Equal(BodyKind.Individual, cardAgain.Kind);
            });
        }

        [Fact]
        public void ShortFormsAreReadAndNothingIsKeptFromTheLastCard()
        {
            VcardInfo info = new VcardInfo();
            // A card holding only a UID with a type sets IdFormat, and the next import must clear
            // it.
            info.Import("BEGIN:VCARD\r\nUID;TYPE=uuid:1\r\nEND:VCARD\r\n");
            Assert.Equal("uuid", info.IdFormat);
            info.Import(CardShortForms);
            Assert.Equal("Roe", info.NameFamily);
            // The escaped comma stays inside the first category, and the bare comma separates the
            // two categories.
            Assert.Equal(new[] { "a,b", "c" }, info.Categories);
            Assert.Equal("", info.IdFormat);

            Vcard card = new Vcard();
            card.Import("BEGIN:VCARD\r\nUID;TYPE=uuid:1\r\nEND:VCARD\r\n");
            card.Import(CardShortForms);
            Assert.Equal("Roe", card.NameFamily);
            Assert.Equal(new[] { "a,b", "c" }, card.Categories);
            Assert.Equal("", card.IdFormat);
        }

        [Fact]
        public void XmlKeepsFlagsAndAddresses()
        {
            WithInvariantCulture(() =>
            {
                VcardInfo info = new VcardInfo();
                info.Import(Card21);
                VcardInfo infoRead = new VcardInfo();
                // Deserialize reports success as true, and flag sets and address fields must
                // survive the XML.
                Assert.True(infoRead.Deserialize(info.Serialize()));
                Assert.Equal(TelephoneOptions.Work | TelephoneOptions.Default, infoRead.Telephones.Single().PhoneType);
                Assert.Equal("1 Main St", infoRead.Addresses.Single().Street);
                Assert.Equal(DeliveryOptions.Work | DeliveryOptions.Parcel, infoRead.Addresses.Single().DeliveryType);

                Vcard card = new Vcard();
                card.Import(Card21);
                Vcard cardRead = new Vcard();
                Assert.True(cardRead.Deserialize(card.Serialize()));
                Assert.Equal(TelephoneOptions.Work | TelephoneOptions.Default, cardRead.Telephones.Single().PhoneType);
                Assert.Equal("Springfield", cardRead.Addresses.Single().Locality);
                Assert.Equal(DeliveryOptions.Work | DeliveryOptions.Parcel, cardRead.Addresses.Single().DeliveryType);
            });
        }

        [Fact]
        public void SinglePropertyLinesRoundTrip()
        {
            TelephoneInfo phone = new TelephoneInfo();
            phone.Import("TEL;TYPE=CELL,PREF:555");
            // CELL,PREF maps to Cellular plus Preferred, and export writes the line back
            // unchanged.
            Assert.Equal(TelephoneOptions.Cellular | TelephoneOptions.Preferred, phone.PhoneType);
            Assert.Equal("TEL;TYPE=CELL,PREF:555", phone.Export());

            // A new address exports four delivery types by default, followed by seven empty
            // fields.
            Assert.Equal("ADR;TYPE=INTL,PARCEL,POSTAL,WORK:;;;;;;", new AddressInfo().Export());
            Assert.Equal("ADR;TYPE=INTL,PARCEL,POSTAL,WORK:;;;;;;", new Address().Export());

            AddressInfo addressInfo = new AddressInfo();
            Address address = new Address();
            // Both address types take the same quoted-printable line, and =0D=0A decodes to a
            // single line feed in the street.
            foreach (Action<string> import in new Action<string>[] { addressInfo.Import, address.Import })
            {
                import("ADR;TYPE=HOME,WORK;ENCODING=QUOTED-PRINTABLE:;;1 Main=0D=0ASt;;;;");
            }
            Assert.Equal(DeliveryOptions.Home | DeliveryOptions.Work, addressInfo.DeliveryType);
            Assert.Equal("1 Main\nSt", addressInfo.Street);
            Assert.Equal(DeliveryOptions.Home | DeliveryOptions.Work, address.DeliveryType);
            Assert.Equal("1 Main\nSt", address.Street);
            // A second import with no parameters replaces the street.
            addressInfo.Import("ADR:;;2 Side St;;;;");
            address.Import("ADR:;;2 Side St;;;;");
            Assert.Equal("2 Side St", addressInfo.Street);
            Assert.Equal("2 Side St", address.Street);

            ComponentInfo photoInfo = new ComponentInfo("PHOTO");
            photoInfo.Import("PHOTO:http://example.org/a.jpg");
            Assert.Equal("PHOTO", photoInfo.Name);
            // A URL value given without a VALUE parameter is exported with VALUE=uri added. The
            // property name comes from the constructor.
            Assert.Equal("PHOTO;VALUE=uri:http://example.org/a.jpg", photoInfo.Export());
            Component photo = new Component("PHOTO");
            photo.Import("PHOTO:http://example.org/a.jpg");
            Assert.Equal("PHOTO", photo.Name);
            Assert.Equal("PHOTO;VALUE=uri:http://example.org/a.jpg", photo.Export());
        }

        [Fact]
        public void TextIsEncodedAndDecoded()
        {
            // Commas and semicolons get a backslash and CRLF becomes \n. Decoding gives back a
            // bare line feed, not CRLF.
            Assert.Equal("a\\,b\\;c\\nd", VcardInfo.EncodeText("a,b;c\r\nd"));
            Assert.Equal("a,b;c\nd", VcardInfo.DecodeText("a\\,b\\;c\\nd", false));
            Assert.Equal("a\\,b\\;c\\nd", Vcard.EncodeText("a,b;c\r\nd"));
        }
    }
}
