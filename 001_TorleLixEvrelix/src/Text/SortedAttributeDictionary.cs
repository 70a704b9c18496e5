using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace TorleLix.Evrelix.Text
{
	/// <summary>
	/// <para>Represents a collection of <see cref="System.String"/> objects sorted by name.</para>
	/// </summary>
	public sealed class SortedAttributeDictionary : SortedDictionary<string, string>
	{
		/// <summary>
		/// <para>Adds a range of <see cref="System.String"/> objects to the collection.</para>
		/// </summary>
		/// <param name="attributes">The <see cref="SortedAttributeDictionary"/> to copy from.</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="attributes"/> parameter is a null reference.</exception>
		public void AddRange(SortedAttributeDictionary attributes)
		{
			// Only a null argument is rejected; an empty source collection leaves this instance
			// untouched.
			if(attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}

			if(attributes.Count == 0)
			{
				return;
			}

			foreach(KeyValuePair<string, string> item in attributes)
			{
				// Existing keys are overwritten rather than rejected, so the incoming collection
				// wins on every shared name.
				if(!this.ContainsKey(item.Key))
				{
					this.Add(item.Key, item.Value);
				}
				else
				{
					this[item.Key] = item.Value;
				}
			}
		}

		/// <summary>
		/// <para>Copies the collection from an existing <see cref="SortedAttributeDictionary"/>, overwriting the exiting collection.</para>
		/// </summary>
		/// <param name="attributes">The <see cref="SortedAttributeDictionary"/> to copy from.</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="attributes"/> parameter is a null reference.</exception>
		public void Copy(SortedAttributeDictionary attributes)
		{
			if(attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}

			// Clearing first makes the result an exact copy of the source, an empty one included;
			// Add cannot meet a duplicate because the source keys are already unique.
			this.Clear();
			if(attributes.Count == 0)
			{
				return;
			}

			foreach(KeyValuePair<string, string> item in attributes)
			{
				this.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// <para>Reconstitutes a collection from its serialized data.</para>
		/// </summary>
		/// <param name="value">The serialized data from which to reconstitute the collection.</param>
		/// <param name="itemTag">The name of the xml elements that contains the serialized data.</param>
		/// <param name="idAttribute">The name of the xml attribute that identifies each member of the collection.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/>, <para> <paramref name="itemTag"/>,</para> or <para> <paramref name="idAttribute"/></para> parameter is a null reference. -or- The <paramref name="value"/>, <para> <paramref name="itemTag"/>,</para> or <para> <paramref name="idAttribute"/></para> parameter is an empty string.</exception>
		public void Deserialize(string value, string itemTag, string idAttribute)
		{
			if(String.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}
			if(String.IsNullOrEmpty(itemTag))
			{
				throw new ArgumentException("itemTag is null or empty.");
			}
			if(String.IsNullOrEmpty(idAttribute))
			{
				throw new ArgumentException("idAttribute is null or empty.");
			}

			// The collection is emptied before parsing, so any parse failure leaves it partly
			// filled rather than in its prior state.
			this.Clear();
			using(StringReader sr = new StringReader(value))
			{
				XmlReader xr = XmlReader.Create(sr);
				while(xr.Read())
				{
					// Matching is by element name only, ignoring namespace and depth, so any
					// element with this name anywhere in the document is taken as an item.
					if(xr.Name == itemTag)
					{
						string myKey = xr.GetAttribute(idAttribute);
						// ReadString moves the reader past the element text, and the next Read
						// continues from there.
						string myValue = xr.ReadString();
						// Items without the id attribute are skipped; a duplicate id makes Add
						// throw ArgumentException.
						if(!String.IsNullOrEmpty(myKey) && myValue != null)
						{
							this.Add(myKey, myValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// <para>Determines whether the specified collection is the same as the current instance.</para>
		/// </summary>
		/// <param name="attributes">The collection to compare to the current instance.</param>
		/// <returns>true, if the specified collection is the same as the current instance; otherwise, false.</returns>
		public bool Equals(SortedAttributeDictionary attributes)
		{
			return Equals(this, attributes);
		}

		/// <summary>
		/// <para>Determines whether two collection objects are the same.</para>
		/// </summary>
		/// <param name="attributes1">The first collection to compare.</param>
		/// <param name="attributes2">The second collection to compare.</param>
		/// <returns>true, if <paramref name="attributes1"/> is the same as <paramref name="attributes2"/>; otherwise, false.</returns>
		public static bool Equals(SortedAttributeDictionary attributes1, SortedAttributeDictionary attributes2)
		{
			// Null collections throw rather than compare. An empty collection equals only another
			// empty one.
			if(attributes1 == null)
			{
				throw new ArgumentNullException("attributes1");
			}

			if(attributes1.Count == 0 && attributes2 != null)
			{
				return attributes2.Count == 0;
			}

			if(attributes2 == null)
			{
				throw new ArgumentNullException("attributes2");
			}

			if(attributes2.Count == 0)
			{
				return false;
			}

			if(attributes1.Count != attributes2.Count)
			{
				return false;
			}

			// The members are compared pair by pair in key order.
			return System.Linq.Enumerable.SequenceEqual(attributes1, attributes2);
		}

		/// <summary>
		/// <para>Merges a collection with an existing <see cref="SortedAttributeDictionary"/>.</para>
		/// </summary>
		/// <param name="attributes">The <see cref="SortedAttributeDictionary"/> to merge.</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="attributes"/> parameter is a null reference.</exception>
		public void Merge(SortedAttributeDictionary attributes)
		{
			if(attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}

			if(attributes.Count == 0)
			{
				return;
			}

			foreach(KeyValuePair<string, string> item in attributes)
			{
				// Same overwrite rule as AddRange: incoming values replace existing ones for
				// shared keys.
				if(!this.ContainsKey(item.Key))
				{
					this.Add(item.Key, item.Value);
				}
				else
				{
					this[item.Key] = item.Value;
				}
			}
		}

		/// <summary>
		/// <para>Reconstitutes a collection from its string value.</para>
		/// </summary>
		/// <param name="value">The serialized data from which to reconstitute the collection.</param>
		/// <param name="separator">The character used to separate individualy collection member.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> parameter is a null reference. -or- The <paramref name="value"/> parameter is an empty string.</exception>
		/// <exception cref="System.ArgumentException">The <paramref name="separator"/> parameter is a null reference. -or- The <paramref name="separator"/> parameter is an empty string.</exception>
		public void ParseString(string value, string separator)
		{
			if(String.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			if(String.IsNullOrEmpty(separator))
			{
				throw new ArgumentException("separator null or empty.");
			}

			// The collection is cleared before splitting, so an input with no valid pairs leaves
			// it empty.
			this.Clear();

			string[] items = value.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string item in items)
			{
				// Pairs whose key or value contains '=' split into more than two parts and are
				// dropped, as are pairs with an empty key or value; for example "a=1;b=;c=2=3"
				// with ";" gives only a=1.
				string[] pair = item.Split('=');
				if(pair.Length == 2 && !String.IsNullOrEmpty(pair[0]) && !String.IsNullOrEmpty(pair[1]))
				{
					// A repeated key makes Add throw ArgumentException.
					Add(pair[0], pair[1]);
				}
			}
		}

		/// <summary>
		/// <para>Reconstitutes a collection from its url encoded value.</para>
		/// </summary>
		/// <param name="value">The url encoded value from which to reconstitute the collection.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> parameter is a null reference. -or- The <paramref name="value"/> parameter is an empty string.</exception>
		public void ParseUrlEncodedString(string value)
		{
			if(String.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			this.Clear();

			string[] items = value.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string item in items)
			{
				// Splitting happens before unescaping, so an encoded "%3D" in a key or value
				// survives as '=' only after the split.
				// An empty value is kept, as ToUrlEncodedString writes it.
				string[] pair = item.Split(new char[] { '=' });
				if(pair.Length == 2 && !String.IsNullOrEmpty(pair[0]))
				{
					// A repeated key after unescaping makes Add throw ArgumentException.
					Add(Uri.UnescapeDataString(pair[0]), Uri.UnescapeDataString(pair[1]));
				}
			}
		}

		/// <summary>
		/// <para>Removes a collection member based on the provided value.</para>
		/// </summary>
		/// <param name="value">The string value of a collection member to remove.</param>
		/// <returns>True, if the member was removed list; otherwise, false;</returns>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> parameter is a null reference. -or- The <paramref name="value"/> parameter is an empty string.</exception>
		public bool RemoveValue(string value)
		{
			if(String.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value null or empty.");
			}

			string myKey = null;
			// The scan follows key order, so when several members hold the same value only the one
			// with the lowest key is removed.
			foreach(KeyValuePair<string, string> item in this)
			{
				if(item.Value == value)
				{
					myKey = item.Key;
					break;
				}
			}

			if(myKey != null)
			{
				Remove(myKey);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// <para>Serializes the collection into an xml string.</para>
		/// </summary>
		/// <param name="containerTag">The optional name of the xml element that contains the collection.</param>
		/// <param name="containerNamespace">The optional xml namespace of the xml element that contains the collection.</param>
		/// <param name="itemTag">The name of the xml elements that contains the serialized data.</param>
		/// <param name="idAttribute">The name of the xml attribute that identifies each member of the collection.</param>
		/// <returns>An xml string representing the collection.</returns>
		/// <exception cref="System.ArgumentException">The <paramref name="containerTag"/> parameter is a null reference. -or- The <paramref name="containerNamespace"/> parameter is a null reference. -or- The <paramref name="itemTag"/> parameter is a null reference. -or- The <paramref name="itemTag"/> parameter is an empty string. -or- The <paramref name="idAttribute"/> parameter is a null reference. -or- The <paramref name="idAttribute"/> parameter is an empty string.</exception>
		public string Serialize(string containerTag, string containerNamespace, string itemTag, string idAttribute)
		{
			// Null is rejected, but an empty containerTag or containerNamespace is allowed and
			// means no container element or no namespace.
			if(containerTag == null)
			{
				throw new ArgumentNullException("containerTag");
			}

			if(containerNamespace == null)
			{
				throw new ArgumentNullException("containerNamespace");
			}

			if(String.IsNullOrEmpty(itemTag))
			{
				throw new ArgumentException("itemTag is null or empty.");
			}

			if(String.IsNullOrEmpty(idAttribute))
			{
				throw new ArgumentException("idAttribute is null or empty.");
			}

			StringBuilder xmlValue = new StringBuilder();
			XmlWriterSettings xws = new XmlWriterSettings();
			// Fragment conformance lets the items be written with no single root when no container
			// tag is given.
			xws.ConformanceLevel = ConformanceLevel.Fragment;
			XmlWriter xw = XmlWriter.Create(xmlValue, xws);
			if(!String.IsNullOrEmpty(containerTag))
			{
				if(!String.IsNullOrEmpty(containerNamespace))
				{
					xw.WriteStartElement(containerTag, containerNamespace);
				}
				else
				{
					xw.WriteStartElement(containerTag);
				}
			}

			foreach(KeyValuePair<string, string> pair in this)
			{
				xw.WriteStartElement(itemTag);
				xw.WriteAttributeString(idAttribute, pair.Key);
				xw.WriteString(pair.Value);
				xw.WriteEndElement();
			}

			if(!String.IsNullOrEmpty(containerTag))
			{
				xw.WriteEndElement();
			}
			// The writer is only flushed, not closed, so the container end tag must be written
			// explicitly above.
			xw.Flush();
			return xmlValue.ToString();
		}

		/// <summary>
		/// <para>Returns a separated list of all the values of the <see cref="SortedAttributeDictionary"/> object </para>
		/// </summary>
		/// <returns>A separated <see cref="System.String"/> representing each value of the collection.</returns>
		public override string ToString()
		{
			return ToString(",");
		}

		/// <summary>
		/// <para>Returns a string separated list of all the values of the <see cref="SortedAttributeDictionary"/> object </para>
		/// </summary>
		/// <param name="separator">The character used to separate individual values.</param>
		/// <returns>A string separated list representing each value of the collection.</returns>
		/// <exception cref="System.ArgumentException">The separator argument is a null reference.</exception>
		/// <exception cref="System.ArgumentException">The separator argument is an empty string.</exception>
		public string ToString(string separator)
		{
			if(String.IsNullOrEmpty(separator))
			{
				throw new ArgumentException("separator is null or empty.");
			}

			if(Count == 0)
			{
				return String.Empty;
			}

			StringBuilder stringValue = new StringBuilder();

			int i = 0;
			foreach(KeyValuePair<string, string> item in this)
			{
				stringValue.Append(item.Key + "=" + item.Value);
				// The separator goes between members only; for example {a=1, b=2} with "," gives
				// "a=1,b=2".
				if(!String.IsNullOrEmpty(separator) && i < Count - 1)
				{
					stringValue.Append(separator);
				}
				i++;
			}
			return stringValue.ToString();
		}

		/// <summary>
		/// <para>Returns a string array consisting of "name=value" pairs for each member of the collection.</para>
		/// </summary>
		/// <returns>A string array consisting of "name=value" pairs for each member of the collection.</returns>
		public string[] ToStrings()
		{
			return ToStrings("=");
		}

		/// <summary>
		/// <para>Returns a string array consisting of "name[separator]value" pairs for each member of the collection.</para>
		/// </summary>
		/// <param name="separator">The separator character between each "name" and "value" pair.</param>
		/// <returns>A string array consisting of "name[separator]value" pairs for each member of the collection.</returns>
		public string[] ToStrings(string separator)
		{
			if(string.IsNullOrEmpty(separator))
			{
				throw new ArgumentException("separator is null or empty.");
			}

			// An empty collection returns null, not an empty array, so callers must check for
			// null.
			if(Count == 0)
			{
				return null;
			}

			List<string> stringItems = new List<string>();

			foreach(KeyValuePair<string, string> item in this)
			{
				stringItems.Add(item.Key + separator + item.Value);
			}

			return stringItems.ToArray();
		}

		/// <summary>
		/// <para>Returns a url encoded list of all the values of the <see cref="SortedAttributeDictionary"/> object </para>
		/// </summary>
		/// <returns>A url encoded <see cref="System.String"/> representing each value of the collection </returns>
		public string ToUrlEncodedString()
		{
			StringBuilder urlEncodedValue = new StringBuilder();
			if(Count == 0)
			{
				return urlEncodedValue.ToString();
			}

			int i = 0;
			foreach(KeyValuePair<string, string> item in this)
			{
				// Keys and values are percent-encoded so '&' and '=' in them cannot break the pair
				// structure that ParseUrlEncodedString relies on.
				urlEncodedValue.Append(Uri.EscapeDataString(item.Key) + "=" + Uri.EscapeDataString(item.Value));
				if(i < Count - 1)
				{
					urlEncodedValue.Append("&");
				}
				i++;
			}
			return urlEncodedValue.ToString();
		}

		/// <summary>
		/// <para>Retrieves a collection name based on the provided value.</para>
		/// </summary>
		/// <param name="value">The value of the key to get.</param>
		/// <returns>The name, if the value is found; otherwise, an empty string.</returns>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> parameter is a null reference. -or- The <paramref name="value"/> parameter is an empty string.</exception>
		public string TryGetKey(string value)
		{
			if(String.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			string myKey = String.Empty;
			// The scan follows key order, so with duplicate values the lowest key is returned; no
			// match gives an empty string.
			foreach(KeyValuePair<string, string> item in this)
			{
				if(item.Value == value)
				{
					myKey = item.Key;
					break;
				}
			}
			return myKey;
		}
	}
}
