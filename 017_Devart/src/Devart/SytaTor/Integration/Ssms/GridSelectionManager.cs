/*
 * Mirrors the cell selection of a query result grid by reading the grid control's private
 * selection manager through reflection. Each grid selection change, and each column reorder,
 * restarts a 100 ms timer, so a burst of changes ends in one tick. On that tick, unfinished
 * collection tasks are cancelled, Blocks and Cells are emptied, and SelectionChanging reports the
 * selected-cell count. A thread-pool task then fills Blocks and Cells, and SelectionChanged fires
 * only if that task was not cancelled. The pendingTasks map links each running task to its token
 * source so a later tick or Dispose can cancel it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.SSMS19.Contexts.Grid;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.Ssms
{
    internal class GridSelectionManager : ISelectionManager, IDisposable
    {
        private readonly object selectionManager;
        private readonly object captureTracker;
        private readonly QueryResultGrid grid;
        private readonly System.Windows.Forms.Timer selectionTimer;
        private bool disposed = false;
        /// <summary>
        /// Backing delegates for the two events; handlers read them directly when the timer tick
        /// raises the events.
        /// </summary>
        private EventHandler<SelectionEventArgs> selectionChanging;
        private EventHandler selectionChanged;
        private IBlockOfCells[] blocks;
        private IGridCell[] cells;
        /// <summary>
        /// Holds one entry per unfinished collection task. Entries are added and removed in
        /// OnTimerTick, and Dispose cancels whatever is still running.
        /// </summary>
        private readonly Dictionary<Task, CancellationTokenSource> pendingTasks = new Dictionary<Task, CancellationTokenSource>();

        public event EventHandler<SelectionEventArgs> SelectionChanging
        {
            add
            {
                // Lock-free subscribe: builds the combined delegate from a snapshot and publishes
                // it only if the field still holds that snapshot, retrying otherwise so concurrent
                // adds are not lost.
                EventHandler<SelectionEventArgs> current = selectionChanging;
                EventHandler<SelectionEventArgs> previous;
                do
                {
                    previous = current;
                    EventHandler<SelectionEventArgs> combined = (EventHandler<SelectionEventArgs>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref selectionChanging, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Same compare-exchange retry loop as add, using Delegate.Remove instead.
                EventHandler<SelectionEventArgs> current = selectionChanging;
                EventHandler<SelectionEventArgs> previous;
                do
                {
                    previous = current;
                    EventHandler<SelectionEventArgs> combined = (EventHandler<SelectionEventArgs>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref selectionChanging, combined, previous);
                }
                while (current != previous);
            }
        }

        public event EventHandler SelectionChanged
        {
            add
            {
                EventHandler current = selectionChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref selectionChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = selectionChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref selectionChanged, combined, previous);
                }
                while (current != previous);
            }
        }

        public GridSelectionManager(QueryResultGrid gridHost)
        {
            grid = gridHost;
            // Both fields are private members of the grid control, read by name, so they exist
            // only as untyped objects.
            selectionManager = ReflectionUtils.Get<object>(gridHost.GridControl, "m_selMgr");
            captureTracker = ReflectionUtils.Get<object>(gridHost.GridControl, "m_captureTracker");
            ReflectionUtils.AddEventHandler(gridHost.GridControl, "SelectionChanged", new EventHandler(OnGridSelectionChanged));
            gridHost.GridControl.MouseDown += OnGridMouseDown;
            gridHost.Columns.ColumnsReordered += OnColumnsReordered;
            selectionTimer = new System.Windows.Forms.Timer();
            selectionTimer.Interval = 100;
            selectionTimer.Tick += OnTimerTick;
            // Blocks and Cells start as empty arrays rather than null, so readers never see null
            // before the first collection.
            ResetSelection();
            // If cells are already selected when the manager is created, the debounce timer is
            // started so the existing selection is collected too.
            if (CountSelectedCells() > 0)
            {
                OnGridSelectionChanged(gridHost.GridControl, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            selectionTimer.Dispose();
            // Cancels only tasks that are still running; entries are not removed here.
            foreach (KeyValuePair<Task, CancellationTokenSource> item in pendingTasks)
            {
                if (!item.Key.IsCanceled && !item.Key.IsCompleted)
                {
                    item.Value.Cancel();
                }
            }
            // Unhooking is skipped when the grid is already disposed.
            if (!grid.IsDisposed)
            {
                ReflectionUtils.RemoveEventHandler(grid.GridControl, "SelectionChanged", new EventHandler(OnGridSelectionChanged));
                grid.GridControl.MouseDown -= OnGridMouseDown;
                grid.Columns.ColumnsReordered -= new EventHandler(OnColumnsReordered);
            }
        }

        public int CurrentColumn => Accessor.Get<int>(selectionManager, "CurrentColumn");

        public long CurrentRow => Accessor.Get<long>(selectionManager, "CurrentRow");

        public IBlockOfCells[] Blocks
        {
            get
            {
                return blocks;
            }
            private set
            {
                blocks = value;
            }
        }

        public IGridCell[] Cells
        {
            get
            {
                return cells;
            }
            private set
            {
                cells = value;
            }
        }

        public void Clear()
        {
            Accessor.InvokeVoid(selectionManager, "Clear");
        }

        public void SetCurrentCell(long rowIndex, int column)
        {
            // Maps the caller's column through the grid's column snapshot; a negative result means
            // no match, and the call does nothing.
            int i = grid.Columns.GetColumnIndexSnapShot(column);
            if (i >= 0)
            {
                Clear();
                StartNewBlock(rowIndex, i);
                grid.GridControl.Refresh();
                object val = Accessor.Get<object>(selectionManager, "SelectedBlocks");
                // After replacing the selection with a single block, the grid control's own
                // OnSelectionChanged is invoked with the manager's SelectedBlocks.
                Accessor.InvokeVoid(grid.GridControl, "OnSelectionChanged", val);
            }
        }

        private void ResetSelection()
        {
            Blocks = new IBlockOfCells[0];
            Cells = new IGridCell[0];
        }

        /// <summary>
        /// Counts selected cells without building them. For each block, every non-button column
        /// adds its row span. For example, with X=0, Right=2, Y=5, Bottom=9 and column 1 a button,
        /// the count is 2 × 5 = 10. Overlapping blocks are counted twice here, unlike in
        /// CollectSelectionAsync.
        /// </summary>
        private long CountSelectedCells()
        {
            long num = 0L;
            foreach (object item in new ArrayList(ReflectionUtils.Get<ICollection>(selectionManager, "SelectedBlocks")))
            {
                BlockOfCells val = new BlockOfCells(item);
                for (int i = val.X; i <= val.Right; i++)
                {
                    if (grid.Columns.Columns[i].ColumnType != ColumnType.Button)
                    {
                        num += val.Bottom - val.Y + 1;
                    }
                }
            }
            return num;
        }

        private Task CollectSelectionAsync(CancellationToken token)
        {
            return Task.Run(delegate
            {
                List<IBlockOfCells> blockList = new List<IBlockOfCells>();
                Dictionary<long, GridCell> dictionary = new Dictionary<long, GridCell>();
                // Copies SelectedBlocks into an ArrayList before iterating, so the loop walks a
                // snapshot instead of the live collection.
                foreach (object item in new ArrayList(ReflectionUtils.Get<ICollection>(selectionManager, "SelectedBlocks")))
                {
                    if (item == null)
                    {
                        Tracer.WriteInfoLine("MSSQL-4204 exception catch");
                        continue;
                    }
                    token.ThrowIfCancellationRequested();
                    BlockOfCells val = new BlockOfCells(item);
                    blockList.Add(val);
                    // Cells are keyed by Index, so a cell covered by overlapping blocks is stored
                    // once and the later block's cell replaces the earlier one.
                    AddBlockCells(dictionary, val, token);
                }
                // Checking the token before publishing means a cancelled run does not overwrite
                // Blocks or Cells with a superseded selection.
                token.ThrowIfCancellationRequested();
                Blocks = blockList.ToArray();
                List<IGridCell> cellList = new List<IGridCell>(dictionary.Values);
                // Orders cells by Index, because the dictionary's value order is not defined.
                cellList.Sort((IGridCell x, IGridCell y) => ((GridCell)x).Index.CompareTo(((GridCell)y).Index));
                Cells = cellList.ToArray();
                token.ThrowIfCancellationRequested();
            });
        }

        private void StartNewBlock(long rowIndex, int columnIndex)
        {
            Accessor.InvokeVoid(selectionManager, "StartNewBlock", rowIndex, columnIndex);
        }

        private async void OnTimerTick(object sender, EventArgs args)
        {
            // Stopping the timer makes each debounce burst produce a single tick.
            selectionTimer.Stop();
            Tracer.WriteLine("OnGridSelectionChanging - Start");
            foreach (KeyValuePair<Task, CancellationTokenSource> item in pendingTasks)
            {
                if (!item.Key.IsCanceled && !item.Key.IsCompleted)
                {
                    item.Value.Cancel();
                }
            }
            // Handlers of SelectionChanging see empty Blocks and Cells; the new contents arrive
            // only before SelectionChanged.
            ResetSelection();
            selectionChanging?.Invoke(grid, new SelectionEventArgs(CountSelectedCells()));
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            Task task = CollectSelectionAsync(tokenSource.Token);
            pendingTasks.Add(task, tokenSource);
            try
            {
                // A cancelled task throws OperationCanceledException here; it is swallowed, so
                // SelectionChanged is skipped for that run.
                await task;
                selectionChanged?.Invoke(grid, EventArgs.Empty);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Runs whether the task completed or was cancelled, so each token source is
                // disposed and its entry removed.
                pendingTasks[task].Dispose();
                pendingTasks.Remove(task);
            }
            Tracer.WriteLine($"OnGridSelectionChanging - {Cells.Length}");
        }

        private void OnGridSelectionChanged(object sender, EventArgs args)
        {
            // Stop followed by Start restarts the full 100 ms interval on each change, so the tick
            // waits until changes pause.
            selectionTimer.Stop();
            selectionTimer.Start();
        }

        private void AddBlockCells(Dictionary<long, GridCell> cellMap, BlockOfCells block, CancellationToken token)
        {
            for (int i = block.X; i <= block.Right; i++)
            {
                // Button columns contribute no cells, which matches the skip in
                // CountSelectedCells.
                if (grid.Columns.Columns[i].ColumnType == ColumnType.Button)
                {
                    continue;
                }
                int columnIndex = grid.Columns.Columns[i].ColumnIndex;
                for (long num = block.Y; num <= block.Bottom; num++)
                {
                    token.ThrowIfCancellationRequested();
                    // The key is built from the display position i, while the cell stores the
                    // grid's own ColumnIndex for that column.
                    GridCell val = new GridCell(grid.GridStorage, GetCellKey(i, num), columnIndex, num);
                    cellMap[val.Index] = val;
                }
            }
        }

        /// <summary>
        /// Cantor pairing of column and row. For non-negative inputs, distinct pairs give distinct
        /// keys; for example, column 2 and row 3 give 5 × 6 / 2 + 3 = 18.
        /// </summary>
        private static long GetCellKey(long column, long row)
        {
            return (column + row) * (column + row + 1) / 2 + row;
        }

        private void OnColumnsReordered(object sender, EventArgs args)
        {
            // A column reorder is handled like a selection change, so the selection is collected
            // again after the debounce.
            OnGridSelectionChanged(null, args);
        }

        private void OnGridMouseDown(object sender, MouseEventArgs args)
        {
            // Every mouse press resets the grid's DragState field to 0 through reflection.
            ReflectionUtils.Set(captureTracker, "DragState", 0);
        }
    }
}
