// Stand-in for the SteamVR plugin and its hand controllers: devices whose buttons the host's part
// feeds as bits, haptic pulses that are logged and kept, and the trigger-click event.
using System;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

namespace Valve.VR
{
    public enum EVRButtonId { k_EButton_Axis0 = 32, k_EButton_Axis1 = 33 }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public int index;
}

public struct ClickedEventArgs { }

public class SteamVR_TrackedController : MonoBehaviour
{
    public event EventHandler<ClickedEventArgs> TriggerClicked;

    void Update()
    {
        var device = SteamVR_Controller.Input(GetComponent<SteamVR_TrackedObject>().index);
        if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger)) TriggerClicked?.Invoke(this, new ClickedEventArgs());
    }
}

public static class SteamVR_Controller
{
    static Dictionary<int, Device> devices = new();

    public static class ButtonMask
    {
        public const ulong Trigger = 1ul << (int)EVRButtonId.k_EButton_Axis1;
    }

    public static Device Input(int deviceIndex) => devices.TryGetValue(deviceIndex, out var device) ? device : devices[deviceIndex] = new Device(deviceIndex);

    public class Device
    {
        public readonly int index;
        public List<ushort> pulses = new();
        ulong held, wentDown;
        int downFrame = -1;

        public Device(int index) => this.index = index;

        // The held buttons, one bit an EVRButtonId, fed by the host's part before a frame.
        public ulong buttons { get => held; set => (wentDown, downFrame, held) = (value & ~held, Time.frameCount, value); }

        public bool GetPress(EVRButtonId buttonId) => (held >> (int)buttonId & 1) != 0;
        public bool GetPressDown(ulong buttonMask) => downFrame == Time.frameCount && (wentDown & buttonMask) != 0;

        public void TriggerHapticPulse(ushort durationMicroSec, EVRButtonId buttonId)
        {
            pulses.Add(durationMicroSec);
            Debug.Log("Haptic pulse of " + durationMicroSec + " us on controller " + index);
        }
    }
}
