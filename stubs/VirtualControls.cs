// Stand-in for the virtual controls kit (on-screen mobile buttons and joysticks).
using UnityEngine;

public class VCButtonBase : MonoBehaviour { }

public class VCAnalogJoystickBase : MonoBehaviour { public bool hideMovingPart; }
