/*
 * Entry point that checks the license for Program, then builds a command-line shell for the
 * SqlComplete product info, starts it, disposes it, and ends quietly when the run is cancelled.
 */
using Devart.Shell;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using App.Launcher;
using App.Products;
using Licensing2;

namespace App.Bootstrap
{
	[LicenseProvider(typeof(EmbeddedLicenseProvider))]
	internal class Program
	{
		[STAThread]
		private static void Main(string[] c)
		{
			// Throws LicenseException when no license is granted, so Run is never reached.
			LicenseManager.Validate(typeof(Program));
			Program.Run();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Run()
		{
			try
			{
				using (CommandLineApp current = new CommandLineApp(new ShellInitParameters(new SqlCompleteProductInfo())))
				{
					current.Start();
				}
			}
			catch (OperationCanceledException)
			{
			}
		}
	}
}
