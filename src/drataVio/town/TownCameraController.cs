/*
 * Moves the town camera by touch. A one-finger drag pans the camera, and a two-finger pinch sets
 * the field of view between 4 and 13. After either gesture the position is clamped to a box around
 * OFFSET, and the box grows as the view zooms in. Update ignores all input while the base class
 * reports the camera as locked or animating. The pinch baseline is captured when the second touch
 * begins. Pan speed and the clamp box depend on the field of view, so both are recomputed when it
 * changes.
 */
using drataVio.core;
using scene;
using UnityEngine;

namespace drataVio.town {
  public class TownCameraController : ACameraController {
    public static readonly CameraState STATE_DEFAULT = new CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 12, 1.8f);
    public static readonly CameraState STATE_INTRO_END = new CameraState(new Vector3(-2.08f, 7.15f, 128.78f), Quaternion.Euler(3.52f, -0.19f, 0.07f), 20, 1.8f, true);
    
        public static readonly CameraState STATE_BATTLE_DEFENSE = new CameraState(new Vector3(49.6f, -2.9f,  11.73f), Quaternion.Euler(4.1f, -16.2f, 4f),  6,   1, true);
    public static readonly CameraState STATE_BATTLE_START   = new CameraState(new Vector3(58.3f, -2.9f,  0.4f), Quaternion.Euler(4.69f, -16.56f, 4f), 5.5f, 1, true);
    public static readonly CameraState STATE_BATTLE_MIDDLE  = new CameraState(new Vector3(15.19f, -18.24f, 33.78f), Quaternion.Euler(-2.58f, -6.17f, 3.58f), 6, 1, true);
    public static readonly CameraState STATE_BATTLE_END     = new CameraState(new Vector3(-13.07f, -23.94f, 41.66f), Quaternion.Euler(-6.31f, 3.84f, -1.61f), 5, 1, true);

    public const float MAX_FIELD_OF_VIEW = 13f;
    public const float MIN_FIELD_OF_VIEW = 4f;

    /// <summary>
    /// Pinch baseline, captured when the second finger touches down. Each later frame compares
    /// against these values rather than the previous frame, so the zoom does not drift.
    /// </summary>
    Vector2 _zoomStartTouchPoint0;
    Vector2 _zoomStartTouchPoint1;
    float _zoomStartFieldOfView;
    float _zoomStartSqrDistance;
    Vector2 _zoomCenter;
    bool _isZooming;

    /// <summary>
    /// Centre of the pan box. Its z is also the fixed depth that ClampPosition always writes back.
    /// </summary>
    private static readonly Vector3 OFFSET = new Vector3(-2f, 5f, 0f);
    /// <summary>
    /// Half-size of the pan box at the widest field of view.
    /// </summary>
    private static readonly Vector3 RANGE  = new Vector3(18f, 11f);

    public const string IGNORE_DURING_VISIT_LAYER = "ignoreDuringVisit";
    public const string IGNORE_DURING_VISIT_AND_INTRO_LAYER = "ignoreDuringVisitAndIntro";

    void Start() {
      SetState(STATE_DEFAULT);
      // Computes pan speed and the clamp box once before any input arrives, so the first drag
      // already has a scale and limits.
      UpdateMoveScale();
      SetFovFactor();
    }

    bool _hasFovChanged = false;

    void Update() {
      if (IsLocked() || IsAnimating()) {
        return;
      }
      // Cleared every frame, so ClampPosition rebuilds the box only when a pinch in this same
      // frame changed the field of view.
      _hasFovChanged = false;
      // A drag is ignored while a pinch is still running, so lifting one finger does not make the
      // camera jump. It is also ignored when the finger is over UI.
      if (Input.touchCount == 1 && !_isZooming && !Utilities.IsPointerOverUIObject()) {

        Touch input = Input.GetTouch(0);

        if (input.phase == TouchPhase.Moved) {         
          
          // The camera moves opposite to the finger so the scene follows it. The pixel delta times
          // _moveScale gives the distance in world units.
          Vector3 delta = -input.deltaPosition;
          delta.Scale(_moveScale);
          ClampPosition(transform.localPosition + delta);
        }

      } else if (Input.touchCount == 2) {

        if (Input.GetTouch(1).phase == TouchPhase.Began) {

          _isZooming = true;
          _zoomStartTouchPoint0 = Input.GetTouch(0).position;
          _zoomStartTouchPoint1 = Input.GetTouch(1).position;
          _zoomStartFieldOfView = camera.fieldOfView;
          _zoomStartSqrDistance = (_zoomStartTouchPoint0 - _zoomStartTouchPoint1).sqrMagnitude;
          _zoomCenter = _zoomStartTouchPoint0 + (_zoomStartTouchPoint1 - _zoomStartTouchPoint0) / 2;

        } else if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved) {

          Vector2 tp0 = Input.GetTouch(0).position;
          Vector2 tp1 = Input.GetTouch(1).position;

          // The floor keeps the division below finite when the two fingers meet.
          float sqrMagnitude = Mathf.Max((tp0 - tp1).sqrMagnitude, 0.001f);
          // Ratio of the start distance to the current distance. For example, fingers that started
          // 200 px apart and are now 400 px apart give sqrt(40000/160000) = 0.5. A field of view
          // of 12 then becomes 6, so spreading the fingers zooms in.
          float factor = Mathf.Sqrt(_zoomStartSqrDistance / sqrMagnitude);

          float fieldOfView = camera.fieldOfView;
          camera.fieldOfView = Mathf.Clamp(_zoomStartFieldOfView * factor, MIN_FIELD_OF_VIEW, MAX_FIELD_OF_VIEW);

          _hasFovChanged = camera.fieldOfView != fieldOfView;
          if (_hasFovChanged) {
            UpdateMoveScale();
          }
          // Clamps again even without a drag, because the box changes size with the field of view.
          ClampPosition(transform.localPosition);
        }

      }

      // Zooming ends when the first touch lifts or is cancelled, or once no touch is left.
      if (_isZooming) {
        if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
          _isZooming = false;
        }
      }
    }

    void ClampPosition(Vector3 pos) {
      if (_hasFovChanged) {
        SetFovFactor();
      }
      // Pans only on x and y, and z is forced back to OFFSET.z.
      transform.localPosition = new Vector3(Mathf.Clamp(pos.x, _minClamp.x, _maxClamp.x), Mathf.Clamp(pos.y, _minClamp.y, _maxClamp.y), OFFSET.z);
    }

    void SetFovFactor() {
      // Scales RANGE by 1 at the widest field of view (13) and by 2 at the narrowest (4). At a
      // field of view of 8.5 the factor is 1.5, giving a half-size of (27, 16.5). With OFFSET (-2,
      // 5), x is then allowed from -29 to 25.
      Vector3 range = RANGE * (2 - (camera.fieldOfView - MIN_FIELD_OF_VIEW) / (MAX_FIELD_OF_VIEW - MIN_FIELD_OF_VIEW));
      _minClamp = OFFSET - range;
      _maxClamp = OFFSET + range;
      
    }

    Vector3 _moveScale;
    Vector2 _minClamp;
    Vector2 _maxClamp;

    void UpdateMoveScale() {
      
      // Pan distance per pixel grows with the field of view, so a drag covers more ground when
      // zoomed out. With the later 4.3 the combined factor is 27.95. At a field of view of 12 on a
      // 1080 px wide camera, x moves about 0.31 units per pixel.
      _moveScale = new Vector3(camera.fieldOfView / camera.pixelWidth, camera.fieldOfView / (camera.aspect * camera.pixelHeight))*6.5f;
      
      _moveScale *= 4.3f;
    }
  }
}
