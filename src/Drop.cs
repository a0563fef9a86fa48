/*
 * Removes a water drop when it touches a collider tagged "pic" or falls below y = -10.
 */
using UnityEngine;

//Капля воды
public class Drop : MonoBehaviour {
	
	void OnTriggerEnter2D(Collider2D target){
		if(target.tag=="pic"){
			Destroy(gameObject);
		}
	}
	
	//Ресет капель
	void Update ()
	{
		if(transform.position.y<-10)
			Destroy(gameObject);
	}
}
