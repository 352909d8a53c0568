using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace SimpleFits
{
    /// <summary>
    /// The header block of the FITS file.
    /// Contains HeaderEntry instances.
    /// Has capability to convert them to 80 character headers and create stream
    /// </summary>
    public class FitsHeader
    {
        /// <summary>
        /// The length of the header card in characters, or bytes.
        /// </summary>
        const int CARD_LENGTH = 80;
        /// <summary>
        /// The FITS header block size.
        /// </summary>
        const int CARD_BLOCK_SIZE = 36;

        /// <summary>
        /// The headers.
        /// </summary>
        List<HeaderEntry> _headers;
        /// <summary>
        /// Creates a default FITS header.
        /// </summary>
        public FitsHeader()
        {
            // Entries are kept in file order and duplicates are allowed; lookups only ever reach
            // the first entry with a given keyword.
            _headers = new List<HeaderEntry>();
        }
        /// <summary>
        /// Parses a header from the specified stream, such as reading the file directly.
        /// </summary>
        /// <param name="inputStream">Input stream.</param>
        public FitsHeader(Stream inputStream) : this()
        {
            // Reads whole 36-card blocks of 80 bytes (2880 bytes each), so afterwards the stream
            // sits just past the block holding END, at the start of whatever follows the header.
            byte[] card = new byte[CARD_LENGTH];
            bool lastCardRead = false;
            while (!lastCardRead)
            {
                for (int i = 0; i < CARD_BLOCK_SIZE; i++)
                {
                    int offset = 0;
                    // Stream.Read may return fewer bytes than asked for, so reading continues
                    // until the card holds all 80.
                    while (offset < card.Length)
                    {
                        int read = inputStream.Read(card, offset, CARD_LENGTH - offset);
                        // Read returning 0 means the stream ended inside a card or before END was
                        // found.
                        if (read == 0)
                        {
                            throw new FitsException("Premature end of FITS image while reading header");
                        }
                        offset += read;
                    }
                    // Bytes outside ASCII decode as '?', so such a card is parsed with that
                    // character in place.
                    string chars = Encoding.ASCII.GetString(card);
                    // A card whose 8-character keyword field is END stops parsing. The loop still runs to
                    // the end of the current block, and the cards read after END are discarded
                    // rather than added.
                    if(chars.StartsWith("END     ", StringComparison.Ordinal)){
                        lastCardRead = true;
                    }
                    if(!lastCardRead) {
                        HeaderEntry entry = new HeaderEntry(chars);
                        _headers.Add(entry);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the <see cref="SimpleFits.HeaderEntry"/> with the specified keyword.
        /// </summary>
        public HeaderEntry this [string keyword]
        {
            get
            {
                // Throws HeaderNotFoundException when absent; use HasKey first when the keyword is
                // optional.
                return FindFirstKeyword(keyword);
            }
        }
        /// <summary>
        /// Determines whether the specified keyword is in the header.
        /// </summary>
        /// <param name="keyword">The keyword (e.g. p90enc_state=). The string is converted to Uppercase and trimmed.
        /// </param>
        /// <returns>True if there is an entry in the header, false otherwise</returns>
        public bool HasKey(string keyword)
        {
            return FindFirstKeywordIndex(keyword) != -1;
        }
        /// <summary>
        /// Finds the first index of header with the specified keyword.
        /// </summary>
        /// <returns>The first keyword index or -1 if not found.</returns>
        /// <param name="keyword">Keyword.</param>
        public int FindFirstKeywordIndex(string keyword)
        {
            // Normalised the same way as the HeaderEntry.Keyword setter, so "bitpix " finds
            // BITPIX. A null keyword throws here.
            keyword = keyword.Trim().ToUpper();
            for(int i = 0; i < _headers.Count; i++) {
                HeaderEntry h = _headers[i];
                if(h.Keyword == keyword)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Finds the header in the list of headers where the keyword (e.g. p90enc_state) exactly matches.
        /// </summary>
        /// <returns>The first keyword.</returns>
        /// <param name="keyword">Keyword.</param>
        public HeaderEntry FindFirstKeyword(string keyword)
        {
            int index = FindFirstKeywordIndex(keyword);
            if (index == -1)
                throw new HeaderNotFoundException(string.Format("Cannot find header with keyword {0}", keyword));

            return _headers[index];
        }
        /// <summary>
        /// Adds the specified header. If the keyword already exists, replaces it with the one specified.
        /// </summary>
        /// <param name="header">Header.</param>
        public void Set(HeaderEntry header)
        {
            // Only the first entry with this keyword is replaced, and it keeps its position; later
            // duplicates stay as they are. New keywords go at the end.
            int index = FindFirstKeywordIndex(header.Keyword);
            if (index == -1)
                _headers.Add(header);
            else
                _headers[index] = header;
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        /// <param name="comment">Comment.</param>
        public void Set(string keyword, string value, string comment)
        {
            Set(new HeaderEntry(keyword, value, comment));
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        /// <param name="comment">Comment.</param>
        public void Set(string keyword, int value, string comment)
        {
            Set(new HeaderEntry(keyword, value, comment));
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        /// <param name="comment">Comment.</param>
        public void Set(string keyword, double value, string comment)
        {
            Set(new HeaderEntry(keyword, value, comment));
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        /// <param name="comment">Comment.</param>
        public void Set(string keyword, bool value, string comment)
        {
            Set(new HeaderEntry(keyword, value, comment));
        }
        /// <summary>
        /// Sets a header to the specified date value
        /// </summary>
        /// <param name="keyword">The entry keyword</param>
        /// <param name="value">The date value</param>
        /// <param name="comment">A comment</param>
        public void Set(string keyword, DateTime value, string comment)
        {
            // DateValue stores the date as a quoted string value in the form
            // yyyy-MM-ddTHH:mm:ss.fff.
            HeaderEntry header = new HeaderEntry(keyword, "", comment);
            header.DateValue = value;
            Set(header);
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// Leaves comment blank.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        public void Set(string keyword, string value)
        {
            Set(keyword, value, "");
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// Leaves comment blank.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        public void Set(string keyword, int value)
        {
            Set(keyword, value, "");
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// Leaves comment blank.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        public void Set(string keyword, double value)
        {
            Set(keyword, value, "");
        }
        /// <summary>
        /// Adds or replaces a header with the specified keyword and value.
        /// If the keyword already exists, replaces it with the one specified.
        /// Leaves comment blank.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        /// <param name="value">Value.</param>
        public void Set(string keyword, bool value)
        {
            Set(keyword, value, "");
        }
        /// <summary>
        /// Sets a header to the specified date value without a comment
        /// </summary>
        /// <param name="keyword">The entry keyword</param>
        /// <param name="value">The date value</param>
        public void Set(string keyword, DateTime value)
        {
            Set(keyword, value, "");
        }
        /// <summary>
        /// Deletes the specified keyword.
        /// </summary>
        /// <param name="keyword">Keyword.</param>
        public void Delete(string keyword)
        {
            // Only the first matching entry is removed; any duplicates remain.
            int index = FindFirstKeywordIndex(keyword);
            if (index == -1)
                throw new HeaderNotFoundException(string.Format("Cannot find header with keyword {0}", keyword));
            _headers.RemoveAt(index);
        }
        /// <summary>
        /// Converts to a string that one might manually inspect.
        /// This will be trimmed on the RHS and separated by new lines such that the raw string is not valid as a file.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();

            foreach (HeaderEntry h in _headers) {
                // Trimming and newlines make this text unfit for writing to a file; ToRawString or
                // ToBytes give the file form.
                s.Append(h.Card.TrimEnd()+Environment.NewLine);
            }
            return s.ToString();
        }
        /// <summary>
        /// Returns a string representation of the header with each 80-character card plus the end marker.
        /// Fills rest of the END card block with spaces.
        /// The byte string is a valid FITS header (e.g. write directly to stream)
        /// </summary>
        /// <returns>The string containing the raw bytes.</returns>
        public string ToRawString()
        {
            StringBuilder s = new StringBuilder();
            int i;
            // Each Card must be 80 characters for the block arithmetic below to line up.
            for (i=0; i < Headers.Count; i++) {
                s.Append(Headers[i].Card);
            }
            // find where we need to add padding
            string padding = new String(' ', 77);
            // "END" plus 77 spaces is one full 80-character card.
            s.Append("END" + padding);
            // i now counts the END card as well.
            i++;
            // fill the remainder of the block with spaces
            padding = new String(' ', CARD_LENGTH);
            // Pads with blank cards until the card count is a multiple of 36. Example: 40 entries
            // plus END give 41 cards, so 31 blank cards follow, making 72 cards or 5760 bytes (two
            // 2880-byte blocks). With 35 entries END fills the block exactly and nothing is added.
            while (i % CARD_BLOCK_SIZE != 0) {
                s.Append(padding);
                i++;
            }
            return s.ToString();
        }
        /// <summary>
        /// Converts the string representation of the header to bytes (ASCII).
        /// </summary>
        /// <returns>The bytes.</returns>
        public byte[] ToBytes()
        {
            // One byte per character, so the result is a whole number of 2880-byte blocks as long
            // as every card is 80 characters; non-ASCII characters become '?'.
            return Encoding.ASCII.GetBytes(ToRawString());
        }
        /// <summary>
        /// Gets the count of headers.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return _headers.Count;
            }
        }
        /// <summary>
        /// Gets the headers.
        /// </summary>
        /// <value>The headers.</value>
        public List<HeaderEntry> Headers
        {
            get
            {
                // Returns the live list, not a copy; changes made through it alter this header
                // directly, including order and duplicates.
                return _headers;
            }
        }

    }
}
