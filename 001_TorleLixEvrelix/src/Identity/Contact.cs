using System;
using System.Collections.Generic;

using TorleLix.Evrelix.Net;

namespace TorleLix.Evrelix.Identity
{
    /// <summary>Supports a contact object that maintain contact information for a person or organization.
    /// Follows the hCard 1.0 specification (http://microformats.org/wiki/hcard).
    /// </summary>
    public sealed class Contact
    {
        /// <summary>Gets or sets the address city or town.
        ///
        /// The city or local of the mailing address. For example, this would specify the city of the user's billing address.
        /// </summary>
        public string AddressCity
        {
            get { return _addressCity; }
            set { _addressCity = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the address country region.
        ///
        /// The country or region of a mailing address. For example, this specifies the country of the user's billing address.
        /// </summary>
        public string AddressCountryRegion
        {
            get { return _addressCountryRegion; }
            set { _addressCountryRegion = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the address ZIP code or postal code.
        ///
        /// The ZIP code or postal code of the mailing address. For example, this specifies the postal code of the user's billing address.
        /// </summary>
        public string AddressPostalCode
        {
            get { return _addressPostalCode; }
            set { _addressPostalCode = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the address state or province.
        ///
        /// The state or province of the mailing address. For example, this would specify the state or province of the user's billing address.
        /// </summary>
        public string AddressStateProvince
        {
            get { return _addressStateProvince; }
            set { _addressStateProvince = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the address street.
        ///
        /// The street of a mailing address. For example, this would specify the street name and number of the user's billing address.
        /// </summary>
        public string AddressStreet
        {
            get { return _addressStreet; }
            set { _addressStreet = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets an alternate name that will help differentiate with individuals with similar names.
        ///
        /// An alternate name helps to distinquish a common name from other contacts with similar or the same name.
        /// </summary>
        public string AlternateName
        {
            get { return _alternateName; }
            set { _alternateName = value; }
        }

        /// <summary>Gets or sets a contact description.
        ///
        /// This field enables a simple description of the contact. For example, this would allow a detailed description when there would not otherwise be enough room in the title, notes, or url fields.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>Gets a sorted dictionary of contact events and their associated event key.
        ///
        /// Use this value to track upcoming, current, or past events associated with a contact.
        /// </summary>
        public SortedDictionary<string, IdentityEvent> Events
        {
            // Reading Events stamps the edit time, because the returned dictionary can be changed
            // by the caller without any setter running.
            get { _lastEditTime = DateTime.Now; return _events; }
        }

        /// <summary>Gets the date and time of the last edit made to the contact.
        /// </summary>
        public DateTime LastEditTime
        {
            get { return _lastEditTime; }
        }

        /// <summary>Gets a sorted dictionary of contact links and their associated url key.
        ///
        /// Use this value to record where a contact publishes additional information, such as a blog, website, or microblog post. This information may be used to leverage search engines, social networking sites, and content syndication sites associated with the contact.
        ///
        /// The key value is the URL that the LinkInfo object represents. The Link class represents a URL alternative that may not be the same as the key value, such as a shortened URL.
        /// </summary>
        public SortedLinkDictionary Links
        {
            // As with Events, any read of Links counts as an edit, since the collection is mutable
            // through the returned reference.
            get { _lastEditTime = DateTime.Now; return _links; }
        }

        /// <summary>Gets or sets the name of an individual or organization.
        ///
        /// This is the primary name value to which the other contact attributes are associated. The name value may also contain the person's full name in common, ordered format (such as first, middle, last, suffix). However, the separate individual components of a name may be stored in this object for ease of reference.
        ///
        /// This is the required name attribute for a contact.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>Gets or sets the sort order or customary pronunciation of a name for a group of individuals.
        ///
        /// The ordering should be relative in context of the present group, such as an alphabetical listing of individuals in the cast of a play, in reverse date of airing in a group of television episodes, etc.
        ///
        /// If specified, name sorts should only contain the attributes of the name attribute.
        /// </summary>
        public string NameSortAs
        {
            get { return _nameSortAs; }
            set { _nameSortAs = value; }
        }

        /// <summary>Gets or sets additional notes or comments for the contact.
        ///
        /// Notes are meta-data and should only give guidance to developers and end-users. Notes should not contain data that specifies how a contact should be used, or present copyrighted material that is not authorized for the contact.
        /// </summary>
        public string Notes
        {
            get { return _notes; }
            set { _notes = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the name of an organization that a contact represents.
        /// </summary>
        public string Organization
        {
            get { return _organization; }
            set { _organization = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the organizational title or position of a contact in an organization.
        /// </summary>
        public string OrganizationalTitle
        {
            get { return _organizationalTitle; }
            set { _organizationalTitle = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the phone number of a contact.
        ///
        /// This is the primary phone number used to contact the person. This phone number can be one that would also be used for work or to represent a general purpose contact. In context of an organization, this may relate to a general contact phone number to reach any one person within the organization.
        /// </summary>
        public string PersonalPhone
        {
            get { return _personalPhone; }
            set { _personalPhone = value; _lastEditTime = DateTime.Now; }
        }

        /// <summary>Gets or sets the work phone number of an organization contact.
        ///
        /// This is not the main phone number of the organization, but of the phone number of the individual within the organization.
        /// </summary>
        public string WorkPhone
        {
            get { return _workPhone; }
            set { _workPhone = value; _lastEditTime = DateTime.Now; }
        }

        private string _addressCity = string.Empty;
        private string _addressCountryRegion = string.Empty;
        private string _addressPostalCode = string.Empty;
        private string _addressStateProvince = string.Empty;
        private string _addressStreet = string.Empty;
        private string _alternateName = string.Empty;
        private string _description = string.Empty;
        private SortedDictionary<string, IdentityEvent> _events = new SortedDictionary<string, IdentityEvent>();
        /// <summary>
        /// Edit times use DateTime.Now, which is local time.
        /// </summary>
        private DateTime _lastEditTime = DateTime.Now;
        private SortedLinkDictionary _links = new SortedLinkDictionary();
        private string _name = string.Empty;
        private string _nameSortAs = string.Empty;
        private string _notes = string.Empty;
        private string _organization = string.Empty;
        private string _organizationalTitle = string.Empty;
        private string _personalPhone = string.Empty;
        private string _workPhone = string.Empty;

        /// <summary>Clears the attributes and resets the field values.
        /// </summary>
        public void Clear()
        {
            _addressCity = string.Empty;
            _addressCountryRegion = string.Empty;
            _addressPostalCode = string.Empty;
            _addressStateProvince = string.Empty;
            _addressStreet = string.Empty;
            _alternateName = string.Empty;
            _description = string.Empty;
            _events.Clear();
            _lastEditTime = DateTime.Now;
            _links.Clear();
            _name = string.Empty;
            _nameSortAs = string.Empty;
            _notes = string.Empty;
            _organization = string.Empty;
            _organizationalTitle = string.Empty;
            _personalPhone = string.Empty;
            _workPhone = string.Empty;
        }

        /// <summary>Makes a copy of an existing Contact object.
        /// </summary>
        /// <param name="contact">A Contact object to copy and use in the current instance.</param>
        /// <exception cref="System.ArgumentNullException">The contact parameter is null.</exception>
        public void Copy(Contact contact)
        {
            if (contact == null)
            {
                throw new ArgumentNullException("contact");
            }

            // Fields are cleared first, so nothing from the current contact survives the copy.
            this.Clear();

            this._addressCity = contact._addressCity;
            this._addressCountryRegion = contact._addressCountryRegion;
            this._addressPostalCode = contact._addressPostalCode;
            this._addressStateProvince = contact._addressStateProvince;
            this._addressStreet = contact._addressStreet;
            this._alternateName = contact._alternateName;

            this._description = contact._description;

            // Entries are added under the same keys with the same values as the source dictionary.
            foreach (KeyValuePair<string, IdentityEvent> kvp in contact._events)
            {
                if (!this._events.ContainsKey(kvp.Key))
                {
                    this._events.Add(kvp.Key, kvp.Value);
                }
            }

            // Copies the source's edit time, so the time stamped by Clear above is replaced.
            this._lastEditTime = new DateTime(contact._lastEditTime.Ticks);

            foreach (KeyValuePair<string, LinkInfo> kvp in contact._links)
            {
                if (!this._links.ContainsKey(kvp.Key))
                {
                    this._links.Add(kvp.Key, kvp.Value);
                }
            }

            this._name = contact._name;
            this._nameSortAs = contact._nameSortAs;
            this._notes = contact._notes;
            this._organization = contact._organization;
            this._organizationalTitle = contact._organizationalTitle;
            this._personalPhone = contact._personalPhone;
            this._workPhone = contact._workPhone;
        }
    }
}
