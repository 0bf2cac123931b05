/*
 * Lazily created, non-MonoBehaviour holder of the current language's strings. Setting
 * CurrentLanguage reloads the table from a Resources text asset named after the enum value, then
 * raises OnLanguageChanges. GetText looks ids up in that table and falls back to returning the id
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LanguageManager {
	
	private static LanguageManager instance;
	public static LanguageManager Singleton
	{
		get
		{
			if(instance == null)
			{
				instance = new LanguageManager { CurrentLanguage = Languages.English };
			}
			return instance;
		}
	}
	
	// Public properties
	public delegate void LanguageChangeHandler(Languages newLang);
	/// <summary>
	/// Size gets no entry in langToCode, so CurrentLanguageCode throws KeyNotFoundException for it.
	/// </summary>
	public enum Languages {English, Spanish, Size};
	
	// Public events
	public event LanguageChangeHandler OnLanguageChanges;
	
	// Private vars
	Languages currentLanguage;
	Dictionary<Languages, string> langToCode;
	Dictionary<string, string> idToText;
	
	private void Initialize(Languages lang)
	{
		langToCode = new Dictionary<Languages, string>();
		langToCode[Languages.English] = "en";
		langToCode[Languages.Spanish] = "es";
		
		currentLanguage = lang;
		
		idToText = new Dictionary<string, string>();
		
		TextAsset langFile = Resources.Load<TextAsset>("Languages/" + lang.ToString());
        
        
        if(langFile != null)
        {
            // Each line is an id, a tab, then the text. Lines with fewer than two fields are
            // skipped and extra fields are ignored. The two characters backslash and n in the text
            // become a newline. A repeated id makes Add throw.
            string[] lines = langFile.text.Split('\n');
            
            for(int i=0; i<lines.Length; ++i)
            {
                string[] textLine = lines[i].Split('\t');
                if(textLine.Length < 2)
                    continue;
                
                textLine[1] = textLine[1].Replace("\\n","\n");
                idToText.Add(textLine[0], textLine[1]);
            }
        }

    }
	
	public string GetText(string id)
	{
		string text = string.Empty;
		
		if(idToText.TryGetValue(id, out text))
		{
			return text;
		}
		
		Debug.LogWarning("Key: " + id + " not found");
		return id;
	}
	
	public Languages CurrentLanguage
	{
		get
		{
			return currentLanguage;
		}
		set
		{
			currentLanguage = value;
			
			Initialize(currentLanguage);
			
			if(OnLanguageChanges != null)
			{
				OnLanguageChanges(currentLanguage);
			}	
		}
		
	}
	
	public string CurrentLanguageCode
	{
		get
		{
			return langToCode[currentLanguage];
		}
	}
}
