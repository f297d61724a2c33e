/*
 * Wraps one database copy item for the user interface, keeping its target name, its drop flag and
 * its elapsed-time display consistent. The target name and drop flag drive each other through a
 * computed default name built from the source name and a suffix. Progress values set from outside
 * start, stop or reset a one-second Windows Forms timer that counts elapsed time. Setting Progress
 * back to NotStarted also clears the item's error list. Property changes go through
 * SetPropertyValue, and follow-up steps run only when it returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.SchemaTools.CopyDatabase;
using Devart.Shell;
using Devart.Shell.Common;
namespace Devart.SytaTor.SchemaTools.CopyDatabase.Automation
{
    internal class CopyDatabaseItemViewModel : ViewModelBase
    {
        private CopyDatabaseItemModel item;
        private Timer timer;
        private bool included;
        private List<Tuple<ErrorCategory, string>> errors;
        private TimeSpan? elapsedTime;
        private string targetSuffix;
        /// <summary>
        /// Starts as NotStarted at 0 percent, so the first report that changes it is what triggers
        /// UpdateTimer.
        /// </summary>
        private CopyDatabaseProgressInfo progress = new CopyDatabaseProgressInfo(CopyDatabaseStatus.NotStarted, 0);

        public CopyDatabaseItemViewModel(CopyDatabaseItemModel item)
        {
            this.item = item;
            this.errors = new List<Tuple<ErrorCategory, string>>();
        }

        public CopyDatabaseItemModel Item
        {
            get
            {
                return this.item;
            }
        }

        public bool Included
        {
            get
            {
                return this.included;
            }
            set
            {
                SetPropertyValue(ref included, value, null, "Included");
            }
        }
        public string SourceDatabase
        {
            get
            {
                return this.item.SourceDatabase;
            }
            set
            {
                SetPropertyValue(() => this.item.SourceDatabase, value, null, "SourceDatabase");
            }
        }
        public string TargetDatabase
        {
            get
            {
                return this.item.TargetDatabase;
            }
            set
            {
                // A blank or whitespace name throws MessageException and leaves the stored name
                // unchanged. When a suffix is set and the new name equals the source name, the
                // copy can only overwrite the source, so DropIfExists is switched on. Example:
                // source "Sales", suffix "_copy", user types "Sales" gives DropIfExists true, and
                // the drop setter keeps "Sales" because it is not the old default "Sales_copy".
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new MessageException();
                }
                else if (SetPropertyValue(() => this.item.TargetDatabase, value, null, "TargetDatabase")
                    && !string.IsNullOrEmpty(targetSuffix)
                    && this.TargetDatabase == this.SourceDatabase)
                {
                    this.DropIfExists = true;
                }
            }
        }
        public bool IncludeData
        {
            get
            {
                return this.item.IncludeData;
            }
            set
            {
                SetPropertyValue(() => this.item.IncludeData, value, null, "IncludeData");
            }
        }
        public bool DropIfExists
        {
            get
            {
                return this.item.DropTargetDatabase;
            }
            set
            {
                // Checked before the flag changes, because the default name depends on the flag's
                // current value.
                var needUpdateTargetName = this.TargetDatabase == this.DefaultTargetDatabase;
                if (SetPropertyValue(() => this.item.DropTargetDatabase, value, null, "DropIfExists"))
                {
                    if (needUpdateTargetName)
                    {
                        // Only a name still equal to the old default is replaced, so a name the
                        // user typed is kept. Example: source "Sales", suffix "_copy", target
                        // "Sales_copy": turning the flag on makes the target "Sales"; turning it
                        // off again makes it "Sales_copy".
                        this.TargetDatabase = this.DefaultTargetDatabase;
                    }
                }
            }
        }
        public CopyDatabaseProgressInfo Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                if (SetPropertyValue(ref progress, value, null, "Progress"))
                {
                    // Runs only when SetPropertyValue returns true for the new progress value.
                    UpdateTimer();
                }
            }
        }
        /// <summary>
        /// Hidden from property grids; each entry pairs an error category with its message.
        /// </summary>
        [Browsable(false)]
        public List<Tuple<ErrorCategory, string>> Errors
        {
            get
            {
                return this.errors;
            }
            private set
            {
                SetPropertyValue(ref errors, value, null, "Errors");
            }
        }
        public TimeSpan? ElapsedTime
        {
            get
            {
                return this.elapsedTime;
            }
            set
            {
                SetPropertyValue(ref elapsedTime, value, null, "ElapsedTime");
            }
        }

        private string DefaultTargetDatabase
        {
            get
            {
                // With drop on, the copy replaces the source's own name; otherwise the suffix is
                // appended, e.g. "Sales" and "_copy" give "Sales_copy".
                return (this.DropIfExists ? this.SourceDatabase : string.Concat(this.SourceDatabase, targetSuffix));
            }
        }

        private Timer ElapsedTimer
        {
            get
            {
                if (this.timer == null)
                {
                    // Created on first use so items that never start a copy never create a timer.
                    this.timer = new Timer();
                    this.timer.Interval = 1000;
                    this.timer.Tick += new EventHandler(this.OnTimerTick);
                }

                return this.timer;
            }
        }

        public void SetTargetSuffix(string suffix)
        {
            this.targetSuffix = suffix;
            // Resets the target to the default for the new suffix, overwriting any name typed
            // earlier.
            this.TargetDatabase = this.DefaultTargetDatabase;
        }

        private void UpdateTimer()
        {
            // Percent updates after 0 and any status not listed fall to cases that leave the timer
            // as it is.
            switch (this.Progress.Status)
            {
                default:
                    break;
                case CopyDatabaseStatus.NotStarted:
                    ElapsedTimer.Enabled = false;
                    // Null rather than zero, so a display can tell "not run" from "ran for 0
                    // seconds".
                    this.ElapsedTime = null;
                    this.Errors.Clear();
                    break;
                case CopyDatabaseStatus.InProgress:
                    {
                        // Only the first report of a run, at 0 percent, restarts the count; later
                        // percent reports leave the timer running.
                        if (this.Progress.Progress == 0)
                        {
                            this.ElapsedTime = TimeSpan.Zero;
                            ElapsedTimer.Enabled = true;
                        }
                        break;
                    }

                case CopyDatabaseStatus.Cancelled:
                case CopyDatabaseStatus.Completed:
                case CopyDatabaseStatus.Failed:
                    // Stopping keeps the last ElapsedTime, so the final duration stays visible.
                    ElapsedTimer.Enabled = false;
                    break;
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Adds one second per tick; if ElapsedTime is null, the nullable addition stays null.
            this.ElapsedTime = ElapsedTime + TimeSpan.FromSeconds(1);
            this.OnPropertyChanged("ElapsedTime");
        }
    }
}
