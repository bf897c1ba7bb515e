/*
 * Empty MonoBehaviour component with no behaviour of its own.
 */
using UnityEngine;

public class GateLogicScript : MonoBehaviour
{
		

}
