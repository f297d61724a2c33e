/*
 * Service for wait feedback: Start and Stop control the waiting state, and a captioned wait form
 * is shown and hidden separately.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
	[Guid("C5F7A773-1746-4e7a-BA81-BA8EB8A079DB")]
	public interface IWaitService : IService
	{
		Cursor DefaultWaitCursor { get; }
    
    void Start();
		void Stop();
		
		void ShowWaitForm(string caption);
    void ShowWaitForm(string caption, string description);
    void ShowWaitForm(WaitFormInfo waitFormInfo);

		void HideWaitForm();
	}
}
