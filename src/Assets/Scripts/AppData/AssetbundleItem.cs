using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 에셋번들 정보를 가지는 클래스
/// </summary>
public class AssetbundleItem {
    /// <summary>
    /// 에셋번들 이름
    /// </summary>
    public string Name;
	/// <summary>
	/// 에셋번들에 있는 파일 이름들
	/// </summary>
	public List<string> AssetNames;
	/// <summary>
	/// 에셋번들 정보를 가지는 인스턴스
	/// </summary>
	public AssetBundle AssetbunbleItem;
}
