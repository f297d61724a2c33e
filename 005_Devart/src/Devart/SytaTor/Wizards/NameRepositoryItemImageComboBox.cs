/*
 * Describes a DevExpress image combo box repository item whose editor class info swaps in
 * NameImageComboBoxEditViewInfo, so editors built from it show a DbColumn edit value as its name
 * with a primary or unique key suffix and icon.
 */
using DevExpress.Accessibility;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Wizards
{
    internal class NameRepositoryItemImageComboBox : RepositoryItemImageComboBox
    {
        /// <summary>
        /// Being static, this one info object, including its painter instance, is shared by every
        /// item of this type.
        /// </summary>
        public static readonly EditorClassInfo Info = new EditorClassInfo("NameRepositoryItemImageComboBox",
                               typeof(ImageComboBoxEdit),
                               typeof(NameRepositoryItemImageComboBox),
                               typeof(NameImageComboBoxEditViewInfo),
                               new ImageComboBoxEditPainter(),
                               true,
                               EditImageIndexes.ImageComboBoxEdit,
                               typeof(ComboBoxEditAccessible));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NameRepositoryItemImageComboBox()
        {
        }

        protected override EditorClassInfo EditorClassInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returning the shared Info is what routes each instance to the custom view info.
                return Info;
            }
        }
    }
}
