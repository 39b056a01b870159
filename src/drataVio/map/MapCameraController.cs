/*
 * Pans and pinch-zooms the map camera from touch input and turns a plain tap into
 * map.ProcessTouch. Panning and zoom both work with points where screen rays meet the horizontal
 * plane through the origin. Every move goes through SetPositionClamped, which keeps the view's
 * ground footprint inside boundingBox. Gesture state is stored in fields when a touch begins and
 * read while it moves; _moved and _zoomed mark a gesture so its release is not taken as a tap.
 */
using UnityEngine;
using scene;
using drataVio.core;

namespace drataVio.map {
	public class MapCameraController : ACameraController {
		/// <summary>
		/// Preset camera states; INTRO_3 and DEFAULT differ only in the last flag.
		/// </summary>
		public static readonly CameraState STATE_INTRO_1 = new CameraState(new Vector3(-22.17f, 22.91f, 76.21f), Quaternion.Euler(0f, 0f, 0f), 50f, 1.3f, true);
		public static readonly CameraState STATE_INTRO_2 = new CameraState(new Vector3(-22.14f, 36.48f, 52.29941f), Quaternion.Euler(0f, 0f, 0f), 50f, 1.3f, true);
		public static readonly CameraState STATE_INTRO_3 = new CameraState(new Vector3(-0.4247206f, 0.5817665f, -6.935198e-08f), Quaternion.Euler(0f, 0f, 0f), 68f, 1.9f, true);
		public static readonly CameraState STATE_DEFAULT = new CameraState(new Vector3(-0.4247206f, 0.5817665f, -6.935198e-08f), Quaternion.Euler(0f, 0f, 0f), 68f, 1.9f, false);
		public static readonly CameraState STATE_GROUPWAR = new CameraState(new Vector3(48.5f, 42.8f, 0f), Quaternion.Euler(0f, 0f, 0f), 22f, 2.1f, false);

		/// <summary>
		/// Upward-facing plane at y = 0; panning, zoom and clamping all measure on it.
		/// </summary>
		private readonly Plane _moveGroundPlane = new Plane(Vector3.up, Vector3.zero);

		public MapController map;
		public BoxCollider boundingBox;

		private Vector3 _focusStartPosition = Vector3.zero;
		private Vector3 _focusTargetPosition = Vector3.zero;

		/// <summary>
		/// Range that pinch zoom clamps the field of view to.
		/// </summary>
		public const float MAX_FIELD_OF_VIEW = 68f;
		public const float MIN_FIELD_OF_VIEW = 25f;

		private float _zoomStartFieldOfView;
		private float _zoomStartSqrDistance;
		
		private bool _moved;
		private bool _zoomed;
		private Vector2 _startTouchPoint0;
		private Vector2 _startTouchPoint1;
		private Vector3 _moveStartPosition;
		private Vector2 _zoomCenter;
		private float _clampFieldOfView;
		private Vector3 _clampMinPos;
		private Vector3 _clampMaxPos;

		void Update() {
			// Input is ignored while the base class reports locked or animating.
			if (IsLocked() || IsAnimating()) {
				return;
			}
			
			if (Input.touchCount >= 1) {
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					_startTouchPoint0 = Input.GetTouch(0).position;
					// Ground point under the finger at touch start; panning keeps this point under
					// the finger.
					_moveStartPosition = _moveGroundPlane.GetIntersection(camera.ScreenPointToRay(_startTouchPoint0));
				}
			}

			if (Input.touchCount == 2) {
				if (Input.GetTouch(1).phase == TouchPhase.Began) {
					// The first finger may have moved since it landed, so both points are taken now.
					_startTouchPoint0 = Input.GetTouch(0).position;
					_startTouchPoint1 = Input.GetTouch(1).position;
					_zoomStartFieldOfView = camera.fieldOfView;
					_zoomStartSqrDistance = (_startTouchPoint0 - _startTouchPoint1).sqrMagnitude;
					_zoomCenter = _startTouchPoint0 + ((_startTouchPoint1 - _startTouchPoint0) / 2);
				}
			}

			// Move
			if (Input.touchCount == 1) {
				// A drag starts once the finger moves more than 10 pixels from where it landed and
				// is not over UI, then continues without that check. A zoom earlier in the gesture
				// blocks panning until the finger lifts.
				if (Input.GetTouch(0).phase == TouchPhase.Moved && !_zoomed && (_moved || (Vector2.Distance(Input.GetTouch(0).position, _startTouchPoint0) > 10 && !Utilities.IsPointerOverUIObject()))) {
					_moved = true;
					var touchIntersection = _moveGroundPlane.GetIntersection(camera.ScreenPointToRay(Input.GetTouch(0).position));
					// Moving by the ground offset between start point and current finger point
					// brings the start point back under the finger.
					SetPositionClamped(transform.position + _moveStartPosition - touchIntersection);
				}
			}

			// Zoom
			if (Input.touchCount == 2) {
				if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved) {
					_zoomed = true;

					// Zoom
					var startZoom = _moveGroundPlane.GetIntersection(camera.ScreenPointToRay(_zoomCenter));
					var p0 = Input.GetTouch(0).position;
					var p1 = Input.GetTouch(1).position;
					// The floor on the squared distance avoids division by zero when the fingers
					// meet.
					var distSqr = Mathf.Max((p0 - p1).sqrMagnitude, 0.001f);

					// Field of view scales inversely with finger spread. Example: fingers twice as
					// far apart gives Sqrt(1/4) = 0.5, so 68 becomes 34; the result stays between
					// 25 and 68.
					var scaleMod = Mathf.Sqrt(_zoomStartSqrDistance / distSqr);
					camera.fieldOfView = Mathf.Clamp(_zoomStartFieldOfView * scaleMod, MIN_FIELD_OF_VIEW, MAX_FIELD_OF_VIEW);
					var endZoom = _moveGroundPlane.GetIntersection(camera.ScreenPointToRay(_zoomCenter));
					// Shifting by start minus end keeps the ground point under the pinch centre
					// fixed while the view narrows or widens.
					SetPositionClamped(transform.position + (startZoom - endZoom));
				}
			}
			
			if (Input.touchCount == 1) {
				// A tap is the release of a single finger, with no drag or zoom in the gesture and
				// not on UI.
				if (Input.GetTouch(0).phase == TouchPhase.Ended && !_moved && !_zoomed && Utilities.IsNonUIClick()) {
					map.ProcessTouch(Input.GetTouch(0).position);
				}
			}

			if (_moved || _zoomed) {
				if (Input.touchCount == 1) {
					if (Input.GetTouch(0).phase == TouchPhase.Ended) {
						// Flags clear only when a single remaining finger lifts, so lifting one of
						// two fingers keeps the gesture marked.
						_moved = _zoomed = false;
					}
				}
			}
		}

		/// <summary>
		/// Moves the camera, then projects the four viewport corners and the centre onto the
		/// ground. For each corner past its side of boundingBox, the centre point moves back by the
		/// overshoot on that axis.
		/// </summary>
		private void SetPositionClamped(Vector3 pos) {
			this.transform.position = pos;
			var tl = _moveGroundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.zero));
			var br = _moveGroundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.one));
			var tr = _moveGroundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.up));
			var bl = _moveGroundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.right));
			var camray = camera.ViewportPointToRay(new Vector2(0.5f, 0.5f));
			var centerIntersect = _moveGroundPlane.GetIntersection(camray);

			var bounds = boundingBox.bounds;

			var hasViolation = false;
			if (br.z < bounds.min.z) {
				centerIntersect.z -= (br.z - bounds.min.z);
				hasViolation = true;
			}
			if (bl.x < bounds.min.x) {
				centerIntersect.x -= (bl.x - bounds.min.x);
				hasViolation = true;
			}
			if (tl.z > bounds.max.z) {
				centerIntersect.z -= (tl.z - bounds.max.z);
				hasViolation = true;
			}
			if (tr.x > bounds.max.x) {
				centerIntersect.x -= (tr.x - bounds.max.x);
				hasViolation = true;
			}

			if (!hasViolation) {
				// Local z is held at 0 in both outcomes.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				return;
			}

			// Traces the centre ray back from the corrected ground point to the camera's height, to
			// put the camera at the same height and angle.
			camray.direction = -camray.direction;
			camray.origin = centerIntersect;
			transform.position = new Plane(Vector3.up, transform.position).GetIntersection(camray);
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		}
	}
}
