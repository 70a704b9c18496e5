using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace TorleLix.Evrelix.Net
{
	/// <summary>
	/// <para>Represents a collection of <see cref="System.Uri"/> objects sorted by name, addressed by <see cref="System.Uri.AbsoluteUri"/>.</para>
	/// </summary>
	/// <remarks>The <see cref="Uri"/> parameter cannot be an empty string ("").</remarks>
	public sealed class SortedLinkDictionary : SortedDictionary<string, LinkInfo>
	{
		/// <summary>
		/// <para>Adds a URI to the collection.</para>
		/// </summary>
		/// <param name="uri">The <see cref="System.Uri"/> member to add.</param>
		/// <param name="description">A short string describing the URI.</param>
		/// <param name="category">The category that the URI belongs to.</param>
		/// <param name="creationTime">The creation time for the URI.</param>
		/// <param name="lastAccessTime">The last access time for the URI.</param>
		/// <param name="expirationTime">The expiration time for the URI.</param>
		/// <exception cref="System.ArgumentException">The uri already exists in the collection. -or- The description or category parameter is a null reference. -or- The description or category parameter is an empty string.</exception>
		public void Add(Uri uri, string description, string category, DateTime creationTime, DateTime lastAccessTime, DateTime expirationTime)
		{
			// The uri argument is not checked for null and throws NullReferenceException if
			// missing; entries are keyed by AbsoluteUri, so equivalent forms of one address
			// collide.
			if(ContainsKey(uri.AbsoluteUri))
			{
				throw new ArgumentException("uri already exists in collection.");
			}

			if(String.IsNullOrEmpty(description))
			{
				throw new ArgumentException("description is null or empty.");
			}

			if(String.IsNullOrEmpty(category))
			{
				throw new ArgumentException("category is null or empty.");
			}

			LinkInfo link = new LinkInfo(uri);
			link.Category = category;
			link.CreationTime = creationTime;
			link.Description = description;
			link.ExpirationTime = expirationTime;
			link.LastAccessTime = lastAccessTime;
			// The key is taken from the LinkInfo's Uri, which must give the same AbsoluteUri as
			// the one checked above.
			Add(link.Uri.AbsoluteUri, link);
		}

		/// <summary>
		/// <para>Adds a <see cref="LinkInfo"/> member to the collection.</para>
		/// </summary>
		/// <param name="link">The <see cref="LinkInfo"/> member to add.</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="link"/> parameter is a null reference.</exception>
		public void Add(LinkInfo link)
		{
			if(link == null)
			{
				throw new ArgumentNullException("link");
			}

			// Checked here so a duplicate gives a clear message instead of the dictionary's own
			// exception.
			if(ContainsKey(link.Uri.AbsoluteUri))
			{
				throw new ArgumentException("uri already exists in collection.");
			}

			Add(link.Uri.AbsoluteUri, link);
		}

		/// <summary>
		/// <para>Determines whether the collection member exists.</para>
		/// </summary>
		/// <param name="uri">The <see cref="System.Uri"/> to check.</param>
		/// <returns>True, if the <see cref="SortedLinkDictionary"/> contains an element with the specified uri; otherwise, false.</returns>
		public bool Contains(Uri uri)
		{
			return ContainsKey(uri.AbsoluteUri);
		}

		/// <summary>
		/// <para>Reconstitutes a collection from its serialized data.</para>
		/// </summary>
		/// <param name="value">The serialized data from which to reconstitute the collection.</param>
		/// <param name="itemTag">The name of the xml elements that contains the serialized data.</param>
		/// <exception cref="System.ArgumentException">The <paramref name="value"/> parameter is a null reference. -or- The <paramref name="value"/> parameter is an empty string. -or- The <paramref name="itemTag"/> parameter is a null reference. -or- The <paramref name="itemTag"/> parameter is an empty string.</exception>
		public void Deserialize(string value, string itemTag)
		{
			if(String.IsNullOrEmpty(value))
			{
				throw new ArgumentException("value is null or empty.");
			}

			if(String.IsNullOrEmpty(itemTag))
			{
				throw new ArgumentException("itemTag is null or empty.");
			}

			Clear();
			using(StringReader sr = new StringReader(value))
			{
				XmlReader xr = XmlReader.Create(sr);
				while(xr.Read())
				{
					if(xr.Name == itemTag)
					{
						// A missing "uri" attribute makes the Uri constructor throw; a missing
						// time attribute makes XmlConvert throw.
						LinkInfo link = new LinkInfo(new Uri(xr.GetAttribute("uri")));
						link.Category = xr.GetAttribute("category");
						// Times are read as UTC, matching the UTC form written by Serialize.
						link.CreationTime = XmlConvert.ToDateTime(xr.GetAttribute("creationTime"), XmlDateTimeSerializationMode.Utc);
						link.LastAccessTime = XmlConvert.ToDateTime(xr.GetAttribute("lastAccessTime"), XmlDateTimeSerializationMode.Utc);
						link.ExpirationTime = XmlConvert.ToDateTime(xr.GetAttribute("expirationTime"), XmlDateTimeSerializationMode.Utc);
						// Read last because ReadString moves the reader past the element, after
						// which its attributes are no longer available.
						link.Description = xr.ReadString();
						// A repeated uri makes Add throw ArgumentException after the collection
						// has already been cleared.
						Add(link.Uri.AbsoluteUri, link);
					}
				}
			}
		}

		/// <summary>
		/// <para>Removes a collection member based on the provided Uri.</para>
		/// </summary>
		/// <param name="uri">The element to remove.</param>
		/// <returns>True, if the <see cref="Uri"/> was removed list; otherwise, false;</returns>
		public bool Remove(Uri uri)
		{
			return Remove(uri.AbsoluteUri);
		}

		/// <summary>
		/// <para>Serializes the collection into an xml string.</para>
		/// </summary>
		/// <param name="containerTag">The xml element that contains the collection.</param>
		/// <param name="itemTag">The xml element that contains each member of the collection.</param>
		/// <returns>An xml string representing the collection.</returns>
		/// <exception cref="System.ArgumentException">The <paramref name="containerTag"/> parameter is a null reference. -or- The <paramref name="containerTag"/> parameter is an empty string. -or- The <paramref name="itemTag"/> parameter is a null reference. -or- The <paramref name="itemTag"/> parameter is an empty string.</exception>
		public string Serialize(string containerTag, string itemTag)
		{
			if(String.IsNullOrEmpty(containerTag))
			{
				throw new ArgumentException("containerTag is null or empty.");
			}

			if(String.IsNullOrEmpty(itemTag))
			{
				throw new ArgumentException("itemTag is null or empty.");
			}

			XmlWriterSettings xws = new XmlWriterSettings();
			xws.ConformanceLevel = ConformanceLevel.Fragment;
			StringBuilder buffer = new StringBuilder();
			XmlWriter xw = XmlWriter.Create(buffer, xws);
			// The container element is required here, unlike SortedAttributeDictionary, so the
			// output always has one root.
			xw.WriteStartElement(containerTag);
			foreach(KeyValuePair<string, LinkInfo> item in this)
			{
				xw.WriteStartElement(itemTag);
				xw.WriteAttributeString("uri", item.Key);
				xw.WriteAttributeString("category", item.Value.Category);
				xw.WriteAttributeString("creationTime", XmlConvert.ToString(item.Value.CreationTime, XmlDateTimeSerializationMode.Utc));
				xw.WriteAttributeString("lastAccessTime", XmlConvert.ToString(item.Value.LastAccessTime, XmlDateTimeSerializationMode.Utc));
				xw.WriteAttributeString("expirationTime", XmlConvert.ToString(item.Value.ExpirationTime, XmlDateTimeSerializationMode.Utc));
				xw.WriteString(item.Value.Description);
				xw.WriteEndElement();
			}
			xw.WriteEndElement();
			xw.Flush();
			return buffer.ToString();
		}

		/// <summary>
		/// <para>Updates a uri member to the collection.</para>
		/// </summary>
		/// <param name="uri">The <see cref="System.Uri"/> member to add.</param>
		/// <param name="description">A short string describing the uri.</param>
		/// <param name="category">The category that the uri belongs to.</param>
		/// <param name="creationTime">The creation time for the uri.</param>
		/// <param name="lastAccessTime">The last access time for the uri.</param>
		/// <param name="expirationTime">The expiration time for the uri.</param>
		/// <exception cref="System.ArgumentException">The uri does not exists in the collection. -or- The <paramref name="description"/> or <paramref name="category"/> parameter is a null reference. -or- The description or category parameter is an empty string.</exception>
		public void UpdateLink(Uri uri, string description, string category, DateTime creationTime, DateTime lastAccessTime, DateTime expirationTime)
		{
			if(!ContainsKey(uri.AbsoluteUri))
			{
				throw new ArgumentException("uri not found in collection.");
			}

			if(String.IsNullOrEmpty(description))
			{
				throw new ArgumentException("description is null or empty.");
			}

			if(String.IsNullOrEmpty(category))
			{
				throw new ArgumentException("category is null or empty.");
			}

			// A new LinkInfo replaces the stored one, so only these fields carry over and any
			// other state on the old instance is lost.
			LinkInfo link = new LinkInfo(uri);
			link.Category = category;
			link.CreationTime = creationTime;
			link.Description = description;
			link.ExpirationTime = expirationTime;
			link.LastAccessTime = lastAccessTime;
			this[uri.AbsoluteUri] = link;
		}
	}
}
