using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorleLix.Evrelix.Text
{
    ////////////////////////////////////////////////////////////
    // HtmlEntities Class
    ////////////////////////////////////////////////////////////
    //
    /// <summary>
    /// Provides methods for handling character to Named HTML
    /// Entity Reference conversions and vice versa.
    /// </summary>
    public sealed class HtmlEntities : SortedDictionary<string, int>
    {
        #region Constructors/Destructors

        ////////////////////////////////////////////////////////////
        // HtmlEntities Constructor
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Initializes a new instance of the HtmlEntities class.
        /// </summary>
        public HtmlEntities()
        {
            // Keys are entity names without the ampersand and semicolon; values are UTF-16 code
            // points, all below 65536, so the Convert.ToChar call in ToString never overflows for
            // a stored value. Add throws ArgumentException on a repeated name. The default string
            // comparer is case-sensitive, so pairs such as "Agrave" and "agrave" or "Yuml" and
            // "yuml" stay separate keys. Each value appears under only one name in this table.
            Add("quot", 34);
            Add("amp", 38);
            Add("lt", 60);
            Add("gt", 62);
            Add("nbsp", 160);
            Add("iexcl", 161);
            Add("cent", 162);
            Add("pound", 163);
            Add("curren", 164);
            Add("yen", 165);
            Add("brvbar", 166);
            Add("sect", 167);
            Add("uml", 168);
            Add("copy", 169);
            Add("ordf", 170);
            Add("laquo", 171);
            Add("not", 172);
            Add("shy", 173);
            Add("reg", 174);
            Add("macr", 175);
            Add("deg", 176);
            Add("plusmn", 177);
            Add("sup2", 178);
            Add("sup3", 179);
            Add("acute", 180);
            Add("micro", 181);
            Add("para", 182);
            Add("middot", 183);
            Add("cedil", 184);
            Add("sup1", 185);
            Add("ordm", 186);
            Add("raquo", 187);
            Add("frac14", 188);
            Add("frac12", 189);
            Add("frac34", 190);
            Add("iquest", 191);
            Add("Agrave", 192);
            Add("Aacute", 193);
            Add("Acirc", 194);
            Add("Atilde", 195);
            Add("Auml", 196);
            Add("Aring", 197);
            Add("AElig", 198);
            Add("Ccedil", 199);
            Add("Egrave", 200);
            Add("Eacute", 201);
            Add("Ecirc", 202);
            Add("Euml", 203);
            Add("Igrave", 204);
            Add("Iacute", 205);
            Add("Icirc", 206);
            Add("Iuml", 207);
            Add("ETH", 208);
            Add("Ntilde", 209);
            Add("Ograve", 210);
            Add("Oacute", 211);
            Add("Ocirc", 212);
            Add("Otilde", 213);
            Add("Ouml", 214);
            Add("times", 215);
            Add("Oslash", 216);
            Add("Ugrave", 217);
            Add("Uacute", 218);
            Add("Ucirc", 219);
            Add("Uuml", 220);
            Add("Yacute", 221);
            Add("THORN", 222);
            Add("szlig", 223);
            Add("agrave", 224);
            Add("aacute", 225);
            Add("acirc", 226);
            Add("atilde", 227);
            Add("auml", 228);
            Add("aring", 229);
            Add("aelig", 230);
            Add("ccedil", 231);
            Add("egrave", 232);
            Add("eacute", 233);
            Add("ecirc", 234);
            Add("euml", 235);
            Add("igrave", 236);
            Add("iacute", 237);
            Add("icirc", 238);
            Add("iuml", 239);
            Add("eth", 240);
            Add("ntilde", 241);
            Add("ograve", 242);
            Add("oacute", 243);
            Add("ocirc", 244);
            Add("otilde", 245);
            Add("ouml", 246);
            Add("divide", 247);
            Add("oslash", 248);
            Add("ugrave", 249);
            Add("uacute", 250);
            Add("ucirc", 251);
            Add("uuml", 252);
            Add("yacute", 253);
            Add("thorn", 254);
            Add("yuml", 255);
            Add("OElig", 338);
            Add("oelig", 339);
            Add("Scaron", 352);
            Add("scaron", 353);
            Add("Yuml", 376);
            Add("fnof", 402);
            Add("circ", 710);
            Add("tilde", 732);
            Add("Alpha", 913);
            Add("Beta", 914);
            Add("Gamma", 915);
            Add("Delta", 916);
            Add("Epsilon", 917);
            Add("Zeta", 918);
            Add("Eta", 919);
            Add("Theta", 920);
            Add("Iota", 921);
            Add("Kappa", 922);
            Add("Lambda", 923);
            Add("Mu", 924);
            Add("Nu", 925);
            Add("Xi", 926);
            Add("Omicron", 927);
            Add("Pi", 928);
            Add("Rho", 929);
            Add("Sigma", 931);
            Add("Tau", 932);
            Add("Upsilon", 933);
            Add("Phi", 934);
            Add("Chi", 935);
            Add("Psi", 936);
            Add("Omega", 937);
            Add("alpha", 945);
            Add("beta", 946);
            Add("gamma", 947);
            Add("delta", 948);
            Add("epsilon", 949);
            Add("zeta", 950);
            Add("eta", 951);
            Add("theta", 952);
            Add("iota", 953);
            Add("kappa", 954);
            Add("lambda", 955);
            Add("mu", 956);
            Add("nu", 957);
            Add("xi", 958);
            Add("omicron", 959);
            Add("pi", 960);
            Add("rho", 961);
            Add("sigmaf", 962);
            Add("sigma", 963);
            Add("tau", 964);
            Add("upsilon", 965);
            Add("phi", 966);
            Add("chi", 967);
            Add("psi", 968);
            Add("omega", 969);
            Add("thetasym", 977);
            Add("upsih", 978);
            Add("piv", 982);
            Add("ensp", 8194);
            Add("emsp", 8195);
            Add("thinsp", 8201);
            Add("zwnj", 8204);
            Add("zwj", 8205);
            Add("lrm", 8206);
            Add("rlm", 8207);
            Add("ndash", 8211);
            Add("mdash", 8212);
            Add("lsquo", 8216);
            Add("rsquo", 8217);
            Add("sbquo", 8218);
            Add("ldquo", 8220);
            Add("rdquo", 8221);
            Add("bdquo", 8222);
            Add("dagger", 8224);
            Add("Dagger", 8225);
            Add("bull", 8226);
            Add("hellip", 8230);
            Add("permil", 8240);
            Add("prime", 8242);
            Add("Prime", 8243);
            Add("lsaquo", 8249);
            Add("rsaquo", 8250);
            Add("oline", 8254);
            Add("frasl", 8260);
            Add("euro", 8364);
            // Insertion order has no effect here: the sorted dictionary orders entries by name, so
            // "image" being added after "weierp" changes nothing.
            Add("weierp", 8472);
            Add("image", 8465);
            Add("real", 8476);
            Add("trade", 8482);
            Add("alefsym", 8501);
            Add("larr", 8592);
            Add("uarr", 8593);
            Add("rarr", 8594);
            Add("darr", 8595);
            Add("harr", 8596);
            Add("crarr", 8629);
            Add("lArr", 8656);
            Add("uArr", 8657);
            Add("rArr", 8658);
            Add("dArr", 8659);
            Add("hArr", 8660);
            Add("forall", 8704);
            Add("part", 8706);
            Add("exist", 8707);
            Add("empty", 8709);
            Add("nabla", 8711);
            Add("isin", 8712);
            Add("notin", 8713);
            Add("ni", 8715);
            Add("prod", 8719);
            Add("sum", 8721);
            Add("minus", 8722);
            Add("lowast", 8727);
            Add("radic", 8730);
            Add("prop", 8733);
            Add("infin", 8734);
            Add("ang", 8736);
            Add("and", 8743);
            Add("or", 8744);
            Add("cap", 8745);
            Add("cup", 8746);
            Add("int", 8747);
            Add("there4", 8756);
            Add("sim", 8764);
            Add("cong", 8773);
            Add("asymp", 8776);
            Add("ne", 8800);
            Add("equiv", 8801);
            Add("le", 8804);
            Add("ge", 8805);
            Add("sub", 8834);
            Add("sup", 8835);
            Add("nsub", 8836);
            Add("sube", 8838);
            Add("supe", 8839);
            Add("oplus", 8853);
            Add("otimes", 8855);
            Add("perp", 8869);
            Add("sdot", 8901);
            Add("lceil", 8968);
            Add("rceil", 8969);
            Add("lfloor", 8970);
            Add("rfloor", 8971);
            Add("lang", 9001);
            Add("rang", 9002);
            Add("loz", 9674);
            Add("spades", 9824);
            Add("clubs", 9827);
            Add("hearts", 9829);
            Add("diams", 9830);
        }

        #endregion Constructors/Destructors

        #region Public Methods

        ////////////////////////////////////////////////////////////
        // ToNamedEntity Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Converts a character into a Named Entity Reference.
        /// </summary>
        /// <param name="character">
        /// A System.Char that specifies the character to be converted
        /// to Named Entity Reference.
        /// </param>
        /// <param name="encloseEntity">
        /// A System.Boolean that specifies whether to enclose the
        /// Named Entity Reference with ampersand and semicolon. This value
        /// is true to enclose with ampersand and semicolon, otherwise,
        /// false.
        /// </param>
        /// <returns>
        /// A Named Entity Reference for the character if a match
        /// is found; otherwise, an empty string to indicate no match.
        /// </returns>
        public string ToNamedEntity(char character, bool encloseEntity)
        {
            // A char converts to its single UTF-16 code unit. A character outside the Basic
            // Multilingual Plane therefore cannot reach the lookup as one value.
            return ToNamedEntity(Convert.ToInt32(character), encloseEntity);
        }

        ////////////////////////////////////////////////////////////
        // ToNamedEntity Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Converts an integer into a Named Entity Reference.
        /// </summary>
        /// <param name="character">
        /// A System.Int32 that specifies the value of the character to be
        /// converted to Named Entity Reference.
        /// </param>
        /// <param name="encloseEntity">
        /// A System.Boolean that specifies whether to enclose the
        /// Named Entity Reference with ampersand and semicolon. This value
        /// is true to enclose with ampersand and semicolon, otherwise,
        /// false.
        /// </param>
        /// <returns>
        /// A Named Entity Reference for the integer if a match
        /// is found; otherwise, an empty string to indicate no match.
        /// </returns>
        public string ToNamedEntity(int character, bool encloseEntity)
        {
            string namedEntity = string.Empty;

            // This is a linear scan of every entry. Enumeration runs in name order, not in the
            // order of the Add calls, so if one value were ever listed under two names, the name
            // that sorts first would be returned.
            foreach (KeyValuePair<string, int> entities in this)
            {
                if (entities.Value == character)
                {
                    namedEntity = entities.Key;
                    break;
                }
            }

            // The ampersand and semicolon are added only on a match, so a miss returns an empty
            // string whatever encloseEntity is. For example, 169 with true gives "&copy;", 169
            // with false gives "copy", and 65 gives "".
            if (encloseEntity && namedEntity.Length > 0)
            {
                namedEntity = "&" + namedEntity + ";";
            }

            return namedEntity;
        }

        ////////////////////////////////////////////////////////////
        // ToString Method
        ////////////////////////////////////////////////////////////
        //
        /// <summary>
        /// Converts a Named Entity Reference into the character it
        /// represents.
        /// </summary>
        /// <param name="entity">
        /// A System.String that specifies the Named Entity Reference
        /// to convert into its equivalent character. 
        /// </param>
        /// <returns>
        /// A System.String that contains a character in the
        /// Named Entity Reference or System.String.Empty if
        /// no match.
        /// </returns>
        public string ToString(string entity)
        {
            if (string.IsNullOrEmpty(entity))
            {
                throw new ArgumentException("entity is null or empty.");
            }

            // Remove ampersand and semicolon. Do not use System.String.Trim()
            // method since it will remove needed characters.

            if (entity.StartsWith("&", StringComparison.OrdinalIgnoreCase))
            {
                // Only one leading ampersand is removed here and only one trailing semicolon
                // below. "&&amp;" keeps "&amp" and finds no match, and "&;" is reduced to an empty
                // key that also misses.
                entity = entity.Remove(0, 1);
            }

            if (entity.EndsWith(";", StringComparison.OrdinalIgnoreCase))
            {
                entity = entity.Remove(entity.Length - 1, 1);
            }

            // The lookup is case-sensitive, so "AMP" or "&Amp;" returns an empty string rather
            // than "&".
            if (!ContainsKey(entity))
            {
                return string.Empty;
            }

            // For example, "&eacute;" finds 233 and returns "é" as a one-character string.
            return Convert.ToString(Convert.ToChar(this[entity]), CultureInfo.InvariantCulture);
        }

        #endregion Public Methods
    }
}
