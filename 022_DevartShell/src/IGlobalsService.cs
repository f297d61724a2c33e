namespace Devart.Shell
{
    /// <summary>
    /// Named global variables, each of which can be marked to persist.
    /// </summary>
    // The service ID: Mono gives every interface without a Guid attribute the empty GUID.
    [System.Runtime.InteropServices.Guid("1C3F0913-438B-445A-A410-43D70062AEC8")]
    public interface IGlobalsService : IService
    {
        object this[string variableName] { get; set; }

        string[] GetVariableNames();

        bool GetVariableExists(string variableName);

        bool GetVariablePersists(string variableName);

        void SetVariablePersists(string variableName, bool value);
    }
}
