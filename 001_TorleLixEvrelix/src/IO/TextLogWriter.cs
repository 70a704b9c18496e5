using System;
using System.IO;
using System.Text;

namespace TorleLix.Evrelix.IO {
    /// <summary>
    /// Encapsulates log creation.
    /// </summary>
    public sealed class TextLogWriter {
        #region Fields
        private string _filename = string.Empty;
        /// <summary>
        /// Log text collects here and reaches the file only through UpdateLog.
        /// </summary>
        private StringBuilder _text = new StringBuilder();
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets the fully qualified name of the file to log to.
        /// </summary>
        public string Filename {
            get { return _filename; }
        }

        /// <summary>
        /// Gets the unsaved text of log.
        /// </summary>
        public string Text {
            get { return _text.ToString(); }
        }
        #endregion Properties

        /// <summary>
        /// Constructor initialized properties for a new instance of the object.
        /// </summary>
        /// <param name="filename">The file to log to.</param>
        /// <param name="header">The text to initialize the log.</param>
        public TextLogWriter(string filename, string header) {
            if (string.IsNullOrEmpty(filename)) {
                throw new ArgumentException("filename is null or empty.");
            }
            _filename = filename;
            // Any existing file is removed, so each writer starts a fresh log holding just the
            // header; earlier content is lost.
            if (File.Exists(_filename)) {
                File.Delete(_filename);
            }
            File.WriteAllText(_filename, header);
        }

        #region Methods
        /// <summary>
        /// Writes text exactly as given to the log.
        /// </summary>
        /// <param name="value">The value to store.</param>
        public void Append(StringBuilder value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Takes the builder's current text, so later changes to the caller's builder are not
            // logged.
            _text.Append(value.ToString());
        }

        /// <summary>
        /// Writes an empty line to the log.
        /// </summary>
        public void AppendLine() {
            _text.AppendLine();
        }

        /// <summary>
        /// Writes text exactly as given with a newline to the log.
        /// </summary>
        /// <param name="value">The value to store.</param>
        public void AppendLine(string value) {
            // Empty text is rejected; use AppendLine() for a blank line.
            if (string.IsNullOrEmpty(value)) { throw new ArgumentException("value is null or empty."); }
            _text.AppendLine(value);
        }

        /// <summary>
        /// Empties the log of information.
        /// </summary>
        public void Clear() {
            // Discards unsaved text only; what UpdateLog already wrote stays in the file.
            _text.Length = 0;
        }

        /// <summary>
        /// Empties the log of information and causes the instance to be unstable.
        /// </summary>
        public void Close() {
            _text.Length = 0;
            // After this, every member except Filename throws NullReferenceException.
            _text = null;
        }

        /// <summary>
        /// Saves the log to file.
        /// </summary>
        public void UpdateLog() {
            // Appends the batch as UTF-8, then empties the buffer so the next call does not repeat
            // it. If the write throws, the buffer is kept and the next call writes it again.
            File.AppendAllText(_filename, _text.ToString(), Encoding.UTF8);
            _text.Length = 0;
        }
        #endregion Methods
    }
}
