/*
 * Keeps a static reference to the most recently awakened instance and provides FileCSV, which
 * splits a Resources text asset into rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamingData : MonoBehaviour 
{
	public static GamingData instance;
	void Awake()
	{
		instance = this;
	}
	void Start () 
	{
	}
	void Update () 
	{
	}
	//读取Resources中的表格文件，按行拆分
	public static List<string> FileCSV(string fileName)
	{
		List<string> lines = new List<string>();
		// If no TextAsset has this name, textAsset is null and reading its text throws.
		TextAsset textAsset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
		string content = textAsset.text;
		// Carriage returns are removed first, so no row carries a trailing \r.
		content = content.Replace("\r", "");
		string[] rows = content.Split(GlobalDefine.Data_Line_Symbol);
		for (int i = 0; i < rows.Length; i++) 
		{
			lines.Add(rows[i]);
		}
		return lines;
	}
}
