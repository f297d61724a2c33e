using System;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.Shell.Common.Document
{
  /// <summary>
  /// Provides information about a view displayed in a <see cref="IDocument"/>
  /// </summary>
  public class DocumentView : IDocumentView
  {
    private string uiContext;
    private string shortcutContext;
    private string name;
    private string caption;
    private IDocumentViewControl control;
    private bool visible;
    private bool canShowWhenHidden;
    private string toolTip;
    private EventHandler controlCreated;

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentView"/> class
    /// </summary>
    /// <param name="name">The view's name</param>
    /// <param name="caption">The view's caption</param>
    /// <param name="uiContext">The context of the UI element being part of the command's UI</param>
    /// <param name="shortcutContext">The shortcut context</param>
    /// <param name="imageId">The index of an image associated with the command in the <see cref="ImageListViewer"/></param>
    public DocumentView(string name, string caption, string uiContext,
      string shortcutContext, int imageId) :
      this(name, caption, uiContext, shortcutContext, imageId, true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentView"/> class
    /// </summary>
    /// <param name="name">The view's name</param>
    /// <param name="caption">The view's caption</param>
    /// <param name="uiContext">The context of the UI element being part of the command's UI</param>
    /// <param name="shortcutContext">The shortcut context</param>
    /// <param name="imageId">The index of an image associated with the command in the <see cref="ImageListViewer"/></param>
    /// <param name="canShowWhenHidden">TRUE if the document view can be open when hidden, otherwise false</param>
    public DocumentView(string name, string caption, string uiContext,
      string shortcutContext, int imageId, bool canShowWhenHidden) :
      this(name, caption, string.Empty, uiContext,
      shortcutContext, imageId, canShowWhenHidden)
    {
    }

    /// <summary>
    /// Every constructor sets this field, so the -1 initializer has no effect.
    /// </summary>
    private int imageId = -1;
    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentView"/> class
    /// </summary>
    /// <param name="name">The view's name</param>
    /// <param name="caption">The view's caption</param>
    /// <param name="toolTip">The view's tool tip</param>
    /// <param name="uiContext">The context of the UI element being part of the command's UI</param>
    /// <param name="shortcutContext">The shortcut context</param>
    /// <param name="imageId">The index of an image associated with the command in the <see cref="ImageListViewer"/></param>
    /// <param name="canShowWhenHidden">TRUE if the document view can be open when hidden, otherwise false</param>
    public DocumentView(string name, string caption, string toolTip, string uiContext,
      string shortcutContext, int imageId, bool canShowWhenHidden)
    {
      this.name = name;
      this.caption = caption;
      this.ToolTip = toolTip;
      this.uiContext = uiContext;
      this.shortcutContext = shortcutContext;
      this.imageId = imageId;
      this.canShowWhenHidden = canShowWhenHidden;
    }

    /// <inheritdoc/>
    public string Caption
    {
      get { return caption; }
    }

    /// <inheritdoc/>
    public string ToolTip
    {
      get { return toolTip; }
      private set { toolTip = value; }
    }

    /// <inheritdoc/>
    public string UIContext
    {
      get { return uiContext; }
      set { uiContext = value; }
    }

    /// <inheritdoc/>
    public string ShortcutContext
    {
      get
      {
        // A control that acts as a command target supplies the shortcut context; otherwise the one
        // given at construction is used.
        ICommandTarget commandTarget = control as ICommandTarget;
        if (commandTarget != null)
          return commandTarget.ShortcutContext;
        return shortcutContext;
      }
    }

    /// <inheritdoc/>
    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    /// <inheritdoc/>
    public int ImageId
    {
      get { return imageId; }
    }

    /// <inheritdoc/>
    public virtual IDocumentViewControl Control
    {
      get { return control; }
      set
      {
        // Assigning the same control again, or null, does not raise ControlCreated.
        if (control != value)
        {
          control = value;
          if (control != null)
            OnControlCreated();
        }
      }
    }

    /// <inheritdoc/>
    public bool Visible
    {
      get { return visible; }
      set { visible = value; }
    }

    /// <inheritdoc/>
    public bool CanShowWhenHidden
    {
      get { return canShowWhenHidden; }
    }

    /// <summary>
    /// Occurs when control has been created
    /// </summary>
    public event EventHandler ControlCreated
    {
      add { controlCreated += value; }
      remove { controlCreated -= value; }
    }

    private void OnControlCreated()
    {
      if (controlCreated != null)
        controlCreated(this, EventArgs.Empty);
    }
  }
}
