using System;
using System.Collections.Generic;
using System.Xml;

using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.Internal
{
    /// <summary>
    /// Keeps the watch list, re-evaluates watches when the current frame or a variable changes, and
    /// saves watch expressions with the project. All list access goes through syncRoot, while
    /// parsing and evaluation run on operationsQueue, so callers never wait for the debugger.
    /// </summary>
    internal class WatchManager : IWatchManager, IService, IPersistProjectOptions
    {
        private ICallStackManager callStackManager;
        private IDebuggerService debuggerService;
        private IDisposable projectServiceSubscription;
        /// <summary>
        /// Every reader and writer of this list, apart from Unload and SaveProjectOptions, takes
        /// syncRoot first.
        /// </summary>
        private List<WatchItem> watches = new List<WatchItem>(256);
        private AsyncOperationsQueue operationsQueue = new AsyncOperationsQueue();
        private readonly object syncRoot = new object();

        public WatchManager()
        {
        }

        public IExpressionProvider ExpressionProvider
        {
            get
            {
                // Resolved on every access from the current debug context, so it is only valid
                // while a debug context exists.
                return IocContainerExtentions.Resolve<IExpressionProvider>(debuggerService.DebugContext.Container, Array.Empty<object>());
            }
        }

        private void Subscribe(bool subscribe)
        {
            if (subscribe)
            {
                callStackManager.CurrentFrameChanged += new EventHandler<FrameChangedEventArgs>(OnCurrentFrameChanged);
                debuggerService.VariableChanged += OnVariableChanged;
                // The project service may be created after this manager, so the handlers are
                // attached whenever it appears; the returned subscription is disposed on
                // unsubscribe.
                projectServiceSubscription = ServiceManager.DoWhenServiceCreated<IProjectService>(AttachProjectService, DetachProjectService);
            }
            else
            {
                callStackManager.CurrentFrameChanged -= OnCurrentFrameChanged;
                debuggerService.VariableChanged -= OnVariableChanged;
                projectServiceSubscription.TryDispose();
            }
        }

        private void OnCurrentFrameChanged(object sender, FrameChangedEventArgs e)
        {
            lock (syncRoot)
            {
                // With no watches there is nothing to refresh, so the pending queue is left as it
                // is.
                if (watches.Count == 0)
                {
                    return;
                }
            }
            // Work queued for the previous frame is dropped first, so stale results cannot arrive
            // after the frame has changed.
            operationsQueue.ClearOperations();
            if (e.NewFrame != null)
            {
                // A snapshot is taken so the queued operations work on a fixed list while watches
                // are added or removed concurrently.
                List<WatchItem> watchList = new List<WatchItem>();
                lock (syncRoot)
                {
                    foreach (WatchItem current in watches)
                    {
                        watchList.Add(current);
                    }
                }
                // Missing expressions are generated before values are evaluated; the two
                // operations are queued in this order so that the evaluation sees the parsed
                // expressions.
                operationsQueue.PushOperation("UpdateValuesOperation", new AsyncOperationsQueueDelegate(GenerateMissingExpressionsOperation), new object[]
                {
                    watchList,
                    ExpressionProvider
                });
                operationsQueue.PushOperation("UpdateValuesOperation", new AsyncOperationsQueueDelegate(UpdateValuesOperation), new object[]
                {
                    watchList,
                    ExpressionProvider
                });
            }
        }

        /// <summary>
        /// Returns the watches whose expression references the variable, compared by name
        /// case-insensitively; a watch is added at most once even when it uses the variable several
        /// times.
        /// </summary>
        private List<WatchItem> GetWatchesUsingVariable(DebugVariable variable)
        {
            List<WatchItem> watchList = new List<WatchItem>();
            lock (syncRoot)
            {
                for (int i = 0; i < watches.Count; i++)
                {
                    WatchItem watch = watches[i];
                    if (watch.Expression != null && watch.Expression.Variables != null && watch.Expression.Variables.Count != 0)
                    {
                        IList<string> list = watch.Expression.Variables;
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (string.Equals(list[j], variable.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                watchList.Add(watch);
                                break;
                            }
                        }
                    }
                }
            }
            return watchList;
        }

        private void OnVariableChanged(object sender, EventArgs<DebugVariable> e)
        {
            List<WatchItem> watchList;
            // The lock is re-entrant, so GetWatchesUsingVariable can take it again here.
            lock (syncRoot)
            {
                watchList = GetWatchesUsingVariable(e.Value);
            }
            // Only the affected watches are re-evaluated; an empty list still queues an operation,
            // but it evaluates nothing.
            operationsQueue.PushOperation("UpdateValuesOperation", new AsyncOperationsQueueDelegate(UpdateValuesOperation), new object[]
            {
                watchList,
                ExpressionProvider
            });
        }

        private void OnProjectRemoved(IProject project)
        {
            // Watches are shared across projects, so they are cleared only after the last project
            // has been removed.
            if (ServiceManager.Projects.Projects.Count == 0)
            {
                lock (syncRoot)
                {
                    watches.Clear();
                }
            }
        }

        private void GenerateExpression(IExpressionProvider expressionProvider, WatchItem watch)
        {
            try
            {
                // Any exception from the provider marks the watch incorrect and clears its
                // expression, so an earlier text is not evaluated in place of this one;
                // ExpressionChanged fires in both cases.
                watch.Expression = expressionProvider.GenerateExpression(watch.WatchText);
            }
            catch
            {
                watch.Expression = null;
                watch.IsCorrect = false;
            }
            EventUtils.FireSync(ExpressionChanged, this, new EventArgs<IWatch>(watch));
        }

        private void UpdateExpressionOperation(object[] args, ref bool cancel)
        {
            WatchItem watch = (WatchItem)args[0];
            string expressionText = (string)args[1];
            IExpressionProvider expressionProvider = (IExpressionProvider)args[2];
            // The text is applied on the queue thread so it changes in the same order as the other
            // queued work.
            watch.WatchText = expressionText;
            GenerateExpression(expressionProvider, watch);
        }

        private void GenerateMissingExpressionsOperation(object[] args, ref bool cancel)
        {
            IList<WatchItem> list = (IList<WatchItem>)args[0];
            IExpressionProvider iExpressionProvider = (IExpressionProvider)args[1];
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    WatchItem watch = list[i];
                    if (watch.Expression == null)
                    {
                        GenerateExpression(iExpressionProvider, watch);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates all expressions in one batch, then fires ValueUpdated for each watch with its
        /// previous value and correctness so listeners can show the change.
        /// </summary>
        private void UpdateValuesOperation(object[] args, ref bool cancel)
        {
            IList<WatchItem> watchList = (IList<WatchItem>)args[0];
            IExpressionProvider iExpressionProvider = (IExpressionProvider)args[1];
            List<IWatchExpression> list = new List<IWatchExpression>(watchList.Count);
            for (int i = 0; i < watchList.Count; i++)
            {
                // A watch whose text has not parsed has no expression to evaluate.
                if (watchList[i].Expression != null)
                {
                    list.Add(watchList[i].Expression);
                }
            }
            // cancel is checked before the batch evaluation and again after each watch, so a
            // cancelled run can stop partway and leave the remaining watches without ValueUpdated.
            if (!cancel)
            {
                IDictionary<IWatchExpression, string> dictionary = iExpressionProvider.EvaluateExpressions(list);
                for (int i = 0; i < watchList.Count; i++)
                {
                    WatchItem watch = watchList[i];
                    string value = watch.Value;
                    bool isCorrect = watch.IsCorrect;
                    string text = null;
                    // The assignment is intended: the watch is correct only if it has an expression
                    // and the batch returned a value for it, and on a miss the old Value is kept.
                    if (watch.IsCorrect = watch.Expression != null && dictionary.TryGetValue(watch.Expression, out text))
                    {
                        watch.Value = text;
                    }
                    if (cancel)
                    {
                        break;
                    }
                    EventUtils.FireSync(ValueUpdated, this, new WatchValueUpdatedEventArgs(watch, value, isCorrect));
                }
            }
        }

        /// <summary>
        /// Adds the watch.
        /// </summary>
        /// <param name="expressionText">The expression text.</param>
        /// <returns></returns>
        /// <exception cref="T:System.ArgumentNullException">Is thrown when <paramref name="expressionText" /> is null.</exception>
        /// <exception cref="T:System.ArgumentException">Is thrown when <paramref name="expressionText" /> is empty string.</exception>
        public IWatch AddWatch(string expressionText)
        {
            Guard.ArgumentNotNullOrEmpty(expressionText, "expressionText");
            WatchItem watch = new WatchItem(expressionText);
            lock (syncRoot)
            {
                watches.Add(watch);
            }
            // The watch is added even when no debug session is running; it is parsed and evaluated
            // later, when the frame changes.
            EventUtils.Fire(Added, this, new EventArgs<IWatch>(watch));
            if (debuggerService.IsDebugging() && debuggerService.DebugContext != null)
            {
                IExpressionProvider iExpressionProvider = ExpressionProvider;
                // Parsing is queued before evaluation so the value update uses the new expression.
                operationsQueue.PushOperation("UpdateExpressionOperation", new AsyncOperationsQueueDelegate(UpdateExpressionOperation), new object[]
                {
                    watch,
                    expressionText,
                    iExpressionProvider
                });
                operationsQueue.PushOperation("UpdateValuesOperation", new AsyncOperationsQueueDelegate(UpdateValuesOperation), new object[]
                {
                    new List<WatchItem>
                    {
                        watch
                    },
                    iExpressionProvider
                });
            }
            return watch;
        }

        /// <summary>
        /// Removes the watch.
        /// </summary>
        /// <param name="watch">The watch.</param>
        /// <exception cref="T:System.ArgumentNullException">Is thrown when <paramref name="watch" /> is null.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when <paramref name="watch" /> does not belong to the manager.</exception>
        public void RemoveWatch(IWatch watch)
        {
            Guard.ArgumentNotNull(watch, "watch");
            bool flag = false;
            lock (syncRoot)
            {
                // The cast requires a WatchItem; a watch that is not in the list makes Remove
                // return false, and then no event fires.
                flag = watches.Remove((WatchItem)watch);
            }
            if (flag)
            {
                EventUtils.Fire(Removed, this, new EventArgs<IWatch>(watch));
            }
        }

        /// <summary>
        /// Invokes the callback for each watch until callback returns false.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public void ProcessWatches(Predicate<IWatch> callback)
        {
            if (callback == null)
            {
                return;
            }
            // The callback runs while the lock is held, so it must not call back into this manager
            // from another thread.
            lock (syncRoot)
            {
                for (int i = 0; i < watches.Count; i++)
                {
                    if (!callback(watches[i]))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the watch expression.
        /// </summary>
        /// <param name="watch">The watch.</param>
        /// <param name="expressionText">The expression text.</param>
        /// <exception cref="T:System.ArgumentNullException">Is thrown when <paramref name="watch" /> or <paramref name="expressionText" /> is null.</exception>
        /// <exception cref="T:System.ArgumentException">Is thrown when <paramref name="expressionText" /> is empty string.
        /// or 
        /// Thrown when <paramref name="watch" /> does not belong to the manager.</exception>
        public void ChangeExpression(IWatch watch, string expressionText)
        {
            Guard.ArgumentNotNull(watch, "watch");
            Guard.ArgumentNotNullOrEmpty(expressionText, "expressionText");
            // A new expression can only be parsed while debugging with a live context, because
            // ExpressionProvider comes from that context.
            if (!debuggerService.IsDebugging() || debuggerService.DebugContext == null)
            {
                throw new InvalidOperationException();
            }
            IExpressionProvider iExpressionProvider = ExpressionProvider;
            operationsQueue.PushOperation("UpdateExpressionOperation", new AsyncOperationsQueueDelegate(UpdateExpressionOperation), new object[]
            {
                watch,
                expressionText,
                iExpressionProvider
            });
            operationsQueue.PushOperation("UpdateValuesOperation", new AsyncOperationsQueueDelegate(UpdateValuesOperation), new object[]
            {
                new List<WatchItem>
                {
                    (WatchItem)watch
                },
                iExpressionProvider
            });
        }

        /// <summary>
        /// Clears all watches.
        /// </summary>
        public void ClearAll()
        {
            // Pending work is dropped before the list is cleared, so queued operations do not
            // publish values for removed watches.
            operationsQueue.ClearOperations();
            lock (syncRoot)
            {
                watches.Clear();
            }
            EventUtils.Fire(Cleared, this);
        }

        // Events
        /// <summary>
        /// Occurs when watch has been added.
        /// </summary>
        public event EventHandler<EventArgs<IWatch>> Added;

        /// <summary>
        /// Occurs when watch has been removed.
        /// </summary>
        public event EventHandler<EventArgs<IWatch>> Removed;

        /// <summary>
        /// Occurs when watch expression has been changed.
        /// </summary>
        public event EventHandler<EventArgs<IWatch>> ExpressionChanged;

        /// <summary>
        /// Occurs when watch value has been updated.
        /// </summary>
        public event EventHandler<WatchValueUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// Occurs when all watches has been removed.
        /// </summary>
        public event EventHandler Cleared;

        /// <summary>
        /// Load the service.
        /// </summary>
        public void Load()
        {
            callStackManager = ServiceManager.GetService<ICallStackManager>();
            debuggerService = ServiceManager.GetService<IDebuggerService>();
            Subscribe(true);
        }

        /// <summary>
        /// Unload the service.
        /// </summary>
        public void Unload()
        {
            Subscribe(false);
            operationsQueue.Dispose();
            watches.Clear();
        }

        /// <summary>
        /// Reads Watch elements until the closing Watches tag; each non-empty Expression attribute
        /// becomes a watch through AddWatch, which also fires Added.
        /// </summary>
        private void LoadWatches(XmlTextReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    XmlHelper.CheckTag(reader, "Watches", true);
                    break;
                }
                XmlHelper.CheckTag(reader, "Watch", false);
                string attribute = reader.GetAttribute("Expression");
                if (!reader.IsEmptyElement)
                {
                    reader.ReadEndElement();
                    XmlHelper.CheckTag(reader, "Watch", true);
                }
                if (!string.IsNullOrEmpty(attribute))
                {
                    AddWatch(attribute);
                }
            }
        }

        /// <summary>
        /// Loads the project options.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlTextReader" /> object.</param>
        /// <returns>
        /// If the method returns false, the project file is considered corrupted and
        /// is not loaded
        /// </returns>
        public bool LoadProjectOptions(XmlTextReader reader)
        {
            // The reader may already be positioned on Watches, or on an enclosing element whose
            // children have to be scanned for it.
            if (reader.Name == "Watches")
            {
                LoadWatches(reader);
            }
            else
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                    if (reader.Name == "Watches" && !reader.IsEmptyElement)
                    {
                        LoadWatches(reader);
                    }
                }
            }
            // Always returns true, so a malformed watch section never marks the project as
            // corrupted; any errors come from the XmlHelper checks as exceptions.
            return true;
        }

        /// <summary>
        /// Saves the project options.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlTextWriter" /> object.</param>
        /// <returns>
        /// True if file parameters were saved correctly and False otherwise.
        /// </returns>
        public bool SaveProjectOptions(XmlTextWriter writer)
        {
            // Returning false with no watches writes nothing at all.
            if (watches.Count == 0)
            {
                return false;
            }
            writer.WriteStartElement("Watches");
            foreach (IWatch current in watches)
            {
                // A watch not parsed (added outside a debug session, or whose text failed to parse)
                // keeps the text it was given, and is parsed again in the next session.
                writer.WriteStartElement("Watch");
                writer.WriteAttributeString("Expression", current.Expression?.ExpressionText ?? current.WatchText);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return true;
        }

        private void AttachProjectService(IProjectService projectService)
        {
            projectService.ProjectRemoved += new ProjectEventHandler(this.OnProjectRemoved);
        }

        private void DetachProjectService(IProjectService projectService)
        {
            // Removing a new delegate works because delegate equality compares target and method.
            projectService.ProjectRemoved -= new ProjectEventHandler(this.OnProjectRemoved);
        }
    }
}
