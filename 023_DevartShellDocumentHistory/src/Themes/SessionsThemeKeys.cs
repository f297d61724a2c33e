/*
 * Enumerates named theme keys; members take implicit integer values from zero in declaration
 * order, so inserting or reordering members renumbers those after it.
 */
namespace Devart.Shell.DocumentHistory.Themes
{
    public enum SessionsThemeKeys
    {
        MainHeaderForeground,
        SecondaryHeaderForeground,
        SessionBorderBrush,
        DefaultBackgroundBrush,
        DefaultForegroundBrush,
        WindowBackgroundBrush,

        ButtonDefaultBrush,
        ButtonDefaultBorderBrush,
        ButtonMouseOverBrush,
        ButtonMouseOverBorderBrush,
        ButtonPressedBrush,
        ButtonPressedBorderBrush,

        ListItemBorderBrush,
        ListItemInactiveBorderBrush,
        ListItemOverBorderBrush,
        ListItemSelectionBorderBrush,

        ListItemBackgroundBrush,
        ListItemOverBackgroundBrush,
        ListItemSelectionBackgroundBrush,
        ListItemSelectionForegroundBrush,

        ActiveBadgeBrush,

        /// <summary>
        /// Last member, implicitly valued 21, and the only one not ending in Brush or Foreground.
        /// </summary>
        CornerRadius
    }
}
