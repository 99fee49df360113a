/*
 * Attached properties that keep a TextBox's text within a set of allowed characters. Setting
 * RestrictValidChars hooks a TextChanged handler that checks each inserted span against the
 * allowed characters. On a bad character it restores the last accepted text, which is kept in
 * UnrestrictedText. Setting UnrestrictedText in turn writes that value into the TextBox.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrowserControlLib.WPF
{
  public class TextBoxRestriction : DependencyObject
  {
    #region RestrictValidChars
    public static readonly DependencyProperty RestrictValidCharsProperty =
        DependencyProperty.RegisterAttached("RestrictValidChars", typeof(string), typeof(TextBoxRestriction),
        new PropertyMetadata(string.Empty, OnRestrictValidCharsChanged));
    public static string GetRestrictValidChars(DependencyObject obj)
    {
      return (string)obj.GetValue(RestrictValidCharsProperty);
    }
    public static void SetRestrictValidChars(DependencyObject obj, string value)
    {
      obj.SetValue(RestrictValidCharsProperty, value);
    }
    #endregion
    #region UnrestrictedText
    public static readonly DependencyProperty UnrestrictedTextProperty =
        DependencyProperty.RegisterAttached("UnrestrictedText", typeof(string), typeof(TextBoxRestriction),
        new PropertyMetadata(string.Empty, OnUnrestrictedTextChanged));
    public static string GetUnrestrictedText(DependencyObject obj)
    {
      return (string)obj.GetValue(UnrestrictedTextProperty);
    }
    public static void SetUnrestrictedText(DependencyObject obj, string value)
    {
      obj.SetValue(UnrestrictedTextProperty, value);
    }
    private static void OnUnrestrictedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The cast throws if this property is attached to anything but a TextBox.
      var tb = (TextBox)d;
      tb.Text = (string)e.NewValue;
    }
    #endregion
    #region Implementation
    private static void OnRestrictValidCharsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var tb = (TextBox)d;
      tb.TextChanged += (sender, changeEvent) =>
      {
        var oldText = GetUnrestrictedText(tb);
        var allowedChars = GetRestrictValidChars(tb);
        // Restoring the old text raises TextChanged again, and this check ends that nested call at
        // once.
        if (tb.Text == oldText || allowedChars == null) { return; }
        foreach (var change in changeEvent.Changes)
        {
          if (change.AddedLength > 0 && tb.Text.Length > change.Offset)
          {
            // Example: with allowed chars "0123456789" and text "12", typing "a" at offset 2 gives
            // the span "a", so the text goes back to "12" with the caret at 2.
            if (tb.Text.Substring(change.Offset, change.AddedLength).Any(ch => !allowedChars.Contains(ch)))
            {
              tb.Text = oldText;
              tb.CaretIndex = change.Offset;
            }
          }
        }
        SetUnrestrictedText(tb, tb.Text);
      };
    }
    #endregion
  }
}
