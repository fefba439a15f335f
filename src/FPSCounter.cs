/*
 * Shows a smoothed frame time and frame rate in a UI text that survives scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public Text m_text;

    float deltaTime = 0.0f;
    
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    void Update()
    {
        // This is an exponential average with weight 0.1, starting from 0. With steady 0.016s
        // frames, the first reading is 0.0016s (625 fps), and it converges over a few dozen
        // frames.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);

        m_text.text = text;
    }
}
