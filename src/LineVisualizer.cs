/*
 * Bobs this object up and down with the loudness of the audio output: each frame the summed sample
 * magnitudes, once scaled, offset its starting local height.
 */
using UnityEngine;

public class LineVisualizer : MonoBehaviour {

	private int detail = 15050;

	private float amplitude = 0.007f;
	private float randomAmplitude = 1f;

	public float startPosition;

	// Use this for initialization
	void Start () {

		startPosition = transform.localPosition.y;
		randomAmplitude = Random.Range (0.5f, 4f);
	}
	
	// Update is called once per frame
	void Update () {
		float[] piece = new float[detail];

		AudioListener.GetOutputData (piece, 0);
		float value = 0;
		for (int i = 0; i < piece.Length; i++) {
			value = value + System.Math.Abs (piece [i]);
		}
		Vector3 pos = transform.localPosition;
		// Example: samples summing to 100 with randomAmplitude 2 give 100 × 0.007 × 2 = 1.4 above
		// startPosition.
		pos.y = ((value * amplitude) * randomAmplitude) + startPosition;
		transform.localPosition = pos;
	
	}

}
