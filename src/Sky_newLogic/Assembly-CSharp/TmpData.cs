using System.Collections.Generic;

using UnityEngine;

using P31RestKit;

public class TmpData
{
	public List<int> ltRemainNotices = new List<int>();
}
