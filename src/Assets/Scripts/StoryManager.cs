/*
 * Loads a story scene from a text resource into an HDecTree of StorydataItem lines keyed by line
 * number. Each <item> element is split into lettered child values (A, B, ... Z, AA, AB) whose
 * positions match the XML_* constants. Those values are parsed into fields, and each item is
 * linked to the previous one, so lines also form a doubly linked list in file order. The
 * scene/character overload only builds the resource name and defers to the string overload.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class StoryManager
{
	public const int	STORY_XML_COUNT = 5;
	public const int	MAX_ANSWER_COUNT = 4;
	public const int	STORY_ITEM_PARAM_COUNT = 33;
	
	/// <summary>
	/// Positions of each value within an item; position n is read from tag letter n (0 = A, 25 = Z,
	/// 26 = AA). Answer fields come in blocks of MAX_ANSWER_COUNT: texts at 16–19, goto lines at
	/// 20–23, points at 24–27.
	/// </summary>
	public const int 	XML_SCENE_INDEX 					= 0;
	public const int 	XML_LINE_INDEX 						= 1;
	public const int 	XML_TALK_TYPE 						= 2;
	public const int 	XML_BG_INDEX	 					= 3;
	public const int 	XML_DIALOG_FACE_INDEX				= 4;
	public const int 	XML_DIALOG_ACTOR_INDEX	 			= 5;
	public const int 	XML_FACE_INDEX	 					= 6;
	public const int 	XML_ACTOR_INDEX	 					= 7;
	public const int 	XML_ACTOR_NAME 						= 8;
	public const int 	XML_TALK 							= 9;
	public const int 	XML_BGM 							= 10;
	public const int 	XML_EFFECT_SOUND 					= 11;
	public const int 	XML_GO_TO_LINE 						= 12;
	public const int 	XML_DEV_COMMENT 					= 13;
	public const int 	XML_VOICE 							= 14;
	public const int	XML_ILLUST							= 15;
	public const int	XML_ANSWER_START_POS				= 16;
	public const int	XML_ANSWER_GO_TO_LINE_START_POS		= 20;
	public const int	XML_ANSWER_POINT					= 24;
	public const int	XML_ANSWER_POINT_TYPE				= 28;

	public StoryManager()
	{
		
	}


	public static HDecTree LoadStory(int a_sceneNum, int a_charaNum)
	{
		// Scene 1 uses the shared prefix p. Other scenes use a letter taken from the character
		// number, so scene 3 with character 2 gives b-3.
		string strResName = ((a_sceneNum == 1) ? "p":(((char)('a' + (a_charaNum-1))) + string.Empty)) + "-" + a_sceneNum ;

		Debug.Log ("strResName : " + strResName);

		return LoadStory(strResName);
	}

	public static HDecTree LoadStory(string a_strStoryResName, int a_nReplaceSceneNum = -1)
	{
		HDecTree story = new HDecTree();
		
		Debug.Log ("Load Scene xml : " + a_strStoryResName);
		StorydataItem prevItem = null;

		// A missing or empty resource returns null rather than an empty tree, so callers must
		// check for null.
		string text = ResManager.shared().LoadText(a_strStoryResName);
		if (text == null || text.Length < 1)
		{
			Debug.Log("LoadStory => " + a_strStoryResName + " file length = 0");
			return null;
		}
		
		List<HString> list = HString.ParsingXmlAllNodes(text, "item", 0, -1);
		for (int i=0; i<list.Count; i++)
		{
			string strItem = list[i].ToString();
			
			char cName = 'A';
			int nStart = 0;
			int nLen = strItem.Length;
			// Sized by XML_ANSWER_POINT_TYPE (28), so slots 0–27 exist and tag AB is the last one
			// read.
			string[] strParams = new string[XML_ANSWER_POINT_TYPE];
			
			for (int j=0; j<strParams.Length; j++)
			{
				string tag = ((char)(cName + (j % 26))) + string.Empty;
				if (j >= 26) {
					tag = ((char)(cName + (j / 26 -1))) + tag;
				}
				// Stops once the item text cannot hold another tag pair beyond what earlier
				// non-empty values used. The remaining slots stay null.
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

			// Numeric fields go through ToAtoi with a fallback argument: 0 for scene, line and
			// talk type, and -1 for the others.
			StorydataItem item = new StorydataItem()
			{
				nScene = HString.ToAtoi(strParams[XML_SCENE_INDEX], 0),
				nLineNum = HString.ToAtoi(strParams[XML_LINE_INDEX], 0),
				nTalkType = HString.ToAtoi(strParams[XML_TALK_TYPE], 0),
				nBG = HString.ToAtoi(strParams[XML_BG_INDEX], -1),
				nFace = new int[strParams[XML_FACE_INDEX].Split(',').Length],
				nPose = new int[strParams[XML_FACE_INDEX].Split(',').Length],
				nActor = new int[strParams[XML_ACTOR_INDEX].Split(',').Length],
				nDiologActor = HString.ToAtoi(strParams[XML_DIALOG_ACTOR_INDEX], -1),
				nDiologFace = HString.ToAtoi(strParams[XML_DIALOG_FACE_INDEX], -1),
				strName = strParams[XML_ACTOR_NAME],
				strDialog = strParams[XML_TALK],
				nBgmNum = HString.ToAtoi(strParams[XML_BGM], -1),
				nEffectNum = HString.ToAtoi(strParams[XML_EFFECT_SOUND], -1),
				nNextDialog = HString.ToAtoi(strParams[XML_GO_TO_LINE], -1),
				strDevComment = strParams[XML_DEV_COMMENT],
				strSelect = new string[MAX_ANSWER_COUNT],
				nSelectPoint = new int[MAX_ANSWER_COUNT],
				nSelectGotoLine = new int[MAX_ANSWER_COUNT],
				strVoiceResName = strParams[XML_VOICE],
				nIilluNum = HString.ToAtoi(strParams[XML_ILLUST], -1)
			};
			
			// The face and actor lists are comma separated, so "2,5" gives two slots. nPose gets
			// the same length as nFace.
			string[] listFace = strParams[XML_FACE_INDEX].Split(',');
			for (int k=0; k<item.nFace.Length; k++)
			{
				item.nFace[k] = HString.ToAtoi(listFace[k], -1);
			}			 
			
			string[] listActor = strParams[XML_ACTOR_INDEX].Split(',');
			for (int k=0; k<item.nActor.Length; k++)
			{
				item.nActor[k] = HString.ToAtoi(listActor[k], -1);
			}
			
			// Only lines with a non-zero talk type take answers. For the rest, the answer arrays
			// keep null texts and zeros.
			if (item.nTalkType != 0)
			{
				for (int k=0; k<MAX_ANSWER_COUNT; k++)
					item.strSelect[k] = strParams[XML_ANSWER_START_POS+k];
				
				for (int k=0; k<MAX_ANSWER_COUNT; k++)
					item.nSelectPoint[k]= HString.ToAtoi(strParams[XML_ANSWER_POINT+k], 0);
				
				for (int k=0; k<MAX_ANSWER_COUNT; k++)
					item.nSelectGotoLine[k] = HString.ToAtoi(strParams[XML_ANSWER_GO_TO_LINE_START_POS+k], 0);
			}

			// Items are keyed by the line number read from tag B, not by their position in the
			// file.
			story.Set(item, item.nLineNum);
			

  			// The scene override is applied only for values above 0, and only after the item has
  			// been handed to Set.
  			if (a_nReplaceSceneNum > 0)
 			{
 				item.nScene = a_nReplaceSceneNum;
 			}
			
			// Linking follows file order, which can differ from line-number order and from the
			// jump targets in nNextDialog.
			if (prevItem != null)
			{
				prevItem.nextLine = item;
				item.beforeLine = prevItem;
			}
			prevItem = item;
		}

		return story;
	}
}
