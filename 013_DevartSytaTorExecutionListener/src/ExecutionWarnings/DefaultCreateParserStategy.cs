/*
 * Builds an execution-warnings parser for a provider by resolving IExecutionWarningsParser from
 * that provider's service container on every call, so each provider can supply its own parser.
 */
using System;
using System.Runtime.CompilerServices;

using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	class DefaultCreateParserStategy : ICreateExecutionWarningsParserStrategy
	{
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public IExecutionWarningsParser CreateParser(Guid providerId)
		{
			return ServiceManager.GetContainer(providerId).Resolve<IExecutionWarningsParser>();
		}
	}
}
