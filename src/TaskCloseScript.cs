using UnityEngine;

public class TaskCloseScript : MonoBehaviour {

	/// <summary>
	/// Must be assigned before close is called, or close throws.
	/// </summary>
	public GameObject image;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void close(){
		image.SetActive(false);
	}
}
