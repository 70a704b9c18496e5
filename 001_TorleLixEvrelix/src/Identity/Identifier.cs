using System;

namespace TorleLix.Evrelix.Identity
{
    /// <summary>Supports a simple, unique identifier that can be used across platforms and networks.
    /// </summary>
    public sealed class Identifier
    {
        /// <summary>Gets the name of the identifier.</summary>
        /// <value>A string containing the name of the identifier.</value>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>Gets the scheme of the identifier.</summary>
        /// <value>A string containing the name of the scheme.</value>
        public string Scheme
        {
            get { return _scheme; }
        }

        /// <summary>Gets the value of the identifier.</summary>
        /// <value>A string containing the value of the identifier.</value>
        public string Value
        {
            get { return _value; }
        }

        private string _name = string.Empty;
        private string _scheme = string.Empty;
        private string _value = string.Empty;

        /// <summary>Initializes a new instance of the Identifier object.
        /// To modify the identifier, create a new instance.
        /// </summary>
        /// <param name="name">A string containing the name of the identifier.</param>
        /// <param name="scheme">A string containing the scheme of the identifier.</param>
        /// <param name="value">A string containing the value of the identifier.</param>
        /// <exception cref="System.ArgumentException">One of the parameter values are null or empty string values.</exception>
        public Identifier(string name, string scheme, string value)
        {
            // All three values must be non-empty, so the empty-string field defaults are always
            // replaced.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name is null or empty.");
            }
            if (string.IsNullOrEmpty(scheme))
            {
                throw new ArgumentException("scheme is null or empty.");
            }
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null or empty.");
            }

            _name = name;
            _scheme = scheme;
            _value = value;
        }
    }
}
