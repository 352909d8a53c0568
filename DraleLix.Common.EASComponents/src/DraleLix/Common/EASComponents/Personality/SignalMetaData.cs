/*
 * Describes one recorded signal: its id, type code, size and display names, built either directly
 * or from a personality XML node. The XML constructor starts from the parameterless defaults and
 * overwrites them. Clone copies every property, Equals compares all of them but SignalIndex, and
 * GetHexFormat picks a hex width from the size that GetActualSize returns.
 */
namespace DraleLix.Common.EASComponents.Personality;

using System;
using System.Xml;
using DraleLix.Common.EASComponents.Recording;

public class SignalMetaData : IEquatable<SignalMetaData>
{
    public int SignalIndex { get; set; }

    public int SignalId { get; set; }

    public int SignalType { get; set; }

    public int SignalSize { get; set; }

    public string Name { get; set; }

    public string NameGroup { get; set; }

    public string NameUser { get; set; }

    public string NameUnit { get; set; }

    public string BaseName { get; set; }

    public int Cat { get; set; }

    public bool AxisRelated { get; set; }

    public bool SocketRelated { get; set; }

    public bool HexDisplay { get; set; }

    public bool SlaveRelated { get; set; }

    public SignalMetaData(int number, int type, int size, string name)
    {
        // Index and id start from the same number, but only SignalId takes part in Equals.
        SignalIndex = number;
        SignalId = number;
        SignalType = type;
        SignalSize = size;
        Name = name;
    }

    public SignalMetaData()
        : this(0, 0, 8, "")
    {
    }

    public SignalMetaData(XmlNode xmlchildnode)
        : this()
    {
        XmlNode node;

        // A node without attributes keeps the defaults (index 0, type 0, size 8, empty name), and
        // nothing else is read.
        if (xmlchildnode.Attributes == null)
        {
            return;
        }

        // Number, Type and Size are required: a missing attribute makes GetNamedItem return null
        // so reading Value throws, and non-numeric text makes int.Parse throw.
        SignalIndex = int.Parse(xmlchildnode.Attributes.GetNamedItem("Number").Value);
        SignalId = SignalIndex;
        string type = xmlchildnode.Attributes.GetNamedItem("Type").Value;
        SignalSize = int.Parse(xmlchildnode.Attributes.GetNamedItem("Size").Value);

        // Maps the type text or digit, together with the size, to a type code: "float" with size
        // 32 gives 3, "int" with size 64 gives 2 like "long", and "float" with size 16 or an
        // unlisted type keeps 0.
        switch (type)
        {
            case "int":
            case "0":
                if (SignalSize == 64)
                {
                    SignalType = 2;
                }
                else
                {
                    SignalType = 0;
                }

                break;
            case "float":
            case "1":
                if (SignalSize == 64)
                {
                    SignalType = 1;
                }

                if (SignalSize == 32)
                {
                    SignalType = 3;
                }

                break;
            case "long":
            case "2":
                SignalType = 2;
                break;
            case "short":
                if (SignalSize == 16)
                {
                    SignalType = 4;
                }

                break;
            case "char":
                if (SignalSize == 8)
                {
                    SignalType = 5;
                }

                break;
        }

        // A Name child element is required, since its InnerText is read without a null check.
        Name = xmlchildnode.SelectSingleNode("Name").InnerText;

        node = xmlchildnode.SelectSingleNode("NameGroup");

        NameGroup = node != null ? node.InnerText : string.Empty;

        node = xmlchildnode.SelectSingleNode("NameUser");

        // Without a NameUser element, a User attribute of 1 gives "User" and 2 gives "Expert"; any
        // other value leaves NameUser empty until the default below.
        if (node == null)
        {
            node = xmlchildnode.Attributes.GetNamedItem("User");

            if (node != null)
            {
                int.TryParse(node.Value, out int userVal);

                switch (userVal)
                {
                    case 1:
                        NameUser = "User";
                        break;

                    case 2:
                        NameUser = "Expert";
                        break;
                }
            }
        }
        else
        {
            NameUser = node.InnerText;
        }

        // v2.10.2 of the personality doesn't contain NameUser - set default to User
        if (string.IsNullOrEmpty(NameUser))
        {
            NameUser = "User";
        }

        node = xmlchildnode.Attributes.GetNamedItem("CAT");
        string sCat = node != null ? node.Value : string.Empty;
        // A missing or non-numeric CAT attribute gives 0.
        int.TryParse(sCat, out int cat);
        Cat = cat;

        BaseName = Name;

        // Cuts at the first occurrence of the trailing marker: "Speed CNT" gives BaseName "Speed".
        if (Name.EndsWith(" CNT"))
        {
            BaseName = Name.Substring(0, Name.IndexOf(" CNT"));
        }
        else if (Name.EndsWith(" UU"))
        {
            BaseName = Name.Substring(0, Name.IndexOf(" UU"));
        }

        node = xmlchildnode.Attributes.GetNamedItem("unit");
        NameUnit = node != null ? node.Value : string.Empty;

        // With a unit, the marker is dropped from Name: "Speed CNT" with unit "rpm" becomes "Speed
        // rpm". Without a unit, Name keeps its marker.
        if (!string.IsNullOrEmpty(NameUnit))
        {
            Name = BaseName + " " + NameUnit;
        }

        node = xmlchildnode.Attributes.GetNamedItem("Slave_Related");
        // True only when the attribute text is exactly "1". AxisRelated, SocketRelated and
        // HexDisplay are not read from XML and stay false.
        SlaveRelated = node is { Value: "1" };
    }

    public SignalMetaData Clone()
    {
        // Every property is copied, including SignalIndex, which Equals ignores.
        var cloned = new SignalMetaData
        {
            SignalIndex = SignalIndex,
            SignalId = SignalId,
            SignalType = SignalType,
            SignalSize = SignalSize,
            Name = Name,
            BaseName = BaseName,
            NameGroup = NameGroup,
            NameUser = NameUser,
            NameUnit = NameUnit,
            Cat = Cat,
            AxisRelated = AxisRelated,
            SocketRelated = SocketRelated,
            HexDisplay = HexDisplay,
            SlaveRelated = SlaveRelated
        };

        return cloned;
    }

    public bool Equals(SignalMetaData other)
    {
        if (other == null) return false;

        var equal = SignalId == other.SignalId
                    && SignalType == other.SignalType
                    && SignalSize == other.SignalSize;

        // When this object's BaseName is set, Name is not compared; only an empty BaseName on this
        // side falls back to comparing Name.
        equal = equal
            && ((!string.IsNullOrEmpty(BaseName) && BaseName == other.BaseName)
                || (string.IsNullOrEmpty(BaseName) && Name == other.Name));

        equal = equal
            && NameGroup == other.NameGroup
            && NameUser == other.NameUser
            && NameUnit == other.NameUnit
            && Cat == other.Cat
            && AxisRelated == other.AxisRelated
            && SocketRelated == other.SocketRelated;

        equal = equal
            && HexDisplay == other.HexDisplay
            && SlaveRelated == other.SlaveRelated;

        return equal;
    }

    public SignalNumberFormat GetHexFormat()
    {
        int size = GetActualSize();

        // GetActualSize multiplies SignalSize by 8: SignalSize 2 gives 16 and Hex16Bits, and 4
        // gives 32 and Hex32Bits. A result of 0 or anything over 32 gives Hex64Bits.
        if (size == 0)
        {
            return SignalNumberFormat.Hex64Bits;
        }

        if (size <= 8)
        {
            return SignalNumberFormat.Hex8Bits;
        }

        if (size <= 16)
        {
            return SignalNumberFormat.Hex16Bits;
        }

        if (size <= 32)
        {
            return SignalNumberFormat.Hex32Bits;
        }

        return SignalNumberFormat.Hex64Bits;
    }

    /// <summary>
    /// Derived types can override this to change the width GetHexFormat sees.
    /// </summary>
    protected virtual int GetActualSize()
    {
        return SignalSize * 8;
    }
}
