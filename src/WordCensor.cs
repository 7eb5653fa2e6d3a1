/*
 * Masks banned phrases and banned web fragments in chat text and reports whether a banned phrase
 * was found. Each space-separated token is wrapped in a marker string so replacements match whole
 * tokens only. Tokens containing a web fragment are starred directly; each other token starts
 * every phrase that runs from it to the end of the text, and each phrase is looked up in the
 * banned list. Matches are starred in a lowercase copy, then the star positions are copied onto
 * the original-case text once the markers are removed.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System;
using UnityEngine;


public class WordCensor
{
    public WordCensor(IEnumerable<string> censoredWords, IEnumerable<string> censoredWebs)
    {
        if (censoredWords == null)
            throw new ArgumentNullException("censoredWords");
        if (censoredWebs == null)
            throw new ArgumentNullException("censoredWebs");
        // The inputs are copied, so later changes to the source collections do not alter these
        // lists.
        CensoredWords = new List<string>(censoredWords);
        CensoredWebs = new List<string>(censoredWebs);
    }

    public WordCensor(WordFilterInfo _wordFilterInfo) {
        if (_wordFilterInfo == null)
            throw new ArgumentNullException("wordFilterInfo");
        CensoredWords = new List<string>(_wordFilterInfo.listWordBaned);
		CensoredWebs = new List<string>(_wordFilterInfo.listWebBaned);
    }

    public IList<string> CensoredWords { get; private set; }
    public IList<string> CensoredWebs { get; private set; }

    /// <summary>
    /// Returns without calling back when the text is null or empty or the callback is null. The
    /// flag passed back turns false only on a banned-list match; web matches are masked but leave
    /// it true.
    /// </summary>
    public void CensorText(string _text,System.Action<bool, string>_onFinished) {
        if (string.IsNullOrEmpty(_text))
            return;
        if (_onFinished == null)
            return;
        bool result = true;
        string delimiters = "2169";
        string _textToFilter = string.Empty;
        string[] texts = _text.Split(' ');
        string textDelemeter = string.Empty;
        // Example with marker D: "bad guy" becomes "DbadD DguyD", and an empty token from a double
        // space becomes "D D".
        for (int i = 0; i < texts.Length; i++)
        {
            if (i > 0)
                textDelemeter += " ";
            if (!string.IsNullOrEmpty(texts[i]))
            {
                textDelemeter = textDelemeter + delimiters + texts[i] + delimiters;
            }
            else
            {
                textDelemeter = textDelemeter + delimiters + " " + delimiters;
            }
        }
        List<string> wordRefinedList = new List<string>();
        // Loop each word in text
        for (int i = 0; i < texts.Length; i++)
        {
            string str = texts[i];
            bool wasSingleWord = true;
            // Ckeck Is Web Baned
            for (int j = 0; j < CensoredWebs.Count; j++)  // Check if word is baned
            {
                // A fragment matches anywhere inside the lowercased token. The token's text is
                // then starred at every place it occurs in the marked string.
                string lowerCase = str.ToLower();
                if (lowerCase.Contains(CensoredWebs[j]))
                {
                    textDelemeter = textDelemeter.Replace(str, new string('*', str.Length));
                    wasSingleWord = false;
                }
            }
            // Check is word baned
            if (wasSingleWord)
            {
                wordRefinedList.Add(str);
                // Multi word combination
                for (int j = i + 1; j < texts.Length; j++)
                {
                    str = str + " " + texts[j];
                    wordRefinedList.Add(str);
                }
            }
        }

        // _textResult keeps the original casing while matching continues on a lowercase copy, so
        // banned entries match regardless of case.
        string _textResult = textDelemeter;
        textDelemeter = textDelemeter.ToLower();
        // Loop each combination
        for (int i = 0; i < wordRefinedList.Count; i++)
        {
            string _textToReplace = string.Empty;
            _textToFilter = string.Empty;
            texts = wordRefinedList[i].ToLower().Split(' ');
            for (int j = 0; j < texts.Length; j++)
            {
                if (j > 0)
                {
                    _textToReplace += " ";
                    _textToFilter += " ";
                }
                if (!string.IsNullOrEmpty(texts[j]))
                {
                    _textToReplace += texts[j].ToLower();
                }
                if (!string.IsNullOrEmpty(texts[j]))
                {
                    // The phrase is rebuilt in the same marked form as the text, so Replace only
                    // hits whole tokens in order: "DcatD" cannot match inside "DconcatD".
                    _textToFilter = _textToFilter + delimiters + texts[j] + delimiters;
                }
                else
                {
                    _textToFilter = _textToFilter + delimiters + " " + delimiters;
                }
            }

            if (!string.IsNullOrEmpty(_textToReplace))
            {
                // BinarySearch needs CensoredWords sorted in the default string order and stored
                // in lowercase. The cast holds because both constructors assign a List.
                int startIndex = ((List<string>)CensoredWords).BinarySearch(_textToReplace);
                if (startIndex >= 0) // Ckeck is word baned
                {
                    // The run of stars is the phrase length without markers, for example 7 for
                    // "bad guy", so it lines up with the original text once both strings lose
                    // their markers.
                    textDelemeter = textDelemeter.Replace(_textToFilter, new string('*', wordRefinedList[i].Length));
                    result = false;
                }
            }
        }
        textDelemeter = textDelemeter.Replace(delimiters, string.Empty);
        _textResult = _textResult.Replace(delimiters, string.Empty);
        // After markers are stripped, both strings have the same length and aligned positions, so
        // each '*' in the lowercase copy stars the same index of the original-case text.
        char[] charName = _textResult.ToCharArray();
        for (int i = 0; i < textDelemeter.Length; i++)
        {
            if (textDelemeter[i].Equals('*'))
            {
                charName[i] = '*';
            }
        }
        textDelemeter = new string(charName);

        _onFinished(result, textDelemeter);
    }

    private static string StarCensoredMatch(Match m)
    {
        string word = m.Captures[0].Value;
        return new string('*', word.Length);
    }

    private string ToRegexPattern(string wildcardSearch)
    {
        string regexPattern = Regex.Escape(wildcardSearch);


        //Note: When escaped, '*' becomes '\*' and '?' becomes '\?'
        regexPattern = regexPattern.Replace(@"\*", ".*?");
        regexPattern = regexPattern.Replace(@"\?", ".");
        if (regexPattern.StartsWith(".*?"))
        {
            regexPattern = regexPattern.Substring(3);
            regexPattern = @"(^\b)*?" + regexPattern;
        }
        regexPattern = @"\b" + regexPattern + @"\b";
        return regexPattern;
    }
}
