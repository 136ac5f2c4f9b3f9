/*
 * Counts frames over windows of just over a second and draws the last count as an FPS label near
 * the top-right corner of the screen each GUI pass.
 */
using UnityEngine;

public class DrawFPS : MonoBehaviour
{
    private int _fps;                                               // FPS
    private int _lastFPS;                                           // Last FPS
    private float _time;                                            // Time
    private GUIStyle _text;                                         // GUIStyle
    private Rect _textRect;                                         // Text rect

    void Awake()
    {
        _time = Time.time;
        _text = new GUIStyle();
        _textRect = new Rect(Screen.width - 25, 5, 30, 30);
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        if(Time.time - _time <= 1.0f)
        {
            // Frames within one second of _time are counted; the first frame past the window
            // closes it.
            _fps++;
        }
        else
        {
            // The +1 counts the frame that closes the window.
            _lastFPS = _fps + 1;
            _time = Time.time;
            _fps = 0;
        } 
    }

    void OnGUI()
    {
        GUI.Label(_textRect, "FPS : " + _lastFPS, _text);
    }
}
