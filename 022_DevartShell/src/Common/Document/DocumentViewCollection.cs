using System;
using System.Collections;

namespace Devart.Shell.Common.Document
{
  /// <summary>
  /// Provides a strongly typed collection of <see cref="IDocumentView"/>
  /// </summary>
  public class DocumentViewCollection : CollectionBase, IDocumentViewCollection
  {
    /// <summary>
    /// Raised after every insert; Document uses it to start tracking changes in the new view.
    /// </summary>
    internal event EventHandler<DocumentViewEventArgs> registered;
    /// <summary>
    /// Gets <see cref="IDocumentView"/> by index
    /// </summary>
    public IDocumentView this[int index]
    {
      get { return (IDocumentView)List[index]; }
    }

    /// <summary>
    /// Gets a <see cref="IDocumentView"/> with the specified name        
    /// </summary>
    /// <remarks>
    /// Returns null if no view with the specified name in the collection
    /// </remarks>
    public IDocumentView this[string name]
    {
      get
      {
        // The match ignores case; a null or empty name always gives null.
        if (!String.IsNullOrEmpty(name))
          foreach (IDocumentView view in List)
            if (view.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
              return view;

        return null;
      }
    }

    ///<summary>
    ///Adds a <see cref="IDocumentView"/> to the collection
    ///</summary>
    ///<param name="view">The view to be added</param>
    ///<returns>The position into which the new element was inserted</returns>
    ///<remarks>
    ///<para>Only one instance of view can be added</para>
    ///</remarks>
    public int Add(IDocumentView view)
    {
      // Adding a view does not check for duplicates.
      return List.Add(view);
    }

    /// <summary>
    /// Removes the specified view from the collection  
    /// </summary>
    /// <param name="view">The view to be removed</param>
    public void Remove(IDocumentView view)
    {
      List.Remove(view);
    }

    /// <summary>
    /// Performs additional custom processes after inserting a new element into the <see cref="CollectionBase"/> instance.
    /// </summary>
    /// <param name="index">The zero-based index at which to insert value.</param>
    /// <param name="value">The new value of the element at {count}.</param>
    protected override void OnInsertComplete(int index, object value)
    {
      base.OnInsertComplete(index, value);
      // Raised by CollectionBase for Add and Insert alike, so each way of adding a view starts
      // change tracking.
      OnViewRegistered(value as IDocumentView);
    }

    private void OnViewRegistered(IDocumentView view)
    {
      if (registered != null)
        registered(this, new DocumentViewEventArgs(view));
    }
  }
}

namespace Devart.Shell
{
  class DocumentViewEventArgs : EventArgs
  {
    private IDocumentView view;

    public DocumentViewEventArgs(IDocumentView view)
    {
      this.view = view;
    }

    public IDocumentView View
    {
      get { return view; }
    }
  }
}
