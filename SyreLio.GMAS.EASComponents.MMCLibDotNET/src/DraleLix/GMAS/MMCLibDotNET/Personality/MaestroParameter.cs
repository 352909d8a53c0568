/*
 * Builds parameter descriptors from XML attribute nodes, one MaestroParameter per node, keeping
 * raw type and permission bit masks and deriving the kind and read-only flags from them.
 * FromXmlNode parses the attributes into typed properties, seeds Values with the default value and
 * adds one to the stored array size. GetValue then reads from that Values list by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DraleLix.GMAS.MMCLibDotNET.Personality
{
	/// <summary>
	/// Pairs a name with a list of parameter names; no logic beyond storage.
	/// </summary>
	internal class GroupInfo
	{
		public string Name { get; set; }
		public List<string> ParametersNames { get; set; }
	}

	public class MaestroParameter : DraleLix.Common.EASComponents.Personality.ParameterBase
	{
		/// <summary>
		/// Starts empty and only gets the default value from FromXmlNode, so index 0 is the only
		/// entry unless other code adds more.
		/// </summary>
		private List<string> _values = new List<string>();

		public bool isInvolved;

		public MaestroParameter ()
		{
			isInvolved = false;
		}

		public List<string> Values
		{
			get { return _values; }
		}

		public int eNumNumber { get; set; }
		int _parameterType;
		int _arraySize;

		/// <summary>
		/// Bit mask tested by the Is…Parameter properties below, so one parameter may match several
		/// kinds at once.
		/// </summary>
		public int ParameterType
		{
			get { return _parameterType; }
			set { _parameterType = value; }
		}

		public string ValueType { get; set; }

		public int ArraySize
		{
			get { return _arraySize; }
			set { _arraySize = value; }
		}

		public int Permissions { get; set; }
		public double Min { get; set; }
		public double Max { get; set; }
		public double Default { get; set; }
		public int Group { get; set; }
		/// <summary>
		/// Different representation of the value. as in XML
		/// </summary>
		public DisplayType Display { get; set; }

		/// <summary>
		/// Each kind check is a bitwise AND with one flag, true when that bit is set regardless of
		/// the other bits.
		/// </summary>
		public bool IsGlobalParameter { get { return (ParameterType & (int)PersonalityParameterType.PARAMETER_GLOBAL) > 0; } }
		public bool IsAxisParameter { get { return (ParameterType & (int)PersonalityParameterType.PARAMETER_AXIS) > 0; } }
		public bool IsVectorParameter { get { return (ParameterType & (int)PersonalityParameterType.PARAMETER_VECTOR) > 0; } }
		public bool IsDriveGlobal { get { return (ParameterType & (int)PersonalityParameterType.PARAMETER_DRIVE_GLOBAL) > 0; } }

		/// <summary>
		/// Derived only from the READ_ONLY bit of Permissions; the setter discards its value, so
		/// changing Permissions is the only way to change this result.
		/// </summary>
		public override bool IsReadOnlyParameter
		{
			get { return (Permissions & (int)PersonalityParameterPermissions.READ_ONLY) > 0; }
			set { }
		}

		/// <summary>
		/// Every attribute except ParameterType and Display is dereferenced without a null check,
		/// so a node missing any of them throws instead of returning a parameter.
		/// </summary>
		public static MaestroParameter FromXmlNode (XmlNode node)
		{
			MaestroParameter newParam = new MaestroParameter ();
			XmlNode eNumNumberAtt = node.Attributes.GetNamedItem ("eNumNumber");
			XmlNode nameAtt = node.Attributes.GetNamedItem ("ParameterName");
			XmlNode valueTypeAtt = node.Attributes.GetNamedItem ("ValueType");
			XmlNode paramTypeAtt = node.Attributes.GetNamedItem ("ParameterType");
			XmlNode arraySizeAtt = node.Attributes.GetNamedItem ("ArraySize");
			XmlNode permissionsAtt = node.Attributes.GetNamedItem ("Permissions");
			XmlNode minAtt = node.Attributes.GetNamedItem ("Min");
			XmlNode maxAtt = node.Attributes.GetNamedItem ("Max");
			XmlNode defaultAtt = node.Attributes.GetNamedItem ("Default");
			XmlNode groupAtt = node.Attributes.GetNamedItem ("Group");
			XmlNode descriptionAtt = node.Attributes.GetNamedItem ("Description");
			XmlNode displayAtt = node.Attributes.GetNamedItem ("Display");
			newParam.ArraySize = int.Parse (arraySizeAtt.InnerText);
			newParam.ValueType = valueTypeAtt.InnerText;
			// Min, Max and Default are parsed with the invariant culture, so the XML must use '.'
			// as the decimal separator.
			newParam.Default = double.Parse (defaultAtt.InnerText, CultureInfo.InvariantCulture);
			newParam.Description = descriptionAtt.InnerText;
			newParam.eNumNumber = int.Parse (eNumNumberAtt.InnerText);
			int tempGroupNumber;
			// Whitespace is trimmed first; a value such as " 3 " gives 3, while an empty or
			// non-numeric value gives -1.
			if (int.TryParse (groupAtt.InnerText.Trim (), out tempGroupNumber))
			{
				newParam.Group = tempGroupNumber;
			}
			else
			{
				newParam.Group = -1;
			}
			newParam.Max = double.Parse (maxAtt.InnerText, CultureInfo.InvariantCulture);
			newParam.Min = double.Parse (minAtt.InnerText, CultureInfo.InvariantCulture);
			newParam.ParameterName = nameAtt.InnerText;
			int tempPtype;
			// When ParameterType is absent or not an integer, it keeps its default of 0, so all
			// four Is…Parameter checks return false.
			if (paramTypeAtt != null && int.TryParse (paramTypeAtt.InnerText, out tempPtype))
			{
				newParam.ParameterType = tempPtype;
			}
			newParam.Permissions = int.Parse (permissionsAtt.InnerText);
			// The default is formatted with the current culture here, unlike the invariant-culture
			// parsing above.
			newParam.Values.Add (newParam.Default.ToString ());
			// The stored size is one more than the attribute, e.g. ArraySize="0" is kept as 1.
			newParam.ArraySize++;
			if (displayAtt != null)
			{
				// The match is exact and case-sensitive; any other text leaves Display at its
				// default.
				if (displayAtt.InnerText == "Dec")
				{
					newParam.Display = DisplayType.Dec;
				}
				else if (displayAtt.InnerText == "Hex")
				{
					newParam.Display = DisplayType.Hex;
				}
			}
			return newParam;
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException for any index outside Values.
		/// </summary>
		public override string GetValue (int indx)
		{
			return Values[indx];
		}
	}
}
