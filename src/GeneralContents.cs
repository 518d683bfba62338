/*
 * Base for grid items, whose Initialize subclasses override; by default it does nothing.
 */
using UnityEngine;

public class GeneralContents : MonoBehaviour {
	public virtual void Initialize(MonoBehaviour listener, int gridIndex, object[] parms)
	{
	}
}
