/*
 * Title-cases text word by word for LocalizationManager's titleCase options.
 */
using System;

namespace PrilaVel
{
  public static class StringExtension
  {
    public static string ToTitleCase(string str)
    {
      if (string.IsNullOrWhiteSpace(str))
      {
        return str;
      }

      var words = str.ToLower().Split(' ');
      var titlecase = "";

      bool isFirst = true;

      foreach (var word in words)
      {
        if (!isFirst)
        {
          titlecase += " ";
        }

        isFirst = false;

        // Words under three letters stay lowercase, and a leading "(" moves the capital to the
        // next letter: "THE API (beta) of it" becomes "The Api (Beta) of it"; repeated spaces
        // survive as empty words.
        if (word.Length >= 3)
        {
          if (word.Substring(0, 1) == "(")
          {
            titlecase += word.Substring(0, 2).ToUpper() + word.Substring(2, word.Length - 2);
          }
          else
          {
            titlecase += word.Substring(0, 1).ToUpper() + word.Substring(1, word.Length - 1);
          }
        }
        else
        {
          titlecase += word;
        }
      }

      return titlecase;
    }

  } //end class
} //end namespace
