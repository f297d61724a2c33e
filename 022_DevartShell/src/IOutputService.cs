/*
 * Writes text to named output panes, optionally activating them. It supports grouped sections with
 * start and end text, error strings tied to an IError, and scrolling and clearing per pane. It
 * also exposes the active pane name and the window.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("50535661-42C4-4927-B017-F4141F9BA9C4")]
    public interface IOutputService : IService
    {
        string ActivePane { get; set; }
        IWindow Window { get; }
        void SetScroll(string paneName, bool enabled);
        void StartGroup(string paneName, string startText, bool activatePane);
        void EndGroup(string paneName, string endText, bool activatePane);
        void OutputString(string paneName, string text, bool activatePane);
        void OutputErrorString(string paneName, string text, IError error);
        void Clear(string paneName);
    }
}
