using UnityEngine;

/// <summary>
/// Keeps a separate point score and passes each event on to the Rating on the same object.
/// </summary>
public class Score : MonoBehaviour {

    public int mScore;									// Might not be necessary

    public int mScorePerCar = 10;						// The score for a successful road
    public int mScoreLossPerEscape = 100;				// The score lost per escape
    public int mScoreForCapture = 50;					// The score for a capture
    private Rating mRating;								// A reference to the rating script

	private SoundManager soundMngr;

    // Use this for initialization
    void Start() {
		soundMngr = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManager> ();
        // Expects Rating on this same GameObject.
        mRating = gameObject.GetComponent<Rating>();        
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Call to count the score if a car exits the roadway
    /// </summary>
    public void CarExited() {
        mScore += mScorePerCar;
        mRating.CarLeftRatingGain();
    }

    /// <summary>
    /// call to count the score if a criminal escapes
    /// </summary>
    public void BadGuyEscape() {
        mScore -= mScoreLossPerEscape;
        mRating.CriminalEscapeRatingLoss();
    }

    /// <summary>
    /// Call to count the score if a criminal is captured
    /// </summary>
    public void BadGuyCapture() {
        mScore += mScoreForCapture;
        mRating.CriminalCaptureRatingGain();
    }
}
