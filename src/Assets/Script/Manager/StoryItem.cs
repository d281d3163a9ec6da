/*
 * Pressing a story entry asks the UIHero(Clone) object to preview an item, and releasing it asks
 * it to stop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StoryItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        // The index comes from this object's own name, such as Story_2 giving 2.
        GameObject.Find("UIHero(Clone)").SendMessage("PreviewItem", int.Parse(gameObject.name.Split('_')[1]));

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameObject.Find("UIHero(Clone)").SendMessage("UnPreviewItem");
    }    
}
