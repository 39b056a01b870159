/*
 * A floating icon over a decoration that holds collectable money. It spins and bobs until the
 * stored wares reach their maximum, and shows green or red by whether town money is below its cap.
 * On a click it shrinks away, runs the decoration's ware transfer, then animates the money gained
 * from the click position.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Wares;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using RSG;

namespace drataVio.town
{
	public class DecorationWaresIcon : MonoBehaviour {

        static readonly Quaternion startRotation = Quaternion.Euler (-90, 0, 0);
        static readonly Color greenColor = new Color32 (74, 255, 33, 255);
        static readonly Color redColor = new Color32 (255, 0, 0, 255);

        public VisitableDecorationController decorationController;

        public Mesh greenMesh;
        public Mesh redMesh;
        public MeshFilter rotator;
        public ParticleSystem haloGlow;
        public ParticleSystem particles;
        public AnimationCurve disappearCurve;
        public float disappearDuration = 0.3f;

        bool _isRotating = true;

        void Update()
        {
            if (!_isRotating)
            {
                return;
            }

            // Turns 100 degrees per second about z and bobs 0.05 units along local z.
            rotator.transform.Rotate(0, 0, Time.deltaTime * 100);
            rotator.transform.localPosition = new Vector3(0, 0, Mathf.Sin(Time.time*4.3f) * 0.05f);
        }

        public void AdjustColor(int resourceAmount, int resourceMax)
        {
            rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
            haloGlow.startColor = resourceAmount < resourceMax ? greenColor : redColor;
        }

        public void AdjustRotation(DecorationWares wares)
        {
            if (wares.wares >= wares.maxWares)
            {
                // Once full, the icon stops and snaps back to its resting pose.
                _isRotating = false;
                rotator.transform.rotation = startRotation;
                rotator.transform.localPosition = Vector3.zero;
            }
            else
            {
                _isRotating = true;
            }
        }

        void PlayEffect() {
            var particle = Instantiate (particles, transform, false);
            // Reparenting with the world position kept lets the particles outlive the icon's
            // shrink. They are destroyed after 1.5 seconds.
            particle.transform.SetParent (transform.parent, true);
            Destroy (particle.gameObject, 1.5f);
        }

        public void OnClick(Vector2 pos)
        {
            TransferWares(pos);
        }

        void TransferWares(Vector2 pos)
        {
            // A full money storage shows a notice and cancels the transfer before any effect
            // plays.
            if (Models.town.IsStorageFull("money"))
            {
                Town.ShowStorageFull("money");
                return;
            }

            PlayEffect();

			// Scales the icon by the curve over disappearDuration seconds, then runs the transfer.
			App.promiseTimer.WaitWhile(timeData => {
				transform.localScale = Vector3.one * disappearCurve.Evaluate(timeData.elapsedTime / disappearDuration);
				return timeData.elapsedTime < disappearDuration;
			}).Then(() => {
				// Money is read before the transfer, so the animation shows only the amount the
				// transfer added.
				var old = Models.town.wares["money"];

				new TransferDecorationWares(decorationController.GetPosition())
					.Run((a) => {
						Sound.TRANSFER_WARES.Play();
						TransferWaresAni.Animate("money", Models.town.wares["money"] - old, pos);
					});
			});
        }

	}
}
