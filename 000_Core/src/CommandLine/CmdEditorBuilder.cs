using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Devart.Shell;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;

namespace Devart.SytaTor.UI.CommadLineSettingsEditor
{
  /// <summary>
  /// The state of the command-line settings editor: the wizard's settings (Parameters), which attributes are
  /// checked (AttributesToEnabledStatus, in the order shown), their descriptions, and the command text that the
  /// derived model's generator writes for the checked attributes.
  /// </summary>
  public abstract class CmdEditorBuilderModel
  {
    protected readonly Dictionary<string, string> attributeDescriptions = new Dictionary<string, string>();

    protected CmdEditorBuilderModel(IIocContainer container, BaseCommandLineParameters parameters)
    {
      Container = container;
      Parameters = parameters;
      AttributesToEnabledStatus = new Dictionary<string, bool>();
      InitializeDescriptions();
    }

    protected IIocContainer Container { get; private set; }

    public BaseCommandLineParameters Parameters { get; private set; }

    public Dictionary<string, bool> AttributesToEnabledStatus { get; private set; }

    /// <summary>The command line of the checked attributes.</summary>
    public abstract string GetCmdText();

    /// <summary>The name of the operation ("DataExport", "ExecuteScript" ...): the default name of a saved file.</summary>
    public abstract string GetGeneratorType();

    public string GetAttributeDescription(string attributeKey)
    {
      string description;
      return attributeDescriptions.TryGetValue(attributeKey, out description) ? description : null;
    }

    protected virtual void InitializeDescriptions()
    {
      attributeDescriptions.Add(ConnectableCommandLineProvider.ConnectionKey, ConsoleSR.CommandLineOptionConnection);
      attributeDescriptions.Add(ConnectableCommandLineProvider.PasswordKey, ConsoleSR.CommandLineOptionPassword);
    }
  }

  /// <summary>
  /// Describes the attributes of one command for the editor: their tree, names, value editors, the attributes they
  /// depend on, and whether each starts checked. The derived builder of each command makes its model.
  /// </summary>
  public abstract class CmdEditorBuilder
  {
    protected CmdEditorBuilder(IIocContainer container, BaseCommandLineParameters parameters)
    {
      Container = container;
      InitializeModel(parameters);
    }

    protected IIocContainer Container { get; private set; }

    public CmdEditorBuilderModel Model { get; protected set; }

    /// <summary>The command's argument ("execute", "script" ...).</summary>
    public abstract string MainAttributeName { get; }

    /// <summary>The attributes of the command, top level first, each with its children.</summary>
    public IList<CmdAttributeViewModel> BuildAttributes()
    {
      return BuildAttributesViewModel();
    }

    protected abstract IList<CmdAttributeViewModel> BuildAttributesViewModel();

    /// <summary>Makes an attribute's view model and records whether it starts checked.</summary>
    protected CmdAttributeViewModel GetAttributeViewModel(string attributeKey, CmdAttributeViewModel parent,
      bool isExpanded = false, bool isCheckable = true)
    {
      Model.AttributesToEnabledStatus[attributeKey] = GetAttributeEnabledStatus(attributeKey);
      return new CmdAttributeViewModel(Model, attributeKey, GetAttributeName(attributeKey), parent,
        GetAttributeValueViewModel(attributeKey), GetAttributeDependencyCheker(attributeKey),
        GetAttributeInputState(attributeKey), isExpanded, isCheckable);
    }

    protected abstract AttributeDependebcyCheker GetAttributeDependencyCheker(string attributeKey);

    /// <summary>True for the attributes that the command takes as its input or output: they are shown in bold.</summary>
    protected abstract bool GetAttributeInputState(string attributeKey);

    protected virtual string GetAttributeName(string attributeKey)
    {
      return attributeKey;
    }

    protected abstract CmdAttributeValueViewModel GetAttributeValueViewModel(string attributeKey);

    protected abstract void InitializeModel(BaseCommandLineParameters parameters);

    protected virtual bool GetAttributeEnabledStatus(string attributeKey)
    {
      return false;
    }
  }
}

namespace Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces
{
  /// <summary>Reads and writes an attribute's value in the editor's parameters.</summary>
  public interface IAttributeValueConverter
  {
    object GetValueFromModel(CmdEditorBuilderModel model);

    void SetValueToModel(CmdEditorBuilderModel model, object value);
  }

  /// <summary>A value chosen in a dialog (a file, a folder, a connection).</summary>
  public interface IAttributeDialogValueConverter : IAttributeValueConverter
  {
    bool GetDialogValue(out object newValue, CmdEditorBuilderModel model);
  }

  /// <summary>A value chosen from a list.</summary>
  public interface IAttributeEnumerableValueConverter : IAttributeValueConverter
  {
    ObservableCollection<SourceItem> GetEnumerableSource(CmdEditorBuilderModel model);
  }
}

namespace Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels
{
  /// <summary>Tells whether an attribute can be used with the parameters as they are now.</summary>
  public delegate bool AttributeDependebcyCheker(BaseCommandLineParameters parameters);

  /// <summary>An item of a value list: the value set into the parameters (Key) and the text shown (Value).</summary>
  public class SourceItem
  {
    public object Key { get; set; }

    public object Value { get; set; }

    public override string ToString()
    {
      return Convert.ToString(Value);
    }
  }

  /// <summary>An attribute of the editor: its check box, its value editor and its children.</summary>
  public class CmdAttributeViewModel
  {
    private readonly CmdEditorBuilderModel model;
    private readonly AttributeDependebcyCheker dependencyChecker;
    private readonly List<CmdAttributeViewModel> children = new List<CmdAttributeViewModel>();

    public CmdAttributeViewModel(CmdEditorBuilderModel model, string key, string name, CmdAttributeViewModel parent,
      CmdAttributeValueViewModel value, AttributeDependebcyCheker dependencyChecker, bool inputState, bool isExpanded,
      bool isCheckable)
    {
      this.model = model;
      this.dependencyChecker = dependencyChecker;
      Key = key;
      Name = name;
      Parent = parent;
      Value = value;
      InputState = inputState;
      IsExpanded = isExpanded;
      IsCheckable = isCheckable;
    }

    public string Key { get; private set; }

    public string Name { get; private set; }

    public CmdAttributeViewModel Parent { get; private set; }

    public CmdAttributeValueViewModel Value { get; private set; }

    public bool InputState { get; private set; }

    public bool IsExpanded { get; private set; }

    public bool IsCheckable { get; private set; }

    public IList<CmdAttributeViewModel> Children
    {
      get { return children; }
    }

    public string Description
    {
      get { return model.GetAttributeDescription(Key); }
    }

    /// <summary>Checked: the attribute is written into the command line.</summary>
    public bool IsEnabled
    {
      get { return model.AttributesToEnabledStatus[Key]; }
      set { model.AttributesToEnabledStatus[Key] = value; }
    }

    /// <summary>False while an attribute that this one depends on is not set so.</summary>
    public bool IsAvailable
    {
      get { return dependencyChecker == null || dependencyChecker(model.Parameters); }
    }

    public void Add(CmdAttributeViewModel child)
    {
      children.Add(child);
    }
  }

  /// <summary>An attribute's value, read and written through its converter.</summary>
  public class CmdAttributeValueViewModel
  {
    public CmdAttributeValueViewModel(CmdEditorBuilderModel model, IAttributeValueConverter converter)
    {
      Model = model;
      Converter = converter;
    }

    protected CmdEditorBuilderModel Model { get; private set; }

    protected IAttributeValueConverter Converter { get; private set; }

    public object Value
    {
      get { return Converter.GetValueFromModel(Model); }
      set { Converter.SetValueToModel(Model, value); }
    }

    public string DisplayText
    {
      get
      {
        object value = Value;
        IDataConnectionSupport connection = value as IDataConnectionSupport;
        return connection != null ? connection.ConnectionString : Convert.ToString(value);
      }
    }
  }

  /// <summary>A value chosen in the converter's dialog.</summary>
  public class CmdAttributeDialogValueViewModel : CmdAttributeValueViewModel
  {
    public CmdAttributeDialogValueViewModel(CmdEditorBuilderModel model, IAttributeDialogValueConverter converter)
      : base(model, converter)
    {
    }

    /// <summary>Opens the dialog; a value chosen is set into the parameters.</summary>
    public bool ShowDialog()
    {
      object newValue;
      if (!((IAttributeDialogValueConverter)Converter).GetDialogValue(out newValue, Model))
        return false;
      Value = newValue;
      return true;
    }
  }

  /// <summary>A value chosen from the converter's list.</summary>
  public class CmdAttributeEnumerableValueViewModel : CmdAttributeValueViewModel
  {
    public CmdAttributeEnumerableValueViewModel(CmdEditorBuilderModel model, IAttributeEnumerableValueConverter converter)
      : base(model, converter)
    {
    }

    public ObservableCollection<SourceItem> Source
    {
      get { return ((IAttributeEnumerableValueConverter)Converter).GetEnumerableSource(Model); }
    }
  }
}
