/*
 * Holds the descriptive fields of one contributor. All strings start empty, a group position
 * starts at one, and there is a list of MarcCode values. Clear returns every field to those
 * defaults, and Copy builds on Clear, so a copied instance keeps its own list object while taking
 * over the source's strings, position and list entries.
 */
using System;
using System.Collections.Generic;

namespace TorleLix.Evrelix.Identity
{
	public sealed class Contributor
	{
		private string _alternateName = string.Empty;

		private string _contribution = string.Empty;

		private string _group = string.Empty;

		/// <summary>
		/// Position within the group. One is the lowest value the setter accepts and the value
		/// Clear restores.
		/// </summary>
		private int _groupOrder = 1;

		private List<MarcCode> _marcCodes = new List<MarcCode>();

		private string _name = string.Empty;

		private string _nameSortAs = string.Empty;

		private string _organization = string.Empty;

		private string _title = string.Empty;

		public string AlternateName
		{
			get
			{
				return  _alternateName;
			}
			set
			{
				 _alternateName = value;
			}
		}

		public string Contribution
		{
			get
			{
				return  _contribution;
			}
			set
			{
				 _contribution = value;
			}
		}

		public string Group
		{
			get
			{
				return  _group;
			}
			set
			{
				 _group = value;
			}
		}

		public int GroupOrder
		{
			get
			{
				return  _groupOrder;
			}
			set
			{
				if (value < 1)
				{
					throw new ArgumentException("value is less than one.");
				}

				 _groupOrder = value;
			}
		}

		/// <summary>
		/// There is no setter, so callers add and remove codes on this same list. Clear and Copy
		/// empty and refill it in place rather than replacing it.
		/// </summary>
		public List<MarcCode> MarcCodes
		{
			get
			{
				return  _marcCodes;
			}
		}

		public string Name
		{
			get
			{
				return  _name;
			}
			set
			{
				 _name = value;
			}
		}

		public string NameSortAs
		{
			get
			{
				return  _nameSortAs;
			}
			set
			{
				 _nameSortAs = value;
			}
		}

		public string Organization
		{
			get
			{
				return  _organization;
			}
			set
			{
				 _organization = value;
			}
		}

		public string Title
		{
			get
			{
				return  _title;
			}
			set
			{
				 _title = value;
			}
		}

		public void Clear()
		{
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

		public void Copy(Contributor contributor)
		{
			if (contributor == null)
			{
				throw new ArgumentNullException("contributor");
			}

			// Clearing first empties this instance's list, so the loop below appends to an empty
			// list and the result holds only the source's codes, not both sets.
			Clear();
			_alternateName = contributor._alternateName;
			_contribution = contributor._contribution;
			_group = contributor._group;
			_groupOrder = contributor._groupOrder;

			for (var index = 0; index < contributor._marcCodes.Count; index++)
			{
				_marcCodes.Add(contributor._marcCodes[index]);
			}

			_name = contributor._name;
			_nameSortAs = contributor._nameSortAs;
			_organization = contributor._organization;
			_title = contributor._title;
		}
	}
}
