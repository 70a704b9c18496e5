using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using TorleLix.Evrelix.IO;

namespace TorleLix.Evrelix.Identity
{
    /// <summary>Supports a lightweight system of role-based authentication using user roles and resources.
    /// User roles use a simple collection of role strings and hashed passwords.
    /// Resources are mapped to user roles using a collection of resource and associated role values.
    /// </summary>
    /// <example>
    /// This example demonstrates use of the CompactRoles class.
    /// <code>
    /// using System;
    /// using System.Collections.Generic;
    /// using System.Text;
    /// using TorleLix.Evrelix.Identity;
    ///
    /// namespace TorleLix.Evrelix.Identity.Examples
    /// {
    ///     class ExampleCompactRoles
    ///     {
    ///         /// &lt;summary&gt;The main entry point for the application.&lt;/summary&gt;
    ///         [STAThread]
    ///         static void Main(string[] args)
    ///         {
    ///             CompactRoles roles = new CompactRoles();
    ///             roles.Add("Sales", "keyboard cat");
    ///             roles.Add("Developers", "ascii art tips");
    ///             roles.Add("Admins", "X42d5H41");
    ///             roles.AddResource("Sales", "http://127.0.01/sales");
    ///             roles.AddResource("Developers", "http://127.0.01/devs");
    ///             roles.AddResource("Admins", "http://127.0.01/admin");
    ///             roles.AddResource("Admins", "http://127.0.0.1/reports");
    ///             roles.AddResource("Guests", "http://127.0.0.1/downloads");
    ///
    ///             // To serialize roles to SharpRoles.xml
    ///             string serializedRoles = roles.Serialize();
    ///             File.WriteAllText("SharpRoles.xml", serializedRoles);
    ///
    ///             // To restore roles from existing SharpRoles.xml
    ///             roles = new CompactRoles();
    ///             serializedRoles = File.ReadAllText("SharpRoles.xml");
    ///             roles.Deserialize(serializedRoles);
    ///
    ///             // To determine if resource is secured
    ///             bool requiresValidation = roles.RequiresValidation("http://127.0.01/sales");
    ///             Console.WriteLine("Sales: " + requiresValidation.ToString());
    ///
    ///             requiresValidation = roles.RequiresValidation("http://127.0.0.1/reports");
    ///             Console.WriteLine("Reports: " + requiresValidation.ToString());
    ///
    ///             requiresValidation = roles.RequiresValidation("http://127.0.0.1/downloads");
    ///             Console.WriteLine("Downloads: " + requiresValidation.ToString());
    ///
    ///             // To update password for a role
    ///             roles.UpdatePassword("Admins", "X42d5H41", "P@ssw0rd");
    ///
    ///             // To validate a password for a resource
    ///             string role = roles.GetResourceRole("http://127.0.01/sales");
    ///             bool validated = roles.ValidateResource("http://127.0.01/sales", "keyboard cat");
    ///             Console.WriteLine(role + ": " + validated.ToString());
    ///
    ///             // To validate a password for a role
    ///             validated = roles.Validate("Developers", "ascii art tips");
    ///             Console.WriteLine("Developers: " + validated.ToString());
    ///
    ///             Console.WriteLine("\n" + roles.Serialize());
    ///         }
    ///     }
    /// }
    /// </code>
    /// </example>
    public sealed class CompactRoles
    {
        /// <summary>Gets a count of user roles in the compact roles collection.</summary>
        /// <value>The count of user roles in the collection.</value>
        public int Count
        {
            get { return _roles.Count; }
        }

        /// <summary>Gets a count of resources in the compact roles collection.</summary>
        /// <value>The count of resources in the collection.</value>
        public int ResourceCount
        {
            get { return _resources.Count; }
        }

        /// <summary>Defines a user role by adding it to the compact roles collection. The role is not password protected.
        /// A developer that wants user passwords may call UpdatePassword() to establish a password for the user role.
        /// </summary>
        /// <param name="role">A string containing the user role name to add to the compact roles collection.</param>
        /// <returns>Returns true if a role value is added to the compact roles collection
        /// or false if a role value is already in the compact roles collection.</returns>
        /// <exception cref="System.ArgumentException">The <paramref name="role"/> parameter is a null or empty string value.</exception>
        public bool Add(string role)
        {
            // A role added here stores a null hash, so it has no password until UpdatePassword
            // sets one.
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }

            bool added = false;
            if (!_roles.ContainsKey(role))
            {
                _roles.Add(role, null);
                added = true;
            }

            return added;
        }

        /// <summary>Defines a user role and password by adding the role and password to the compact roles collection.
        /// </summary>
        /// <param name="role">A string containing the user role name to add to the compact roles collection.</param>
        /// <param name="password">A string containing a password to validate a user that's associated with the role.</param>
        /// <returns>Returns true if a role value is added to the compact roles collection
        /// or false if a role value is already in the compact roles collection.</returns>
        /// <exception cref="System.ArgumentException">One of the parameter values are null or empty string values.</exception>
        public bool Add(string role, string password)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            if (String.IsNullOrEmpty(password))
            {
                throw new ArgumentException("password is null or empty.");
            }

            bool added = false;
            // An existing role is left unchanged, and its password is not replaced. Use
            // UpdatePassword to change it.
            if (!_roles.ContainsKey(role))
            {
                _roles.Add(role, GeneratePasswordHash(role, password));
                added = true;
            }

            return added;
        }

        /// <summary>Lists an internet destination as a resource by adding the resource to compact roles collection.
        /// A resource is associated with a user role.
        /// Roles are used to authorize perform based on a user's identity.
        /// </summary>
        /// <param name="role">A string containing that name of the user role to associate with the resource.</param>
        /// <param name="resource">A string that represents the resource to associate with the user role.</param>
        /// <returns>Returns true if a resource value was added to the compact roles collection
        /// or false if a role or resource value is already in the compact roles collection.</returns>
        /// <exception cref="System.ArgumentException">One of the parameter values are null or empty string values.</exception>
        public bool AddResource(string role, string resource)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("resource is null or empty.");
            }

            // A resource can only be bound to a role that already exists, so add the role first.
            if (!_roles.ContainsKey(role))
            {
                return false;
            }
            else if (_resources.ContainsKey(resource))
            {
                return false;
            }

            _resources.Add(resource, role);

            return true;
        }

        /// <summary>Clears user roles and resources from memory. The CompactRoles object can be reused to store user roles.
        /// </summary>
        public void Clear()
        {
            _resources.Clear();
            _roles.Clear();
        }

        /// <summary>Resets the password value for the specified user role to no password.
        /// Resources mapped to the role will no longer require validation before use.
        /// </summary>
        /// <param name="role">A string containing the name of the user role to reset to no password.</param>
        /// <returns>Returns true if the role value was found and the password was reset to no password
        /// or false if a role value is not in the compact roles collection.</returns>
        /// <exception cref="System.ArgumentException">The <paramref name="role"/> parameter is a null or empty string value.</exception>
        public bool ClearPassword(string role)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }

            bool cleared = false;
            if (_roles.ContainsKey(role))
            {
                _roles[role] = null;
                cleared = true;
            }

            return cleared;
        }

        /// <summary>Removes resources for the specified user role.
        /// </summary>
        /// <param name="role">A string containing the name of the user role which has the resources to remove.</param>
        /// <param name="password">A string containing the password for the user role.</param>
        /// <returns>Returns true if the resource is found and removed
        /// or false if a resource URL or user role name is not in the compact roles collection or
        /// the password parameter value is incorrect.</returns>
        /// <exception cref="System.ArgumentException">The role parameter value is a null or empty string value.</exception>
        /// <exception cref="System.ArgumentNullException">The password parameter is a null value.</exception>
        public bool ClearResources(string role, string password)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            // Only null is rejected here. An empty password still passes Validate when the role
            // has no password.
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            if (!Validate(role, password))
            {
                return false;
            }

            // Matching keys are gathered first and removed afterwards, because removing from a
            // SortedDictionary while enumerating it throws InvalidOperationException.
            List<string> resources = new List<string>();
            foreach (KeyValuePair<string, string> kvp in _resources)
            {
                if (kvp.Value == role)
                {
                    resources.Add(kvp.Key);
                }
            }
            foreach (string resource in resources)
            {
                _resources.Remove(resource);
            }

            return true;
        }

        /// <summary>Determines whether the compact roles collection contains the specified user role name.
        /// </summary>
        /// <param name="role">A string containing the name of the user role to check.</param>
        /// <returns>Return value: true if the user role name is found in the compact roles collection, otherwise false.</returns>
        /// <exception cref="System.ArgumentException">The <paramref name="role"/> parameter is null or equal to an empty string value.</exception>
        public bool Contains(string role)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }

            if (_roles.Count == 0)
            {
                return false;
            }

            return _roles.ContainsKey(role);
        }

        /// <summary>Determines whether the compact roles collection contains the specified resource value.
        /// </summary>
        /// <param name="resource">A string containing the resource value to check.</param>
        /// <returns>Return value: true if the resource value is found in the compact roles collection, otherwise false.</returns>
        /// <exception cref="System.ArgumentException">The <paramref name="resource"/> parameter is null or equal to an empty string value.</exception>
        public bool ContainsResource(string resource)
        {
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("resource is null or empty.");
            }

            // Returns false whenever there are no roles, even if the resource dictionary still
            // holds this resource.
            if (_resources.Count == 0 || _roles.Count == 0)
            {
                return false;
            }

            return _resources.ContainsKey(resource);
        }

        /// <summary>Determines whether the compact roles collection contains the given resource and user role pair.
        /// </summary>
        /// <param name="role">A string containing the user role value to check.</param>
        /// <param name="resource">A string containing the resource value to check.</param>
        /// <returns>Return value: true if the resource/role pair is found in the compact roles collection, otherwise false.</returns>
        /// <exception cref="System.ArgumentException">One of the parameter values are null or empty string values.</exception>
        public bool ContainsResource(string role, string resource)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("resource is null or empty.");
            }

            // Also true here: with no roles, any resource/role pair reports absent.
            if (_resources.Count == 0 || _roles.Count == 0)
            {
                return false;
            }
            if (!_resources.ContainsKey(resource))
            {
                return false;
            }

            return (_resources[resource] == role);
        }

        /// <summary>Restores a collection of user roles and resources to memory from a serialized XML input string.
        /// The previously stored user role and resource collection is cleared before the deserialize operation takes place.
        /// </summary>
        /// <param name="value">A string containing a serialized collection of user roles and resources.
        /// Use the <see cref="CompactRoles.Serialize()"/> method to generate this string.
        /// </param>
        /// <exception cref="System.ArgumentException">The <paramref name="value"/> parameter is null or equal to an empty string value.</exception>
        public void Deserialize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null or empty.");
            }

            // Existing data is dropped before parsing starts. If the XML is malformed, XmlReader
            // throws part way through and leaves only the entries read so far.
            _resources.Clear();
            _roles.Clear();

            using (StringReader sr = new StringReader(value))
            {
                XmlReader xr = XmlReader.Create(sr);
                while (xr.Read())
                {
                    // Container elements are skipped at both their start and end tags. Only Role
                    // and Resource nodes carry data.
                    if (xr.Name == "CompactRoles" || xr.Name == "Resources" || xr.Name == "Roles")
                    {
                        continue;
                    }

                    string item;
                    // IsStartElement restricts this branch to Role start tags. ReadString then
                    // reads the element's text and returns empty for a self-closing Role.
                    if (xr.Name == "Role" && xr.IsStartElement())
                    {
                        item = xr.GetAttribute("name");
                        string pwd = xr.ReadString();

                        // Roles with a missing name are ignored, and for duplicate names the first
                        // entry wins.
                        if (!String.IsNullOrEmpty(item) && !_roles.ContainsKey(item))
                        {
                            // Empty text is how Serialize writes a role without a password, so it
                            // is restored as a null hash.
                            if (pwd.Length > 0)
                            {
                                _roles.Add(item, Utility.ConvertBinHexStringToBytes(pwd));
                            }
                            else
                            {
                                _roles.Add(item, null);
                            }
                        }
                    }
                    else if (xr.Name == "Resource")
                    {
                        item = xr.GetAttribute("role");
                        string resource = xr.ReadString();
                        // Resource nodes without a role attribute or text are dropped, and a
                        // duplicate resource keeps its first role. The role attribute is not
                        // checked against the Roles section, which is read later in document
                        // order.
                        if (!String.IsNullOrEmpty(item) && !String.IsNullOrEmpty(resource) && !_resources.ContainsKey(resource))
                        {
                            _resources.Add(resource, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hashes role + password with SHA-256 and also passes the role bytes as the third
        /// argument, so one password gives different hashes under different roles. Example: role
        /// "Sales" with "keyboard cat" hashes the UTF-8 bytes of "Saleskeyboard cat". Empty inputs
        /// throw, so callers must handle a cleared password before calling.
        /// </summary>
        private static byte[] GeneratePasswordHash(string role, string password)
        {
            if (string.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("password is null or empty.");
            }

            return Utility.ComputeHash(Encoding.UTF8.GetBytes(role + password), HashScheme.Sha256, Encoding.UTF8.GetBytes(role));
        }

        /// <summary>Returns the user roles in the compact roles collection.
        /// </summary>
        /// <returns>Returns a string array of user roles in the compact roles collection or null if
        /// there are no user roles assigned to the compact roles collection.</returns>
        public string[] GetRoles()
        {
            // Returns null instead of an empty array when no roles exist, so callers must check
            // for null.
            if (this._roles.Count == 0)
            {
                return null;
            }

            string[] roles = new string[this._roles.Count];
            this._roles.Keys.CopyTo(roles, 0);

            return roles;
        }

        /// <summary>Returns the user role associated with the specified internet resource.
        /// </summary>
        /// <param name="resource">A string that specifies the internet URL of the resource to find in the compact roles collection.
        /// </param>
        /// <returns>Returns a user role name string or an empty string value if an associated
        /// user role for the specified resource is not found.</returns>
        /// <exception cref="System.ArgumentException">The resource parameter is a null or empty string value.</exception>
        public string GetResourceRole(string resource)
        {
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("resource is null or empty.");
            }

            // Unknown resources return an empty string instead of throwing.
            if (!_resources.ContainsKey(resource))
            {
                return String.Empty;
            }

            return _resources[resource];
        }

        /// <summary>Get a collection of resources based on the user role name.
        /// </summary>
        /// <param name="role">A string that contains the name of the user role assigned to the resource.
        /// </param>
        /// <returns>Returns a string array of resources found in the internal collection of resources that matches the role, or null if
        /// no resources are associated with the role.</returns>
        /// <exception cref="System.ArgumentException">The role parameter is a null or empty string value.</exception>
        public string[] GetResources(string role)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }

            // Returns null when either collection is empty. If both hold entries but none match
            // the role, it returns an empty array instead.
            if (_resources.Count == 0 || _roles.Count == 0)
            {
                return null;
            }

            List<string> resources = new List<string>();
            foreach (KeyValuePair<string, string> kvp in _resources)
            {
                if (kvp.Value == role)
                {
                    resources.Add(kvp.Key);
                }
            }

            return resources.ToArray();
        }

        /// <summary>Get a user role based on the user role password.
        /// </summary>
        /// <param name="password">A string that contains the password of the user role assigned to the resource.
        /// </param>
        /// <returns>Returns the name of the user role found in the internal collection of roles by password.</returns>
        /// <exception cref="System.ArgumentException">The password parameter is a null or empty string value.</exception>
        public string GetRoleByPassword(string password)
        {
            if (String.IsNullOrEmpty(password))
            {
                throw new ArgumentException("password is null or empty.");
            }

            string role = string.Empty;
            // Roles are tried in sorted key order, and the first role whose hash matches is
            // returned. Roles without a password are skipped, because Validate would accept any
            // password for them. Returns an empty string when nothing matches.
            foreach (KeyValuePair<string, byte[]> kvp in _roles)
            {
                if (kvp.Value != null)
                {
                    if (Validate(kvp.Key, password))
                    {
                        role = kvp.Key;
                        break;
                    }
                }
            }

            return role;
        }

        /// <summary>Removes a user role from the compact roles collection.
        /// </summary>
        /// <param name="role">A string containing the name of the user role to remove from the compact roles collection.</param>
        /// <param name="password">A string containing the password for the user role.</param>
        /// <returns>Returns true if the user role is found and removed
        /// or false if a user role name is not in the compact roles collection,
        /// the password parameter value is incorrect or resources are still mapped to the user role.</returns>
        /// <exception cref="System.ArgumentException">The role parameter is a null or empty string value.</exception>
        public bool Remove(string role, string password)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            // Validate throws ArgumentNullException for a null password. For a role without a
            // password, any non-null password is accepted.
            if (!Validate(role, password))
            {
                return false;
            }
            // A role that resources are still mapped to stays, so those resources stay protected.
            if (_resources.ContainsValue(role))
            {
                return false;
            }

            return _roles.Remove(role);
        }

        /// <summary>Removes a resource and its associated role from the compact roles collection.
        /// </summary>
        /// <param name="resource">A string that specifies the internet URL of the resource to remove from the compact roles collection.</param>
        /// <param name="password">A string containing the password for the user role.</param>
        /// <returns>Returns true if the resource is found and removed
        /// or false if a resource URL or user role name is not in the compact roles collection or
        /// the password parameter value is incorrect.</returns>
        /// <exception cref="System.ArgumentException">The resource parameter value is a null or empty string value.</exception>
        /// <exception cref="System.ArgumentNullException">The password parameter is a null value.</exception>
        public bool RemoveResource(string resource, string password)
        {
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("resource is null or empty.");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            // The password is checked against the role the resource is mapped to, not against any
            // particular role name.
            if (!ValidateResource(resource, password))
            {
                return false;
            }

            return _resources.Remove(resource);
        }

        /// <summary>Renames an existing role in the compact roles collection.
        /// </summary>
        /// <param name="role">A string containing the name of the role to rename.</param>
        /// <param name="newRole">A string containing the new name of the role.</param>
        /// <returns>Returns true if the role is renamed and the old role is completely removed
        /// or false if a role or newRole is not correct.</returns>
        /// <exception cref="System.ArgumentException">the role or newRole parameter is a null or empty string value.</exception>
        public bool Rename(string role, string newRole)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            if (String.IsNullOrEmpty(newRole))
            {
                throw new ArgumentException("newRole is null or empty.");
            }

            // Returns false rather than throwing when the source is missing or the target name is
            // taken, so the Add below never hits a duplicate key.
            if (!_roles.ContainsKey(role))
            {
                return false;
            }
            if (_roles.ContainsKey(newRole))
            {
                return false;
            }

            byte[] hash = null;
            if (_roles[role] != null)
            {
                // The stored hash bytes are copied into a new array for the new key. No rehash
                // happens.
                hash = new byte[_roles[role].Length];
                _roles[role].CopyTo(hash, 0);
            }

            // Resources mapped to the role follow it to the new name.
            foreach (string resource in GetResources(role) ?? new string[0])
            {
                _resources[resource] = newRole;
            }

            // The new entry is added before the old one is removed.
            _roles.Add(newRole, hash);
            _roles.Remove(role);

            return true;
        }

        /// <summary>Indicates if a resource requires validation using a password.
        /// </summary>
        /// <param name="resource">A string containing the URL of the resource to check.</param>
        /// <returns>Returns true if the resource requires validation using a password
        /// or false if the resource does not require validation or is not found in the compact roles collection.</returns>
        /// <exception cref="System.ArgumentException">The resource parameter is a null or empty string value.</exception>
        public bool RequiresValidation(string resource)
        {
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("Resource is null or empty.");
            }

            bool requiresValidation = false;
            // Returns false when the resource is unknown, when its role is not in the role
            // collection, or when that role has no password.
            if (_resources.Count == 0 || _roles.Count == 0)
            {
                return requiresValidation;
            }

            if (!_resources.ContainsKey(resource))
            {
                return requiresValidation;
            }
            string role = _resources[resource];

            if (!_roles.ContainsKey(role))
            {
                return requiresValidation;
            }
            if (_roles[role] != null)
            {
                requiresValidation = true;
            }

            return requiresValidation;
        }

        /// <summary>Returns a string containing a serialized set of user roles and resources.
        /// </summary>
        /// <returns>Returns an XML serialized string of all the roles and resources that were written to the compact roles collection.
        /// Use the <see cref="CompactRoles.Deserialize(String)" /> method to restore this string.
        /// </returns>
        public string Serialize()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Fragment conformance means no XML declaration is written. The single CompactRoles
            // root still makes the output a complete document that Deserialize can read.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            StringBuilder sb = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(sb, settings);

            xmlWriter.WriteStartElement("CompactRoles");

            xmlWriter.WriteStartElement("Resources");
            // Entries are written in the dictionaries' sorted key order, so the same contents
            // always produce the same string.
            foreach (KeyValuePair<string, string> kvp in _resources)
            {
                xmlWriter.WriteStartElement("Resource");
                xmlWriter.WriteAttributeString("role", kvp.Value);
                xmlWriter.WriteString(kvp.Key);
                xmlWriter.WriteEndElement(); // Resource
            }
            xmlWriter.WriteEndElement(); // Resources

            xmlWriter.WriteStartElement("Roles");
            foreach (KeyValuePair<string, byte[]> kvp in this._roles)
            {
                xmlWriter.WriteStartElement("Role");
                xmlWriter.WriteAttributeString("name", kvp.Key);
                // A role without a password becomes an empty Role element, which Deserialize maps
                // back to a null hash.
                if (kvp.Value != null)
                {
                    xmlWriter.WriteString(Utility.ConvertBytesToString(kvp.Value));
                }
                xmlWriter.WriteEndElement(); // Role
            }
            xmlWriter.WriteEndElement(); // Roles

            xmlWriter.WriteEndElement(); // CompactRoles
            xmlWriter.Flush();
            xmlWriter.Close();

            return sb.ToString();
        }

        /// <summary>Updates a password value for the specified user role.
        /// All resources mapped to the role will require validation before use.
        /// </summary>
        /// <param name="role">A string containing the name of the user role to receive the password.</param>
        /// <param name="password">A string containing the current password of the role.</param>
        /// <param name="newPassword">A string containing the new password for the role.</param>
        /// <returns>Returns true if the UpdatePassword operation was successful
        /// or false if a role value is wrong or the password value is wrong.</returns>
        /// <exception cref="System.ArgumentException">The role parameter is a null or empty string value.</exception>
        /// <exception cref="System.ArgumentNullException">The password or newPassword parameter is a null value.</exception>
        public bool UpdatePassword(string role, string password, string newPassword)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            if (newPassword == null)
            {
                throw new ArgumentNullException("newPassword");
            }

            // Validate also returns false for an unknown role, so the indexer assignments below
            // never add a new role. For a role without a password, any current password is
            // accepted.
            if (!Validate(role, password))
            {
                return false;
            }

            // An empty new password removes protection instead of hashing, because
            // GeneratePasswordHash rejects empty input.
            if (newPassword.Length == 0)
            {
                _roles[role] = null;
            }
            else
            {
                _roles[role] = GeneratePasswordHash(role, newPassword);
            }

            return true;
        }

        /// <summary>Validates a password for the specified user role.
        /// </summary>
        /// <param name="role">A string containing the user role.</param>
        /// <param name="password">A string containing the password for the user role.</param>
        /// <returns>Returns true if the role is found and the role password is correct
        /// or if the role is found and there is no password
        /// or false if the role is not found or the role password is incorrect.</returns>
        /// <exception cref="System.ArgumentException">The role parameter is a null or empty string value.</exception>
        /// <exception cref="System.ArgumentNullException">The password parameter is a null value.</exception>
        public bool Validate(string role, string password)
        {
            if (String.IsNullOrEmpty(role))
            {
                throw new ArgumentException("role is null or empty.");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            if (!_roles.ContainsKey(role))
            {
                return false;
            }

            // No stored hash means the role is unprotected, and any non-null password validates.
            if (_roles[role] == null)
            {
                return true;
            }

            // An empty password is rejected here for a protected role. Without this check,
            // GeneratePasswordHash would throw ArgumentException on empty input.
            if (_roles[role] != null && password.Length == 0)
            {
                return false;
            }

            // Validation recomputes the hash from role and password and compares it with the
            // stored bytes, so the password itself is never stored.
            return Utility.Equals(_roles[role], GeneratePasswordHash(role, password));
        }

        /// <summary>Validates a password for the specified resource.
        /// </summary>
        /// <param name="resource">A string containing the internet URL of the resource to validate.</param>
        /// <param name="password">A string containing the password of the user role associated with the resource.</param>
        /// <returns>Returns true if the resource is found and the associated role password is correct
        /// or if the resource is found and there is no role password
        /// or false if the resource is not found or the role password is incorrect.</returns>
        /// <exception cref="System.ArgumentException">The resource parameter is a null or empty string value.</exception>
        /// <exception cref="System.ArgumentNullException">The password parameter is a null value.</exception>
        public bool ValidateResource(string resource, string password)
        {
            if (String.IsNullOrEmpty(resource))
            {
                throw new ArgumentException("resource is null or empty.");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            if (!_resources.ContainsKey(resource))
            {
                return false;
            }

            // A resource whose role no longer exists fails validation, because Validate returns
            // false for an unknown role.
            return Validate(_resources[resource], password);
        }

        /// <summary>
        /// Maps each resource to exactly one role name. Keys are unique and kept sorted by the
        /// default string comparer, so a second AddResource for the same resource returns false.
        /// </summary>
        private SortedDictionary<string, string> _resources = new SortedDictionary<string, string>();
        /// <summary>
        /// Maps role name to its password hash. A null value means the role has no password, and
        /// Validate then accepts any non-null password for it.
        /// </summary>
        private SortedDictionary<string, byte[]> _roles = new SortedDictionary<string, byte[]>();
    }
}
