/*
 * Defines DevExpress EditorClassInfo descriptors for six custom editors, each tying an editor name
 * to its editor type, repository item type, view info type and painter.
 */
using DevExpress.Accessibility;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls {
  public static class CustomEditInfo {
    /// <summary>
    /// DateTimeEdit and DateTimeOffsetEdit reuse the stock DateTimeEditViewInfo with a button
    /// painter.
    /// </summary>
    public static readonly EditorClassInfo DateTimeInfo =
      new EditorClassInfo("DateTimeEdit", typeof(DateTimeEdit), typeof(RepositoryItemDateTimeEdit),
        typeof(DateTimeEditViewInfo), new ButtonEditPainter(), false, null);

    /// <summary>
    /// TimeSpanEdit borrows the spin editor's view info.
    /// </summary>
    public static readonly EditorClassInfo TimeSpanInfo =
      new EditorClassInfo("TimeSpanEdit", typeof(TimeSpanEdit), typeof(RepositoryItemTimeSpanEdit),
        typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), false, null);

    public static readonly EditorClassInfo CustomDateInfo =
      new EditorClassInfo("CustomDateEdit", typeof(CustomDateEdit), typeof(RepositoryItemCustomDateEdit),
        typeof(DateEditViewInfo), new ButtonEditPainter(), false, null);

    public static readonly EditorClassInfo DateTimeOffsetInfo =
      new EditorClassInfo("DateTimeOffsetEdit", typeof(DateTimeOffsetEdit), typeof(RepositoryItemDateTimeOffsetEdit),
        typeof(DateTimeEditViewInfo), new ButtonEditPainter(), false, null);

    /// <summary>
    /// NumberEdit is described as a plain text editor, with the text view info and text painter.
    /// </summary>
    public static readonly EditorClassInfo NumberEditInfo =
      new EditorClassInfo("NumberEdit", typeof(NumberEdit), typeof(RepositoryItemNumberEdit),
        typeof(TextEditViewInfo), new TextEditPainter(), false, null);

    /// <summary>
    /// This is the only descriptor passing true as the sixth argument. It also supplies
    /// TextEditAccessible while using the check edit's view info and painter.
    /// </summary>
    public static readonly EditorClassInfo CheckableSpinEditInfo =
      new EditorClassInfo("CheckableSpinEdit", typeof(CheckableSpinEdit), typeof(RepositoryItemCheckableSpinEdit), typeof(CheckEditViewInfo), new CheckEditPainter(), true, null, typeof(TextEditAccessible));
  }
}
