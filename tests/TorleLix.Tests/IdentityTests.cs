/*
 * Exercises the identity types through their public members: a password-protected role store with
 * URL resources and an XML round trip, salted hashing and hex helpers, MARC code conversions,
 * field copying for contacts and contributors, and identifier validation. Each test builds its own
 * objects, so no state passes from one test to another.
 */
using System;
using System.Collections.Generic;
using TorleLix.Evrelix.Identity;
using Xunit;

namespace TorleLix.Tests
{
    public class IdentityTests
    {
        /// <summary>
        /// Resource URL tied to the password-protected role in both role tests.
        /// </summary>
        private const string Url = "http://example.org/sales";

        [Fact]
        public void CompactRolesValidateRolesAndResources()
        {
            CompactRoles roles = new CompactRoles();
            Assert.True(roles.Add("Sales", "keyboard cat"));
            Assert.True(roles.AddResource("Sales", Url));
            // A role added without a password; later asserts show that any password validates it
            // and that its resources need no validation.
            Assert.True(roles.Add("Guests"));

            Assert.True(roles.Validate("Sales", "keyboard cat"));
            Assert.False(roles.Validate("Sales", "mouse dog"));
            Assert.True(roles.RequiresValidation(Url));
            Assert.True(roles.ValidateResource(Url, "keyboard cat"));
            Assert.Equal("Sales", roles.GetRoleByPassword("keyboard cat"));

            // Changing the password needs the current one, and afterwards only the new password
            // validates.
            Assert.True(roles.UpdatePassword("Sales", "keyboard cat", "new secret"));
            Assert.False(roles.Validate("Sales", "keyboard cat"));
            Assert.True(roles.Validate("Sales", "new secret"));

            Assert.True(roles.AddResource("Guests", "http://example.org/open"));
            Assert.False(roles.RequiresValidation("http://example.org/open"));
            Assert.True(roles.Validate("Guests", "anything"));

            // Removal fails with a wrong password, and also with the right one while the role
            // still owns a resource. The resource has to be detached first, and detaching it also
            // takes the role's password.
            Assert.False(roles.Remove("Sales", "keyboard cat"));
            Assert.False(roles.Remove("Sales", "new secret"));
            Assert.True(roles.RequiresValidation(Url));

            Assert.True(roles.RemoveResource(Url, "new secret"));
            Assert.True(roles.Remove("Sales", "new secret"));
            Assert.False(roles.Contains("Sales"));

            // Renaming carries the role's resources along, so the resource lookup reports the new
            // name.
            Assert.True(roles.Rename("Guests", "Visitors"));
            Assert.Equal("Visitors", roles.GetResourceRole("http://example.org/open"));
        }

        [Fact]
        public void CompactRolesRoundTripThroughXml()
        {
            CompactRoles roles = new CompactRoles();
            roles.Add("Sales", "keyboard cat");
            roles.Add("Guests");
            roles.AddResource("Sales", Url);
            string xml = roles.Serialize();

            CompactRoles read = new CompactRoles();
            read.Deserialize(xml);

            // Serializing the read copy must give identical XML. The stored password form must
            // still accept the right password and reject a wrong one.
            Assert.Equal(xml, read.Serialize());
            Assert.True(read.ValidateResource(Url, "keyboard cat"));
            Assert.False(read.ValidateResource(Url, "keyboard dog"));
        }

        [Fact]
        public void UtilityHashesAndConvertsBytes()
        {
            // SHA-256 over the data plus a salt gives 32 bytes and repeats for equal inputs. A
            // scheme value cast outside the enumeration throws.
            byte[] hash = Utility.ComputeHash(new byte[] { 1, 2 }, HashScheme.Sha256, new byte[] { 3 });
            Assert.Equal(32, hash.Length);
            Assert.Equal(hash, Utility.ComputeHash(new byte[] { 1, 2 }, HashScheme.Sha256, new byte[] { 3 }));
            Assert.Throws<ArgumentException>(() => Utility.ComputeHash(new byte[] { 1 }, (HashScheme)99, null));
            // Hex conversion keeps the leading zero byte, so three bytes become six digits. Letter
            // case is not fixed, which is why the compare ignores case.
            Assert.Equal(new byte[] { 0, 0xAB, 0x10 }, Utility.ConvertBinHexStringToBytes(Utility.ConvertBytesToString(new byte[] { 0, 0xAB, 0x10 })));
            Assert.Equal("00AB10", Utility.ConvertBytesToString(new byte[] { 0, 0xAB, 0x10 }), ignoreCase: true);
            Assert.False(Utility.Equals(new byte[] { 1, 2 }, new byte[] { 1, 3 }));
            // Arrays of different lengths throw instead of comparing unequal.
            Assert.Throws<ArgumentException>(() => Utility.Equals(new byte[0], new byte[] { 1 }));
        }

        [Fact]
        public void MarcCodesConvert()
        {
            List<MarcCode> codes = new List<MarcCode> { MarcCode.trl };
            // Parsing replaces the list contents, trims spaces, ignores case and skips unknown
            // codes. The preset trl is gone and bogus is dropped, which leaves aut then edt.
            Utility.ConvertMarcCodesFromCsv("aut, EDT,bogus", codes);
            Assert.Equal(new[] { MarcCode.aut, MarcCode.edt }, codes);
            Assert.Equal("aut,edt", Utility.ConvertMarcCodesToCsv(codes));
            Assert.Equal(MarcTerm.Author, Utility.ConvertMarcCodeToMarcTerm(MarcCode.aut));
            Assert.Equal(MarcCode.ill, Utility.ConvertMarcTermToMarcCode(MarcTerm.Illustrator));
            // Every code must map to a term and back to itself.
            foreach (MarcCode code in Enum.GetValues<MarcCode>())
                Assert.Equal(code, Utility.ConvertMarcTermToMarcCode(Utility.ConvertMarcCodeToMarcTerm(code)));
        }

        [Fact]
        public void ContactsCopyFieldsIntoTheirOwnEvents()
        {
            Contact contact = new Contact { Name = "Ann", AddressCity = "Springfield" };
            contact.Events.Add("born", new IdentityEvent());
            Contact copy = new Contact();
            // Copy takes the field values but gives the copy its own events dictionary holding the
            // same entries.
            copy.Copy(contact);
            Assert.Equal("Ann", copy.Name);
            Assert.Equal("Springfield", copy.AddressCity);
            Assert.NotSame(contact.Events, copy.Events);
            Assert.Single(copy.Events);

            ContactInfo info = new ContactInfo { Name = "Bob", WorkPhone = "555" };
            info.Events.Add("met", new IdentityEvent());
            ContactInfo infoCopy = new ContactInfo();
            infoCopy.Copy(info);
            Assert.Equal("Bob", infoCopy.Name);
            Assert.Equal("555", infoCopy.WorkPhone);
            Assert.NotSame(info.Events, infoCopy.Events);
            Assert.Single(infoCopy.Events);
        }

        [Fact]
        public void ContributorsCheckOrderAndKeepCodesApart()
        {
            Contributor contributor = new Contributor { Name = "Ann", GroupOrder = 2 };
            contributor.MarcCodes.Add(MarcCode.aut);
            // Group order zero is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => contributor.GroupOrder = 0);
            Contributor copy = new Contributor();
            // The copy gets a separate code list, so adding to it leaves the source list at one
            // code.
            copy.Copy(contributor);
            copy.MarcCodes.Add(MarcCode.edt);
            Assert.Equal(2, copy.GroupOrder);
            Assert.Equal(new[] { MarcCode.aut }, contributor.MarcCodes);

            ContributorInfo info = new ContributorInfo { Name = "Bob" };
            info.MarcCodes.Add(MarcCode.ill);
            Assert.Throws<ArgumentException>(() => info.GroupOrder = 0);
            ContributorInfo infoCopy = new ContributorInfo();
            infoCopy.Copy(info);
            // Clearing the copy's codes must not empty the source list.
            infoCopy.MarcCodes.Clear();
            Assert.Equal("Bob", infoCopy.Name);
            Assert.Equal(new[] { MarcCode.ill }, info.MarcCodes);
        }

        [Fact]
        public void IdentifiersNeedAllThreeValues()
        {
            Identifier identifier = new Identifier("isbn", "urn", "123");
            Assert.Equal(("isbn", "urn", "123"), (identifier.Name, identifier.Scheme, identifier.Value));
            IdentifierInfo info = new IdentifierInfo("doi", "uri", "10.1/x");
            Assert.Equal(("doi", "uri", "10.1/x"), (info.Name, info.Scheme, info.Value));
            // An empty scheme or a null value is rejected at construction.
            Assert.Throws<ArgumentException>(() => new Identifier("isbn", "", "123"));
            Assert.Throws<ArgumentException>(() => new IdentifierInfo("doi", "uri", null));
        }
    }
}
