/*
 * Builds one scene item for each number in an inclusive range, all sharing the app's current novel
 * number.
 */
using UnityEngine;

public class MainPageViewDataItem
{
	public VzNovelSerialItem[] SceneItems;
	
	public MainPageViewDataItem(int a_nSceneNoFrom, int a_nSceneNoTo)
	{
		// The range is inclusive: from 3 to 5 gives three items, numbered 3, 4 and 5.
		int nRow = a_nSceneNoTo - a_nSceneNoFrom + 1;
		SceneItems = new VzNovelSerialItem[nRow];
		
		for (int i=0; i<nRow; i++)
		{
			SceneItems[i] = new VzNovelSerialItem();
			SceneItems[i].nNovelNo = HString.ToAtoi(DataManager.shared().appData.appValue.strVizuNovelNo);
			
			SceneItems[i].nSerialSeqNo = i + a_nSceneNoFrom;
		}
	}
}
