/*
 * Defines a curve by its control points and evaluates it by repeated linear interpolation.
 * GetPosition is what cars sample with a weight, GetLength adds up lineResolution chords, and
 * OnDrawGizmos draws the sampled curve and the gray control polygon in the editor.
 */
using UnityEngine;

public class Curve : MonoBehaviour
{
		public GameObject[] points;
		public int lineResolution = 10;
		public Color color = Color.green;

		void Start ()
		{	
		}

		void Update ()
		{
		}
		
		void OnDrawGizmos ()
		{	
				Gizmos.color = color;

				if (allPointsLegit() && points.Length > 1) {
						for (int i = 0; i < lineResolution; i++) {
								float index = i * (1f / lineResolution);
								float index2 = ((i + 1) * (1f / lineResolution));
								Gizmos.DrawLine (GetPosition (index), GetPosition (index2));
						}
						Gizmos.color = Color.gray;
						for (int i = 0; i < points.Length - 1; i++) {
								Vector3 p1 = points [i].transform.position;
								Vector3 p2 = points [i + 1].transform.position;
								Gizmos.DrawLine (p2, p1);
						}
				}
				// Any other color assigned is drawn for one pass and then replaced by green.
				color = Color.green;
		}
		
		bool allPointsLegit ()
		{
				if (points == null) {
						return false;
				}
				bool allLegit = true;
				foreach (GameObject go in points) {
						if (go == null)
								allLegit = false;
				}
				return allLegit;
		}
		
		public Vector3 GetPosition (float weight)
		{	
				// With a null point or fewer than two points, the object's own position is
				// returned.
				if (allPointsLegit() && points.Length > 1) {
						Vector3[] tempArray = new Vector3[points.Length];
						for (int i = 0; i < tempArray.Length; i++) {
								tempArray [i] = points [i].transform.position;
						}
		
						Vector3[] iterationArray = null;
						// iterates so long until i reach the final 1 arraypoint
						while (iterationArray == null || iterationArray.Length > 1) {
								iterationArray = new Vector3[tempArray.Length - 1];
								for (int i = 0; i < iterationArray.Length; i++) {
										// Each pass turns n points into n-1; with three points at
										// weight 0.5, the first pass gives two midpoints and the
										// second their midpoint. Weights outside 0 to 1
										// extrapolate past the ends.
										iterationArray [i] = tempArray [i] + weight * (tempArray [i + 1] - tempArray [i]);
								}
								tempArray = iterationArray;
						}
		
						return iterationArray [0];
				}
				return this.transform.position;
		}
		
		public float GetLength ()
		{
				float length = 0.0f;
				Vector3 next = GetPosition (0.0f);
				float index = 1f / lineResolution;
	
				// Sums the distances between samples spaced 1/lineResolution apart.
				while (index <= 1f) {
						Vector3 p1 = GetPosition (index);
						length += Vector3.Distance (next, p1);
						next = p1;
						index += (1f / lineResolution);
				}
				return length;
		}
}
