using UnityEngine;
using System.Collections;

public class VisualPopups : MonoBehaviour {
	
	//Objects To holds reference to
	public GameObject icon;
	public GameObject ping;
	
	//Variables for the icon
	public float mLifeTime = 1.0f;
	private float mlifeTimer = 0;
	public bool mMove = true;
	public Vector3 mMoveDirection = Vector3.up;
	public float mMoveSpeed = 1.0f;
	public bool mFade = true;
	public bool billboard = true;
	public float pingStartSize = 0.5f;
	public float pingEndSize = 2.0f;
	public float timeTillDestruction = 8.0f;
	
	
	//Camera reference
	private GameObject mCamera;
	
	// Use this for initialization
	void Start () {
		mCamera = Camera.main.gameObject;
		// The ping grows over the first half of timeTillDestruction and the object is destroyed
		// after the second half; with 8, that is 4 s growing and 4 s waiting.
		StartCoroutine(FadeOut());
	}
	
	// Update is called once per frame
	void Update () {
		
		//Do logic
		mlifeTimer += Time.deltaTime;
		
		//Logic for fading
		if(mFade)
		{
			
		}
		
		//Move logic
		if(mMove)
		{
			//We are moving
			gameObject.transform.Translate(mMoveDirection * mMoveSpeed * Time.deltaTime,Space.World);
		}
		
		//Billboarding
		if(billboard)
		{
			// Turns the icon toward the main camera every frame.
			gameObject.transform.LookAt(mCamera.transform,Vector3.up);
		}
		
		//Position Logic
		//Grab the actual pos
		if(Camera.main.WorldToScreenPoint(transform.position).x < Screen.width * 0.25)
		{
		}
		
	}
	
	IEnumerator FadeOut()
	{
		if(ping != null)
		{
			
			ping.transform.localScale = new Vector3(pingStartSize,pingStartSize,pingStartSize);
			
			
			
			float t = 0;
			// If ping is null, nothing runs here and the object is never destroyed by this
			// coroutine.
			while(t < timeTillDestruction/2)
			{
				float size = Mathf.Lerp(pingStartSize,pingEndSize,t / (timeTillDestruction/2));
				ping.transform.localScale = new Vector3(size,size,size);
				
				yield return null;
				t+= Time.deltaTime;
			}
			
			// With mFade off, the popup stays after the ping stops growing.
			if(mFade)
			{
				yield return new WaitForSeconds(timeTillDestruction/2);
				Destroy(this.gameObject);
			}
		}
		
	}
}
