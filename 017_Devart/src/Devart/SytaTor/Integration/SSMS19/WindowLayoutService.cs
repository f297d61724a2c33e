/*
 * Saves and restores tool window state in the registry for the listed SSMS versions. For any other
 * IDE version, both operations return at once. SaveLayout writes one subkey per tool window, named
 * by its id GUID in braces, with Visible, AutoHides and Style values. RestoreLayout passes the
 * root key to ProcessRegistryKeys with RestoreToolWindow as the callback, which receives a window
 * id and its key.
 */
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Services;
using Devart.Shell;
using Devart.Shell.Common;
using Microsoft.Win32;
using System;
using System.Linq;

namespace Devart.SytaTor.Integration.SSMS19
{
    class WindowLayoutService : PackageWindowService, ILayoutStorage
    {
        private bool IsLayoutStorageRequired
        {
            get
            {
                // The cast expects the shell's init parameters to be AddInInitParameters and
                // throws for any other type.
                IdeTypeVersion version = ((AddInInitParameters)ServiceManager.Shell.InitParameters).IDETypeVersion;
                return version.IsOneOf(
                    IdeTypeVersion.Ssms18,
                    IdeTypeVersion.Ssms19,
                    IdeTypeVersion.Ssms20,
                    IdeTypeVersion.Ssms2012,
                    IdeTypeVersion.Ssms2014,
                    IdeTypeVersion.Ssms2016,
                    IdeTypeVersion.Ssms17);
            }
        }

        public void RestoreLayout()
        {
            if (!IsLayoutStorageRequired)
                return;

            ProcessRegistryKeys(GetKey(true), RestoreToolWindow);
        }

        public void SaveLayout()
        {
            if (!IsLayoutStorageRequired)
                return;

            RegistryKey key = null;
            try
            {
                key = GetKey(false);
                foreach (ToolWindowHolder holder in toolWindows)
                {
                    // Holders with no created window are skipped, so values saved for them earlier
                    // stay in the registry.
                    if (holder.Window == null)
                        continue;

                    string name = holder.Id.ToString("B");
                    RegistryKey windowKey = null;
                    try
                    {
                        // The existing subkey is opened writable, or created when missing.
                        windowKey = key.OpenSubKey(name, true);
                        if (windowKey == null)
                            windowKey = key.CreateSubKey(name);

                        // Visible is true when any holder with this id has a visible window. Bools
                        // are stored as strings, so a visible window writes "True".
                        windowKey.SetValue("Visible", toolWindows.Any(w => w.Id == holder.Id && w.Window.Visible));
                        windowKey.SetValue("AutoHides", holder.Window.AutoHides);
                        // Style is stored as the enum member's name, which RestoreToolWindow
                        // parses back.
                        windowKey.SetValue("Style", holder.Window.Style.ToString());
                    }
                    finally
                    {
                        if (windowKey != null)
                            windowKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A registry error stops the remaining windows from being saved and is traced, and
                // the root key is still closed in finally.
                Tracer.WriteException(ex);
            }
            finally
            {
                key?.Close();
            }
        }

        private void RestoreToolWindow(Guid id, RegistryKey key)
        {
            VsToolWindow window = FindToolWindowInternal(id);
            if (window == null)
                return;

            // When Style is missing, the window's current style is the default, so Enum.Parse
            // gives back the same value.
            window.Style = (VsToolWindowStyle)Enum.Parse(typeof(VsToolWindowStyle), (string)key.GetValue("Style", window.Style.ToString()));

            // Restoring only sets flags to true, so a saved "False" leaves the window's current
            // AutoHides unchanged.
            if (bool.Parse((string)key.GetValue("AutoHides", "False")))
                window.AutoHides = true;

            // Visibility is applied last, after style and auto-hide. A saved "True" parses to true
            // and shows the window.
            if (bool.Parse((string)key.GetValue("Visible", "False")))
                window.Visible = true;
        }
    }
}
