using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SimpleFits
{
    /// <summary>
    /// Represents one entry in a FITS header.
    /// </summary>
    public class HeaderEntry
    {
        /// <summary>
        /// The length of the header card in characters, or bytes.
        /// </summary>
        const int CARD_LENGTH = 80;

        /// <summary>
        /// Create a header by parsing an 80-character string
        /// </summary>
        /// <param name="card">Header card in character format</param>
        public HeaderEntry(string card)
        {
            InitFromCard(card);
        }
        /// <summary>
        /// Create a header from keyword, value, comment, and type
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        /// <param name="comment">Comment for this header (suitable for display)</param>
        /// <param name="type">The type of value (string, int, etc) </param>
        /// <exception cref="System.FormatException">If the keyword is greater than 8 bytes</exception>
        public HeaderEntry(string keyword, string value, string comment,
                           HeaderValueType type)
        {
            // The setter uppercases and trims first, so the 8-character limit applies to the
            // normalised keyword.
            Keyword = keyword;
            if (Keyword.Length > 8)
                throw new FormatException(string.Format("Header keyword '{0}' " +
                    "is longer than 8 bytes", Keyword));
            RawValue = value;
            Comment = comment;
            this.ValueType = type;
        }
        /// <summary>
        /// Create a header from keyword, value, and comment
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        /// <param name="comment">Comment for this header (suitable for display)</param>
        public HeaderEntry(string keyword, string value, string comment) :
            this (keyword, value, comment, HeaderValueType.String) { }
        /// <summary>
        /// Create a header from keyword, value, and comment
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        /// <param name="comment">Comment for this header (suitable for display)</param>
        public HeaderEntry(string keyword, int value, string comment) :
            this (keyword, value.ToString(), comment, HeaderValueType.Integer)
        {}
        /// <summary>
        /// Create a header from keyword, value, and comment
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        /// <param name="comment">Comment for this header (suitable for display)</param>
        public HeaderEntry(string keyword, double value, string comment) :
            this (keyword, value.ToString(CultureInfo.InvariantCulture), comment, HeaderValueType.Double)
        {}
        /// <summary>
        /// Create a header from keyword, value, and comment
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        /// <param name="comment">Comment for this header (suitable for display)</param>
        public HeaderEntry(string keyword, bool value, string comment) :
            this (keyword, value ? "T" : "F", comment, HeaderValueType.Boolean)
        {}
        /// <summary>
        /// Create a header from keyword and value
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        public HeaderEntry(string keyword, string value) : this (keyword, value, "") { }
        /// <summary>
        /// Create a header from keyword and value
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        public HeaderEntry(string keyword, int value) : this (keyword, value, "") { }
        /// <summary>
        /// Create a header from keyword and value
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        public HeaderEntry(string keyword, double value) : this (keyword, value, "") { }
        /// <summary>
        /// Create a header from keyword and value
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        public HeaderEntry(string keyword, bool value) : this (keyword, value, "") { }
        /// <summary>
        /// Initialize an instance given an 80-character card
        /// </summary>
        /// <param name="card">Header card in character format</param>
        public void InitFromCard(string card)
        {
            // A card that is not exactly 80 characters throws FitsException.
            if (card.Length != CARD_LENGTH)
                throw new FitsException("Card length must be 80 bytes; got " + card.Length + " bytes");

            // Columns 1-8 hold the keyword; the Keyword setter trims and uppercases it.
            Keyword = card.Substring(0, 8);
            int i, j;
            string sub;
            int commentIndex;
            // check if there is an equals sign
            if (card.Substring(8, 2) != "= ") {
                // Without "= " in columns 9-10 (COMMENT, HISTORY, blank cards), everything after
                // column 8 is kept as a string value with no comment. The card is kept as read,
                // since MakeCard would add an equals sign and quotes to it.
                RawValue = card.Substring(8).Trim();
                Comment = "";
                ValueType = HeaderValueType.String;
                _card = card;
            } else {
                // should go up to a / without a string; otherwise we don't need to check
                // for an apostrophe-delimited string
                i = 10;
                // find index of comment
                j = 10;
                if(card[i] == '\'') {
                    j = 11;
                    // Scans for the closing quote. A doubled quote '' is an escaped apostrophe, so
                    // both characters are skipped.
                    while(j < 80) {
                        if(card[j] == '\'') {
                            // check for an escape apostrophe
                            if (j < 79 && card[j+1] == '\'') {
                                j++;
                            } else {
                                // the string is done
                                break;
                            }
                        }
                        j++;
                    }
                    // tag on an end string just to be sure
                    if (j == 80) {
                        // With no closing quote by column 80, one is appended so that stripping
                        // the last character below removes it rather than a value character. The
                        // card is then 81 characters long, so only its first 80 are kept as _card.
                        card = card + '\'';
                    }
                    // move the cursor forward one to the comment field
                    j++;
                } else {
                    // look for slash
                    j = card.IndexOf('/', i);
                    // no comment
                    if (j == -1)
                        j = 80;
                }
                // For a string, sub spans from the opening quote through the closing quote;
                // otherwise it runs up to the slash or column 80.
                sub = card.Substring(i, j - i);
                if (sub.Length > 0 && sub[0] == '\'') {
                    // Drops the surrounding quotes; spaces inside them are kept. Example: 'O''HARE
                    // ' becomes O'HARE followed by a space.
                    sub = sub.Substring(1, sub.Length - 2);
                    // convert '' to '
                    sub = sub.Replace("''", "'");
                    ValueType = HeaderValueType.String;
                } else {
                    // Type is inferred in this order: T or F is Boolean, an optionally signed run
                    // of digits is Integer, and anything Double.TryParse accepts (invariant culture)
                    // is Double. The rest, including an empty value, is String. Example: 42 is
                    // Integer, -1.5E3 is Double.
                    sub = sub.Trim();
                    if (sub == "T" || sub == "F") {
                        ValueType = HeaderValueType.Boolean;
                    } else if (Regex.IsMatch(sub, @"^[+-]?[0-9]+$")) {
                        ValueType = HeaderValueType.Integer;
                    } else {
                        double d;
                        if (Double.TryParse(sub, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
                            ValueType = HeaderValueType.Double;
                        } else {
                            ValueType = HeaderValueType.String;
                        }
                    }
                }
                RawValue = sub;

                // look for comment after the value
                commentIndex = card.IndexOf('/', j);
                if (commentIndex == -1) {
                    Comment = "";
                }
                else {
                    Comment = card.Substring(commentIndex + 1).Trim();
                }
                // Set last because each property setter above clears _card; keeping the parsed
                // text lets an unchanged entry be written back as it was read.
                _card = card.Substring(0, CARD_LENGTH);
            }
        }
        /// <summary>
        /// Formats an 80-character card from the specified keyword, value, comment and value type.
        /// </summary>
        /// <param name="keyword">Header keyword</param>
        /// <param name="value">Value of header entry</param>
        /// <param name="comment">Comment for this header</param>
        /// <param name="valueType">The type of value</param>
        public static string MakeCard(string keyword, string value, string comment, 
                                    HeaderValueType valueType)
        {
            // Uppercased, cut to 8 characters, then trimmed, so a longer keyword is shortened
            // here, whereas the constructor throws for it.
            keyword = keyword.ToUpper().PadRight(8).Substring(0, 8).Trim();
            string formatted;
            if (keyword == "COMMENT" || keyword == "HISTORY") {
                // The keyword fills columns 1-10 and the value is written unquoted. The comment
                // argument is ignored, and anything past column 80 is cut off.
                formatted = String.Format("{0,-10}{1,-70}", keyword, value);
                return formatted.Substring(0, CARD_LENGTH);
            }

            // place equals sign in the 9th byte
            formatted = String.Format("{0,-8}= ", keyword);

            // Strings are quoted, with each apostrophe doubled, and padded to at least 20
            // characters. Other values are right-justified in 20 characters so they end in column
            // 30; for example, 42 gives 18 spaces then 42 in columns 29-30. A value longer than 20
            // characters pushes the comment right.
            if (valueType == HeaderValueType.String) {
                string s = "'" + value.Replace("'", "''") + "'";
                formatted += String.Format("{0,-20}", s);
            } else {
                // right-adjust to byte 30
                formatted += String.Format("{0,20}", value);
            }

            // append comment
            if (comment != "") {
                // Long comments are not wrapped; the Substring below cuts the card at 80
                // characters.
                formatted = formatted + " / " + comment;
            }

            // fill with extra spaces up to 80 chars
            formatted = formatted.PadRight(CARD_LENGTH);

            // return exactly 80 chars
            return formatted.Substring(0, CARD_LENGTH);
        }
        /// <summary>
        /// Gets the raw value, or sets it as a string value
        /// </summary>
        public string StringValue
        {
            get
            {
                return RawValue;
            }
            set
            {
                // Sets the type to String, so MakeCard quotes the value.
                RawValue = value.ToString();
                ValueType = HeaderValueType.String;
            }
        }
        public int IntValue
        {
            get
            {
                // Throws FormatException for non-integer text and OverflowException outside the
                // Int32 range, for example 3000000000.
                return Int32.Parse(RawValue);
            }
            set
            {
                RawValue = value.ToString();
                ValueType = HeaderValueType.Integer;
            }
        }
        public double DoubleValue
        {
            get
            {
                // Parses with the invariant culture, and the setter formats with it too, as FITS
                // reals always use a dot.
                return Double.Parse(RawValue, CultureInfo.InvariantCulture);
            }
            set
            {
                RawValue = value.ToString(CultureInfo.InvariantCulture);
                ValueType = HeaderValueType.Double;
            }
        }
        public bool BoolValue
        {
            get
            {
                // Only an exact T or F is accepted; parsed values are already trimmed.
                if (RawValue == "T")
                    return true;
                if (RawValue == "F")
                    return false;
                throw new FormatException(String.Format("Value '{0}' is not in boolean format", RawValue));
            }
            set
            {
                RawValue = value ? "T" : "F";
                ValueType = HeaderValueType.Boolean;
            }
        }
        /// <summary>
        /// Returns or sets the DateTime
        /// </summary>
        public DateTime DateValue
        {
            get
            {
                // DateTime.Parse uses the current culture and throws FormatException for text it
                // cannot read.
                return DateTime.Parse(RawValue);
            }
            set
            {
                // Goes through StringValue, so the entry becomes a quoted String. The quoted
                // separators in the format keep -, :, . and T fixed in every culture, and the
                // result is always 23 characters.
                StringValue = value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff");
            }
        }
        /// <summary>
        /// Gets the keyword for this entry
        /// </summary>
        /// <value>The keyword</value>
        public string Keyword
        {
            get { return _keyword; }
            set {
                // Stored uppercased and trimmed; FitsHeader relies on this when it normalises
                // lookup keywords the same way.
                _keyword = value.ToUpper().Trim();
                // Every setter clears the cached card so Card rebuilds it from the current fields.
                _card = null;
            }
        }
        /// <summary>
        /// Gets the unformatted, raw string value for this entry
        /// </summary>
        /// <value>The raw string value.</value>
        public string RawValue
        {
            get { return _value; }
            set {
                _value = value;
                _card = null;
            }
        }
        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        public HeaderValueType ValueType
        {
            get { return _valueType; }
            set {
                _valueType = value;
                _card = null;
            }
        }
        /// <summary>
        /// Gets the comment for this entry
        /// </summary>
        /// <value>The comment for this entry</value>
        public string Comment
        {
            get { return _comment; }
            set {
                _comment = value;
                _card = null;
            }
        }
        /// <summary>
        /// Return this entry in card format (max 80 char)
        /// </summary>
        /// <value>The entry in card format (max 80 chae).</value>
        public string Card
        {
            get
            {
                // Built lazily and cached until a property changes or InitFromCard stores the
                // parsed text.
                if (_card == null)
                    _card = MakeCard(Keyword, RawValue, Comment, ValueType);
                return _card;
            }
            set
            {
                // Reparses the whole entry, so the value must be exactly 80 characters.
                InitFromCard(value);
            }
        }

        string _keyword;
        string _value;
        HeaderValueType _valueType;
        string _comment;
        string _card;
    }
}
