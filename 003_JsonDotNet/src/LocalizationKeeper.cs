/*
 * Resolves localized text by id and fills brace placeholders from the supplied objects. It picks
 * the entry for the player's current language, falls back to English, and finally falls back to
 * the id itself. In a placeholder, "{name}" reads a field from the argument at the same position
 * as the placeholder, and "{n.name}" sets the argument index explicitly. LocalizeNumber shortens
 * large numbers with K, M or MM suffixes and caches the last string it built.
 */
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public sealed class LocalizationKeeper : Keeper<LocalizationKeeper, Localization>
{
    public string DebugDescription;

    /// <summary>
    /// Cache of the last LocalizeNumber output and its inputs. The string is rebuilt only when the
    /// suffix or the scaled value changes.
    /// </summary>
    private string prevLocNumber = string.Empty;
    private string prevLocNumberPostfix = string.Empty;
    private float prevLocNumberPostfixFloat = 0f;

	/// <summary>
	/// Always uses the English entry, whatever the player's language. An id with no English entry
	/// is formatted as-is.
	/// </summary>
	public string LocalizeDesrLogic(string patternId, params object[] data)
	{
		if (string.IsNullOrEmpty(patternId))
		{
			return string.Empty;
		}
		var itemsList = GetAllById(patternId);
		for (int index = 0; index < itemsList.Count; index++)
		{
			if (itemsList[index].Language.Equals("en"))
			{
				return Format(itemsList[index].Text, data);
			}
		}

		return Format(patternId, data);
	}
    public string Localize(string patternId, params object[] data)
    {
        // An unset language is set to "en" on PlayerData before the lookup, so the change
        // persists.
        if (CharpSingleton<PlayerData>.Instance.CurrentLanguage == null
            || CharpSingleton<PlayerData>.Instance.CurrentLanguage.Equals(string.Empty))
        {
            CharpSingleton<PlayerData>.Instance.CurrentLanguage = "en";
        }
        if(string.IsNullOrEmpty(patternId))
        {
            return string.Empty;
        }
        var itemsList = GetAllById(patternId);
        // With no entries the id is returned unformatted, with no placeholder substitution.
        if (itemsList == null)
        {
            return patternId;
        }
        for(int index = 0; index < itemsList.Count; index++)
        {
            if (itemsList[index].Language.Equals(CharpSingleton<PlayerData>.Instance.CurrentLanguage))
            {
                return Format(itemsList[index].Text, data);
            }
        }

        // The English fallback is used only when that entry's DebugDescription is non-empty.
        // Otherwise the id itself is formatted.
        for (int index = 0; index < itemsList.Count; index++)
        {
            if (itemsList[index].Language.Equals("en"))
            {
                if (!itemsList[index].DebugDescription.Equals(string.Empty))
                {
                    return Format(itemsList[index].Text, data);
                }
            }
        }

        return Format(patternId, data);
    }

    /// <summary>
    /// Splits on '{'; text before the first '{' is literal. Each later piece is a placeholder up to
    /// '}' followed by literal text. For "Built {0} of {1.Name}" with data [5, unit], "0" is not a
    /// field of 5, so 5 is appended; "1.Name" reads unit.Name from index 1.
    /// </summary>
    private static string Format(string text,  IList<object> data)
    {
        if (!text.Contains("{"))
        {
            return text;
        }
        var splittedText = text.Split(new[] {'{'});
        var result = splittedText[0];

        for (var i = 1; i < splittedText.Length; i++)
        {
            var splittedByClosedText = splittedText[i].Split(new[] {'}'});

            var objectIndex = i - 1;
            if (splittedByClosedText[0].Contains("."))
            {
                var objectIndexAndName = splittedByClosedText[0].Split(new[] {'.'});
                // If the index prefix does not parse, TryParse leaves objectIndex at 0.
                int.TryParse(objectIndexAndName[0], out objectIndex);
                splittedByClosedText[0] = objectIndexAndName[1];
            }
            // A missing or null argument appends "ERR_OBJ_NOT_FOUND" and drops the literal text
            // after that placeholder.
            if ((data.Count > objectIndex) && (data[objectIndex] != null))
            {
                var field = data[objectIndex].GetType().GetField(splittedByClosedText[0]);
                if (field != null)
                {
                    result += field.GetValue(data[objectIndex]);
                }
                else
                {
                    result += data[objectIndex];
                }
                // Only the text between this '}' and the next '}' is kept. Anything after a second
                // '}' in the same piece is lost.
                if (splittedByClosedText.Length > 1)
                {
                    result += splittedByClosedText[1];
                }
            }
            else
            {
                result += "ERR_OBJ_NOT_FOUND";
            }
        }

        return result;
    }

    /// <summary>
    /// Divides by 1000 each time the value is still above 1000. For example, 2,500,000 becomes 2500
    /// K, then 2.5 M, giving "2.5M". Exactly 1000 stays unsuffixed. The format "0.##" keeps at most
    /// two decimals.
    /// </summary>
    public string LocalizeNumber(float count)
    {
        string number = string.Empty;
        float count1 = count;

        if (count1 > 1000)
        {
            count1 = count1 / 1000;
            number = "K";
        }

        if (count1 > 1000)
        {
            count1 = count1 / 1000;
            number = "M";
        }

        if (count1 > 1000)
        {
            count1 = count1 / 1000;
            number = "MM";
        }

        // When suffix and value match the previous call, the cached string is returned without
        // formatting again.
        if (!prevLocNumberPostfix.Equals(number) || !prevLocNumberPostfixFloat.Equals(count1))
        {

            prevLocNumberPostfix = number;
            prevLocNumberPostfixFloat = count1;
            prevLocNumber = string.Format("{0:0.##}{1}", count1, number);
        }

        return prevLocNumber;
    }
}
