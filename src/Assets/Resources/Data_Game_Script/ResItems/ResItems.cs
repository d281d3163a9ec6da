/*
 * Base for resource items: a number, a type name and argument slots.
 */
using UnityEngine;
using System.Security.Cryptography;

public class ResItem
{
	public int nResNo = 0;
	
	public string strResType = string.Empty;
	
	public object[] objArg = null;
	public object[] objArgs = null;

	public ResItem()
	{
	}
}
