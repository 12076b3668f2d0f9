/*
 * Fits the main orthographic camera to the screen aspect every frame. UpdateCamera chooses the
 * 16:10 layout for aspect about 1.59 and up, and 4:3 otherwise. SwitchMode toggles the side
 * border, sets the size to a width constant divided by the aspect with a floor, and moves the
 * buttons. CameraSetSize keeps the top edge at the anchor recorded in Start and raises SizeChanged
 * only on a real change. Start must run first, since it caches the anchor and RectTransforms.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public enum AspectMode
    {
        None = 0,           // Пропорции экрана неопределены

        Mode4x3,            // Пропорции 4:3
        Mode16x10,          // Пропорции 16:10
        Mode16x9,           // Пропорции 16:9
    }

    /// <summary>
    /// Raised only from CameraSetSize, after the size differs by more than 0.01.
    /// </summary>
    public event System.Action SizeChanged;

    [Header("Buttons")]
    public GameObject buttonPause;
    public GameObject buttonHelp;
    public GameObject buttonSelect;

    [Header("Borders")]
    public GameObject borderSide;

    private AspectMode currentMode;
    private Vector3 anchorPoint;
    private RectTransform buttonPauseRectTransform;
    private RectTransform buttonHelpRectTransform;
    private RectTransform buttonMenuRectTransform;

    [Header("Screen Ratio")]
    public float SizeMode4x3 = 7.625f;
    public float SizeMode4x3Min = 7.625f;
    public float SizeMode16x10 = 7.65f;
    public float SizeMode16x10Min = 6.75f;
    public float SizeMode16x9 = 6.75f;

    /// <summary>
    /// Runs every frame so window resizes are caught; the 0.01 threshold in CameraSetSize keeps
    /// unchanged sizes from firing events.
    /// </summary>
    public void Update()
    {
        UpdateCamera();
    }

    public void UpdateCamera()
    {
        AspectMode mode = AspectMode.None;
        var cam = Camera.main;
        const float ACCURACY = 0.01f;

        // ACCURACY lets 1.59 count as 16:10; wider screens such as 16:9 (1.78) land here too.
        if (1.6f <= (cam.aspect + ACCURACY))
        {
            mode = AspectMode.Mode16x10;
        }
        else
        {
            mode = AspectMode.Mode4x3;
        }
        SwitchMode(mode);
        currentMode = mode;
    }

    public void SwitchMode(AspectMode mode)
    {
        switch (mode)
        {
            case AspectMode.Mode4x3:
                borderSide.SetActive(false);
                // With defaults, 4:3 gives 7.625/1.333=5.72, raised to 7.625. 16:10 gives 4.78 and
                // 16:9 gives 4.30, both raised to 6.75 in the next case.
                float camSize = SizeMode4x3 / Camera.main.aspect;
                camSize = Mathf.Max(SizeMode4x3Min, camSize);
                CameraSetSize(camSize);
                SetButtonsPosition(false);
                break;

            case AspectMode.Mode16x10:
                borderSide.SetActive(true);
                float camSize2 = SizeMode16x10 / Camera.main.aspect;
                camSize2 = Mathf.Max(SizeMode16x10Min, camSize2);
                CameraSetSize(camSize2);
                SetButtonsPosition(true);
                break;

            case AspectMode.Mode16x9:
                borderSide.SetActive(true);
                float camSize3 = SizeMode16x9 / Camera.main.aspect;
                CameraSetSize(camSize3);
                SetButtonsPosition(true);
                break;
        }
    }

    protected void Start()
    {
        var cam = Camera.main;
        // Anchor is the top edge of the starting view: camera center plus half its height.
        anchorPoint = cam.transform.localPosition + Vector3.up * cam.orthographicSize;
        buttonPauseRectTransform = buttonPause.GetComponent<RectTransform>();
        buttonHelpRectTransform = buttonHelp.GetComponent<RectTransform>();
        buttonMenuRectTransform = buttonSelect.GetComponent<RectTransform>();
        UpdateCamera();
    }

    private void CameraSetSize(float size)
    {
        const float ACCURACY = 0.01f;
        var cam = Camera.main;

        // 0.01f - минимальная погрешность
        if (ACCURACY < Mathf.Abs(cam.orthographicSize - size))
        {
            cam.orthographicSize = size;
            // Keeps the top edge fixed. Anchor y 5 with new size 6.75 puts the camera center at y
            // -1.75.
            cam.transform.localPosition = anchorPoint + Vector3.down * size;
            if (SizeChanged != null)
                SizeChanged();
        }
    }

    private void SetButtonsPosition(bool isTop)
    {
        if(isTop)
        {
            // Pause and select share one spot; the top layout is used for the wide modes, the
            // bottom for 4:3.
            buttonPauseRectTransform.anchoredPosition = new Vector2(41.5f, -39.5f);
            buttonHelpRectTransform.anchoredPosition = new Vector2(41f, -135f);
            buttonMenuRectTransform.anchoredPosition = new Vector2(41.5f, -39.5f);
        }
        else
        {
            buttonPauseRectTransform.anchoredPosition = new Vector2(38f, -563.5f);
            buttonHelpRectTransform.anchoredPosition = new Vector2(135, -563.5f);
            buttonMenuRectTransform.anchoredPosition = new Vector2(38f, -563.5f);
        }
    }
}
