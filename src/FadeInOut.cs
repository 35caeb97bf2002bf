using UnityEngine;

/// <summary>
/// Pulses the material alpha between 1 and minAlpha over fadeInOutTime.
/// </summary>
public class FadeInOut : MonoBehaviour
{
		public float minAlpha = 0.5f;
		public float fadeInOutTime = 3.0f;
		float fadeTimer = 0;
		bool isFading = true;

		void Start ()
		{
				
		}

		void Update ()
		{
				// lowers alpha while fading.
				if (isFading)
						fadeTimer += Time.deltaTime;
				// raises alpha again otherwise.
				else
						fadeTimer -= Time.deltaTime;
				Color currColor = gameObject.renderer.material.color;
				// sets alpha cascading to timer on the flow curve of one minus
				currColor.a = 1 - fadeTimer / fadeInOutTime;
				
				// sets color alpha
				gameObject.renderer.material.color = currColor;
				// if alpha are the particular values, this will do the wanted action
				if (currColor.a <= minAlpha || currColor.a >= 1f)
						isFading = !isFading;
		}
}
