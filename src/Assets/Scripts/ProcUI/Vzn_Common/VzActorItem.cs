using UnityEngine;

public class VzActorItem
{
    public VzPreDataItem Body;
    public VzPreDataItem[] Face;
    public VzPreDataItem Acc;

    public int nVzActorIndex;
    public int nBodyOrder = 0;      // body 어떤 프리팹 위에 표시할 건지..
    public int nAccOrder = 0;       // acc 어떤 위치에 표시할 건지..
    public string Name = string.Empty;

    public VzActorItem()
    {
        Face = new VzPreDataItem[VzStoryData.MAX_FACE_COUNT];
    }
}
