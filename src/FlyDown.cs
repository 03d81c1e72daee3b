/*
 * Moves tron down while a UI button is held, stopping at local height 25 or once a downward ray
 * finds a Floor-tagged collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FlyDown : MonoBehaviour
{
	public bool buttonpressed;
	public Transform tron;
	public float downSpeed = 100.0f;
	public float rayheight = 2.0f;
	public bool grounded;
	public Transform groundCheck;
	private int layer;
	private Animator anim;
	


	// Use this for initialization
	void Start ()
	{
		layer = LayerMask.GetMask("Ground");
		anim = tron.gameObject.GetComponent<Animator>();
}
	
	// Update is called once per frame
	void Update ()
	{



		// Reset every frame so grounded reflects only this frame's raycast.
		grounded = false;

		Ray ray = new Ray(tron.position, Vector3.down);
		
		Debug.DrawRay(tron.position, Vector3.down * rayheight);
		RaycastHit hit;
		
		// With rayheight 2, a floor 3 units below is missed and grounded stays false.
		if(Physics.Raycast(ray, out hit, rayheight))
		{
			if (hit.collider.tag == "Floor")
			{
				grounded = true;
			}
		}

		if (buttonpressed) {
			if (tron.localPosition.y > 25.0f && !grounded) {
				// At downSpeed 100 and 60 fps this moves about 1.67 units a frame, so tron can end
				// slightly below 25.
				tron.Translate (0, -downSpeed * Time.deltaTime, 0);

			}

		}
	}

	/// <summary>
	/// Start must run first so anim is set.
	/// </summary>
	public void buttonpress(BaseEventData args){

		buttonpressed = true;
		anim.SetBool("FlyDownword", true);
	}

	public void buttonpressN(BaseEventData args){

		buttonpressed = false;
		anim.SetBool("FlyDownword", false);
	}

}
