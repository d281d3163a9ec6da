using UnityEngine;
using UnityEngine.EventSystems;

public class CoupleItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OnPointerDown(PointerEventData eventData)
	{
		GameObject.Find( "UIDate(Clone)" ).SendMessage( "PreviewItem" );
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		GameObject.Find( "UIDate(Clone)" ).SendMessage( "UnPreviewItem" );
	}
}
