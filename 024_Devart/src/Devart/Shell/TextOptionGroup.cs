/*
 * Holds the text editor's option set: named simple options whose defaults are registered in the
 * constructor, and two keyed tables of font and color entries, one for the light visual style and
 * one for the dark. SetDefaults refills both tables from the two fill methods. GetDefaults builds
 * a new table for whichever style is current and leaves the stored ones alone. ActiveStyles,
 * FontName, FontSize and GetValue for the styles option name check
 * ServiceManager.VisualStyle.IsDark on each call, so a style switch changes which table they read
 * and write. Loading, saving and copying run the base class's option handling alongside an
 * EditorStylesAggregate built around this instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Xml;

using Microsoft.Win32;

using Devart.Shell.Common;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Controls;

namespace Devart.Shell
{
    #region TextOptionGroup
    /// <summary>
    /// Option group registered under the name Text. Besides the plain options of its base class, it
    /// exposes two style tables through IEditorStylesOptionGroup, and the table it hands out
    /// depends on the visual style in effect when asked.
    /// </summary>
    [OptionGroup(Name = "Text")]
    public sealed class TextOptionGroup: SimpleOptionGroup, IEditorStylesOptionGroup
    {
        #region Fields
        /// <summary>
        /// Style entries for the light visual style, keyed by element name. The constructor creates
        /// the table empty and SetDefaults fills it. SortedList keeps keys in sorted order, not in
        /// insertion order.
        /// </summary>
        private SortedList<string, ColoredElement> fontColorsOptionsLight = null;
        /// <summary>
        /// Dark counterpart of the light table. Both fill methods write the same keys, so a key
        /// looked up through ActiveStyles is found whichever style is active.
        /// </summary>
        private SortedList<string, ColoredElement> fontColorsOptionsDark = null;
        #endregion
        #region Properties
        /// <summary>
        /// Created first in the constructor with this group. CopyTo, Load and Save call it next to
        /// the base class handling, so the style part travels with the plain options.
        /// </summary>
        private EditorStylesAggregate aggregate = null;
        /// <summary>
        /// Read once in the constructor and never changed afterwards. When set, ShowNavigationBar
        /// defaults to false, and GetValue reports false for it whatever value is stored.
        /// </summary>
        private readonly bool hideNavigationBarOptions;
        #endregion
        #region Ctor & Dtor
        /// <summary>
        /// Registers every plain option with its default value. The style tables start out empty,
        /// so FontName and FontSize need SetDefaults to have run before they can find the Code
        /// entry.
        /// </summary>
        public TextOptionGroup()
        {
            // The aggregate gets this instance rather than the two tables, which are still null at
            // this point.
            aggregate = new EditorStylesAggregate(this);

            AddOption("ShowLineNumbers", false);
            AddOption("ShowWhiteSpaces", false);
            AddOption("WordWrap", false);
            AddOption("ShowIndicatorMargin", true);
            AddOption("ShowVScroll", true);
            AddOption("ShowHScroll", true);

            // The flag comes only from whether the global variable exists; its value is not read
            // here.
            hideNavigationBarOptions = ServiceManager.Globals.GetVariableExists("HideNavigationBarOptions");
            // The default is the inverse of the flag: variable present gives false, absent gives
            // true. GetValue applies the same rule again when the option is read.
            AddOption("ShowNavigationBar", !hideNavigationBarOptions);
            AddOption("HideNavigationBarIfEmpty", true);

            // The default indent style follows a shell-wide setting: Block when
            // BlockIndentStyleAsDefault is true, Smart otherwise.
            AddOption("IndentStyle", ShellUI.ShellSettings.BlockIndentStyleAsDefault ? IndentStyle.Block : IndentStyle.Smart);
            AddOption("IndentSize", 2);
            AddOption("TabSize", 2);
    
            AddOption("VirtualWhitespace", false);
            AddOption("KeepTabs", false);
    
            AddOption("BracketMatching", true);
            
            AddOption("PrintLinenumbers", false);
            AddOption("PrintWhitespace", false);
            AddOption("PrintTextHeader", true);
            // The boolean option HighlightCurrentLine is separate from the style entry keyed
            // HighlightCurrentLineColor. One lives among the plain options and the other in the
            // style tables, so the names do not collide.
            AddOption("HighlightCurrentLine", true);
            // 28 is only an initial capacity. With the advanced feature on, each fill method adds
            // 36 entries and the list grows as needed.
            fontColorsOptionsLight = new SortedList<string, ColoredElement>(28);
            fontColorsOptionsDark = new SortedList<string, ColoredElement>(28);
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Restores the plain options through the base class, then empties and refills both style
        /// tables. Customised entries in either table are lost, not only those of the active style.
        /// </summary>
        public override void SetDefaults()
        {
            base.SetDefaults ();
            fontColorsOptionsLight.Clear();
            // Clearing before filling also drops keys from an earlier fill made while the advanced
            // feature was available, if it no longer is.
            fontColorsOptionsDark.Clear();
            // Both tables are filled regardless of the current style, so a later switch to the
            // other style finds its defaults ready.
            FillByDefaultLight(fontColorsOptionsLight);
            FillByDefaultDark(fontColorsOptionsDark);
        }
        /// <summary>
        /// Two names are handled before any stored value: the styles option name returns the live
        /// active table, and ShowNavigationBar returns false when the hide flag is set. Every other
        /// name, including ShowNavigationBar without the flag, falls through to the base class.
        /// </summary>
        public override object GetValue(string optionName)
        {
            if (optionName == StylesOptionName)
            {
                // This is the table itself, not a copy, so a caller who edits it changes the
                // stored styles of the current visual style.
                return ActiveStyles;
            }
            if (optionName == "ShowNavigationBar" && hideNavigationBarOptions)
            {
                return false;
            }
            return base.GetValue(optionName);
        }
        #endregion
        #region Private Staff
        /// <summary>
        /// Writes the light defaults through the indexer, which replaces an existing key instead of
        /// throwing, so it also works on a table that already holds entries. Six entries are always
        /// written; 30 more follow only when the TextEditorAdvancedFontsColors feature is
        /// available. Every entry uses the monotype font family from VisualStyleConstants in
        /// regular style.
        /// </summary>
        private void FillByDefaultLight(SortedList<string, ColoredElement> listToFill)
        {
            // Flag combinations used for EnabledControls, either passed to the constructor or
            // assigned afterwards: the two colors alone, and the two colors plus font style.
            TextElementControls elementControlsColors = 
                TextElementControls.Fore | TextElementControls.Back;
            TextElementControls elementControlsAll =  elementControlsColors | TextElementControls.FontStyle;

            TextElement te;
            // StandardStyles -------------------------------------------------------
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, SystemColors.ControlText, 
                    Color.Transparent, TextEditorSR.TextEditorOption_PlainText);
            // The five-argument constructor takes no control flags, so the entries that need them
            // get EnabledControls assigned separately. Code allows all three.
            te.EnabledControls = elementControlsAll;
            // FontName and FontSize read and write this entry, so Code must exist in whichever
            // table is active.
            listToFill["Code"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(255, 219, 163), 
                    Color.FromArgb(51, 153, 255), TextEditorSR.TextEditorOption_SelectedLine, 
                    elementControlsColors, false);
            listToFill["SelectedLine"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Transparent, 
                    Color.FromArgb(128, 128, 128), TextEditorSR.TextEditorOption_HighlightReferences, 
                    TextElementControls.Back, false);
            // Only the background of HighlightReferences can be edited; its foreground is
            // Transparent.
            listToFill["HighlightReferences"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Transparent, 
                    Color.FromArgb(128, 128, 255), TextEditorSR.TextEditorOption_HighlightCurrentLine, 
                    elementControlsColors, true);
            listToFill["HighlightCurrentLineColor"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.DarkGreen, 
                    Color.Transparent, TextEditorSR.TextEditorOption_Region);
            listToFill["Region"] = te;
            
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(43, 145, 175), 
                    Color.Transparent, TextEditorSR.TextEditorOption_LineNumbers);
            te.EnabledControls = elementControlsAll;
            listToFill["LineNumbers"] = te;
            // Everything inside this block depends on the TextEditorAdvancedFontsColors feature.
            // Without it the table holds only the six entries above, and keys such as Keyword or
            // Comment are absent.
            if (ServiceManager.Features.IsAvailable("TextEditorAdvancedFontsColors"))
            {
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Empty, 
                        Color.FromArgb(219, 224, 204), TextEditorSR.TextEditorOption_BraceMatching, 
                        TextElementControls.Back | TextElementControls.FontStyle, false);
                // Color.Empty leaves the foreground unset rather than transparent. The flags allow
                // only the background and font style to be changed.
                listToFill["BraceMatching"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.White, 
                        Color.Maroon, TextEditorSR.TextEditorOption_Breakpoint, 
                        elementControlsColors, false);
                listToFill["Breakpoint"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.White, 
                        Color.Maroon, TextEditorSR.TextEditorOption_BreakpointDisabled, 
                        elementControlsColors, true);
                listToFill["BreakpointDisabled"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Yellow, 
                        Color.Maroon, TextEditorSR.TextEditorOption_BreakpointError, 
                        elementControlsColors, false);
                listToFill["BreakpointInvalid"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Blue, 
                        Color.Transparent, TextEditorSR.TextEditorOption_BuiltinDataType);
                listToFill["DataType"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Magenta, 
                        Color.Transparent, TextEditorSR.TextEditorOption_BuiltinFunction);
                listToFill["Function"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, 
                        Color.LightGreen, TextEditorSR.TextEditorOption_CallReturn, 
                        elementControlsColors, false);
                listToFill["CallReturn"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Green, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Comment);
                listToFill["Comment"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, Color.Yellow, 
                        TextEditorSR.TextEditorOption_CurrentStatement, elementControlsColors, false);
                listToFill["CurrentStatement"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Teal, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Identifier);
                listToFill["Identifier"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Blue, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Keyword);
                listToFill["Keyword"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, SystemColors.ControlText, 
                        Color.Transparent, TextEditorSR.TextEditorOption_Number);
                listToFill["Number"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Blue, Color.Transparent, 
                        TextEditorSR.TextEditorOption_ProgramBlockLabel);
                listToFill["ProgramLabel"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.LightGray, 
                        Color.Transparent, TextEditorSR.TextEditorOption_SelectMarker, 
                        elementControlsColors, true);
                // This replaces the color flags given to the constructor, leaving only the
                // foreground editable.
                te.EnabledControls = TextElementControls.Fore;
                // The key contains a space, so lookups must use "Select Marker" exactly.
                listToFill["Select Marker"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Red, Color.Transparent, 
                        TextEditorSR.TextEditorOption_String);
                listToFill["String"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Teal, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Variable);
                listToFill["Variable"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Gray, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Operator);
                listToFill["Operator"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.DodgerBlue, 
                        Color.Transparent, TextEditorSR.TextEditorOption_Todo);
                listToFill["Todo"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Gray, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Hint);
                listToFill["Hint"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Gray, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Delimiter);
                listToFill["Delimiter"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.SkyBlue, Color.Transparent, 
                        TextEditorSR.TextEditorOption_Whitespace);
                // Whitespace uses the five-argument constructor, and this line limits editing to
                // the foreground.
                te.EnabledControls = TextElementControls.Fore;
                listToFill["Whitespace"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, Color.Black, 
                        TextEditorSR.TextEditorOption_DependentSnippetMarker);
                te.EnabledControls = elementControlsAll;
                listToFill["DependentSnippetMarker"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, 
                        Color.FromArgb(255, 201, 113), TextEditorSR.TextEditorOption_SnippetField);
                te.EnabledControls = elementControlsAll;
                listToFill["SnippetField"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Blue, Color.Transparent, 
                        TextEditorSR.TextEditorOption_XmlStrings);
                te.EnabledControls = elementControlsAll;
                // The lowercase keys from here on form a group apart from the capitalised ones
                // above. The default string comparer of SortedList tells case apart, so
                // "whitespace" and "Whitespace" are two separate entries.
                listToFill["reswords"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(0, 128, 0), 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlComments);
                te.EnabledControls = elementControlsAll;
                listToFill["comments"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Maroon, 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlTagnames);
                te.EnabledControls = elementControlsAll;
                listToFill["strings"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Red, Color.Transparent, 
                        TextEditorSR.TextEditorOption_XmlAttributeName);
                te.EnabledControls = elementControlsAll;
                listToFill["htmlparams"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Blue, Color.Transparent,
                        TextEditorSR.TextEditorOption_XmlWhitespace);
                te.EnabledControls = elementControlsAll;
                listToFill["whitespace"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, SystemColors.ControlText,    
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlSymbols);
                te.EnabledControls = elementControlsAll; 
                listToFill["symbols"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Blue, Color.Transparent, 
                        TextEditorSR.TextEditorOption_XmlDelimiter);                                       
                te.EnabledControls = elementControlsAll;
                listToFill["openclosetag"] = te;
            }
        }
        /// <summary>
        /// Writes the same 36 keys as the light fill, with the same feature gate, but with
        /// dark-style colors. Several entries, such as Breakpoint and Region, are identical in both
        /// tables.
        /// </summary>
        private void FillByDefaultDark(SortedList<string, ColoredElement> listToFill)
        {
            TextElementControls elementControlsColors = 
                TextElementControls.Fore | TextElementControls.Back;
            TextElementControls elementControlsAll =  elementControlsColors | TextElementControls.FontStyle;

            TextElement te;

            // StandardStyles -------------------------------------------------------
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                Color.FromArgb(220, 220, 220), Color.Transparent, TextEditorSR.TextEditorOption_PlainText);
            te.EnabledControls = elementControlsAll;
            listToFill["Code"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                                Color.FromArgb(220, 220, 220), Color.FromArgb(51, 153, 255), TextEditorSR.TextEditorOption_SelectedLine, 
                                elementControlsColors, false);
            listToFill["SelectedLine"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                Color.FromArgb(64,64,64), Color.FromArgb(0, 255, 255), TextEditorSR.TextEditorOption_HighlightReferences, 
                TextElementControls.Back, false);
            // In the dark table HighlightReferences carries a foreground color, yet the flags
            // still allow only the background to be edited.
            listToFill["HighlightReferences"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                Color.Transparent, Color.FromArgb(128, 128, 255), TextEditorSR.TextEditorOption_HighlightCurrentLine, 
                elementControlsColors, true);
            listToFill["HighlightCurrentLineColor"] = te;
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                Color.DarkGreen, Color.Transparent, TextEditorSR.TextEditorOption_Region);
            listToFill["Region"] = te;
            
            te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                Color.FromArgb(43, 145, 175), Color.Transparent, TextEditorSR.TextEditorOption_LineNumbers);
            te.EnabledControls = elementControlsAll;
            listToFill["LineNumbers"] = te;
            // Same feature gate as the light fill, so both tables contain the same keys under the
            // same condition.
            if (ServiceManager.Features.IsAvailable("TextEditorAdvancedFontsColors"))
            {
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Empty, 
                        Color.FromArgb(14, 69, 131), TextEditorSR.TextEditorOption_BraceMatching, 
                        TextElementControls.Back | TextElementControls.FontStyle, false);
                listToFill["BraceMatching"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.White, 
                        Color.Maroon, TextEditorSR.TextEditorOption_Breakpoint, 
                        elementControlsColors, false);
                listToFill["Breakpoint"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.IndianRed, 
                        Color.Maroon, TextEditorSR.TextEditorOption_BreakpointDisabled, 
                        elementControlsColors, true);
                listToFill["BreakpointDisabled"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                        Color.FromArgb(255, 219, 163), Color.Maroon, TextEditorSR.TextEditorOption_BreakpointError, 
                        elementControlsColors, false);
                listToFill["BreakpointInvalid"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                        Color.FromArgb(78, 201, 176), Color.Transparent, TextEditorSR.TextEditorOption_BuiltinDataType);
                listToFill["DataType"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                        Color.Magenta, Color.Transparent, TextEditorSR.TextEditorOption_BuiltinFunction);
                listToFill["Function"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, 
                        Color.FromArgb(124, 165, 160), TextEditorSR.TextEditorOption_CallReturn, 
                        elementControlsColors, false);
                listToFill["CallReturn"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(96, 139, 78), Color.Transparent,
                    TextEditorSR.TextEditorOption_Comment);
                listToFill["Comment"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.Black, Color.FromArgb(239, 242, 132), 
                    TextEditorSR.TextEditorOption_CurrentStatement, elementControlsColors, false);
                listToFill["CurrentStatement"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.White, Color.Transparent, TextEditorSR.TextEditorOption_Identifier);
                listToFill["Identifier"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(86, 156, 214), Color.Transparent, TextEditorSR.TextEditorOption_Keyword);
                listToFill["Keyword"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(181, 206, 168), Color.Transparent, TextEditorSR.TextEditorOption_Number);
                listToFill["Number"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.DeepSkyBlue, 
                    Color.Transparent, TextEditorSR.TextEditorOption_ProgramBlockLabel);
                listToFill["ProgramLabel"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(67, 67, 70), Color.Transparent, TextEditorSR.TextEditorOption_SelectMarker, 
                    elementControlsColors, true);
                te.EnabledControls = TextElementControls.Fore;
                listToFill["Select Marker"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(214, 157, 133), Color.Transparent,
                    TextEditorSR.TextEditorOption_String);
                listToFill["String"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(30, 144, 255), Color.Transparent,
                    TextEditorSR.TextEditorOption_Todo);
                listToFill["Todo"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(180, 180, 180), Color.Transparent, 
                    TextEditorSR.TextEditorOption_Hint);
                listToFill["Hint"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Teal, 
                    Color.Transparent, TextEditorSR.TextEditorOption_Variable);
                listToFill["Variable"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular,
                    Color.FromArgb(180, 180, 180), Color.Transparent,
                    TextEditorSR.TextEditorOption_Operator);
                listToFill["Operator"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular,                    
                    Color.FromArgb(180, 180, 180), Color.Transparent,
                    TextEditorSR.TextEditorOption_Delimiter);
                listToFill["Delimiter"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.SkyBlue, 
                    Color.Transparent, TextEditorSR.TextEditorOption_Whitespace);
                te.EnabledControls = TextElementControls.Fore;
                listToFill["Whitespace"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, 
                    Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0), 
                    TextEditorSR.TextEditorOption_DependentSnippetMarker);
                // Unlike the light table, DependentSnippetMarker and SnippetField here allow only
                // the foreground to be edited.
                te.EnabledControls = TextElementControls.Fore;
                listToFill["DependentSnippetMarker"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.Black, 
                        Color.FromArgb(255, 201, 113), TextEditorSR.TextEditorOption_SnippetField);
                te.EnabledControls = TextElementControls.Fore;
                listToFill["SnippetField"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(200, 200, 200), 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlStrings);
                te.EnabledControls = elementControlsAll;
                listToFill["reswords"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(96, 139, 78), 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlComments);
                te.EnabledControls = elementControlsAll;
                listToFill["comments"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(86, 156, 214), 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlTagnames);
                te.EnabledControls = elementControlsAll;
                listToFill["strings"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(146, 202, 244), 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlAttributeName);
                te.EnabledControls = elementControlsAll;
                listToFill["htmlparams"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(86, 156, 214), 
                        Color.Transparent, TextEditorSR.TextEditorOption_XmlWhitespace);
                te.EnabledControls = elementControlsAll;
                listToFill["whitespace"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, 
                    Color.FromArgb(200, 200, 200), Color.Transparent, TextEditorSR.TextEditorOption_XmlSymbols);
                te.EnabledControls = elementControlsAll; 
                listToFill["symbols"] = te;
                te = new TextElement(VisualStyleConstants.FontMonotype.FontFamily.Name, FontStyle.Regular, Color.FromArgb(128, 128, 128),
                    Color.Transparent, TextEditorSR.TextEditorOption_XmlDelimiter);                                       
                te.EnabledControls = elementControlsAll;
                listToFill["openclosetag"] = te;
            }
        }
        /// <summary>
        /// Copies the style part through the aggregate first, then lets the base class copy the
        /// plain options.
        /// </summary>
        public override void CopyTo(IOptionGroup optionGroup)
        {
            aggregate.CopyTo(optionGroup);
            base.CopyTo(optionGroup);
        }
        #region serialization
        /// <summary>
        /// Plain options load first, then the aggregate reads the style part from the same registry
        /// key.
        /// </summary>
        public override void Load(RegistryKey key)
        {
            base.Load(key);
            aggregate.Load(key);
        }
        /// <summary>
        /// Same order as the registry overload: base options first, then the aggregate from the
        /// same storage object.
        /// </summary>
        public override void Load(IObjectStorage storage)
        {
            base.Load(storage);
            aggregate.Load(storage);
        }
        /// <summary>
        /// Saves the plain options first, then the aggregate writes under the same registry key.
        /// </summary>
        public override void Save(RegistryKey key)
        {
            base.Save (key);
            aggregate.Save(key);
        }
        /// <summary>
        /// Both write to one XmlWriter in sequence, so any output from the aggregate follows the
        /// plain options.
        /// </summary>
        public override void Save(XmlWriter xmlOut)
        {
            base.Save(xmlOut);
            aggregate.Save(xmlOut);
        }
        #endregion
        #region IEditorStylesOptionGroup Members
        /// <summary>
        /// Builds a new table for the visual style current at call time and returns it as a
        /// non-generic IDictionary. The stored tables are untouched, and the result shares no
        /// elements with them because the fill methods create new TextElement objects on each call.
        /// </summary>
        public IDictionary GetDefaults(out string fontName, out float fontSize)
        {
            SortedList<string, ColoredElement> listToFill = new SortedList<string, ColoredElement>(28);
            // Only the current style's defaults are produced; the other style's defaults are not
            // available from this method.
            if (ServiceManager.VisualStyle.IsDark)
            {
                FillByDefaultDark(listToFill);
            }
            else
            {
                FillByDefaultLight(listToFill);
            }
            // Font name and size come from the same constants the fill methods use, not from the
            // Code entry of the active table, so a changed FontName does not show up here.
            fontName = VisualStyleConstants.FontMonotype.FontFamily.Name;
            fontSize = TextElement.DefaultFontSize;
            return listToFill;
        }
        public string StylesOptionName
        {
            // GetValue compares option names with this string to decide when to return the active
            // table instead of a stored value.
            get { return "FontColorsOptions"; }
        }
        /// <summary>
        /// The choice is made on every read and not cached, so after a switch between light and
        /// dark the same property returns the other table. Both branches return the live tables.
        /// </summary>
        public IDictionary<string, ColoredElement> ActiveStyles
        {
            get
            {
                if (ServiceManager.VisualStyle.IsDark)
                {
                    return fontColorsOptionsDark;
                }
                else
                {
                    return fontColorsOptionsLight;
                }

            }
        }
        /// <summary>
        /// Reads and writes the font of the Code entry in the active table only; setting it in the
        /// light style leaves the dark table's Code entry as it was. The cast relies on Code
        /// holding a TextElement, which both fill methods ensure. The lookup throws
        /// KeyNotFoundException if the table has not been filled.
        /// </summary>
        public string FontName
        {
            get { return ((TextElement)ActiveStyles["Code"]).FontName; }
            set { ((TextElement)ActiveStyles["Code"]).FontName = value; }
        }
        /// <summary>
        /// Same rule as FontName, applied to the size. For example, setting 12 while the dark style
        /// is active changes only the dark table's Code entry.
        /// </summary>
        public float FontSize
        {
            get { return ((TextElement)ActiveStyles["Code"]).FontSize; }
            set { ((TextElement)ActiveStyles["Code"]).FontSize = value; }
        }
        /// <summary>
        /// Lets a caller pick a table explicitly, regardless of the current visual style: false
        /// gives the light table, true the dark one. Both are live tables, not copies.
        /// </summary>
        public IDictionary<string, ColoredElement> GetStyles(bool dark)
        {
            if (!dark)
            {
                return fontColorsOptionsLight;
            }
            else
            {
                return fontColorsOptionsDark;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
