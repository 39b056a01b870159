/*
 * A floating icon over a production building showing its collectable resource. It spins and bobs
 * until the building's store is full, and turns green or red by whether the town holds less than
 * its maximum. On a click it either shrinks away and transfers money, or unloads a transport for
 * other resources. It then animates the amount gained from the click position.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Wares;
using RSG;
using scene.audio;


namespace drataVio.town
{
	public class WaresIcon : MonoBehaviour {
		
		static readonly Quaternion startRotation = Quaternion.Euler (-90, 0, 0);
		/// <summary>
		/// Halo colours are semi-transparent, with alpha 50 of 255.
		/// </summary>
		static readonly Color greenColor = new Color32 (74, 255, 33, 50);
		static readonly Color redColor = new Color32 (255, 0, 0, 50);

		public string buildingType;

		public Mesh greenMesh;
		public Mesh redMesh;
		public MeshFilter rotator;
		public ParticleSystem haloGlow;
		public ParticleSystem wareRain;
		public AnimationCurve disappearCurve;
		public float disappearDuration = 0.3f;

		string _resource;
		public bool _isRotating = true;
        
	    void Awake()
	    {
	        // buildingType must be set and the constants loaded when the object wakes. The
	        // resource then stays fixed.
	        _resource = Models.con.buildings[buildingType].resource;
	    }

		// Update is called once per frame
		void Update () {
			if (!_isRotating) {
                return;
            }

            rotator.transform.Rotate (0, 0, Time.deltaTime * 100);
			rotator.transform.localPosition = new Vector3 (0, 0, Mathf.Sin(Time.time*4.3f) * 0.05f);
		}

		public void AdjustColor(int resourceAmount, int resourceMax){
			rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
			haloGlow.startColor = resourceAmount < resourceMax ? greenColor : redColor;
		}

		public void AdjustRotation(BuildingWares wares){
			if (wares.wares >= wares.maxWares) {
				_isRotating = false;
				rotator.transform.rotation = startRotation;
				rotator.transform.localPosition = Vector3.zero;
			} else {
				_isRotating = true;
			}
		}

		void PlayEffect() {
			var particle = Instantiate (wareRain, transform, false);
			particle.transform.SetParent (transform.parent, true);
			Destroy (particle.gameObject, 1.5f);
		}
		
		public void OnClick(Vector2 pos)
		{
			// Money goes through the building transfer, and every other resource through its
			// transport.
			if (_resource == "money")
			{
				TransferWares(pos);
			}
			else 
			{
				UnloadTransport(pos);
			}
        }
		
		void TransferWares(Vector2 pos)
		{
		    if (Models.town.IsStorageFull(_resource))
		    {
                Town.ShowStorageFull(_resource);
                return;
            }

            PlayEffect();

			App.promiseTimer.WaitWhile(timeData => {
				// Shrinks by the curve over disappearDuration seconds before the transfer runs.
				transform.localScale = Vector3.one * disappearCurve.Evaluate(timeData.elapsedTime / disappearDuration);
				return timeData.elapsedTime < disappearDuration;
			}).Then(() => {
				var old = Models.town.wares[_resource];

				new TransferWares(buildingType)
					.Run((a) => {
						Sound.TRANSFER_WARES.Play();
						TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);
					});
			});
		}

		void UnloadTransport(Vector2 pos)
		{
			if (Models.town.IsStorageFull(_resource))
			{
				Town.ShowStorageFull(_resource);
				return;
			}
			PlayEffect();

			// Amount and load are read before unloading, so the animation shows what was added.
			var old = Models.town.wares[_resource];
            var load = Models.map.transports[_resource].amount;

			new UnloadTransport(_resource)
				.Run((a) => {
					Sound.TRANSFER_WARES.Play();
					TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);

					// Wares left on the transport mean storage could not take them all: with a
					// load of 100 and 60 taken, the message gets 60 and 100.
					if (Models.map.transports[_resource].amount > 0 ) {
	                    prefabs.OutpostSectionTransport.ShowStorageFullMessage(Models.town.wares[_resource] - old, load, _resource);
	                }
				});
		}
	}
}
