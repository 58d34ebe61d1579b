using UnityEngine;

public class DrawLongCamera : MonoBehaviour
{
    public Camera longCamera;
    public GameObject longContainer;

    [HideInInspector]
    public GameObject anchor;    

    private Camera uiCam;
    

    /// <summary>
    /// Finds the UI camera once, then moves the long camera's viewport so its centre sits over the
    /// anchor.
    /// </summary>
    public void SetCameraData()
    {
        uiCam = uiCam == null ? NGUITools.FindCameraForLayer(anchor.layer) : uiCam;

        // Integer division happens first, so an odd width loses its half pixel: 1081 gives 540.
        float w = Screen.width / 2;
        float h = Screen.height / 2;

        //获取anchor对应的屏幕坐标
        Vector3 anchorScreenPos  = uiCam.WorldToScreenPoint(anchor.transform.position);

        // Viewport offset as a fraction of the whole screen; with a width of 1080, an anchor at x
        // 810 gives (810-540)/1080 = 0.25.
        longCamera.rect = new Rect((anchorScreenPos.x - w) / Screen.width, (anchorScreenPos.y - h) / Screen.height, 1, 1);


    }
}
