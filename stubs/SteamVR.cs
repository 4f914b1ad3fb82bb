// Stand-in for SteamVR input (Valve.VR): a boolean action whose state changes the host raises per
// hand, and a vibration action that logs each haptic pulse instead of driving a device.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum SteamVR_Input_Sources { Any, LeftHand, RightHand }

    public class SteamVR_Action_Boolean
    {
        public delegate void StateDownHandler(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource);
        public delegate void StateUpHandler(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource);

        readonly List<(SteamVR_Input_Sources source, StateDownHandler handler)> downListeners = new List<(SteamVR_Input_Sources, StateDownHandler)>();
        readonly List<(SteamVR_Input_Sources source, StateUpHandler handler)> upListeners = new List<(SteamVR_Input_Sources, StateUpHandler)>();

        public void AddOnStateDownListener(StateDownHandler functionToCall, SteamVR_Input_Sources inputSource) => downListeners.Add((inputSource, functionToCall));

        public void AddOnStateUpListener(StateUpHandler functionToCall, SteamVR_Input_Sources inputSource) => upListeners.Add((inputSource, functionToCall));

        /// <summary>Host: the button went down on that hand's controller.</summary>
        public void RaiseStateDown(SteamVR_Input_Sources source)
        {
            foreach (var l in downListeners.ToArray()) if (l.source == source || l.source == SteamVR_Input_Sources.Any) l.handler(this, source);
        }

        /// <summary>Host: the button went up on that hand's controller.</summary>
        public void RaiseStateUp(SteamVR_Input_Sources source)
        {
            foreach (var l in upListeners.ToArray()) if (l.source == source || l.source == SteamVR_Input_Sources.Any) l.handler(this, source);
        }
    }

    public class SteamVR_Action_Vibration
    {
        public SteamVR_Action_Vibration_Source this[SteamVR_Input_Sources inputSource] => new SteamVR_Action_Vibration_Source(inputSource);
    }

    public class SteamVR_Action_Vibration_Source
    {
        readonly SteamVR_Input_Sources source;

        internal SteamVR_Action_Vibration_Source(SteamVR_Input_Sources source) { this.source = source; }

        public void Execute(float secondsFromNow, float durationSeconds, float frequency, float amplitude)
            => Debug.Log("[SteamVR] haptic pulse " + source + ": in " + secondsFromNow + " s, " + durationSeconds + " s at " + frequency + " Hz, amplitude " + amplitude);
    }
}
