/*
 * Empty MonoBehaviour that Config derives from, making Config a component.
 */
using UnityEngine;

public class Config_Player : MonoBehaviour
{
}
