// Stand-in for Vuforia, which can't be had here. The camera is a device this machine lacks: the host
// tells a marker's TrackableBehaviour when the camera finds or loses it.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            NO_POSE,
            LIMITED,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED
        }

        [SerializeField] string trackableName;
        Status status;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName => trackableName;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        // The host's call; while tracking is paused the camera finds nothing, and false is returned.
        public bool SetCameraStatus(Status newStatus)
        {
            if (newStatus != Status.NO_POSE && !VuforiaBehaviour.Instance.enabled)
                return false;
            Status previous = status;
            status = newStatus;
            handlers.ForEach(h => h.OnTrackableStateChanged(previous, newStatus));
            return true;
        }
    }

    // Sits on the AR camera; not enabled while tracking is paused.
    public class VuforiaBehaviour : Behaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }
    }

    public class VuforiaRuntime
    {
        public static VuforiaRuntime Instance { get; } = new VuforiaRuntime();

        public void InitVuforia() => Debug.Log("Vuforia initialized");
    }
}
