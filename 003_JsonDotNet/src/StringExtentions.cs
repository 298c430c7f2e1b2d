/*
 * String helpers for text and icon names. FormattingByDoubleRules turns **bold** and ##italic##
 * pairs into rich-text tags through CheckMark. The other helpers add or strip a leading "!", drop
 * underscores, upper-case and append ": ", or build "_ico" names.
 */
using UnityEngine;

/// <summary>
/// Goes through string and checks for double symbols that have to be changed with tags of text style.
/// </summary>
/// <param name="text">String of text we will change.</param>
/// <returns>String of text with styles.</returns>
public static class StringExtentions 
{
  private static string boldMark = "**";
  private static string italicMark = "##";

  public static string FormattingByDoubleRules(this string text)
  {
    if (text.Length == 0)
    {
      return text;
    }

		text = CheckMark(text, boldMark, "<b>", "</b>");
    text = CheckMark(text, italicMark, "<i>", "</i>");

    return text;
  }

  public static string RemoveExclamationMark(this string text)
  {
    if (text[0].Equals('!'))
    {
      return text.Remove(0, 1);
    }
    return text;
  }

  public static string RemoveSpecialChars(this string text)
  {
    if (text.Contains("_"))
    {
      return text.Replace("_", string.Empty);
    }

    return text;
  }
  public static string CapitaliseAndAddColon(this string text)
  {
    text = text.ToUpper();
    text = text.Insert(text.Length, ": ");
    return text;
  }

  public static string AddExclamationMark(this string text)
  {
    return "!" + text;
  }

  public static string PrepareForIconPath(this string text)
  {
    // Drops the last two characters before lower-casing, so "Axe01" becomes "axe_ico".
    text = text.Remove(text.Length - 2);
    text = text.ToLower();
    text += "_ico";
    return text;
  }
  public static string AddIcoPath(this string text)
  {
    text += "_ico";
    return text;
  }

  private static string CheckMark(string text, string mark, string startSymbol, string endSymbol)
  {
    bool complete = false;
    while(!complete)
    {
      // When no mark is left, IndexOf returns -1 and start becomes 1; the end search then also
      // fails and the loop ends. An unpaired mark stays in the text.
      int start = text.IndexOf(mark) + 2;
      int end = text.IndexOf(mark, start);

      if (start != -1 && end != -1 && start > -1 && end > -1)
      {        
        // Tags are inserted right to left so the end index stays valid. The closing mark then sits
        // at end+5 (+3 and +4 for the tags, −2 for the removed opening mark), so "a**b**c" becomes
        // "a<b>b</b>c".
        text = text.Insert(end, endSymbol).Insert(start, startSymbol);
        text = text.Remove(start - 2, 2);      
        text = text.Remove(end + 5, 2);      
      }
      else
      {
        complete = true;
      }

    }
    return text;
  }
}
