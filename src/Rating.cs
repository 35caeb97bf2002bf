using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the mayor rating, floating score markers and the game over state.
/// </summary>
public class Rating : MonoBehaviour {

    public Texture m_backgroundImage;
    public Texture m_arrowUPImage;
    public Texture m_arrowDOWNImage;
    
    public Vector2 m_interfaceDest;

	public Camera gameOverCamera;					// The camera for the gameOver screen

	public float m_uiSpeed = 10;
    private List<HappyScruct> m_uiArray;

    public GUISkin m_newSkin;
    private bool mIsEmployed = true;
  
	public int mStartRating = 50;						// The starting rating for the overall game
    public int mRatingGainOnCapture = 5;				// The rating for the captures
    public int mRatingLossOnEscape = 15;				// The rating lost per escape
    public int mRatingGainOnCarLeave =1;				// The rating for each car leaving

	/// <summary>
	/// Built from the screen size at creation, so these boxes do not follow later resolution
	/// changes.
	/// </summary>
	private Rect gameOverRect = new Rect(0 + Screen.width *0.3f, 0+ Screen.height* 0.4f, Screen.width *0.4f, Screen.height* 0.2f);
	private Rect RatingRect = new Rect(0 + Screen.width *0.02f, 0 + Screen.height* 0.02f, Screen.width *0.07f, Screen.height* 0.15f);
	private int mRating;
    public int maxRating = 100;
    public Camera m_camera;

	private SoundManager soundMngr;

	// Use this for initialization
	void Start () {

		soundMngr = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManager> ();

        // Set the rating to the normalised starting number
        mRating = mStartRating;

        // Disable the game over camera until it is needed
        gameOverCamera.camera.enabled = false;
		Time.timeScale = 1.0f;

        // set the array to a new list
        m_uiArray = new List<HappyScruct>();

        // dynamically scale the interfae position
        m_interfaceDest = new Vector2(Screen.width / 2 + 80, m_interfaceDest.y);
    }
	
	// Update is called once per frame
	void Update () {

        // Checked every frame; once at zero or below, the game over sound replays each frame and
        // time stays frozen.
        if (mRating <= 0)
        {
			soundMngr.PlayGameOver();
			mIsEmployed = false;
            Time.timeScale = 0.0f;
            gameOverCamera.enabled = true;
        }

        for (int j = 0; j < m_uiArray.Count; j++)
        {

            HappyScruct scruct = m_uiArray[j];
            scruct.m_position = Vector2.Lerp(scruct.m_position, m_interfaceDest, m_uiSpeed * Time.deltaTime);
            m_uiArray[j] = scruct;

            // A marker adds its score to the rating 3 seconds after it spawned, for example -2
            // from an angry road.
            if (Time.time >= scruct.m_birth + 3)
            {
                mRating += scruct.m_score;
                // Removing inside the forward loop shifts the next marker into slot j, so it is
                // skipped until the next frame.
                m_uiArray.RemoveAt(j);
            }
        }
	}

    void OnGUI()
    {
        GUI.skin = m_newSkin;

        // render the title bar for rating
        GUI.DrawTexture(new Rect(Screen.width / 2 - 300, 0, 600, 50), m_backgroundImage);
        GUI.Label(new Rect(Screen.width / 2 - 100, 0, Screen.width / 2, 50), "Mayor Rating: ");
        GUI.Label(new Rect(Screen.width / 2 + 75, 0, Screen.width / 2, 50), mRating.ToString());

        // render the ude elements
        for (int j = 0; j < m_uiArray.Count; j++)
        {           
            GUI.DrawTexture(new Rect(m_uiArray[j].m_position.x, m_uiArray[j].m_position.y, 25, 25), m_uiArray[j].m_texture);
            GUI.Label(new Rect(m_uiArray[j].m_position.x + 20, m_uiArray[j].m_position.y, 25, 25), m_uiArray[j].m_score.ToString(), "label");
        }        
    }

    /// <summary>
    /// Capture gains are capped at maxRating; marker scores added in Update are not capped.
    /// </summary>
    public void CriminalCaptureRatingGain() {
        mRating += mRatingGainOnCapture;
        if (mRating > maxRating) {
            mRating = maxRating;
        }
    }

    public void SpawnScore(Vector3 _pos, bool _good, int _score) {
        // declare a new uiThing
        HappyScruct toSpawn;

        // declare a birth time
        toSpawn.m_birth = Time.time;

        // declare the type of texture to render
        if (_good)
            toSpawn.m_texture = m_arrowUPImage;
        else
            toSpawn.m_texture = m_arrowDOWNImage;

        // convert the world position to a screen position
        Vector3 screenPosition = m_camera.WorldToScreenPoint(_pos);
        // WorldToScreenPoint has y going up while GUI has y going down, so flip it
        toSpawn.m_position = new Vector2(screenPosition.x,Screen.height - screenPosition.y);

        // set the score
        toSpawn.m_score = _score;

        // finally add it
        m_uiArray.Add(toSpawn);
    }

    /// <summary>
    /// No floor here; the rating can drop below zero and Update then ends the game.
    /// </summary>
    public void CriminalEscapeRatingLoss() {
        mRating -= mRatingLossOnEscape;
    }

    public void CarLeftRatingGain() {
        mRating += mRatingGainOnCarLeave;
        if (mRating > maxRating) {
            mRating = maxRating;
        }
    }

    /// <summary>
    /// Value type, so Update must write the changed copy back into the list.
    /// </summary>
    public struct HappyScruct {
        public Texture m_texture;
        public Vector2 m_position;
        public int m_score;
        public float m_birth;

        public void SetPos(Vector2 _in) {
            m_position = _in;
        }
    };
    
}
