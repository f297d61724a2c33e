/*
 * Marks a class for export through MEF under the IIocModuleRegistration contract, with an optional
 * Feature string published as export metadata.
 */
using System;
using System.ComponentModel.Composition;


namespace Devart.Shell
{
  [AttributeUsage(AttributeTargets.Class)]
  [MetadataAttribute]
  public class IocRegistrationAttribute : ExportAttribute
  {
    private string feature;

    
    public IocRegistrationAttribute() : base(typeof(IIocModuleRegistration))
    {
    }

    
    public string Feature
    {
      get { return this.feature; }
      set { this.feature = value; }
    }  
  }
}
