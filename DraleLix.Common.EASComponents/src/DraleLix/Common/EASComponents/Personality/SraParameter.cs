namespace DraleLix.Common.EASComponents.Personality;

public class SraParameter
{
    public string Index { get; set; }

    public string SubIndex { get; set; }

    public string Name { get; set; }

    public int BitLength { get; set; }

    public string DataType { get; set; }

    public string DefaultValue { get; set; }

    public bool IsReadOnly { get; set; }

    /// <summary>
    /// The parameter name that the user will see.
    /// </summary>
    /// <value>
    /// The name of the parameter.
    /// </value>
    public string ParameterName
    {
        get
        {
            string strParamName = string.Empty;
            // Index must not be null. "#x" becomes "OJ.", so Index "#x6040" with SubIndex "1"
            // gives "OJ.6040[1]". An empty SubIndex adds no brackets.
            strParamName = Index.Replace("#x", "OJ.");

            if (!string.IsNullOrEmpty(SubIndex))
            {
               strParamName += "[" + SubIndex + "]";
            }

            return strParamName;
        }
    }
}
