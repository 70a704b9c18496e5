using System;
using System.Collections.Generic;
using System.Linq;
using TorleLix.Evrelix.Net;

namespace TorleLix.Evrelix.Identity {
    /// <summary>
    /// Encapsulates contact (personal and work) data.
    /// </summary>
    public sealed class ContactInfo {
        #region Fields
        private string _addressCity = string.Empty;
        private string _addressCountryRegion = string.Empty;
        private string _addressPostalCode = string.Empty;
        private string _addressStateProvince = string.Empty;
        private string _addressStreet = string.Empty;
        private string _alternateName = string.Empty;
        private string _description = string.Empty;
        private SortedDictionary<string, IdentityEvent> _events = new SortedDictionary<string, IdentityEvent>();
        /// <summary>
        /// Stamped at construction; afterwards only the stamping setters, Clear, Copy and the
        /// Events and Links getters change it.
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
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets/sets the city of the address.
        /// </summary>
        public string AddressCity {
            get { return _addressCity; }
            set {
                // Every assignment stamps the edit time, even one that repeats the current value.
                _addressCity = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the country or region of the address.
        /// </summary>
        public string AddressCountryRegion {
            get { return _addressCountryRegion; }
            set {
                _addressCountryRegion = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the zip, postal or equivalent code of the address.
        /// </summary>
        public string AddressPostalCode {
            get { return _addressPostalCode; }
            set {
                _addressPostalCode = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the state or province of the address.
        /// </summary>
        public string AddressStateProvince {
            get { return _addressStateProvince; }
            set {
                _addressStateProvince = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the street(s) and number(s) of the address.
        /// </summary>
        public string AddressStreet {
            get { return _addressStreet; }
            set {
                _addressStreet = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets an alternateName.
        /// </summary>
        public string AlternateName {
            // The Name, AlternateName, Description and NameSortAs setters leave LastEditTime
            // unchanged, unlike the address, notes, organization and phone setters.
            get { return _alternateName; }
            set { _alternateName = value; }
        }

        /// <summary>
        /// Gets/sets a description.
        /// </summary>
        public string Description {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets the dictionary of events.
        /// </summary>
        public SortedDictionary<string, IdentityEvent> Events {
            get {
                // Stamped on every read, because the caller gets the live dictionary and may
                // change it with no setter involved; merely reading Events counts as an edit.
                _lastEditTime = DateTime.Now;
                return _events;
            }
        }

        /// <summary>
        /// Gets the date and time this instance was last edited.
        /// </summary>
        public DateTime LastEditTime {
            get { return _lastEditTime; }
        }

        /// <summary>
        /// Gets the dictionary of links.
        /// </summary>
        public SortedLinkDictionary Links {
            get {
                // As with Events, any access to the live collection counts as an edit.
                _lastEditTime = DateTime.Now;
                return _links;
            }
        }

        /// <summary>
        /// Gets/sets a Name value.
        /// </summary>
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets/sets the full name (including title) of the individual to use when alphabetizing the instance.  
        /// Blank no longer substitutes to Name.
        /// </summary>
        public string NameSortAs {
            get { return _nameSortAs; }
            set { _nameSortAs = value; }
        }

        /// <summary>
        /// Gets/sets any notes (with carriage returns) relating to the contact.
        /// </summary>
        public string Notes {
            get { return _notes; }
            set {
                _notes = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the organization.
        /// </summary>
        public string Organization {
            get { return _organization; }
            set {
                _organization = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the title within the organization.
        /// </summary>
        public string OrganizationalTitle {
            get { return _organizationalTitle; }
            set {
                _organizationalTitle = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the personal phone number.
        /// </summary>
        public string PersonalPhone {
            get { return _personalPhone; }
            set {
                _personalPhone = value;
                _lastEditTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/sets the work phone number.
        /// </summary>
        public string WorkPhone {
            get { return _workPhone; }
            set {
                _workPhone = value;
                _lastEditTime = DateTime.Now;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Resets properties to defaults.
        /// </summary>
        public void Clear() {
            _addressCity = string.Empty;
            _addressCountryRegion = string.Empty;
            _addressPostalCode = string.Empty;
            _addressStateProvince = string.Empty;
            _addressStreet = string.Empty;
            _alternateName = string.Empty;
            _description = string.Empty;
            _events.Clear();
            // Clearing counts as an edit, so the time becomes now rather than a default.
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

        /// <summary>
        /// Updates the contact in properties for this instance with those of another.
        /// </summary>
        /// <param name="contact">The source of values to copy.</param>
        public void Copy(ContactInfo contact) {
            if (contact == null) { throw new ArgumentNullException("contact"); }
            // Clear stamps the current time; the source's time assigned below replaces it, so a
            // copy carries the source's edit time, not the time of copying.
            Clear();
            _addressCity = contact._addressCity;
            _addressCountryRegion = contact._addressCountryRegion;
            _addressPostalCode = contact._addressPostalCode;
            _addressStateProvince = contact._addressStateProvince;
            _addressStreet = contact._addressStreet;
            _alternateName = contact._alternateName;
            _description = contact._description;
            // Reads the source's fields, not its Events and Links getters, so copying does not
            // restamp the source's edit time. After Clear the filter passes every key, and the
            // dictionary stays this instance's own, filled entry by entry.
            foreach (var thisKvp in contact._events.Where(thisKvp => !_events.ContainsKey(thisKvp.Key))) {
                _events.Add(thisKvp.Key, thisKvp.Value);
            }
            // Rebuilding from Ticks keeps the same instant, but the Kind becomes Unspecified
            // rather than the Local that DateTime.Now gives.
            _lastEditTime = new DateTime(contact._lastEditTime.Ticks);
            // As with events, the source field is read directly and entries go into this
            // instance's own collection.
            foreach (var thisKvp in contact._links.Where(thisKvp => !_links.ContainsKey(thisKvp.Key))) {
                _links.Add(thisKvp.Key, thisKvp.Value);
            }
            _name = contact._name;
            _nameSortAs = contact._nameSortAs;
            _notes = contact._notes;
            _organization = contact._organization;
            _organizationalTitle = contact._organizationalTitle;
            _personalPhone = contact._personalPhone;
            _workPhone = contact._workPhone;
        }
        #endregion Methods
    }
}
