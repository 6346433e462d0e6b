/*
 * Mirrors a camera's image left to right when flipHorizontal is set, by scaling the X axis of its
 * projection before culling, and inverts face culling only while this camera renders. It also pins
 * cameras named BackCamera, LeftCamera or RightCamera to a local height of 2.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class MirrorFlipCamera : MonoBehaviour {
    Camera camera;
    public bool flipHorizontal;

    void Awake() {
        camera = GetComponent<Camera>();
    }
    void OnPreCull() {
        // Resetting both matrices each frame rebuilds them from the camera settings, so the -1
        // scale is applied once; without the reset it would compound and the image would flip back
        // every other frame.
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        // X is -1 only when flipping; Y and Z keep their scale.
        Vector3 scale = new Vector3(flipHorizontal ? -1 : 1, 1, 1);
        camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(scale);

        Vector3 pos = camera.transform.localPosition;
        
        if(gameObject.name == "BackCamera") {
            // 리플렉션 카메라 위치 셋팅
            camera.transform.localPosition = new Vector3(pos.x, 2.0f, pos.z);
        } else if(gameObject.name == "LeftCamera") {
            camera.transform.localPosition = new Vector3(pos.x, 2.0f, pos.z);
        } else if(gameObject.name == "RightCamera") {
            camera.transform.localPosition = new Vector3(pos.x, 2.0f, pos.z);
        }
    }
    void OnPreRender() {
        // Mirroring reverses triangle winding, so culling is inverted to keep front faces visible;
        // OnPostRender restores it so later cameras render normally.
        GL.invertCulling = flipHorizontal;
    }
    void OnPostRender() {
        GL.invertCulling = false;
    }
}
