/*
 * View state that pairs a view with camera state, can snapshot itself, and gets enter and leave
 * calls naming the other state.
 */
using System;

namespace scene {
	public interface IViewState {

		CameraState GetCameraState();

		IView GetView();

		ACameraController GetViewCamera();

		IViewState MakeSnapshot();

		void OnEnter(IViewState origin);

		void OnLeave(IViewState target);

        void SetEnterAction(Action enter);
        
        IViewState Updated { get; set; }
    }
}
