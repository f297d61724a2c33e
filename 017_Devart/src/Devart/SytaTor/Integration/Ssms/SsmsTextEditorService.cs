/*
 * Specializes the add-in text editor service. It picks a language service Guid for history console
 * and find-results editors and leaves every other editor type to the base class. Every code editor
 * it creates is a CoreEditor bound to the shell's DTE.
 */
using System;
using Devart.SytaTor.Integration;
using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
    class SsmsTextEditorService : AddInTextEditorService
    {
        private readonly Guid END_HistoryConsole_ID = new Guid("{43AF1158-FED5-432e-8E8F-23B6FD592857}");
        private readonly Guid VS2019_HistoryConsole_ID = new Guid("{C4D96929-A9B0-42CC-B3E0-ADAC0435D7F2}");
        private readonly Guid SV_HistoryConsole_ID = new Guid("{F6819A78-A205-47B5-BE1C-675B3C7F0B8E}");

        protected override Guid GetEditorLanguageService(TextEditorType editorType)
        {
            if (editorType == TextEditorType.HistoryConsole)
            {
                // Any IDE type other than VisualStudio gets the END Guid; only VisualStudio gets
                // the VS2019 one.
                if (ServiceManager.Shell.IdeType != IdeType.VisualStudio)
                    return END_HistoryConsole_ID;
                else
                    return VS2019_HistoryConsole_ID;
            }

            if (editorType == TextEditorType.FindResults)
            {
                // Find-results editors reuse the SV history console language service.
                return SV_HistoryConsole_ID;
            }

            return base.GetEditorLanguageService(editorType);
        }

        protected override ICodeEditor CreateCodeEditor(Guid langService)
        {
            // The cast requires InitParameters to be an AddInInitParameters; any other type throws
            // InvalidCastException here.
            return new Devart.SytaTor.Integration.SSMS19.CoreEditor(
                ((AddInInitParameters)ServiceManager.Shell.InitParameters).DTE, langService
            );
        }
    }
}
