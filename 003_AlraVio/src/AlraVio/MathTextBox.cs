/*
 * Extends RichTextBox with a set of "current" formatting attributes (font name, size, italic,
 * weight, decorations, baseline alignment, alignment, foreground, background) held as dependency
 * properties, whose changes are reported through PropertyChanged-style events. Formatting commands
 * act on the selection when there is one; otherwise they change the current attributes and set
 * IsFontChanged. OnTextInput then inserts the next typed text as a Run carrying those attributes.
 * After each key-up or mouse-down, SetFontAttribute reads the formatting at the caret back into
 * the current attributes. Superscript and subscript text is kept at supsubRatio (0.7) of its base
 * size, and size changes convert between the two.
 */
using System; 
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Input;

namespace Alravio;

public class MathTextBox : RichTextBox
{
   #region fontName

   /// <summary>
   /// Font family name applied to text typed while IsFontChanged is set, and refreshed from the
   /// caret by SetFontAttribute.
   /// </summary>
   public string CurrentFontName
   {
      get => GetValue(CurrentFontNameProperty) as string;
      set => SetValue(CurrentFontNameProperty, value);
   }

   public static readonly DependencyProperty CurrentFontNameProperty =
       DependencyProperty.Register("CurrentFontName", typeof(string), typeof(MathTextBox));

   /// <summary>
   /// The new font name is passed as the PropertyName of the event args, so subscribers read the
   /// value from there rather than a property name; the other change events here do the same with
   /// their own values.
   /// </summary>
   public event System.ComponentModel.PropertyChangedEventHandler CurrentFontNameChanged;

   /// <summary>
   /// Hooks this instance's CurrentFontName changes to OnCurrentFontNameChanged; the constructor
   /// calls it so the event fires both when SetFontAttribute refreshes the value and when a command
   /// sets it.
   /// </summary>
   private void InitFontNameDescriptor()
   {
      DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(CurrentFontNameProperty, typeof(MathTextBox));
      dpd.AddValueChanged(this, OnCurrentFontNameChanged);
   }

   void OnCurrentFontNameChanged(object sender, EventArgs e)
   {
      if (CurrentFontNameChanged != null)
         CurrentFontNameChanged(this, new System.ComponentModel.PropertyChangedEventArgs(CurrentFontName));
   }

   /// <summary>
   /// Write-only: applies the family to a non-empty selection and mirrors it into CurrentFontName
   /// so listeners see the change; with an empty selection the assignment does nothing.
   /// </summary>
   public string SelectionFontName
   {
      set
      {
         if (!Selection.IsEmpty)
         {
            TextRange range = new(Selection.Start, Selection.End);
            range.ApplyPropertyValue(TextElement.FontFamilyProperty, value);

            CurrentFontName = value;
         }
      }
   }

   #endregion

   #region fontSize

   /// <summary>
   /// Base (full-line) font size for new text; for superscript or subscript text it holds the size
   /// before the 0.7 reduction, as SetFontAttribute stores it that way.
   /// </summary>
   public double CurrentFontSize
   {
      get => (double)GetValue(CurrentFontSizeProperty);
      set => SetValue(CurrentFontSizeProperty, value);
   }
   public static readonly DependencyProperty CurrentFontSizeProperty =
       DependencyProperty.Register("CurrentFontSize", typeof(double), typeof(MathTextBox));

   public event PropertyChangedEventHandler CurrentFontSizeChanged;

   /// <summary>
   /// Registers the value-changed callback so CurrentFontSizeChanged fires with the size formatted
   /// as text.
   /// </summary>
   private void InitFontSizeDescriptor()
   {
      DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(CurrentFontSizeProperty, typeof(MathTextBox));
      dpd.AddValueChanged(this, OnCurrentFontSizeChanged);
   }

   void OnCurrentFontSizeChanged(object sender, EventArgs e)
   {
      CurrentFontSizeChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(CurrentFontSize.ToString()));
   }

   /// <summary>
   /// Write-only: for a non-empty selection sets the size through SetFontSizeSelection, which keeps
   /// sup/sub characters reduced, then mirrors it into CurrentFontSize.
   /// </summary>
   public double SelectionFontSize
   {
      set
      {
         if (!Selection.IsEmpty)
         {
            TextRange range = new(Selection.Start, Selection.End);

            SetFontSizeSelection(range, value);
            CurrentFontSize = value;
         }
      }
   }

   /// <summary>
   /// Scale between a base size and its superscript/subscript size; 1.4285714285714286 further down
   /// is its reciprocal (1 / 0.7).
   /// </summary>
   const double supsubRatio = 0.7;

   /// <summary>
   /// Applies the size to the whole range, then walks the selection one insertion position at a
   /// time and shrinks every non-baseline character to size * 0.7, e.g. 14 becomes 9.8 for a
   /// superscript digit. The text length bounds the number of steps, and the walk stops if no next
   /// position exists.
   /// </summary>
   private void SetFontSizeSelection(TextRange range, double size)
   {
      List<bool> cList = new();
      TextPointer curPos = Selection.Start;
      TextPointer nextPos = null;
      int length = range.Text.Length;

      // The full size goes first so baseline characters are done in one call; the loop then
      // overrides only the sup/sub ones.
      range.ApplyPropertyValue(TextElement.FontSizeProperty, size);

      for (int i = 0; i < length; i++)
      {
         nextPos = curPos.GetNextInsertionPosition(LogicalDirection.Forward);
         if (null == nextPos) return;
         TextRange curr = new(curPos, nextPos);
         // A value that is not a BaselineAlignment (such as for a mixed range) leaves that
         // position at the full size.
         object va = curr.GetPropertyValue(Inline.BaselineAlignmentProperty);
         if (null != va && va is BaselineAlignment)
         {
            BaselineAlignment  alig = (BaselineAlignment)va;
            if (alig != BaselineAlignment.Baseline)
            {
               curr.ApplyPropertyValue(TextElement.FontSizeProperty, size * supsubRatio);
            }
         }
         curPos = nextPos;
      }
   }

   /// <summary>
   /// Steps a size up along a coarse ladder: below 8 jumps to 8, below 12 adds 1, below 28 adds 2,
   /// below 40 adds 4, below 80 adds 8, and 80 or more is set to 80. For example 11 gives 12, 12
   /// gives 14 and 72 gives 80.
   /// </summary>
   private double IncraseFontSizeValue(double v)
   {
      if (v < 8) v = 8;
      else if (v < 12) v += 1;
      else if (v < 28) v += 2;
      else if (v < 40) v += 4;
      else if (v < 80) v += 8;
      else v = 80;

      return v;
   }

   /// <summary>
   /// Mirror of IncraseFontSizeValue with inclusive bounds, so a step up followed by a step down
   /// returns the start value, e.g. 12 -&gt; 14 -&gt; 12. At 8 or below it stays at 8, and above 80
   /// it is set to 80.
   /// </summary>
   private double DecraseFontSizeValue(double v)
   {
      if (v <= 8) v = 8;
      else if (v <= 12) v -= 1;
      else if (v <= 28) v -= 2;
      else if (v <= 40) v -= 4;
      else if (v <= 80) v -= 8;
      else v = 80;

      return v;
   }

   /// <summary>
   /// Grows or shrinks the font one ladder step; down selects shrinking. With a selection each
   /// insertion position is stepped from its own size, so mixed sizes keep their differences;
   /// without one only CurrentFontSize changes, for the next typed text. Any exception is caught
   /// and its message shown in the status text instead of propagating.
   /// </summary>
   public void ShiftFontSize(bool down)
   {
      try
      {
         if (Selection != null && !Selection.IsEmpty)
         {
            TextPointer startPtr = Selection.Start;
            TextPointer endPtr = Selection.End;
            TextRange range = new(startPtr, endPtr);

            // The text length bounds the walk; positions beyond the available insertion positions
            // are simply not reached.
            int length = range.Text.Length;
            for (int i = 0; i < length; i++)
            {
               TextPointer nextPtr = startPtr.GetNextInsertionPosition(LogicalDirection.Forward);
               if (null != nextPtr)
               {
                  TextRange curr = new(startPtr, nextPtr);
                  object va = curr.GetPropertyValue(TextElement.FontSizeProperty);

                  // A position whose size cannot be read as a double is left unchanged but the
                  // walk still moves past it.
                  if (va is double)
                  {
                     double size = (double)va;

                     // First check for superscript and subscript
                     va = curr.GetPropertyValue(Inline.BaselineAlignmentProperty);
                     if (null != va && va is BaselineAlignment && (BaselineAlignment)va != BaselineAlignment.Baseline)
                     {
                        // Converts the reduced sup/sub size back to its base before stepping, then
                        // reduces again: 8.4 gives round(12) = 12, steps to 14, and is stored as
                        // 9.8.
                        size = Math.Round(size / supsubRatio);

                        if (down) size = DecraseFontSizeValue(size);
                        else size = IncraseFontSizeValue(size);

                        size *= supsubRatio;
                        curr.ApplyPropertyValue(TextElement.FontSizeProperty, size);
                     }
                     else
                     {
                        // Baseline text is stepped directly on its own size.
                        if (down) curr.ApplyPropertyValue(TextElement.FontSizeProperty, DecraseFontSizeValue(size));
                        else curr.ApplyPropertyValue(TextElement.FontSizeProperty, IncraseFontSizeValue(size));
                     }
                  }

                  // Advancing here, inside the null check, means a missing next position leaves
                  // startPtr in place for the remaining iterations.
                  startPtr = nextPtr;
               }
            }
         }
         else
         {
            // No selection, change the current setting
            TextRange currentSetting = new(CaretPosition, CaretPosition);
            // With no selection the pending size changes only when the caret formatting is
            // baseline (or unreadable); inside sup/sub text the command has no effect.
            object va = currentSetting.GetPropertyValue(Inline.BaselineAlignmentProperty);
            if (null == va || !(va is BaselineAlignment) || (BaselineAlignment)va == BaselineAlignment.Baseline)
            {
               if (down) CurrentFontSize = DecraseFontSizeValue(CurrentFontSize);
               else CurrentFontSize = IncraseFontSizeValue(CurrentFontSize);
               // Marks the pending attributes so OnTextInput applies them to the next typed text.
               IsFontChanged = true;
            }
         }
      }
      catch (Exception ex)
      {
         // Reports the failure as a status message built from a fixed code and the exception
         // message.
         MainWindow.StatusText = "Error " + 3041.ToString() + ": " + ex.Message;
      }
   }
   #endregion
   #region fontStyle
   /// <summary>
   /// Italic or normal style for text typed while IsFontChanged is set.
   /// </summary>
   public FontStyle CurrentItalicStyle
   {
      get => (FontStyle)GetValue(CurrentItalicStyleProperty);
      set => SetValue(CurrentItalicStyleProperty, value);
   }

   public static readonly DependencyProperty CurrentItalicStyleProperty =
       DependencyProperty.Register("CurrentItalicStyle", typeof(FontStyle), typeof(MathTextBox));

   /// <summary>
   /// Raised through the descriptor registered in InitItalicStyleDescriptor, carrying the style
   /// name as text.
   /// </summary>
   public event System.ComponentModel.PropertyChangedEventHandler ItalicStyleChanged;

   private void InitItalicStyleDescriptor()
   {
      DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(CurrentItalicStyleProperty, typeof(MathTextBox));
      dpd.AddValueChanged(this, OnItalicStyleChanged);
   }

   void OnItalicStyleChanged(object sender, EventArgs e)
   {
      if (ItalicStyleChanged != null)
      {
         ItalicStyleChanged(this, new System.ComponentModel.PropertyChangedEventArgs(CurrentItalicStyle.ToString()));
      }
   }

   /// <summary>
   /// Write-only: applies the style to a non-empty selection and mirrors it into
   /// CurrentItalicStyle.
   /// </summary>
   public FontStyle SelectionItalicStyle
   {
      set
      {
         if (!Selection.IsEmpty)
         {
            TextRange range = new(Selection.Start, Selection.End);
            range.ApplyPropertyValue(TextElement.FontStyleProperty, value);

            CurrentItalicStyle = value;
         }
      }
   }

   /// <summary>
   /// Switches between italic and normal. A selection that is Normal becomes Italic and anything
   /// else becomes Normal; without a selection the style at the caret decides the pending style
   /// instead.
   /// </summary>
   public void ToggleItalicStyle()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         TextRange range = new(Selection.Start, Selection.End);
         FontStyle curStyle = GetFontStyle(range);

         if (curStyle == FontStyles.Normal) SelectionItalicStyle = FontStyles.Italic;
         else SelectionItalicStyle = FontStyles.Normal;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         FontStyle curStyle = GetFontStyle(cur);

         if (curStyle == FontStyles.Normal) CurrentItalicStyle = FontStyles.Italic;
         else CurrentItalicStyle = FontStyles.Normal;

         IsFontChanged = true;
      }
   }

   /// <summary>
   /// Returns Normal when the range does not report a single FontStyle, such as a selection that
   /// mixes styles, so toggling such a range makes it italic.
   /// </summary>
   private FontStyle GetFontStyle(TextRange range)
   {
      object va = range.GetPropertyValue(TextElement.FontStyleProperty);
      if (va is FontStyle) return (FontStyle)range.GetPropertyValue(TextElement.FontStyleProperty);
      else return FontStyles.Normal;
   }
   #endregion
   #region fontWeight
   /// <summary>
   /// Font weight for text typed while IsFontChanged is set.
   /// </summary>
   public FontWeight CurrentFontWeight
   {
      get => (FontWeight)GetValue(CurrentFontWeightProperty);
      set => SetValue(CurrentFontWeightProperty, value);
   }

   public static readonly DependencyProperty CurrentFontWeightProperty =
       DependencyProperty.Register("CurrentFontWeight", typeof(FontWeight), typeof(MathTextBox));

   public event System.ComponentModel.PropertyChangedEventHandler TextFontWeightChanged;

   private void InitFontWeightDescriptor()
   {
      DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty
         (CurrentFontWeightProperty, typeof(MathTextBox));

      dpd.AddValueChanged(this, OnTextFontWeightChanged);
   }

   void OnTextFontWeightChanged(object sender, EventArgs e)
   {
      if (TextFontWeightChanged != null)
      {
         TextFontWeightChanged(this, new System.ComponentModel.PropertyChangedEventArgs(CurrentFontWeight.ToString()));
      }
   }

   /// <summary>
   /// Write-only: applies the weight to a non-empty selection and mirrors it into
   /// CurrentFontWeight.
   /// </summary>
   public FontWeight SelectionFontWeight
   {
      set
      {
         if (!Selection.IsEmpty)
         {
            TextRange range = new(Selection.Start, Selection.End);
            range.ApplyPropertyValue(TextElement.FontWeightProperty, value);

            CurrentFontWeight = value;
         }
      }
   }

   /// <summary>
   /// Bold toggle: Normal or Thin becomes SemiBold, and any other weight (including SemiBold and
   /// Bold) becomes Normal. The selection is changed when present, otherwise the pending weight
   /// chosen from the caret formatting.
   /// </summary>
   public void ToggleFontWeightBold()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         TextRange range = new(Selection.Start, Selection.End);
         FontWeight curWeight = GetFontWeight(range);

         if (curWeight == FontWeights.Normal || curWeight == FontWeights.Thin) SelectionFontWeight = FontWeights.SemiBold;
         else SelectionFontWeight = FontWeights.Normal;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         FontWeight curWeight = GetFontWeight(cur);

         if (curWeight == FontWeights.Normal || curWeight == FontWeights.Thin) CurrentFontWeight = FontWeights.SemiBold;
         else CurrentFontWeight = FontWeights.Normal;

         IsFontChanged = true;
      }
   }

   /// <summary>
   /// Returns Normal when the range does not report a single FontWeight, so a mixed range is
   /// treated as Normal by both toggles.
   /// </summary>
   private FontWeight GetFontWeight(TextRange range)
   {
      object va = range.GetPropertyValue(TextElement.FontWeightProperty);
      if (va is FontWeight) return (FontWeight)range.GetPropertyValue(TextElement.FontWeightProperty);
      else return FontWeights.Normal;
   }

   /// <summary>
   /// Thin toggle: Normal or SemiBold becomes Thin, and any other weight becomes Normal, so Bold
   /// text turns Normal rather than Thin.
   /// </summary>
   public void ToggleFontWeightThin()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         TextRange range = new(Selection.Start, Selection.End);
         FontWeight curWeight = GetFontWeight(range);

         if (curWeight == FontWeights.Normal || curWeight == FontWeights.SemiBold)
            SelectionFontWeight = FontWeights.Thin;
         else SelectionFontWeight = FontWeights.Normal;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         FontWeight curWeight = GetFontWeight(cur);

         if (curWeight == FontWeights.Normal || curWeight == FontWeights.SemiBold) CurrentFontWeight = FontWeights.Thin;
         else CurrentFontWeight = FontWeights.Normal;

         IsFontChanged = true;
      }
   }
   #endregion
   #region underline
   /// <summary>
   /// Decorations for text typed while IsFontChanged is set; an empty collection means none.
   /// </summary>
   public TextDecorationCollection CurrentTextDecoration
   {
      get => GetValue(CurrentTextDecorationProperty) as TextDecorationCollection;
      set => SetValue(CurrentTextDecorationProperty, value);
   }

   public static readonly DependencyProperty CurrentTextDecorationProperty =
       DependencyProperty.Register("CurrentTextDecoration", typeof(TextDecorationCollection), typeof(MathTextBox));

   public event System.ComponentModel.PropertyChangedEventHandler CurrentTextDecorationChanged;
   /// <summary>
   /// Registers OnTextDecorationChanged for this instance's CurrentTextDecoration changes.
   /// </summary>
   private void InitUndelineProperty()
   {
      DependencyPropertyDescriptor itemLocationProp = DependencyPropertyDescriptor.FromProperty
             (CurrentTextDecorationProperty, typeof(MathTextBox));

      itemLocationProp.AddValueChanged(this, OnTextDecorationChanged);
   }
   /// <summary>
   /// Reports only the location of the first decoration, or "Empty" for an empty collection, so
   /// combined decorations are reported by their first entry.
   /// </summary>
   void OnTextDecorationChanged(object sender, EventArgs e)
   {
      if (CurrentTextDecorationChanged != null)
      {
         TextDecorationCollection c = CurrentTextDecoration;
         if (c.Count > 0) CurrentTextDecorationChanged(this, new System.ComponentModel.PropertyChangedEventArgs(c[0].Location.ToString()));
         else CurrentTextDecorationChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Empty"));
      }
   }

   /// <summary>
   /// Write-only: replaces the decorations of a non-empty selection and mirrors the collection into
   /// CurrentTextDecoration.
   /// </summary>
   public TextDecorationCollection SelectionTextDecoration
   {
      set
      {
         if (!Selection.IsEmpty)
         {
            Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, value);
            CurrentTextDecoration = value;
         }
      }
   }
   /// <summary>
   /// Underline toggle: any existing decoration is cleared, so underline is added only to
   /// undecorated text and strikethrough or overline text is cleared instead. A mixed selection
   /// does not give a collection and therefore gets underlined.
   /// </summary>
   public void ToggleTextDecorationUnderline()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         TextRange rg = new(Selection.Start, Selection.End);
         TextDecorationCollection c = rg.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         if (null != c && c.Count > 0)
            SelectionTextDecoration = new TextDecorationCollection(); // empty
         else SelectionTextDecoration = TextDecorations.Underline;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         TextDecorationCollection c = cur.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         if (null != c && c.Count > 0) CurrentTextDecoration = new TextDecorationCollection();
         else CurrentTextDecoration = TextDecorations.Underline;

         IsFontChanged = true;
      }
   }

   /// <summary>
   /// Clears decorations only when the first one is a strikethrough; otherwise the strikethrough
   /// replaces whatever decoration was there.
   /// </summary>
   public void ToggleStrikethrough()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         TextRange rg = new(Selection.Start, Selection.End);
         TextDecorationCollection c = rg.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         if (null != c && c.Count > 0 && c[0].Location == TextDecorationLocation.Strikethrough)
            SelectionTextDecoration = new TextDecorationCollection(); // empty
         else SelectionTextDecoration = TextDecorations.Strikethrough;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         TextDecorationCollection c = cur.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         if (null != c && c.Count > 0 && c[0].Location == TextDecorationLocation.Strikethrough)
            CurrentTextDecoration = new TextDecorationCollection();
         else CurrentTextDecoration = TextDecorations.Strikethrough;

         IsFontChanged = true;
      }
   }

   /// <summary>
   /// Same pattern as ToggleStrikethrough with the overline location.
   /// </summary>
   public void ToggleOverline()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         TextRange rg = new(Selection.Start, Selection.End);
         TextDecorationCollection c = rg.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         if (null != c && c.Count > 0 && c[0].Location == TextDecorationLocation.OverLine)
            SelectionTextDecoration = new TextDecorationCollection();
         else SelectionTextDecoration = TextDecorations.OverLine;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         TextDecorationCollection c = cur.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         if (null != c && c.Count > 0 && c[0].Location == TextDecorationLocation.OverLine)
            CurrentTextDecoration = new TextDecorationCollection();
         else CurrentTextDecoration = TextDecorations.OverLine;

         IsFontChanged = true;
      }
   }
   #endregion
   #region baseline
   /// <summary>
   /// Unlike the descriptor-backed properties, the setter raises TextBaselineAlignmentChanged
   /// itself, on every assignment whether or not the value changed.
   /// </summary>
   public BaselineAlignment CurrentBaselineAlignment
   {
      get => (BaselineAlignment)GetValue(TextBaselineAlignmentProperty);
      set
      {
         SetValue(TextBaselineAlignmentProperty, value);
         OnBaselineAlignmentChanged(value);
      }
   }

   public static readonly DependencyProperty TextBaselineAlignmentProperty =
       DependencyProperty.Register("TextBaselineAlignment", typeof(BaselineAlignment), typeof(MathTextBox));

   public event System.ComponentModel.PropertyChangedEventHandler TextBaselineAlignmentChanged;

   /// <summary>
   /// Maps the alignment to one of three names; Top reports "Top", Subscript reports "Subscript",
   /// and every other value, including Center or Superscript, reports "Baseline".
   /// </summary>
   private void OnBaselineAlignmentChanged(BaselineAlignment vari)
   {
      if (TextBaselineAlignmentChanged != null)
      {
         if (vari == BaselineAlignment.Top)
            TextBaselineAlignmentChanged(this,
               new System.ComponentModel.PropertyChangedEventArgs("Top"));
         else if (vari == BaselineAlignment.Subscript)
            TextBaselineAlignmentChanged(this,
               new System.ComponentModel.PropertyChangedEventArgs("Subscript"));
         else
            TextBaselineAlignmentChanged(this,
               new System.ComponentModel.PropertyChangedEventArgs("Baseline"));
      }
   }

   /// <summary>
   /// Write-only: for a non-empty selection changes the alignment with size compensation in
   /// SetSuperFontSelection and raises the change event; CurrentBaselineAlignment itself is not
   /// updated here.
   /// </summary>
   public BaselineAlignment SelectionBaselineAlignment
   {
      set
      {
         if (!Selection.IsEmpty)
         {
            TextRange range = new(Selection.Start, Selection.End);

            SetSuperFontSelection(range, value);
            OnBaselineAlignmentChanged(value);
         }
      }
   }

   /// <summary>
   /// Changes baseline alignment while keeping sup/sub text at 0.7 of its base size. The first pass
   /// records, per insertion position, whether it was non-baseline; after the whole range gets the
   /// new alignment, a second pass compares old and new state and rescales. E.g. a 12pt baseline
   /// digit made Top becomes 8.4, and setting it back to Baseline multiplies 8.4 by 1/0.7 to return
   /// to 12.
   /// </summary>
   private void SetSuperFontSelection(TextRange range, BaselineAlignment alig)
   {
      List<bool> cList = new();
      TextPointer curPos = Selection.Start;
      TextPointer nextPos = null;
      int length = range.Text.Length;

      for (int i = 0; i < length; i++)
      {
         nextPos = curPos.GetNextInsertionPosition(LogicalDirection.Forward);
         // Stopping early leaves cList shorter than the text length; the second pass checks its
         // index against cList.Count for this reason.
         if (null == nextPos) break;
         TextRange curr = new(curPos, nextPos);
         object va = curr.GetPropertyValue(Inline.BaselineAlignmentProperty);
         if (null != va && va is BaselineAlignment)
         {
            cList.Add((BaselineAlignment)va != BaselineAlignment.Baseline);
         }
         else
         {
            cList.Add(false);
         }
         curPos = nextPos;
      }
      // Applied in one call after the first pass, because the first pass needs the alignment as it
      // was before the change.
      range.ApplyPropertyValue(Inline.BaselineAlignmentProperty, alig);

      // The second walk restarts from the selection start so index i lines up with the entry
      // recorded for the same position in the first pass.
      curPos = Selection.Start;
      nextPos = null;
      for (int i = 0; i < length; i++)
      {
         nextPos = curPos.GetNextInsertionPosition(LogicalDirection.Forward);
         if (null == nextPos || i >= cList.Count) break;
         TextRange curr = new(curPos, nextPos);
         object va = curr.GetPropertyValue(Inline.BaselineAlignmentProperty);
         if (null != va && va is BaselineAlignment)
         {
            // Previously sup/sub and now baseline: restore the base size.
            if (cList[i]) // origen was sup or sub
            {
               if ((BaselineAlignment)va == BaselineAlignment.Baseline) // baseline
               {
                  curr.ApplyPropertyValue(TextElement.FontSizeProperty, (double)curr.GetPropertyValue(TextElement.FontSizeProperty) * 1.4285714285714286);
               }
            }
            else
            {
               // Previously baseline and now sup/sub: reduce to 0.7 of the current size.
               if ((BaselineAlignment)va != BaselineAlignment.Baseline)
                  curr.ApplyPropertyValue(TextElement.FontSizeProperty, (double)curr.GetPropertyValue(TextElement.FontSizeProperty) * supsubRatio);
            }
         }
         else
         {
            // When the new alignment is not reported as a BaselineAlignment, only positions that
            // were sup/sub are rescaled, back to base size.
            if (cList[i]) curr.ApplyPropertyValue(TextElement.FontSizeProperty, (double)curr.GetPropertyValue(TextElement.FontSizeProperty) * 1.4285714285714286);
         }
         curPos = nextPos;
      }
   }

   /// <summary>
   /// Switches between superscript (Top) and baseline. A selection already at Top returns to
   /// Baseline, any other or mixed selection becomes Top; without a selection the pending alignment
   /// and size change together.
   /// </summary>
   public void ToggleSuperScript()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         object va = Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);

         if (null != va && va is BaselineAlignment)
         {
            BaselineAlignment align = (BaselineAlignment)va;

            if (align != BaselineAlignment.Top) SelectionBaselineAlignment = BaselineAlignment.Top;
            else SelectionBaselineAlignment = BaselineAlignment.Baseline;
         }
         else SelectionBaselineAlignment = BaselineAlignment.Top;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         // The caret formatting is cast directly to BaselineAlignment here, with no type check as
         // in the selection branch.
         BaselineAlignment align = (BaselineAlignment)cur.GetPropertyValue(Inline.BaselineAlignmentProperty);
         if (align != BaselineAlignment.Top)
         {
            CurrentBaselineAlignment = BaselineAlignment.Top;
            // The pending size follows the alignment: 12 becomes 8.4 on entering superscript and
            // 8.4 / 0.7 returns 12 on leaving it.
            CurrentFontSize *= supsubRatio;
         }
         else
         {
            CurrentBaselineAlignment = BaselineAlignment.Baseline;
            CurrentFontSize /= supsubRatio;
         }
         IsFontChanged = true;
      }
   }

   /// <summary>
   /// Same as ToggleSuperScript with Subscript in place of Top, so toggling subscript on
   /// superscript text switches it to subscript rather than to baseline.
   /// </summary>
   public void ToggleSubScript()
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         object va = Selection.GetPropertyValue(Inline.BaselineAlignmentProperty);

         if (null != va && va is BaselineAlignment)
         {
            BaselineAlignment align = (BaselineAlignment)va;

            if (align != BaselineAlignment.Subscript) SelectionBaselineAlignment = BaselineAlignment.Subscript;
            else SelectionBaselineAlignment = BaselineAlignment.Baseline;
         }
         else SelectionBaselineAlignment = BaselineAlignment.Subscript;
      }
      else
      {
         // No selection, change the current setting
         TextRange cur = new(CaretPosition, CaretPosition);
         BaselineAlignment align = (BaselineAlignment)cur.GetPropertyValue(Inline.BaselineAlignmentProperty);
         if (align != BaselineAlignment.Subscript)
         {
            CurrentBaselineAlignment = BaselineAlignment.Subscript;
            // Entering subscript reduces the pending size to 0.7 of its value; leaving divides it
            // back.
            CurrentFontSize *= supsubRatio;
         }
         else
         {
            CurrentBaselineAlignment = BaselineAlignment.Baseline;
            CurrentFontSize /= supsubRatio;
         }
         IsFontChanged = true;
      }
   }
   #endregion
   #region align

   /// <summary>
   /// Registered under the name "TextAlign", so binding paths use that name rather than
   /// CurrentTextAlign.
   /// </summary>
   public static readonly DependencyProperty TextAlignProperty =
              DependencyProperty.Register("TextAlign", typeof(TextAlignment), typeof(MathTextBox));

   /// <summary>
   /// The setter raises TextAlignChanged directly on every assignment, as there is no descriptor
   /// for this property.
   /// </summary>
   public TextAlignment CurrentTextAlign
   {
      get => (TextAlignment)GetValue(TextAlignProperty);
      set
      {
         SetValue(TextAlignProperty, value);
         OnTextAlignChanged(value);
      }
   }
   public event PropertyChangedEventHandler TextAlignChanged;

   private void OnTextAlignChanged(TextAlignment align)
   {
      if (TextAlignChanged != null)
      {
         TextAlignChanged(this, new System.ComponentModel.PropertyChangedEventArgs(align.ToString()));
      }
   }

   /// <summary>
   /// Applies the alignment through an empty range at the caret, so the selection is not used, and
   /// raises TextAlignChanged with the new value without updating CurrentTextAlign.
   /// </summary>
   public void SetTextAlign(TextAlignment align)
   {
      TextRange range = new(CaretPosition, CaretPosition);
      range.ApplyPropertyValue(FlowDocument.TextAlignmentProperty, align);
      OnTextAlignChanged(align);
   }
   #endregion
   #region foreground

   public event System.ComponentModel.PropertyChangedEventHandler CurrentForegroundChanged;

   /// <summary>
   /// Passes the brush's text form as the PropertyName of the event args.
   /// </summary>
   protected void OnCurrentForegroundCanged(object sender, EventArgs e)
   {
      if (CurrentForegroundChanged != null) CurrentForegroundChanged(this, new System.ComponentModel.PropertyChangedEventArgs(CurrentForeground.ToString()));
   }

   private void InitForegroundDescriptor()
   {
      DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(CurrentForegroundProperty, typeof(MathTextBox));
      dpd.AddValueChanged(this, OnCurrentForegroundCanged);
   }
   /// <summary>
   /// Text color for text typed while IsFontChanged is set; the getter casts the stored value to
   /// SolidColorBrush.
   /// </summary>
   public SolidColorBrush CurrentForeground
   {
      get => (SolidColorBrush)GetValue(CurrentForegroundProperty);
      set => SetValue(CurrentForegroundProperty, value);
   }

   public static readonly DependencyProperty CurrentForegroundProperty =
            DependencyProperty.Register("CurrentForeground", typeof(SolidColorBrush), typeof(MathTextBox));

   /// <summary>
   /// With a selection the color is applied to it directly and CurrentForeground is left unchanged;
   /// without one it becomes the pending color for the next typed text.
   /// </summary>
   public void SetForeground(System.Windows.Media.Color color)
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         Selection.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(color));
      }
      else
      {
         // No selection, change the current setting
         CurrentForeground = new SolidColorBrush(color);
         IsFontChanged = true;
      }
   }
   #endregion
   #region background

   public event System.ComponentModel.PropertyChangedEventHandler CurrentBackgroundChanged;

   protected void OnCurrentBackgroundCanged(object sender, EventArgs e)
   {
      if (CurrentBackgroundChanged != null) CurrentBackgroundChanged(this, new System.ComponentModel.PropertyChangedEventArgs(CurrentBackground.ToString()));
   }

   private void InitBackgroundDescriptor()
   {
      DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(CurrentBackgroundProperty, typeof(MathTextBox));
      dpd.AddValueChanged(this, OnCurrentBackgroundCanged);
   }
   /// <summary>
   /// Returns Transparent while no value has been stored, so callers reading the pending background
   /// always get a brush.
   /// </summary>
   public SolidColorBrush CurrentBackground
   {
      get
      {
         var v = GetValue(CurrentBackgroundProperty);
         if (v != null) return (SolidColorBrush)v;
         else return Brushes.Transparent;
      }
      set => SetValue(CurrentBackgroundProperty, value);
   }

   public static readonly DependencyProperty CurrentBackgroundProperty =
            DependencyProperty.Register("CurrentBackground", typeof(SolidColorBrush), typeof(MathTextBox));

   /// <summary>
   /// Same split as SetForeground: colors a selection directly, or otherwise sets the pending
   /// background and marks it for the next typed text.
   /// </summary>
   public void SetBackground(System.Windows.Media.Color color)
   {
      if (Selection != null && !Selection.IsEmpty)
      {
         Selection.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(color));
      }
      else
      {
         // No selection, change the current setting
         CurrentBackground = new SolidColorBrush(color);
         IsFontChanged = true;
      }
   }
   #endregion
   /// <summary>
   /// To tell if there is a change in font since last mouse or keyboard action
   /// </summary>
   public bool IsFontChanged = false;

   /// <summary>
   /// Registers value-changed callbacks for seven of the current-attribute properties; baseline
   /// alignment and text alignment raise their events from their setters instead.
   /// </summary>
   public MathTextBox() : base()
   {
      InitFontSizeDescriptor();
      InitFontNameDescriptor();
      InitItalicStyleDescriptor();
      InitFontWeightDescriptor();
      InitUndelineProperty();
      InitForegroundDescriptor();
      InitBackgroundDescriptor();

      MouseRightButtonDown += MathTextBox_MouseButtonDown;
      MouseLeftButtonDown += MathTextBox_MouseButtonDown;
   }

   /// <summary>
   /// Marks left and right button-down events as handled for the handlers attached in the
   /// constructor.
   /// </summary>
   private void MathTextBox_MouseButtonDown(object sender, MouseButtonEventArgs e)
   {
      e.Handled = true;
   }

   /// <summary>
   /// When attributes are pending, the typed text is inserted as a new Run built from all current
   /// attributes instead of through the default input handling, the caret is moved past it, and the
   /// flag is cleared so later keystrokes use the normal path.
   /// </summary>
   protected override void OnTextInput(TextCompositionEventArgs e)
   {
      if (IsFontChanged)
      {
         var nextPtr = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
         Run run = new(e.Text, nextPtr);
         run.FontFamily = new FontFamily(CurrentFontName);
         run.FontSize = CurrentFontSize;
         run.FontStyle = CurrentItalicStyle;
         run.FontWeight = CurrentFontWeight;
         run.TextDecorations = CurrentTextDecoration;
         run.BaselineAlignment = CurrentBaselineAlignment;
         run.Foreground = CurrentForeground;
         run.Background = CurrentBackground;

         // Moving the caret to the end of the new Run makes the next keystroke continue after the
         // inserted text.
         CaretPosition = run.ElementEnd;

         IsFontChanged = false;
      }
      else
      {
         base.OnTextInput(e);
      }
   }
   /// <summary>
   /// After a key is released the caret may have moved, so the current attributes are refreshed
   /// from the new position after base handling.
   /// </summary>
   protected override void OnKeyUp(KeyEventArgs e)
   {
      base.OnKeyUp(e);
      SetFontAttribute();
   }

   /// <summary>
   /// Refreshes the current attributes after base handling of a mouse press.
   /// </summary>
   protected override void OnMouseDown(MouseButtonEventArgs e)
   {
      base.OnMouseDown(e);
      SetFontAttribute();
   }

   protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
   {
      base.OnPreviewMouseDown(e);
   }

   /// <summary>
   /// With an empty selection, copies the formatting found at the caret into every
   /// current-attribute property, which raises their change events so listeners can show the
   /// caret's formatting. With a selection nothing is updated.
   /// </summary>
   private void SetFontAttribute()
   {
      if (Selection.IsEmpty)
      {
         var curPos = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
         TextRange range = new(curPos, curPos);
         CurrentFontName = range.GetPropertyValue(TextElement.FontFamilyProperty).ToString();
         CurrentItalicStyle = (FontStyle)range.GetPropertyValue(TextElement.FontStyleProperty);
         CurrentFontWeight = (FontWeight)range.GetPropertyValue(TextElement.FontWeightProperty);
         CurrentTextDecoration = range.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
         CurrentBaselineAlignment = (BaselineAlignment)range.GetPropertyValue(Inline.BaselineAlignmentProperty);
         // Sup/sub text stores its base size: a 8.4 superscript is recorded as round(8.4 / 0.7) =
         // 12, matching how ShiftFontSize and the toggles treat CurrentFontSize.
         if (CurrentBaselineAlignment != BaselineAlignment.Baseline)
         {
            CurrentFontSize = Math.Round((double)range.GetPropertyValue(TextElement.FontSizeProperty) / supsubRatio);
         }
         else
         {
            CurrentFontSize = (double)range.GetPropertyValue(TextElement.FontSizeProperty);
         }
         // Assigning through the CurrentTextAlign setter also raises TextAlignChanged.
         CurrentTextAlign = (TextAlignment)range.GetPropertyValue(FlowDocument.TextAlignmentProperty);
         CurrentForeground = (SolidColorBrush)range.GetPropertyValue(TextElement.ForegroundProperty);
         CurrentBackground = (SolidColorBrush)range.GetPropertyValue(TextElement.BackgroundProperty);
      }
   }
}
