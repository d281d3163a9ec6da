using UnityEngine;
using UnityEngine.UI;

public class UIRewrdPopup : MonoBehaviour {

	public Image Icon;
	public Text Label;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	void SetReward()
	{

	}
}
