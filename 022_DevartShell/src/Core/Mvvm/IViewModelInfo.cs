/*
 * Describes a model type and the argument array to construct it with.
 */
using System;

namespace Devart.Shell.Core.Mvvm
{
    public interface IViewModelInfo
    {
        Type ModelType { get; }

        object[] ModelConstructorParameters { get; }
    }
}
