// Stand-in for NGUI's UIImageButton: a button drawn with images; a press is the user's SendMessage
// of the handler's name to the button's target object.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
