/*
 * Looks up localized strings from an XML resource chosen by LANGUAGE_TYPE: 0 for the ko file, 1
 * for the en file. The file is parsed once, on the first GetString call, into parallel name and
 * value arrays. After that, changing LANGUAGE_TYPE has no effect on lookups. Each lookup is a
 * linear scan that returns the first matching name's text, or an empty string.
 */
using System;
using System.Xml;
using UnityEngine;

public class Language
{
	public static int LANGUAGE_TYPE = 0;
	public static bool DEBUG_MODE;
	
	private static bool			m_bInitXml = false;
	private static string[]		m_arrLanguageName;
	private static string[]		m_arrLanguageValue;
	
	public Language()
	{}
	
	public static string GetString(string a_strName)
	{
		if (!m_bInitXml)
		{
			XmlDocument xDoc = null;
			// 1. language define
			string[] strCountryArray = {"ko_strings", "en_strings"};
			
			// LANGUAGE_TYPE indexes strCountryArray directly, so only 0 and 1 are valid.
			TextAsset TextAssetText = (TextAsset)Resources.Load("String/"+strCountryArray[LANGUAGE_TYPE], typeof(TextAsset));
			if (Language.DEBUG_MODE)
			{
				Debug.Log("Init String Xml");
				Debug.Log("string.xml file size = " + TextAssetText.text.Length);
			}
			xDoc = new XmlDocument();
			xDoc.LoadXml(TextAssetText.text);
			
			XmlNode xmlRootNode = xDoc.FirstChild;
			
			if (xmlRootNode.LocalName.CompareTo("resources") == 0)
			{
				if (Language.DEBUG_MODE)
				{
					Debug.Log("string node count = " + xmlRootNode.ChildNodes.Count);
				}
				int nIndex = 0;
				if (xmlRootNode.ChildNodes.Count > 0)
				{
					// The arrays are sized by the total child count, so children skipped below
					// leave trailing null names. GetString skips those nulls.
					m_arrLanguageName = new string[xmlRootNode.ChildNodes.Count];
					m_arrLanguageValue = new string[xmlRootNode.ChildNodes.Count];
					foreach(XmlNode xmlNode in xmlRootNode.ChildNodes)
					{
						// Nodes with no attribute collection, such as text or comment nodes, are
						// skipped and do not use a slot.
						if (xmlNode.Attributes != null)
						{
							m_arrLanguageName[nIndex] = xmlNode.Attributes["name"].Value;
							m_arrLanguageValue[nIndex] = xmlNode.InnerText;
							
							// Turns the two-character sequence backslash-n from the file into a
							// real line break.
							m_arrLanguageValue[nIndex] = m_arrLanguageValue[nIndex].Replace("\\n", "\n");
							
							nIndex++;
						}
					}
				}
				if (Language.DEBUG_MODE)
				{
					Debug.Log("string node loaded = "+nIndex);
				}
			}
			else
			{
				Debug.Log("string.xml file error");
			}
			
			// Set even when the root check fails, so loading is never retried.
			m_bInitXml = true;
		}

		// A null or empty name returns empty without searching. A name that is not found also
		// returns empty.
		if (a_strName != null && a_strName.Length > 0)
		{
			for (int i=0; i<m_arrLanguageName.Length; i++)
			{
				if (m_arrLanguageName[i] == null)
				{
					continue;
				}

				if (m_arrLanguageName[i].CompareTo(a_strName) == 0)
				{
					return m_arrLanguageValue[i];
				}
			}
		}
		else
		{
			return string.Empty;
		}
		
		return string.Empty;
	}
}
