/*
 * Holds an empty component that has no fields and no methods.
 */
using UnityEngine;

public class WSHeapUpDebug : MonoBehaviour {
}
