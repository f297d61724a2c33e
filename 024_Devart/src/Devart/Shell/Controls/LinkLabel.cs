/*
 * A link label that accepts markup-like text: it strips the tags, decodes five XML entities and
 * turns each matched element named "a" into a Link over its text in the shown string. When no
 * paired element is found, every bare <...> span becomes a link instead. Setting Text runs
 * ParseHtmlElements, which fills allElements, and then GetReducedText, which builds the display
 * text and the Links from them; the parse must come first. The fore, link and visited-link colours
 * follow the visual style service and are updated when its style changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Devart.Shell.Controls {
	/// <summary>
	/// A custom provided LinkLabel control
	/// </summary>
	public class LinkLabel : System.Windows.Forms.LinkLabel {
		private static readonly Dictionary<string, string> EntityReplacements;

		private string originalText;

		static LinkLabel() {
			EntityReplacements = new Dictionary<string, string>();
			EntityReplacements["&amp;"] = "&";
			EntityReplacements["&lt;"] = "<";
			EntityReplacements["&gt;"] = ">";
			EntityReplacements["&quot;"] = "\"";
			EntityReplacements["&apos;"] = "'";
		}

		/// <summary>
		/// Returns a new instance of the <see cref="LinkLabel"/> class.
		/// </summary>
		public LinkLabel() {
			// Subscribes and applies the current colours at once, so the label is styled before
			// the first style change.
			IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
			if (service != null) {
				service.StyleChanged += new EventHandler(VisualStyleService_VisualStyleChanged);
				VisualStyleService_VisualStyleChanged(service, EventArgs.Empty);
			}
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing) {
			// Unsubscribing with a new delegate works because delegates with the same target and
			// method compare equal; it is skipped while ServiceManager is unloading.
			base.Dispose(disposing);
			if (disposing && !ServiceManager.IsUnloading) {
				IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
				if (service != null) {
					service.StyleChanged -= new EventHandler(VisualStyleService_VisualStyleChanged);
				}
			}
		}

		#region Elements

		/// <summary>
		/// StartIndex and Length locate the whole regex match in OriginalText, not just its inner
		/// text.
		/// </summary>
		private class HtmlElement {
			private string name;

			private string value;

			private int startIndex;

			private int length;

			public HtmlElement(string name, string value, int startIndex, int length) {
				this.name = name;
				this.value = value;
				StartIndex = startIndex;
				Length = length;
			}

			public string Name {
				get { return name; }
				private set { name = value; }
			}

			public string Value {
				get { return this.value; }
				private set { this.value = value; }
			}

			public int StartIndex {
				get { return startIndex; }
				private set { startIndex = value; }
			}

			public int Length {
				get { return length; }
				private set { length = value; }
			}
		}

		/// <summary>
		/// Attributes are keyed by name, so a repeated attribute keeps only its last value; the
		/// indexer returns null for an absent name.
		/// </summary>
		private class HtmlElementWithChildren : HtmlElement {
			Dictionary<string, HtmlElement> atributes = new Dictionary<string, HtmlElement>();

			public HtmlElementWithChildren(string name, string value, int startIndex, int length)
				: base(name, value, startIndex, length) {
			}

			public HtmlElement this[string name] {
				get {
					HtmlElement element = null;
					if (!atributes.TryGetValue(name, out element)) {
						return null;
					}
					return element;
				}
			}

			public void SetChildElement(string name, HtmlElement value) {
				atributes[name] = value;
			}

			public int ElementCount {
				get {
					return atributes.Count;
				}
			}
		}
		#endregion Elements

		#region Properties

		/// <summary>
		/// Gets the original text displayed in the <see cref="LinkLabel"/> control.
		/// </summary>
		public string OriginalText {
			get { return originalText; }
			private set { originalText = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		public override string Text {
			get { return base.Text; }
			set {
				// Compared with OriginalText, not the displayed text, because base.Text has the
				// tags removed.
				if (OriginalText == value) {
					return;
				}
				OriginalText = value;
				ParseHtmlElements();
				List<Link> links;
				base.Text = GetReducedText(out links);
				// Links are replaced wholesale; offsets from the previous text would not fit the
				// new one.
				Links.Clear();
				foreach (Link link in links) {
					Links.Add(link);
				}
			}
		}
		#endregion Properties

		private List<HtmlElementWithChildren> allElements = new List<HtmlElementWithChildren>();

		#region Functions
		/// <summary>
		/// First mode: an element matches only when it opens and closes with the same name and its
		/// content has no '&lt;', so nested tags are not matched. Attributes are read only as
		/// name="word" with a single word value. For Click &lt;a id="x1"&gt;here&lt;/a&gt; this
		/// gives element "a" with value "here" and attribute id = x1.
		/// </summary>
		private void ParseHtmlElements() {
			allElements.Clear();
			if (string.IsNullOrEmpty(OriginalText)) {
				return;
			}
			System.Text.RegularExpressions.Regex htmlRex = new System.Text.RegularExpressions.Regex(@"<(?<Name>\b\w+\b)(?<Attributes>[^>]*)>(?<Value>[^<]*)</\k<Name>>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			System.Text.RegularExpressions.Regex attributeRex = new System.Text.RegularExpressions.Regex("(?<Name>\\b\\w+\\b)\\s*=\\s*\"(?<Value>\\b\\w+\\b)\"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			System.Text.RegularExpressions.MatchCollection matches = htmlRex.Matches(OriginalText);
			if (matches.Count > 0) {
				foreach (System.Text.RegularExpressions.Match m in matches) {
					if (m.Success) {
						System.Text.RegularExpressions.Group gName = m.Groups["Name"];
						System.Text.RegularExpressions.Group gValue = m.Groups["Value"];
						System.Text.RegularExpressions.Group gAttributes = m.Groups["Attributes"];
						string name = gName.Success ? gName.Value : string.Empty;
						string value = gValue.Success ? gValue.Value : string.Empty;
						string attributes = gAttributes.Success ? gAttributes.Value : string.Empty;
						HtmlElementWithChildren element = new HtmlElementWithChildren(name, value, m.Index, m.Length);
						allElements.Add(element);
						if (!string.IsNullOrEmpty(attributes)) {
							foreach (System.Text.RegularExpressions.Match attmatch in attributeRex.Matches(attributes)) {
								if (m.Success) {
									System.Text.RegularExpressions.Group nameGroup = attmatch.Groups["Name"];
									System.Text.RegularExpressions.Group valueGroup = attmatch.Groups["Value"];
									string attName = nameGroup.Success ? nameGroup.Value : string.Empty;
									string attValue = valueGroup.Success ? valueGroup.Value : string.Empty;
									element.SetChildElement(attName, new HtmlElement(attName, attValue, attmatch.Index, attmatch.Length));
								}
							}
						}
					}
				}
			} else {
				// Fallback mode: for Open <Settings> now, the span at index 5 with length 10
				// becomes an "a" element whose value is Settings.
				Regex linkRex = new Regex("<(?<Link>[^>]+)>", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
				matches = linkRex.Matches(OriginalText);
				for (int i = 0; i < matches.Count; i++) {
					Match m = matches[i];
					if (m.Success) {
						System.Text.RegularExpressions.Group gName = m.Groups["Link"];
						HtmlElementWithChildren element = new HtmlElementWithChildren("a", gName.Value, m.Index, m.Length);
						allElements.Add(element);
					}
				}
			}
		}


		/// <summary>
		/// Replacements are applied one after another to the whole string, each to the output of
		/// the previous one.
		/// </summary>
		private string ReplaceEntities(string text) {
			foreach (KeyValuePair<string, string> pair in EntityReplacements) {
				text = text.Replace(pair.Key, pair.Value);
			}
			return text;
		}

		/// <summary>
		/// Only elements named "a" (any case) become links; other matched elements are not removed,
		/// so their tags stay in the copied text. Each link starts at the builder's current length,
		/// after decoding, so entity shrinkage is already counted. For Click &lt;a
		/// id="x1"&gt;here&lt;/a&gt;. the result is "Click here." with a link at 6, length 4, and
		/// LinkData "x1".
		/// </summary>
		private string GetReducedText(out List<Link> links) {
			links = new List<Link>();
			StringBuilder sb = new StringBuilder();
			int endIndex = 0;
			foreach (HtmlElementWithChildren element in allElements) {
				if (string.Equals(element.Name, "a", StringComparison.OrdinalIgnoreCase)) {
					string noneLink = OriginalText.Substring(endIndex, element.StartIndex - endIndex);
					string text = ReplaceEntities(noneLink);
					sb.Append(text);
					endIndex = element.StartIndex + element.Length;
					string link = ReplaceEntities(element.Value);
					HtmlElement identifier = element["id"];
					Link lnk = new Link(sb.Length, link.Length, identifier != null ? identifier.Value : null);
					sb.Append(link);
					links.Add(lnk);
				}
			}
			// Appends the text after the last link; for empty or null text the result is an empty
			// string.
			if (!string.IsNullOrEmpty(OriginalText)) {
				string noneLink = OriginalText.Substring(endIndex, OriginalText.Length - endIndex);
				noneLink = ReplaceEntities(noneLink);
				sb.Append(noneLink);
			}
			return sb.ToString();
		}
		#endregion Functions

		#region Style
		/// <summary>
		/// The sender must be the style service; visited links get the same colour as unvisited
		/// ones.
		/// </summary>
		private void VisualStyleService_VisualStyleChanged(object sender, EventArgs e) {
			IVisualStyleService service = (IVisualStyleService)sender;
			ForeColor = service.GetColor(SkinColors.Text);
			LinkColor = service.GetColor(SkinColors.Hyperlink);
			VisitedLinkColor = service.GetColor(SkinColors.Hyperlink);
		}
		#endregion Style
	}
}
