/*
 * When the player enters the trigger, it counts the coin, hides its first child, plays the coin
 * sound and shows the particle object, then destroys itself after three seconds.
 */
using UnityEngine;

public class CoinTrigger : MonoBehaviour 
{
    public GameObject objParticle;
	void Start () 
	{
		
	}
	
	private void OnTriggerEnter(Collider col)
	{
       if(col.gameObject.tag.Equals("Player"))
        {
          HideChild();
          Destroy(this.gameObject , 3f);   
        }
	}
    void HideChild()
    {
        // Disabling the collider first keeps later triggers during the delay from counting the
        // same coin again.
        GetComponent<BoxCollider>().enabled = false;
        Constants._coinsCount++;
        transform.GetChild(0).gameObject.SetActive(false);
        AudioManager._Instance.OnCoinCollection();
        if (objParticle)
        {
            objParticle.SetActive(true);
            
        }
    }
	void Update () 
	{
			
	}
}
