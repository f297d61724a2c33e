/*
 * Draws colored marker rectangles over text in an editor view. Attach must run first: it resolves
 * the WPF view behind a classic text view and gets a named adornment layer, adding the name to the
 * editor's layer ranking by reflection when needed. Layout changes of the view are forwarded to
 * LayoutChanged subscribers. RenderMarker turns a line and column rectangle into a span and adds a
 * frozen drawing of its geometry to the layer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text;
using Devart.SytaTor.Integration.Interfaces;
using System.Linq;
using System.Reflection;
using Color = System.Drawing.Color;
using DashStyle = System.Drawing.Drawing2D.DashStyle;

namespace Devart.SytaTor.Integration
{
  internal class NativeTextHighlighter : INativeTextHighlighter
  {
    private IVsTextView _textView;
    private IVsTextLines _textLines;
    private IWpfTextView _wpfTextView;
    private IAdornmentLayer _highlighter;
    private EventHandler _eventLayoutChanged;

    public NativeTextHighlighter()
    { }

    public void Attach(IVsTextView textView, EnvDTE80.DTE2 dte)
    {
      _textView = textView;
      _textView.GetBuffer(out _textLines);
      var editorAdaptersService = DteServiceHelper.GetService<SComponentModel, IComponentModel>(dte).GetService<IVsEditorAdaptersFactoryService>();
      _wpfTextView = editorAdaptersService.GetWpfTextView(_textView);

      _wpfTextView.LayoutChanged += _wpfTextView_LayoutChanged;
      _highlighter = GetAdornmentLayer(_wpfTextView);
    }

    private void _wpfTextView_LayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
    {
      _eventLayoutChanged?.Invoke(sender, EventArgs.Empty);
    }

    private bool IsValid()
    {
      // Rendering needs the layer, an open view and a view snapshot that has caught up with the
      // buffer's latest version; otherwise positions would refer to stale text.
      return _highlighter != null &&
        !this._wpfTextView.IsClosed &&
        this._wpfTextView.TextBuffer.CurrentSnapshot.Version.VersionNumber == _wpfTextView.TextSnapshot.Version.VersionNumber;
    }

    /// <summary>
    /// If the editor rejects the name, it is registered by reflection and requested again; when
    /// both attempts fail, both exceptions go into one GetAdornmentLayerException.
    /// </summary>
    private IAdornmentLayer GetAdornmentLayer(IWpfTextView wpfView)
    {
      try
      {
        return wpfView.GetAdornmentLayer(HighlightLayerName);
      }
      catch (Exception e)
      {
        try
        {
          return GetDevartHighlightLayerEntry(wpfView);
        }
        catch (Exception e1)
        {
          throw new GetAdornmentLayerException(e, e1);
        }
      }
    }

    public FrameworkElement VisualElement => _wpfTextView.VisualElement;
    public event EventHandler LayoutChanged
    {
      add
      {
        // Lock-free add: combine with the current delegate and publish only if nobody replaced it
        // meanwhile, otherwise retry with the delegate CompareExchange returned; remove works the
        // same way.
        var handler = _eventLayoutChanged;

        EventHandler baseValue;
        do
        {
          baseValue = handler;
          var newValue = (EventHandler)Delegate.Combine(baseValue, value);
          handler = System.Threading.Interlocked.CompareExchange(ref _eventLayoutChanged, newValue, baseValue);
        } while (handler != baseValue);
      }
      remove
      {
        var handler = _eventLayoutChanged;

        EventHandler baseValue;
        do
        {
          baseValue = handler;
          var newValue = (EventHandler)Delegate.Remove(baseValue, value);
          handler = System.Threading.Interlocked.CompareExchange(ref _eventLayoutChanged, newValue, baseValue);
        } while (handler != baseValue);
      }
    }
    public void ClearAdornments()
    {
      if (_highlighter != null)
        _highlighter.RemoveAllAdornments();
    }

    private const string FactoryServiceField = "_factoryService";
    private const string HighlightLayerName = "DevartHighlightLayer";

    /// <summary>
    /// The span covers the two positions on the view's current snapshot and is handed back boxed
    /// through spanObject; spanStart must not exceed spanEnd.
    /// </summary>
    public Geometry GetMarkerGeometry(int spanStart, int spanEnd, ref object spanObject)
    {
      var span = new SnapshotSpan(_wpfTextView.TextSnapshot, Span.FromBounds(spanStart, spanEnd));
      spanObject = span;

      return _wpfTextView.TextViewLines.GetMarkerGeometry(span);
    }

    /// <summary>
    /// Adds the layer name to the editor's private layer ranking so GetAdornmentLayer accepts it;
    /// fields are read from the view's implementation type.
    /// </summary>
    private IAdornmentLayer GetDevartHighlightLayerEntry(IWpfTextView wpfView)
    {
      var type = wpfView.GetType();
      var factoryService = type.GetField(FactoryServiceField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wpfView);
      var rankedOLDsField = factoryService.GetType().GetField("OrderedViewLayerDefinitions", BindingFlags.NonPublic | BindingFlags.Instance);
      // Without the ordered-definitions field, the ranking is a name list reached through the base
      // layer, and the new name goes just before SelectionAndProvisionHighlight.
      if (rankedOLDsField == null)
      {
        var baseLayer = type.GetField("_baseLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wpfView);
        var layerRanker = baseLayer.GetType().GetField("_layerRanker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(baseLayer);
        var rangkedNames =(IList<String>) layerRanker.GetType().GetField("_rankedNames", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(layerRanker);
        rangkedNames.Insert(rangkedNames.IndexOf("SelectionAndProvisionHighlight"), HighlightLayerName);
      }
      else
      {
        // Otherwise names map to integer ranks.
        var rankedOLDs = (Dictionary<String, int>)rankedOLDsField.GetValue(factoryService);
        var highlightDPI = -1;

        // A new entry takes TextMarker's rank after every rank at or above it moves up one.
        // Example: TextMarker 5 and a layer at 7 become 6 and 8, and the new layer gets 5.
        if (!rankedOLDs.TryGetValue(HighlightLayerName, out highlightDPI))
        {
          var textMarkerDPI = rankedOLDs["TextMarker"];
          // Keys are copied first because the loop writes to the dictionary.
          foreach (var key in rankedOLDs.Keys.ToArray())
          {
            if (rankedOLDs[key] >= textMarkerDPI)
              rankedOLDs[key]++;
          }
          rankedOLDs.Add(HighlightLayerName, textMarkerDPI);
        }
      }
      return  wpfView.GetAdornmentLayer(HighlightLayerName);
    }

    public void RenderMarker(System.Drawing.Rectangle translatedMarkerRect, Color backColor, Color borderColor, DashStyle borderDashStyle)
    {
      // Skipped when the view is closed or behind its buffer.
      if (!IsValid())
        return;

      _textView.GetNearestPosition(translatedMarkerRect.Top, translatedMarkerRect.Left, out int spanStart, out int col);
      _textView.GetNearestPosition(translatedMarkerRect.Bottom, translatedMarkerRect.Right, out int spanEnd, out col);
      var span = new SnapshotSpan(this._wpfTextView.TextViewLines.FormattedSpan.Snapshot, Span.FromBounds(spanStart, spanEnd));
      var markerGeometry = this._wpfTextView.TextViewLines.GetMarkerGeometry(span);

      // A null geometry, meaning no part of the span is on a formatted line, adds nothing.
      if (markerGeometry != null)
      {
        Brush bgBrush = null;
        // Color.Empty means no fill, and likewise no border below; other colors are drawn fully
        // opaque, dropping their alpha.
        if (backColor != System.Drawing.Color.Empty)
        {
          bgBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, backColor.R, backColor.G, backColor.B));
          bgBrush.Freeze();
        }

        Pen borderPen = null;
        if (borderColor != System.Drawing.Color.Empty)
        {
          SolidColorBrush borderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, borderColor.R, borderColor.G, borderColor.B));
          borderBrush.Freeze();

          borderPen = new System.Windows.Media.Pen(borderBrush, 1);
          if (borderDashStyle == DashStyle.Dot)
          {
            borderPen.DashStyle = new System.Windows.Media.DashStyle(new System.Collections.Generic.List<double> { 0, 2 }, 0);
          }
          else if (borderDashStyle == DashStyle.Dash)
          {
            borderPen.DashStyle = new System.Windows.Media.DashStyle(new System.Collections.Generic.List<double> { 2, 2 }, 0);
          }
          else if (borderDashStyle == DashStyle.DashDot)
          {
            borderPen.DashStyle = new System.Windows.Media.DashStyle(new System.Collections.Generic.List<double> { 2, 2, 0, 2 }, 0);
          }
          else if (borderDashStyle == DashStyle.DashDotDot)
          {
            borderPen.DashStyle = new System.Windows.Media.DashStyle(new System.Collections.Generic.List<double> { 2, 2, 0, 2, 0, 2 }, 0);
          }
          borderPen.Freeze();
        }

        var drawing = new GeometryDrawing(bgBrush, borderPen, markerGeometry);
        drawing.Freeze();

        var drawingImage = new DrawingImage(drawing);
        drawingImage.Freeze();

        var image = new Image();
        image.Source = drawingImage;

        Devart.Common.UnsafeNativeMethods.FixFPU(true);

        Canvas.SetLeft(image, markerGeometry.Bounds.Left);
        Canvas.SetTop(image, markerGeometry.Bounds.Top);
        // Text-relative with the span as visual span, so the image moves with the text and is
        // dropped when those lines are reformatted.
        _highlighter.AddAdornment(AdornmentPositioningBehavior.TextRelative, new System.Nullable<SnapshotSpan>(span), null, image, null);

      }
    }
  }
}
