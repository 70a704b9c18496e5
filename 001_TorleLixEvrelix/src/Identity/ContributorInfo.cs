using System;
using System.Collections.Generic;

namespace TorleLix.Evrelix.Identity {
    /// <summary>
    /// Encapsulates data used by describing a contribution to a work.
    /// </summary>
    public sealed class ContributorInfo {
        #region Fields
        private string _alternateName = string.Empty;
        private string _contribution = string.Empty;
        private string _group = string.Empty;
        /// <summary>
        /// Starts at 1, the lowest value the GroupOrder setter accepts; Clear restores the same
        /// value.
        /// </summary>
        private int _groupOrder = 1;
        /// <summary>
        /// Never replaced: Clear and Copy empty and refill this list, so a reference taken from
        /// MarcCodes stays attached to this instance.
        /// </summary>
        private List<MarcCode> _marcCodes = new List<MarcCode>();
        private string _name = string.Empty;
        private string _nameSortAs = string.Empty;
        private string _organization = string.Empty;
        private string _title = string.Empty;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets/sets an alternateName value.
        /// </summary>
        public string AlternateName {
            get { return _alternateName; }
            set { _alternateName = value; }
        }

        /// <summary>
        /// Gets/sets a value describing the contribution.
        /// </summary>
        public string Contribution {
            get { return _contribution; }
            set { _contribution = value; }
        }

        /// <summary>
        /// Gets/sets a Group value.
        /// </summary>
        public string Group {
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// Gets/sets the groupOrder value.
        /// </summary>
        public int GroupOrder {
            get { return _groupOrder; }
            set {
                // Zero and negative positions are rejected; there is no upper bound.
                if (value < 1) {
                    throw new ArgumentException("value is less than one.");
                }
                _groupOrder = value;
            }
        }

        /// <summary>
        /// Gets the list of code describing the contribution.
        /// </summary>
        public List<MarcCode> MarcCodes {
            get { return _marcCodes; }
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
        /// Gets/sets an Organization value.
        /// </summary>
        public string Organization {
            get { return _organization; }
            set { _organization = value; }
        }

        /// <summary>
        /// Gets/sets a Title value.
        /// </summary>
        public string Title {
            get { return _title; }
            set { _title = value; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Resets properties to defaults.
        /// </summary>
        public void Clear() {
            _alternateName = string.Empty;
            _contribution = string.Empty;
            _group = string.Empty;
            _groupOrder = 1;
            _marcCodes.Clear();
            _name = string.Empty;
            _nameSortAs = string.Empty;
            _organization = string.Empty;
            _title = string.Empty;
        }

        /// <summary>
        /// Updates the values in properties for this instance with those of another.
        /// </summary>
        /// <param name="contributor">The source of values to copy.</param>
        public void Copy(ContributorInfo contributor) {
            if (contributor == null) { throw new ArgumentNullException("contributor"); }
            // Clear empties this instance's code list first, so the source's codes are not
            // appended to old ones.
            Clear();
            _alternateName = contributor._alternateName;
            _contribution = contributor._contribution;
            _group = contributor._group;
            // Copied straight into the field; the source value already passed the setter's check.
            _groupOrder = contributor._groupOrder;
            // Entries are added one by one, so the two instances keep separate lists; adding or
            // removing a code on one does not change the other.
            for (var i = 0; i < contributor._marcCodes.Count; i++) {
                _marcCodes.Add(contributor._marcCodes[i]);
            }
            _name = contributor._name;
            _nameSortAs = contributor._nameSortAs;
            _organization = contributor._organization;
            _title = contributor._title;
        }
        #endregion Methods
    }
}
