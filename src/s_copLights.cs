using UnityEngine;
/* s_copLights.cs
 * Turns the cop lights on and off depending on otherLights state,
 * or uses delay to set the lights */
public class s_copLights : MonoBehaviour {
	public GameObject m_otherLight;
	public float m_time_c;
	public float m_delay = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(m_otherLight != null)
		{
			// Always the opposite of the other light, so a pair of lights takes turns.
			light.enabled = !m_otherLight.light.enabled;
		}
		else
		{
			// A light with no partner switches every m_delay seconds.
			if(Time.time >= m_time_c + m_delay)
			{
				m_time_c = Time.time;
				light.enabled = !light.enabled;
			}
		}
	}
}
