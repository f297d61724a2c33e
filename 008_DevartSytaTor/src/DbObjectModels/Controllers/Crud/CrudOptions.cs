/*
 * Holds the CRUD option group: four flags that choose which procedures to include, a shared column
 * order, and one sub-option object per statement kind. Loading and saving run the base step first,
 * then pass the same registry key to each sub-option, which reads or writes its own subkey. The
 * column order lives in the sub-options; this class reads it back from the insert options and
 * pushes each new value to all four. CopyTo gives the target fresh clones, so the target and the
 * source do not share sub-option objects.
 */
using System.ComponentModel;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Microsoft.Win32;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    public class CrudOptions : OptionGroup
    {
        /// <summary>
        /// The sub-options are created here because ColumnsOrder, Load and Save use them without
        /// null checks.
        /// </summary>
        public CrudOptions()
        {
            InsertOptions = new InsertOptions();
            SelectOptions = new SelectOptions();
            UpdateOptions = new UpdateOptions();
            DeleteOptions = new DeleteOptions();
        }

        [Persistent]
        [DefaultValue(true)]
        public bool IncludeSelectProcedure { get; set; }

        [Persistent]
        [DefaultValue(true)]
        public bool IncludeInsertProcedure { get; set; }

        [Persistent]
        [DefaultValue(true)]
        public bool IncludeUpdateProcedure { get; set; }

        [Persistent]
        [DefaultValue(true)]
        public bool IncludeDeleteProcedure { get; set; }
        
        /// <summary>
        /// The getter reads only InsertOptions, so the setter has to write all four to keep every
        /// statement kind on the same order.
        /// </summary>
        [Persistent]
        [DefaultValue(ColumnsOrder.Original)]
        public ColumnsOrder ColumnsOrder
        {
            get
            {
                return InsertOptions.ColumnsOrder;
            }
            set
            {
                InsertOptions.ColumnsOrder = value;
                SelectOptions.ColumnsOrder = value;
                UpdateOptions.ColumnsOrder = value;
                DeleteOptions.ColumnsOrder = value;
            }
        }

        [Persistent]
        public InsertOptions InsertOptions { get; private set; }

        [Persistent]
        public SelectOptions SelectOptions { get; private set; }

        [Persistent]
        public UpdateOptions UpdateOptions { get; private set; }

        [Persistent]
        public DeleteOptions DeleteOptions { get; private set; }

        public string StatementUseTemplate { get; set; }

        public override void Load(RegistryKey key)
        {
            base.Load(key);

            InsertOptions.Load(key);
            SelectOptions.Load(key);
            UpdateOptions.Load(key);
            DeleteOptions.Load(key);
        }

        public override void Save(RegistryKey key)
        {
            base.Save(key);

            InsertOptions.Save(key);
            SelectOptions.Save(key);
            UpdateOptions.Save(key);
            DeleteOptions.Save(key);
        }

        public override void CopyTo(IOptionGroup optionGroup)
        {
            CrudOptions options = (CrudOptions)optionGroup;
            options.InsertOptions = (InsertOptions)InsertOptions.Clone();
            options.SelectOptions = (SelectOptions)SelectOptions.Clone();
            options.UpdateOptions = (UpdateOptions)UpdateOptions.Clone();
            options.DeleteOptions = (DeleteOptions)DeleteOptions.Clone();

            options.IncludeInsertProcedure = IncludeInsertProcedure;
            options.IncludeSelectProcedure = IncludeSelectProcedure;
            options.IncludeUpdateProcedure = IncludeUpdateProcedure;
            options.IncludeDeleteProcedure = IncludeDeleteProcedure;
            // This comes after the clones so the setter writes into the target's new sub-options,
            // not the ones that were just replaced.
            options.ColumnsOrder = ColumnsOrder;
        }
    }
}
