using Devart.SytaTor.DbObjects;
using Devart.Shell;
using DevExpress.XtraEditors.ViewInfo;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Wizards
{
    internal class NameImageComboBoxEditViewInfo : ImageComboBoxEditViewInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NameImageComboBoxEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItem item)
            : base(item)
        {
        }

        public override string DisplayText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null edit value or one that is not a DbColumn falls back to the base display
                // text.
                DbColumn value = EditValue as DbColumn;
                if (value == null)
                    return base.DisplayText;
                return GetValueText(value);
            }
        }

        public override int ImageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null edit value or one that is not a DbColumn gets no image. Primary is checked
                // before unique, so a column that is both gets the primary key icon.
                DbColumn value = EditValue as DbColumn;
                if (value == null)
                    return -1;
                if (value.IsPrimary)
                    return ServiceManager.Images.GetImageIndex(1014);
                else if (value.IsUnique)
                    return ServiceManager.Images.GetImageIndex(1016);
                else
                    return -1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private string GetValueText(DbColumn value)
        {
            // Same primary-before-unique order as ImageIndex, so the text marker and the icon
            // always agree. A column with neither flag shows its bare name.
            if (value.IsPrimary)
                return value.Name + " (" + DbStringsRes.PrimaryKeyAbbr + ")";
            else if (value.IsUnique)
                return value.Name + " (" + DbStringsRes.UniqueKeyAbbr + ")";
            else
                return value.Name;
        }
    }
}
