/*
 * Holds the descriptive fields of one object entry and formats them for display. When the entry
 * has a subindex above 0, the formatted text borrows the description and comment of the subindex-0
 * entry with the same index.
 */
namespace TalviRen.Hardware.Seldelio {
    using System;

    public class C3Object {
        public C3ObjectId ObjectId { get; set; }
        public String Description { get; set; }
        public String Comment { get; set; }
        public C3DataType DataType { get; set; }

        public override string ToString() {
            string s = this.Description;
            if (!string.IsNullOrEmpty(Comment)) {
                s += " (" + Comment + ")";
            }
            // For a sub-entry, the text built above is replaced. It becomes "[DataType]
            // parent.child" with the two comments merged in parentheses, with no space before
            // them.
            if (this.ObjectId != null && this.ObjectId.Subindex != 0) {
                // Look up subindex 0 of the same object number, to see the description.
                C3ObjectId subindexZeroId = new C3ObjectId(this.ObjectId.Index, 0);
                C3Object subindexZeroObject = C3ObjectDescriptions.Get(subindexZeroId);
                s = $"[{this.DataType}] {subindexZeroObject.Description}.{Description}";
                string commentsCombined = "";
                if(this.Comment != null)
                    commentsCombined += this.Comment.Trim();
                if (!string.IsNullOrEmpty(subindexZeroObject.Comment)) {
                    string subindexZeroObjectNormalized = subindexZeroObject.Comment.Trim();
                    // A parent comment is merged only if it is not "auto generated" and does not
                    // start with "empty", both compared in lower case. A comment "Gain" with
                    // parent comment "Loop" yields "(Gain; Loop)".
                    if (subindexZeroObjectNormalized.ToLower() != "auto generated"
                        && subindexZeroObjectNormalized.ToLower().StartsWith("empty") == false) {
                        if (commentsCombined.Length > 0) {
                            commentsCombined += "; ";
                        }
                        commentsCombined += subindexZeroObjectNormalized;
                    }
                }
                if (commentsCombined.Trim() != "")
                    s += "(" + commentsCombined + ")";
            }
            return s;
        }
    }
}
