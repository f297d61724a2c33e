using System;
using System.Threading;
using System.Threading.Tasks;
using Devart.Shell.Wizards;
using Xunit;

namespace Devart.Shell.Tests
{
  public class WizardTests
  {
    private sealed class Page : WizardPage
    {
      public static bool Refuse;

      public Page(IWizard wizard) : base(wizard) { }

      public override Task BeforeLeavePageAsync(CancellationToken cancellationToken)
      {
        if (Refuse && Id == "second")
          throw new OperationCanceledException();
        return base.BeforeLeavePageAsync(cancellationToken);
      }
    }

    private sealed class ThreePageWizard : Wizard
    {
      public int Executed;

      public void Start() { RegisterPages(); }

      public string PageId { get { return ((WizardPage)CurrentPage).Id; } }

      protected override void RegisterPages()
      {
        RegisterPage(typeof(Page), "first", "First", null, null);
        RegisterPage(typeof(Page), "second", "Second", null, null);
        RegisterPage(typeof(Page), "last", "Last", null, null);
      }

      protected override void DoExecuteInternal() { Executed++; }

      protected override bool CanShowPage(bool forward, string currentPageId, string candidateId) { return true; }
    }

    [Fact]
    public async Task WizardMovesNextBackAndFinishesAndStaysWhereThePageRefusesToLeave()
    {
      // The wizard uses the services of the program's shell.
      using (new ProgramShell())
      {
        var wizard = new ThreePageWizard();
        wizard.Start();
        await wizard.NextPage();
        Assert.Equal("first", wizard.PageId);
        await wizard.NextPage();
        Assert.Equal("second", wizard.PageId);
        wizard.PrevPage();
        Assert.Equal("first", wizard.PageId);
        await wizard.NextPage();

        Page.Refuse = true;
        try
        {
          await Assert.ThrowsAnyAsync<OperationCanceledException>(() => wizard.NextPage());
          Assert.Equal("second", wizard.PageId);
        }
        finally
        {
          Page.Refuse = false;
        }

        await wizard.NextPage();
        Assert.Equal("last", wizard.PageId);
        Assert.Equal(UISequenceSteps.FinalPage, wizard.Steps);
        WizardExecutionDoneEventArgs done = null;
        wizard.ExecutionDone += (s, e) => done = e;
        Assert.True(wizard.PrepareToExecute());
        wizard.DoExecute();
        Assert.Equal(1, wizard.Executed);
        Assert.NotNull(done);
        Assert.Null(done.Exception);
        Assert.False(wizard.Aborted);
      }
    }
  }
}
