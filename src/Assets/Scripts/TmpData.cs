/*
 * Runtime-only holder with one list of remaining notice numbers. DataManager's load and save calls
 * do not touch it.
 */
using System.Collections.Generic;

using UnityEngine;


public class TmpData
{
	public List<int> ltRemainNotices = new List<int>();
}
