/*
 * A StandaloneInputModule that adds nothing of its own; the host reads its submitButton when it
 * reports the joystick.
 */
using UnityEngine.EventSystems;

public class CustomInputModule : StandaloneInputModule {
}
