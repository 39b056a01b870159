/*
 * Scene view contract covering initialization, its camera controller, and an active flag with a
 * getter and setter.
 */
namespace scene {
	public interface IView {
		void Init();

		ACameraController GetCamera();

		bool IsActive();

		void SetActive(bool active);

	}
}
