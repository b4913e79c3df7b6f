/*
 * Moves the camera it sits on along x to track a target Transform in LateUpdate; a static Instance
 * lets other code set the target or pause tracking.
 */
using UnityEngine;

public enum CameraMode
{
    FollowTarget_Point
}

/// <summary>
/// 摄像机移动：FollowTarget_Point模式下每帧把摄像机的x对准目标点（拖动屏幕移动的是目标点）。
/// 主角死后暂停移动。
/// </summary>
public class CameraMove : MonoBehaviour
{
    public static CameraMove Instance { get; private set; }

    private CameraMode cameraMode;
    private Transform target;
    private bool isPause;

    void Awake()
    {
        // The newest CameraMove takes the instance; OnDestroy clears it only if it is still this
        // one.
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void SetCameraMode(CameraMode mode, Transform target)
    {
        cameraMode = mode;
        this.target = target;
        // Setting a mode also resumes a paused camera.
        isPause = false;
    }

    public void PauseMove()
    {
        isPause = true;
    }

    void LateUpdate()
    {
        if (isPause || target == null)
        {
            return;
        }
        switch (cameraMode)
        {
            case CameraMode.FollowTarget_Point:
                // Only x follows the target; y and z keep the camera's own values.
                transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
                break;
        }
    }
}
