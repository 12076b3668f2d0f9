// Stand-in for the TouchScript plug-in's TapGesture and SimplePanGesture: components that raise the game's gesture events when the host drives them.
//
// Host side (the touch device's part, not TouchScript API): there is no touch input on these machines, so the
// host performs the gestures itself:
//   TapGesture.Tap()                       raises Tapped.
//   SimplePanGesture.BeginPan(Vector3)     both centres = the point, raises PanStarted.
//   SimplePanGesture.MoveTo(Vector3)       previous centre = current, current = the point, raises Panned.
//   SimplePanGesture.EndPan()              raises PanCompleted.
// Each does nothing while the gesture component is not active and enabled (isActiveAndEnabled).
// Events are EventHandler<System.EventArgs>, written in full: the game declares a global class EventArgs.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
        [field: NonSerialized]
        public event EventHandler<System.EventArgs> Tapped;

        // Host side: one tap on this object.
        public void Tap()
        {
            if (!isActiveAndEnabled) return;
            Tapped?.Invoke(this, System.EventArgs.Empty);
        }
    }
}

namespace TouchScript.Gestures.Simple
{
    public class SimplePanGesture : MonoBehaviour
    {
        [field: NonSerialized]
        public event EventHandler<System.EventArgs> PanStarted;
        [field: NonSerialized]
        public event EventHandler<System.EventArgs> Panned;
        [field: NonSerialized]
        public event EventHandler<System.EventArgs> PanCompleted;

        [NonSerialized] private Vector3 current;
        [NonSerialized] private Vector3 previous;

        // Centre of the touch, in world space, now and at the previous move.
        public Vector3 WorldTransformCenter { get { return current; } }
        public Vector3 PreviousWorldTransformCenter { get { return previous; } }

        // Host side: the finger goes down at a world point.
        public void BeginPan(Vector3 world)
        {
            if (!isActiveAndEnabled) return;
            current = world;
            previous = world;
            PanStarted?.Invoke(this, System.EventArgs.Empty);
        }

        // Host side: the finger moves to a world point.
        public void MoveTo(Vector3 world)
        {
            if (!isActiveAndEnabled) return;
            previous = current;
            current = world;
            Panned?.Invoke(this, System.EventArgs.Empty);
        }

        // Host side: the finger lifts.
        public void EndPan()
        {
            if (!isActiveAndEnabled) return;
            PanCompleted?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
