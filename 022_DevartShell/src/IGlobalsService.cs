namespace Devart.Shell
{
    /// <summary>
    /// Named global variables, each of which can be marked to persist.
    /// </summary>
    public interface IGlobalsService : IService
    {
        object this[string variableName] { get; set; }

        string[] GetVariableNames();

        bool GetVariableExists(string variableName);

        bool GetVariablePersists(string variableName);

        void SetVariablePersists(string variableName, bool value);
    }
}
