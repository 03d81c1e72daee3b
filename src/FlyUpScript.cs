/*
 * Raises tron while a UI button is held, up to local height 150, mirroring the held state into its
 * Animator.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FlyUpScript : MonoBehaviour {



public bool buttonpressed;
public Transform tron;


public float upSpeed= 100.0f;
private Animator anim;



// Use this for initialization
void Start () {

	anim = tron.gameObject.GetComponent<Animator>();



}

// Update is called once per frame
void Update () {



	if (buttonpressed) {
		if (tron.localPosition.y <150 ) {

			// The last step can pass 150 by up to one frame's movement.
			tron.Translate (0, upSpeed * Time.deltaTime, 0);
		}

	}


}

public void buttonpress(BaseEventData args){

	buttonpressed = true;
	anim.SetBool("FlyUpword", true);
}
public void buttonpressN(BaseEventData args){

	buttonpressed = false;
	anim.SetBool("FlyUpword", false);
}

}
