/*
 * Base control for wizard pages. It holds the caption, description, help keyword, id and owning
 * wizard. Subclasses get hooks for loading state, saving state and leaving the page. LoadState
 * wraps the LoadStateInternal override: it tells the override whether this is the first load since
 * creation or since NextTimeReload, and it sets IsLoading during the call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using Devart.Shell.UI;
using Microsoft.Win32;

namespace Devart.Shell.Wizards
{
  /// <summary>
  /// Specialize WizardPage type stores information about wizard page ( name, step, help keyword, description and another ) and provides access to some wizard page events handlers.
  /// </summary>
  public class WizardPage : Devart.Shell.Controls.ScalableControl, IWizardPage
  {
    #region Construction

    /// <summary>
    /// Passes a null wizard, so Wizard is null for pages built this way.
    /// </summary>
    public WizardPage()
      : this(null)
    {
    }

    public WizardPage(IWizard wizard)
    {
      this.wizard = wizard;
      InitializeComponent();
    }
    #endregion

    #region Fields

    private string caption;
    private string description;
    private string helpKeyword;   
    private IWizard wizard;

    private string id;

    #endregion

    #region Properties

    public string Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    public virtual string HelpKeyword
    {
      get { return helpKeyword; }
      set { helpKeyword = value; }
    }

    public string Id
    {
      get { return id; }
      set { id = value; }
    }

    protected IWizard Wizard
    {
      get { return wizard; }
    }
    /// <summary>
    /// Denotes whether the Next button will be enabled.
    /// </summary>
    protected virtual bool CanContinue
    {
      // The base always reports true and ignores assignment; UpdateButtons sends this value to the
      // Next button.
      get { return true; }
      set { }
    }

    private bool isLoading;

    protected bool IsLoading
    {
      get { return isLoading; }
    }

    private bool isRepeating;

    public bool IsRepeating
    {
      get { return isRepeating; }
      internal set { isRepeating = value; }
    }

    #endregion

    #region Methods
    /// <summary>
    /// For example, the first call passes reload=true, and later calls pass false until
    /// NextTimeReload sets isFirstLoad again. Exceptions go to ServiceManager.HandleException
    /// instead of to the caller. The finally block clears IsLoading and IsRepeating in every case.
    /// </summary>
    public void LoadState()
    {
      bool reload = isFirstLoad;
      isFirstLoad = false;
      isLoading = true;
      try
      {
        LoadStateInternal(reload);
      }
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
      }
      finally
      {
        isLoading = false;
        IsRepeating = false;
      }
    }

    public virtual void SaveState()
    {
    }

    private static readonly Task CompletedTaskTrue = Task.FromResult(false);

    /// <summary>
    /// Returns one shared, already-completed task, so awaiting callers carry on without delay
    /// unless a subclass overrides this.
    /// </summary>
    public virtual Task BeforeLeavePageAsync(CancellationToken cancellationToken)
    {
      return CompletedTaskTrue;
    }

    public void NextTimeReload()
    {
      isFirstLoad = true;
    }

    protected virtual void LoadStateInternal(bool reload)
    {
    }

    protected virtual void UpdateButtons()
    {
      Wizard.SetButtonsState(WizardButtons.Next, CanContinue);
    }
    #endregion

    private bool isFirstLoad = true;

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // WizardPage
      // 
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "WizardPage";
      this.Size = new System.Drawing.Size(488, 270);
      this.ResumeLayout(false);
    }
  }
}
