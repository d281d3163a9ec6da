/*
 * Builds a table of sprite positions from the Text/SpritePosition resource. Each <item> in the
 * UTF-8 text is split into up to 28 child values, tagged A to Z and then AA and AB. The C value
 * becomes the dictionary key and Order. The D value, written as two key=value pairs separated by a
 * comma, becomes the position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Text;

public class SpritePositionManager 
{
	public static Dictionary<string,StandingData> SpritePositions()
	{
		TextAsset xmlFile = Resources.Load("Text/SpritePosition") as TextAsset;
		
		List<HString> list = HString.ParsingXmlAllNodes(System.Text.Encoding.UTF8.GetString(xmlFile.bytes), "item", 0, -1);
		
		Dictionary<string,StandingData> data = new Dictionary<string, StandingData>();

		Vector2 pos = new Vector2(0f,0f);

		for (int i=0; i<list.Count; i++)
		{ 
			string strItem = list[i].ToString();
			
			char cName = 'A';
			int nStart = 0;
			int nLen = strItem.Length;
			string[] strParams = new string[28];
			
			for (int j=0; j<strParams.Length; j++)
			{
				// Tag names run A..Z for j 0..25. From 26 on, a prefix letter is added, so j 26
				// gives AA and j 27 gives AB.
				string tag = ((char)(cName + (j % 26))) + string.Empty;
				if (j >= 26) {
					tag = ((char)(cName + (j / 26 -1))) + tag;
				}
				// nStart tracks how much item text the non-empty values and their tags use: value
				// length plus 2×tag length plus 5, which is the length of <X></X> wrapping. Once
				// another tag cannot fit, parsing stops and later slots stay null.
				if ((nStart + tag.Length * 2 + 5) >= nLen)
				{
					break;
				}
				
				strParams[j] = HString.ParsingXml(strItem, tag, 0, -1, string.Empty).ToString();
				if (strParams[j].Length > 0)
				{
					nStart += strParams[j].Length + tag.Length * 2 + 5;
				}
			}

			// For example, D = "x=1.5,y=-2" gives (1.5, -2). The text before each '=' is ignored,
			// and invariant culture keeps '.' as the decimal point.
			string[] temp = strParams[3].Split(',');
			pos = new Vector2( float.Parse( temp[0].Split('=')[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(temp[1].Split('=')[1], System.Globalization.CultureInfo.InvariantCulture));
		
			// Dictionary.Add throws if two items share the same C value.
			data.Add (strParams[2], new StandingData(){Position = pos , Order = HString.ToAtoi(strParams[2],0)});

		}		

		return data;
	}
}
