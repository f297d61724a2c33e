/*
 * Keeps a LOB as an editable string for a lazily created text view, which also backs the search,
 * whitespace display and word wrap settings exposed through the implemented interfaces. Loading
 * replaces Value with the text form of the source and clears the modified flag, and ApplyChanges
 * writes Value back. Search counts and targets are read straight from the view, so asking for them
 * creates it.
 */
using System;
using Devart.Shell;
using Devart.SytaTor.DataEditor.UI;

namespace Devart.SytaTor
{
  internal class TextLobViewModel : SingleLobViewModel, ITextSearchProvider, ITextEditorViewWhiteSpaces, ITextEditorWordWarp
  {
    private readonly Lazy<TextLobView> textView;
    private string value;
    private bool textModified;
    private bool viewWhiteSpaces;
    private bool wordWarp;

    /// <summary>
    /// Subclasses pass a different editor type, as the XML view model does with TextEditorType.Xml.
    /// </summary>
    public TextLobViewModel(TextEditorType editType = TextEditorType.Text)
    {
      value = string.Empty;
      textView = new Lazy<TextLobView>(() => new TextLobView(this, editType));
    }

    public string Value
    {
      get { return value; }
      set
      {
        if (this.value == value)
          return;
        this.value = value;
        // StatusText is raised together with Value because its counts come from Value.Length.
        OnPropertyChanged(nameof(Value), nameof(StatusText));
      }
    }

    public override bool IsEmpty
    {
      get { return Value.Length == 0; }
    }

    public override bool IsNull
    {
      get { return Value == null; }
    }
 
    public override bool Modified
    {
      get { return TextModified; }
    }

    public override LobFormat NativeFormat
    {
      get { return LobFormat.Text; }
    }

    public override string StatusText
    {
      get
      {
        // Only an explicitly unknown size takes the size-less status; with no source at all the
        // comparison is false and the length path is used.
        if (LobData?.IsKnownSize == false)
          return GetStatus(NativeFormat);
        if (ReadOnly)
          return GetStatus(Value.Length, NativeFormat, this.value.Length);
        return GetStatus(Value.Length, NativeFormat);
      }
    }

    public bool TextModified
    {
      get { return textModified; }

      set
      {
        if (textModified == value)
          return;

        textModified = value;
        OnPropertyChanged(nameof(textModified), nameof(Modified));
      }
    }

    public bool ViewWhiteSpaces
    {
      get { return viewWhiteSpaces; }
      set
      {
        viewWhiteSpaces = value;
        OnPropertyChanged(nameof(ViewWhiteSpaces));
      }
    }

    public bool WordWrap
    {
      get { return wordWarp; }
      set
      {
        wordWarp = value;
        OnPropertyChanged(nameof(WordWrap));
      }
    }

    protected override LobViewBase View
    {
      get { return textView.Value; }
    }

    public override void ApplyChanges()
    {
      LobData.Value = Value;
    }

    protected override void OnLoadData()
    {
      Value = (string)GetFormattedValue();
      // The field is set directly, so no change notification for Modified is raised during a load.
      textModified = false;
      base.OnLoadData();
    }

    public int ItemCount
    {
      get { return ((ITextSearchProvider)View).ItemCount; }
    }

    public ITextSearchProvider NextTarget
    {
      get { return ((ITextSearchProvider)View).NextTarget; }
    }
    public ITextSearchProvider SearchTarget
    {
      get { return ((ITextSearchProvider)View).SearchTarget; }
    }
  }
}
