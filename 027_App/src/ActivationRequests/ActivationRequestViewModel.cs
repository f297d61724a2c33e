/*
 * Holds the text of a manual activation request and offers three commands: browse for a license
 * file, save the request to a text file, and copy it to the clipboard. SetRequestData turns an
 * ActivationRequest object into XML with DataContractSerializer and stores it in the
 * ActivationRequest property, which raises a change notification. The browse command stores the
 * chosen path in FileName, which always raises a change notification, so a listener can react to
 * each pick.
 */
using ActivationRequests2;
using Devart.Shell;
using Devart.Shell.Common;
using dh;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

namespace ActivationRequests
{
	internal class ActivationRequestViewModel : ViewModelBase
	{
		private string strActivationRequest;
		private ActivationRequest requestData;
		private IProductInfo pi;
		private ActivationService cas;
		private string strFileName;
		private ICommand browseCommand;
		private ICommand saveAsCommand;
		private ICommand copyCommand;

		public ActivationRequestViewModel(IProductInfo pi, ActivationService cas)
		{
			this.cas = cas;
			this.pi = pi;

			SetBrowseCommand(new RelayCommand(browseCommand_Execute));
			SetSaveCommand(new RelayCommand(saveAsCommand_Execute));
			SetCopyCommand(new RelayCommand(copyCommand_Execute));
		}

		public ICommand GetBrowseCommand()
		{
			return browseCommand;
		}

		private void SetBrowseCommand(ICommand command)
		{
			browseCommand = command;
		}

		public ICommand GetSaveCommand()
		{
			return saveAsCommand;
		}

		private void SetSaveCommand(ICommand command)
		{
			saveAsCommand = command;
		}

		public ICommand GetCopyCommand()
		{
			return copyCommand;
		}

		private void SetCopyCommand(ICommand command)
		{
			copyCommand = command;
		}

		public ActivationRequest GetRequestData()
		{
			return requestData;
		}

		public void SetRequestData(ActivationRequest request)
		{
			// The check compares references, so passing the same instance again skips
			// serialization, while a different instance with equal content is serialized again.
			if (!object.ReferenceEquals(requestData, request))
			{
				requestData = request;
				ActivationRequest = SerializeRequest(requestData);
			}
		}

		public string ActivationRequest
		{
			get => strActivationRequest;
			set
			{
				if (strActivationRequest != value)
				{
					strActivationRequest = value;
					OnPropertyChanged("ActivationRequest");
				}
			}
		}

		public string FileName
		{
			get => strFileName;
			set
			{
				// Unlike the other setters, this one raises the notification on every assignment,
				// so picking the same file twice still notifies listeners.
				strFileName = value;
				OnPropertyChanged(nameof(FileName));
			}
		}

		private void browseCommand_Execute()
		{
			// If the dialog is cancelled, this stays null and FileName is still set to null below.
			string fileName = null;
		
			using (var dFileOpen = new OpenFileDialog())
			{

				dFileOpen.Filter = Devart.SytaTor.SR.LicenseFilesFilter;
				if (dFileOpen.ShowDialog() == DialogResult.OK)
					fileName = dFileOpen.FileName;
			}

			try
			{
				FileName = fileName;
			}
			catch (Exception ex)
			{
				throw new MessageException(ex.Message);
			}
		}

		private void saveAsCommand_Execute()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = GlossaryRes.TextFileFilter,
				FileName = "activation.txt"
			};

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// The text is written as UTF-16 (Encoding.Unicode). Any I/O failure is
					// rethrown as a MessageException that carries only the original message.
					System.IO.File.WriteAllText(saveFileDialog.FileName, this.ActivationRequest, Encoding.Unicode);
				}
				catch (Exception ex)
				{
					throw new MessageException(ex.Message);
				}
			}
		}

		private void copyCommand_Execute()
		{
			try
			{
				// Clipboard.SetText throws on a null or empty string, so copying before any
				// request exists does nothing, and other clipboard errors are ignored too.
				Clipboard.SetText(ActivationRequest);
			}
			catch { };
		}

		public static string SerializeRequest(ActivationRequest request)
		{
			// WriteObject writes XML into the memory stream, and the stream is rewound so the
			// reader starts at the first byte. Disposing the reader also disposes the stream.
			var ser = new DataContractSerializer(typeof(ActivationRequest));
			var stream = new MemoryStream();

			ser.WriteObject(stream, request);
			stream.Seek(0, SeekOrigin.Begin);

			using (StreamReader sr = new StreamReader(stream))
			{
				return sr.ReadToEnd();
			}
		}
	}
}
