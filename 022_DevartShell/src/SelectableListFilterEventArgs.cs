/*
 * Carries a designer component and its type name to handlers that decide whether it is listed.
 * Display starts true, so a handler hides the component by setting it to false, and a handler may
 * also replace TypeName.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Devart.Shell
{
	public class SelectableListFilterEventArgs : EventArgs
	{
		private IComponent component;
		private IDesignerHost designer;
		private bool display;
		private string typeName;

		public SelectableListFilterEventArgs(IDesignerHost designer, IComponent component, string typeName)
		{
			this.Designer = designer;
			this.Component = component;
			this.Display = true; //default
			this.TypeName = typeName;
		}

		public IComponent Component
		{
			get { return component; }
			private set { component = value; }
		}
		public IDesignerHost Designer
		{
			get { return designer; }
			private set { designer = value; }
		}
		public bool Display
		{
			get { return display; }
			set { display = value; }
		}
		public string TypeName
		{
			get { return typeName; }
			set { typeName = value; }
		}
	}
}
