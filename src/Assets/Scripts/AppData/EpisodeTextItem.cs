/*
 * Holds one hero episode line with its type, text and voice resource name, parsed by position from
 * a backtick-separated string.
 */
using System;
using UnityEngine;

// Episode
public class EpisodeTextItem : ResItem {
	// 식별번호
	public int nEpisodeTextItemNo;
	// 영웅식별번호
	public int nHeroNo;
	// 텍스트
	public string strText = string.Empty;
	// 음성리소스명
	public string strVoiceResName = string.Empty;
	// Episode 종류
	public int nType;

	public EpisodeTextItem() {
		strResType = "EpisodeTextItem";
	}

	/// <summary>
	/// 데이터 문자열로부터 설정.
	/// </summary>
	/// <param name="a_strData">데이터</param>
	public void FromDataString(string a_strData) {
		string[] strItemSets = a_strData.Split('`');
		if(strItemSets.Length <= 0) {
			return;
		}
		// Positions 0 to 3 become numbers; 4 and 5 are kept as raw strings, so a backtick inside
		// the text would shift the voice name.
		nResNo = HString.ToAtoi(strItemSets[0]);
		nEpisodeTextItemNo = HString.ToAtoi(strItemSets[1]);
		nHeroNo = HString.ToAtoi(strItemSets[2]);
		nType = HString.ToAtoi(strItemSets[3]);
		strText = strItemSets[4];
		strVoiceResName = strItemSets[5];
	}
}
