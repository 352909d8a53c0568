/*
 * Shared state for a loaded personality: a derived class implements LoadPersonality and
 * GetParameterGroup, and fills the path, version, device type, parameters, load errors and loaded
 * flag through the protected setters and fields. Callers read the results through the public
 * properties.
 */
namespace DraleLix.Common.EASComponents.Personality;

using System.Collections.Generic;

public abstract class PersonalityBase
{
    public abstract bool LoadPersonality(string _path);

    public abstract string GetParameterGroup(int groupNumber);

    public DeviceType deviceType { get; protected set; }

    protected string _path;

    public string FilePath
    {
        get => _path;
        protected set => _path = value;
    }

    public string Version { get; protected set; }

    protected List<ErrorDescription> _errorsWhileLoadingPersonality = new();

    public List<ErrorDescription> ErrorsWhileLoadingPersonality
    {
        get =>_errorsWhileLoadingPersonality;
        set => _errorsWhileLoadingPersonality = value;
    }

    /// <summary>
    /// There is no setter, so callers can add to this dictionary but cannot replace it.
    /// </summary>
    private Dictionary<int, ErrorItem> _errorsList = new();

    public Dictionary<int, ErrorItem> ErrorsList
    {
        get => _errorsList;
    }

    protected Dictionary<string, ParameterBase> _parametersDictionary = new();

    public Dictionary<string, ParameterBase> ParametersDictionary
    {
        get => _parametersDictionary;
        protected set => _parametersDictionary = value;
    }

    protected bool _IsLoaded;

    public bool IsLoaded
    {
        get => _IsLoaded;
        protected set => _IsLoaded = value;
    }
}
