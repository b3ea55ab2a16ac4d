/*
 * Keeps the camera trailing a followed transform, sizes a 2D box collider to the area the main
 * camera shows, and turns a colour-inversion component on or off for fever mode.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController> {

	[SerializeField] private Transform _follow;
    [SerializeField] private BoxCollider2D _colliderCamera;

    [SerializeField] private CameraInvertColor _cameraInverter;

    public float offsetY = 1f;

    private Vector3 pos;

    private void Start() {
        Vector2 min = Vector2.zero;
        Vector2 max = new Vector2(Screen.width, Screen.height);
        // Width and height are the world-space distance between the screen's bottom-left and
        // top-right corners.
        _colliderCamera.size = new Vector2(Camera.main.ScreenToWorldPoint(max).x - Camera.main.ScreenToWorldPoint(min).x, Camera.main.ScreenToWorldPoint(max).y - Camera.main.ScreenToWorldPoint(min).y);
    }

    void Update() {
        pos = _follow.position;
        pos.z -= 10;
        pos.y += offsetY;
        // The step is capped at 15 world units per second, e.g. 0.25 units per frame at 60 fps, so
        // fast targets pull ahead of the camera.
        this.transform.position = Vector3.MoveTowards(this.transform.position, pos, Time.deltaTime * 15);
    }

    public void EnterFever() {
        _cameraInverter.enabled = true;
    }

    public void ExitFever() {
        _cameraInverter.enabled = false;
    }
}
