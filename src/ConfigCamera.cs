using UnityEngine;

/**
 * A class used to place the editor camera onto the level
 * and preview views of the Level
 * 
 * @version 1.0
 */ 
public class ConfigCamera : MonoBehaviour {

    public MainMenu mainMenu;
    private Camera cam;
    private float width;
    private float menuWidth;
    private float menuX;

    // Use this for initialization
    void Start () {
        cam = gameObject.GetComponent<Camera>();
        width = cam.pixelWidth;
        menuWidth = mainMenu.GetComponent<RectTransform>().sizeDelta.x;
    }

    // Update is called once per frame
    void Update () {
        menuX = mainMenu.GetComponent<RectTransform>().transform.position.x;
        // Viewport x offset is (menuWidth/2 + menuX)/width, a fraction of the screen; e.g. a
        // 400-wide menu at x=200 with width 1600 gives 0.25.
        cam.rect = new Rect(new Vector2((-1) * (-menuWidth / 2 - menuX) / width, 0), new Vector2(1, 1));
    }
}
