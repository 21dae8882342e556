using System.Collections.Generic;
using UnityEngine;

public class Translate : MonoBehaviour
{
	public static Translate I;
	public static int lang_id;

	//key -> text in each language, from Resources/Translate.txt (key, then one column a language, tab separated)
	private Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	void Awake()
	{
		I = this;
		TextAsset table = (TextAsset)Resources.Load("Translate", typeof(TextAsset));
		foreach (string line in table.text.Split('\n'))
		{
			string[] columns = line.TrimEnd('\r').Split('\t');
			if (columns.Length > 1)
			{
				texts[columns[0]] = columns;
			}
		}
	}

	/// <summary>
	/// The text in language lang_id, the first language's where that one has none, the key itself for an unknown key.
	/// </summary>
	public string DoTranslate(string key)
	{
		string[] columns;
		if (!texts.TryGetValue(key, out columns))
		{
			return key;
		}
		int column = lang_id + 1;
		return (column < columns.Length && columns[column] != string.Empty) ? columns[column] : columns[1];
	}
}
