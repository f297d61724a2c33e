/*
 * Defines projects and their surroundings. A project is itself an IHierarchy and an
 * IHierarchyDropTarget, with a Guid, a name, a path, a provider id, and a Modified flag with its
 * change event. It also has lock state, item creation, moniker lookup, item transfer, save and
 * close. Configurations come from a cloneable, enumerable provider, and each configuration has a
 * build order and runs update operations with before and after hooks, cancellation and feedback.
 * IProjectService holds the current project and the project collection, creates projects for a
 * provider id and raises project lifecycle events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    /// <summary>
    /// Defines a single project within an IDE solution.
    /// </summary>
    [Guid("D9E97AE4-E492-4BDF-9559-57F09A438D48")]
	public interface IProject : IHierarchy, IHierarchyDropTarget
	{
		IProjectConfigurationProvider Configurations { get; }
		Guid Guid { get; }
		bool IsLocked { get; }
		bool IsNew { get; }
		string Name { get; }
		/// <summary>
		/// ModifiedChanged accompanies the settable Modified flag declared next to it.
		/// </summary>
		event EventHandler ModifiedChanged;
		bool Modified { get; set; }
		Guid ProviderId { get; }
		string ProjectPath { get; set; }

        /// <summary>
        /// Both AddFileItem overloads take the folder node, the file name and flags for opening the
        /// document and marking it new, and the second one adds an image id.
        /// </summary>
        INode AddFileItem(INode folder, string fileName, bool openDocument, bool isNew);
        INode AddFileItem(INode folder, string fileName, bool openDocument, bool isNew, int imageId);
        /// <summary>
        /// AddItem creates either a folder or a plain item under the parent node, as chosen by the
        /// folder flag.
        /// </summary>
        INode AddItem(INode parentNode, string itemName, bool folder, bool isNew);

		/// <summary>
		/// CreateViewHierarchy returns an IProjectView of the project.
		/// </summary>
		IProjectView CreateViewHierarchy();
		/// <summary>
		/// GetItemByMoniker looks up an item node from a moniker string, and useShortName is passed
		/// with it.
		/// </summary>
		INode GetItemByMoniker(string moniker, bool useShortName);
        void Save(string fileName);

		/// <summary>
		/// CanTransferItem and TransferItem take the same moniker and document, so a caller can
		/// check before transferring.
		/// </summary>
		bool CanTransferItem(string moniker, IDocument document);
        void TransferItem(string moniker, IDocument document);

		/// <summary>
		/// Lock and Unlock change the state that the read-only IsLocked reports.
		/// </summary>
		void Lock();
        void Unlock();

        /// <summary>
        /// SaveOptions is passed by ref, so the project can change the caller's save options before
        /// the separate Close call.
        /// </summary>
        void OnClosing(ref SaveOptions saveOptions);
		void Close();
	}

    /// <summary>
    /// Lists items in build order with a count and a test of whether one item is included.
    /// </summary>
    public interface IProjectBuildOrder
	{
		int Count { get; }
		bool IsFileIncluded(IProjectItem item);
		IEnumerable<IProjectItem> Items { get; }
	}


	/// <summary>
	/// Defines a collection of projects within an IDE solution.
	/// </summary>
    public interface IProjectCollection : IList<IProject> 
    {
        /// <summary>
        /// Besides the int indexer inherited from IList, projects can be looked up by Guid or by
        /// moniker.
        /// </summary>
        IProject this[Guid guid] { get; }

        IProject this[string moniker] { get; }        
    }

    /// <summary>
    /// A configuration is also an IPropertyProvider, has a settable name, and links to its project
    /// and build order.
    /// </summary>
    public interface IProjectConfiguration : IPropertyProvider
    {
        string Name { get; set; }
        IProjectBuildOrder BuildOrder { get; }
        IProject Project { get; }

        /// <summary>
        /// synchronous is passed by ref, so besides returning support the method can write back
        /// whether the operation runs synchronously.
        /// </summary>
        bool SupportsOperation(ProjectUpdateOperation operation, ref bool synchronous);
        /// <summary>
        /// Returns a ProjectUpdateResult and the error count through an out parameter; progress and
        /// cancel requests pass through the feedback object.
        /// </summary>
        ProjectUpdateResult PerformOperation(ProjectUpdateOperation operation, IProjectUpdateFeedback feedback, int flags, out int errorCount);
        /// <summary>
        /// cancelOperation is passed by ref, so this hook can set it to ask that the operation not
        /// run.
        /// </summary>
        void BeforePerformOperation(ProjectUpdateOperation operation, int flags, ref bool cancelOperation);
        /// <summary>
        /// The after hook receives the result of the operation together with its flags.
        /// </summary>
        void AfterPerformOperation(ProjectUpdateOperation operation, int flags, ProjectUpdateResult result);
        void CancelOperation();
        
        void Load(System.Xml.XmlTextReader reader);
        void Save(System.Xml.XmlTextWriter writer);
    }

    /// <summary>
    /// Configurations are reached by int index, by name through FindConfiguration, through
    /// enumeration, or as the active one.
    /// </summary>
    public interface IProjectConfigurationProvider : ICloneable, System.Collections.IEnumerable
    {
        int ConfigurationCount { get; }
        IProjectConfiguration ActiveConfiguration { get; set; }
        IProjectConfiguration this[int index] { get; set; }
        /// <summary>
        /// AddConfiguration takes a configuration to copy from along with the new name.
        /// </summary>
        IProjectConfiguration AddConfiguration(string name, IProjectConfiguration copyFrom);
        IProjectConfiguration FindConfiguration(string name);
        /// <summary>
        /// Reload takes another provider as its source.
        /// </summary>
        void Reload(IProjectConfigurationProvider source);
        void RemoveConfiguration(IProjectConfiguration configuration);
    }

    /// <summary>
    /// Represents an individual item within an IDE project.
    /// </summary>
    public interface IProjectItem : INode
    {
        IProject Project { get; }
        string Name { get; }
        string Type { get; }

        /// <summary>
        /// GetProperty returns an untyped object for a property name.
        /// </summary>
        object GetProperty(string propertyName);
    }

	/// <summary>
	/// The project service defines an object that provides services based on the project, such as adding a new document to the project, 
	/// or obtaining project information.
	/// </summary>
	[Guid("E86507AE-FC27-47e0-925B-3C3E655520D4")]
    public interface IProjectService : IService
    {
        IProject CurrentProject { get; }
        IProjectCollection Projects { get; }
        IToolWindow Window { get; }
        /// <summary>
        /// Returns extensions for a provider id and a FilterUsages value.
        /// </summary>
        IList<string> GetProjectExtensions(Guid providerId, FilterUsages usage);
        string GetOpenDialogFilter();
        IProject CreateProject(Guid providerId, string projectPath, bool createNew);
        /// <summary>
        /// OnProjectItemChanged receives the item's previous moniker along with the project and the
        /// item.
        /// </summary>
        void OnProjectItemChanged(IProject project, INode item, string prevMoniker);
        void RegisterProjectInfo(ProjectFileInfo projectInfo);

        /// <summary>
        /// ProjectClosing uses its own handler type, while the other project events share
        /// ProjectEventHandler.
        /// </summary>
        event ProjectEventHandler ProjectAdded;
        event ProjectEventHandler ProjectSaved;
        event ProjectClosingEventHandler ProjectClosing;        
        event ProjectEventHandler ProjectRemoved;
        event ProjectEventHandler CurrentProjectChanged;
	}

    public interface IProjectUpdateFeedback
    {
        /// <summary>
        /// The operation can read CancelRequested but not set it, and it reports progress as an int
        /// through ShowProgress.
        /// </summary>
        bool CancelRequested { get; }

        void ShowProgress(int progress);
    }
}
