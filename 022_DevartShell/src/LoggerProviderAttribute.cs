/*
 * Attaches a logger Type to a class as MEF metadata; because it derives from Attribute, it does
 * not export the class itself.
 */
using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	[AttributeUsage(AttributeTargets.Class)]
	[MetadataAttribute]
	public class LoggerProviderAttribute : Attribute
	{
		private readonly Type loggerType;

		public LoggerProviderAttribute(Type loggerType)
		{
			this.loggerType = loggerType;
		}

		public Type LoggerType
		{
			get { return loggerType; }
		}
	}
}
