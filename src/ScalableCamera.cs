/*
 * Sets an orthographic camera's size from the screen's aspect ratio relative to a base resolution.
 * On a UI camera it also scales the transform uniformly by that same size.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScalableCamera : MonoBehaviour
{
    public bool UI_Camera;

    public float baseWidth;
    public float baseHeight;

    float baseRatio;

    float currentSize;
    float aspectRatio;
    float differSize;
    float resultSize;

    Scene scene;


    // Use this for initialization
    void Start()
    {
        baseRatio = baseWidth / baseHeight;
        currentSize = transform.GetComponent<Camera>().orthographicSize;

        Scailing();

        scene = SceneManager.GetActiveScene();
        if (UI_Camera)
        {
                transform.localScale = new Vector3(resultSize, resultSize, resultSize);
        }
    }

    void Scailing()
    {
        aspectRatio = (float)Screen.width / Screen.height;
        differSize = currentSize / aspectRatio;
        // The size is scaled by baseRatio / aspectRatio. With a 720×1280 base (0.5625) and size 5,
        // a 1080×2160 screen (0.5) gives 5 / 0.5 × 0.5625 = 5.625.
        resultSize = differSize * baseRatio;

        transform.GetComponent<Camera>().orthographicSize = resultSize;
    }
}
