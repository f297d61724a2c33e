namespace Devart.Shell;

public enum MessageIcon
{
    None = 0,
    /// <summary>
    /// The values 16, 32, 48 and 64 match the icon flags of the standard Windows message box.
    /// </summary>
    Stop = 16,
    /// <summary>
    /// Error and Hand share 16 with Stop, so casting 16 back to this enum cannot tell which name
    /// was used.
    /// </summary>
    Error = 16,
    Hand = 16,
    Question = 32,
    Warning = 48,
    Exclamation = 48,
    Information = 64,
    Asterisk = 64,
    /// <summary>
    /// Success is 80, which equals Question | Warning | Information bitwise, so it must not be
    /// tested as a flag.
    /// </summary>
    Success = 80,
    // Members the parts (010) use: other names of the members above, then new ones.
    ButtonFirst = 0
}
