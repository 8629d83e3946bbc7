using UnityEngine;

/// <summary>
/// The main camera sits under the orbiter and turns around with it; the orbiter's rotation is the
/// user's turn of the camera.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public Transform orbiter;

    private float backupOrbiterHeight;
    private Quaternion backupOrbiterRotation = Quaternion.identity;
    private Vector3 backupCameraPosition;

    public void SetCamera(Vector3 position, float orbiterHeight, bool resetUserSetting)
    {
        orbiter.localPosition = new Vector3(orbiter.localPosition.x, orbiterHeight, orbiter.localPosition.z);
        Camera.main.transform.localPosition = position;
        if (resetUserSetting)
            orbiter.localRotation = Quaternion.identity;
    }

    public void BackupCamera()
    {
        backupOrbiterHeight = orbiter.localPosition.y;
        backupOrbiterRotation = orbiter.localRotation;
        backupCameraPosition = Camera.main.transform.localPosition;
    }

    public void RestoreCamera()
    {
        SetCamera(backupCameraPosition, backupOrbiterHeight, false);
        orbiter.localRotation = backupOrbiterRotation;
    }
}
