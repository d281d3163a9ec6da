/*
 * Plain data holder for one story element's type, index, values, position, resource name, sprite
 * and audio clip.
 */
using UnityEngine;

public class VzPreDataItem
{
    public int nType;
    public int nIndex;
    public int nData;
    public float fPosX;
    public float fPosY;
    public string strData = string.Empty;
    public string strResName = string.Empty;
    public Sprite spriteData;
    public AudioClip audioClip;
    public bool bPreLoaded;

    public VzPreDataItem()
    {

    }

}
