using UnityEngine;

/// <summary>
/// Draws a texture cursor that follows the mouse and swaps image while the left button is held.
/// </summary>
public class Mouse : MonoBehaviour {

    public Texture2D mouseCursor;        // The mouse image texture
    public Texture2D mouseClicked;       // The mouse image when clicked        
    public float mouseWidth = .1f;       // Scale width modifier
    public float mouseHeight = .1f;      // Scale height modifier

    private Vector2 MousePos;            // The mouse position
    private GUIStyle style;              // The style of the mouse

	// Use this for initialization
	void Start () {

        // Instantiate a new Style
        style = new GUIStyle();

        // Set the texture to the cursor
        style.normal.background = mouseCursor;
    
    }
	
	// Update is called once per frame
	void Update () {

        // Hide the normal mouse
        Screen.showCursor = false;

        // Get the mouse position
        MousePos = Input.mousePosition;
	
	}

    void OnGUI()
    {
        // Button down and up events come through OnGUI, so the image changes on press and reverts
        // on release.
        if (Input.GetMouseButtonDown(0))
        {
            style.normal.background = mouseClicked;
        }else if (Input.GetMouseButtonUp(0))
        {
            style.normal.background = mouseCursor;
        }

        // Defines the rectangle of the mouse (From current position to screen size)
        Rect mouseRectangle = new Rect(MousePos.x, Screen.height - MousePos.y, Screen.width *  mouseWidth, Screen.height * mouseHeight);

        // Finally renders the GUI box of the mouse
        GUI.Box(mouseRectangle, string.Empty, style);
    }
}
