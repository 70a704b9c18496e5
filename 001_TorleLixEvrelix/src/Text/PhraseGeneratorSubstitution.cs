using System;

namespace TorleLix.Evrelix.Text
{
    /// <summary>
    /// Defines a substitution of text for the phrase generator.
    /// </summary>
    internal sealed class PhraseGeneratorSubstitution
    {
        /// <summary>
        /// Gets the substitution group. Substitutions are processed in group order, from lowest to highest.
        /// </summary>
        public string Group
        {
            get { return _group; }
        }

        /// <summary>
        /// Gets the unique id of the substitution.
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the maximum number of selections.
        /// </summary>
        public int MaxSelection
        {
            get { return _maxSelect; }
        }

        /// <summary>
        /// Gets the minimum number of selections.
        /// </summary>
        public int MinSelection
        {
            get { return _minSelect; }
        }

        /// <summary>
        /// Gets or sets the selection. This is an index into the selection options for each substitution. To select an option from the list, set the selection property to match an array index from the list of selection options.
        /// </summary>
        public int Selection
        {
            get { return _selection; }
            set { _selection = value; }
        }

        /// <summary>
        /// Gets or sets the selection text. This is the selected substitution text for the node to which this substitution is applied.
        /// </summary>
        public string SelectionText
        {
            get { return _selectionText; }
            set { _selectionText = value; }
        }

        /// <summary>
        /// Selection starts at 0 and SelectionText starts empty until a caller sets them.
        /// </summary>
        private string _group = string.Empty;
        private string _id = string.Empty;
        private int _maxSelect;
        private int _minSelect;
        private int _selection;
        private string _selectionText = string.Empty;

        /// <summary>
        /// Initializes a new instance of the PhraseGeneratorSubstitution class.
        /// </summary>
        /// <param name="group">A string containing the grouping for the substitution. Substitutions are processed in group order, from lowest to highest.</param>
        /// <param name="id">A string containing the unique Id for the substitution.</param>
        /// <param name="minSelection">An integer containing the minimum number of selections. This is the minimum number of times this substitution will be applied to the original string.</param>
        /// <param name="maxSelection">An integer containing the maximum number of selections. This is the maximum number of times this substitution will be applied to the original string.</param>
        /// <exception cref="System.ArgumentException">One of the parameter values are null or empty string values.</exception>
        public PhraseGeneratorSubstitution(string group, string id, int minSelection, int maxSelection)
        {
            // Only group and id are checked. minSelection and maxSelection are stored as given,
            // with no range or ordering check.
            if (string.IsNullOrEmpty(group))
            {
                throw new ArgumentException("group is null or empty.");
            }
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id is null or empty.");
            }

            _group = group;
            _id = id;
            _maxSelect = maxSelection;
            _minSelect = minSelection;
        }
    }
}
